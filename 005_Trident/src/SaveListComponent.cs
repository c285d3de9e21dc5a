/*
 * Scrolling list of save points, one per row, with fallback text when the list is empty.
 * Initialize stores the list and tap callback and builds the ListView on its first call, using the
 * offset item's height when one is assigned. On every call it then refreshes the ListView and
 * shows or hides the empty text. ListRefresh swaps the list and repeats the refresh and text
 * steps. OnUpdateItem fills a SaveListItem with the entry at its row index; the sort overrides do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class SaveListComponent : SortListComponent, ListView.IListController {
	//リスト部分の高さ調整パーツ
	[SerializeField]
	private RectTransform	m_OffsetItem;

	//ソートしない場合の数字
	private static int	MAX_CELL			= 1;		//リストの最大数

	private List<SavePointData>	m_List;					//オブジェクト忘備用リスト
	private Action<object>		m_OnItemTapCallback;	//ボタンが押された時のコールバック
	/// <summary>
	/// Set after the first Initialize, so later calls skip building the ListView.
	/// </summary>
	private bool				isListInit = false;

	/********************************
	* 初期化
	********************************/
	public void Initialize(List<SavePointData> _list, Action<object> _onItemTapCallback )
	{
		Initialize( 0, 0, false );		//階層や場所は別リストを特に元にする必要がない

		m_OnItemTapCallback	= _onItemTapCallback;
		m_List = _list;

		// The first call both builds and refreshes the ListView; later calls only refresh it.
		if (isListInit == false)
		{
			float _listHeaderPosY = 0;
			// The offset item is optional; without it the header offset stays 0.
			if( m_OffsetItem != null  )
			{
				_listHeaderPosY = m_OffsetItem.GetHeight();
			}

			//リストの初期化
			m_ListView.Initialize(this, ListItemCount(), 8, _listHeaderPosY, false);

			//初期化のフラグを起こす

			isListInit = true;
		}
		

		//リストの更新
		m_ListView.Refresh(ListItemCount(), true);


		//リストが一つでもある場合にはDispテキストを隠す
		DispSwitch(ListItemCount() > 0 ? true : false , "セーブデータなし" );


		
	}

	/********************************
	* リフレッシュ
	********************************/
	public void ListRefresh(List<SavePointData> _list)
	{
		// The tap callback stays as Initialize set it.
		m_List = _list;

		//リストの更新
		m_ListView.Refresh(ListItemCount(), true);


		//リストが一つでもある場合にはDispテキストを隠す
		DispSwitch(ListItemCount() > 0 ? true : false, "セーブデータなし");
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
		// Indexes outside the list, including negative ones, return and leave the item as it was.
		if(_idx < 0 || _idx >= m_List.Count)
		{
			return;
		}

		SavePointData _saveData = m_List[_idx];

		SaveListItem	_item			= (SaveListItem)_listItem;

		//初期化
		_item.Initialize(_idx, _saveData, m_OnItemTapCallback);
	}

	/********************************
	* リスト制御基本関数
	********************************/
	protected override	int	ListItemCount()
	{
		return m_List.Count;
	}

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
	/// No sorting: saves are shown in the order they were passed.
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
