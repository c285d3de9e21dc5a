/*
 * Drives a one-column guild ranking list on top of the sort list base. Initialize stores the guild
 * list and callbacks, and it sets up the list view only on the first call. It then refreshes the
 * row count, toggles the empty display, and for the guild ranking type scrolls to the given index.
 * For each visible row, the list view calls OnUpdateItem, which hands the matching GuildListData,
 * the atlas getter and the stored callbacks to a GuildRankingListItem. The sort hooks are empty,
 * so rows keep the order the caller supplies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// ギルドランキングリスト.
/// </summary>
public class GuildRankingComponent : SortListComponent, ListView.IListController
{
	/// <summary>1行に表示できるリストアイテム数.</summary>
	private static int MAX_CELL = 1;

	private delegate int SortAlgorithm(int _a, int _b);

	[SerializeField]
	private RectTransform m_offset;

	/// <summary>ギルドリスト情報.</summary>
	private List<GuildListData> m_List;

	private SortAlgorithm m_SortAlgorithm;

	/// <summary>タップ遷移コールバック.</summary>
	private Action<object> m_OnTapCallback;

	/// <summary>長押し遷移コールバック.</summary>
	private Action<object> m_OnLongTapCallback;

	/// <summary>初回初期化フラグ.</summary>
	private bool isListInit = false;

	/// <summary>
	/// 初期化を実行する.
	/// </summary>
	public void Initialize(List<GuildListData> _list, Action<object> _onCallback, Action<object> _onLongCallback, GuildViewRanking.eRankingListType _type, int _index = 0)
	{
		// 下層クラス初期化.
		Initialize(0, 0);

		// ローカル変数にセット.
		m_OnTapCallback = _onCallback;
		m_OnLongTapCallback = _onLongCallback;
		m_List = _list;

		// リストの初期化.
		if (!isListInit)
		{
			float offset = 0;
			// An assigned offset rect contributes its height to the list view setup. Without one,
			// the offset stays 0.
			if(m_offset != null) offset = m_offset.GetHeight();

			// This runs on the first Initialize only. Later calls skip it and rely on the Refresh
			// below to pick up the new list size.
			m_ListView.Initialize(this, ListItemCount(), 8, offset);
			isListInit = true;
		}

		// リストのリフレッシュ.
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), true);
		
		// リストの表示切替.
		DispSwitch(ListItemCount() > 0 ? true : false);

		// 遷移位置.
		if (_type == GuildViewRanking.eRankingListType.GUILD)
		{
			// Only the GUILD ranking type jumps to _index, which defaults to row 0; other types do
			// no scrolling here.
			m_ListView.ScrollListView(_index, true, false);
		}
	}
	
	/// <summary>
	/// アニメーション開始イベントハンドラ.
	/// </summary>
	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{
	}

	/// <summary>
	/// 初期化イベントハンドラ.
	/// </summary>
	public void OnInitItem(ListView.IListItem _listItem)
	{
	}

	/// <summary>
	/// アイテムの初期化イベントハンドラ.
	/// </summary>
	public void OnUpdateItem(int _idx, ListView.IListItem _listItem)
	{
		// Row indexes outside the current list are ignored. With one cell per row, the row index
		// is the list index.
		if (_idx < 0 || _idx >= m_List.Count) {
			return;
		}
		GuildRankingListItem item = (GuildRankingListItem)_listItem;
		// The base class's GetAtlas is passed so the row can load its guild icon.
		item.Initialize(_idx, m_List[_idx], GetAtlas, m_OnTapCallback, m_OnLongTapCallback);
	}

	/// <summary>
	/// メインコンテンツの数を返す.
	/// </summary>
	protected override int ListItemCount()
	{
		return m_List.Count;
	}

	/// <summary>
	/// 最大メインコンテンツの数を返す.
	/// </summary>
	protected override int ListItemMaxCount()
	{
		return m_List.Count;
	}

	/// <summary>
	/// 1行あたりのメインコンテンツ数を返す.
	/// </summary>
	protected override int ListItemCellCount()
	{
		// With one cell per row, the row count is the guild count. For example, 25 guilds give
		// CeilToInt(25 / 1f) = 25 rows.
		return MAX_CELL;
	}

	/// <summary>
	/// ソート関数.
	/// </summary>
	protected override void SetSortParam(int _category, bool _order)
	{
	}

	/// <summary>
	/// ソート関数.
	/// </summary>
	protected override void Sort(int _category, bool _order)
	{
	}

	/// <summary>
	/// リソース読み込みするサブグループIDを返す.
	/// </summary>
	protected override uint GetResSubGroupId()
	{
		return 15u;
	}
}
