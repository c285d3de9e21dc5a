/*
 * Scrolling member list that shows ChatUserData in rows of ListItemCellCount cells through a
 * ListView. Initialize stores the list, tab, callbacks and optional selection map, builds the
 * ListView on its first call and refreshes it on later calls, then toggles the empty text. The
 * ListView calls OnUpdateItem for each row, which cuts that row's slice from the list and hands it
 * to a ChatMemberListBaseItem. ListRefresh only swaps the list; ListRefresh_forChatBlock also
 * updates the empty text. The sort overrides do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ChatMemberListComponent : SortListComponent, ListView.IListController {
	//リスト部分の高さ調整パーツ
	[SerializeField]
	private RectTransform m_OffsetItem;

	//ソートしない場合の数字
	private static int	MAX_CELL			= 2;		//リストの最大数

	private List<ChatUserData>	m_List;			//オブジェクト忘備用リスト
	private Dictionary<ulong, bool>	m_SelectDict;	//選択フラグ

	//動的ボタンの押した後の制御
	private Func<ulong,bool>		m_CallbackActiveCheck;

	private Action<object>	m_OnItemTapCallback;			//ボタンが押された時のコールバック
	private Action<object>	m_OnItemLongTapCallback;		//ボタンが長押しされた時のコールバック
	/// <summary>
	/// Set by the first Initialize, so later calls refresh the existing ListView instead of
	/// building it again.
	/// </summary>
	private bool			isListInit = false;
	private eMemberKind		m_tabKind;	//表示しているタブ

	/********************************
	* 初期化
	********************************/
	public void Initialize(List<ChatUserData> _list, eMemberKind _tabKind, Action<object> _onItemTapCallback, Action<object> _onItemLongTapCallback, string _noneItemText, Dictionary<ulong,bool> _selectDict = null)
	{
		Initialize(0, 0, false );		//階層や場所は別リストを特に元にする必要がない

		m_OnItemTapCallback	 = _onItemTapCallback;
		m_OnItemLongTapCallback	 = _onItemLongTapCallback;

		m_List = _list;
		m_tabKind = _tabKind;
		m_SelectDict = _selectDict;

		if(isListInit == false) {
			// The row count is the user count divided by cells per row, rounded up: 5 users at 2
			// per row give 3 rows. The offset item's height is passed along as the header offset.
			m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), 8, m_OffsetItem.GetHeight(), false);

			//初期化が終わった
			isListInit = true;
		}
		else {
			// Later calls reuse the ListView and refresh it with the new row count, passing true
			// where the ListRefresh methods pass false.
			m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), true);
		}
		
		//リストが一つでもある場合にはDispテキストを隠す
		DispSwitch(ListItemCount() > 0 ? true : false, _noneItemText  );
	}

	/********************************
	* リフレッシュ
	********************************/
	public void ListRefresh(List<ChatUserData> _list)
	{
		// Leaves the empty text, callbacks and selection map as they were. The list must not be
		// null, because ListItemCount reads its Count.
		m_List = _list;

		//リストの更新
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), false);	//アニメは不要なのでfalse
	}


	//修正したものがボタン非表示などの場合にリスト部分の修正を行う
	public void ListRefresh_forChatBlock(List<ChatUserData> _list, string _noneItemText)
	{
		m_List = _list;

		//リストの更新
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), false);	//アニメは不要なのでfalse
		
		//リストが一つでもある場合にはDispテキストを隠す
		DispSwitch(ListItemCount() > 0 ? true : false, _noneItemText );
	}


	/********************************
	* リスト制御基本関数
	********************************/
	/// <summary>
	/// スクロールアニメ
	/// </summary>
	/// <param name="item"></param>
	/// <param name="enable"></param>
	/// <param name="isRefresh"></param>
	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{
	}

	/// <summary>
	/// インスタンスのイニシャライズ
	/// </summary>
	/// <param name="_listItem">List item.</param>
	public void	OnInitItem(ListView.IListItem _listItem)
	{
	}

	/// <summary>
	/// リスト更新された際の各リストの該当座標更新用のコールバック
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="_listItem"></param>
	public void	OnUpdateItem(int _idx, ListView.IListItem _listItem)
	{
		// Row _idx covers items _idxStart to _idxEnd; with 2 cells, row 2 covers items 4 and 5.
		int _idxStart	= _idx * ListItemCellCount();
		int _idxEnd		= _idx * ListItemCellCount() + (ListItemCellCount() - 1);

		// A row that starts past the end of the data returns without touching the item.
		if(_idxStart >= ListItemCount()) {
			return;
		}

		//変更対象の親の検索
		ChatUserData  _group = m_List[_idx];

		ChatMemberListBaseItem	_item			= (ChatMemberListBaseItem)_listItem;

		// The slice length is the full cell count unless the row runs past the end. With 5 users,
		// row 2 starts at 4 and ends at 5, which is 5 or more, so the length is 5 − 4 = 1.
		int _idxEndPlus	= ( ( _idxEnd >= ListItemCount()) ? ListItemCount() - _idxStart : ListItemCellCount());

		//初期化
		if(m_SelectDict != null) {
			//グループメンバーリスト系統の為チェック
			_item.Initialize(_idx, m_List.GetRange(_idxStart,_idxEndPlus), _group, m_tabKind, m_OnItemTapCallback, m_OnItemLongTapCallback, GetAtlas, m_SelectDict);
		}
		else {
			_item.Initialize(_idx, m_List.GetRange(_idxStart,_idxEndPlus), _group, m_tabKind, m_OnItemTapCallback, m_OnItemLongTapCallback, GetAtlas);
		}
	}

	/********************************
	* リスト制御基本関数
	********************************/
	protected override	int	ListItemCount()
	{
		return m_List.Count;
	}

	/// <summary>
	/// Same as ListItemCount; there is no separate cap.
	/// </summary>
	protected override	int	ListItemMaxCount()
	{
		return m_List.Count;
	}

	protected override int	ListItemCellCount()
	{
		return MAX_CELL;
	}


	/********************************
	* ソート関数
	********************************/
	protected override void SetSortParam(int _category, bool _order)
	{
	}

	/// <summary>
	/// Both sort overrides are empty, so users appear in the order the list was passed.
	/// </summary>
	protected override void Sort(int _category, bool _order)
	{
	}


	/********************************
	* アセット関数
	********************************/
	protected override uint GetResSubGroupId()
	{
		return (uint)eTorokkoAssets_SubGroup.Decorations;
	}
}
