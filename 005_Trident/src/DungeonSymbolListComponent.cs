/*
 * Scrolling list of dungeon symbols, one per row. Initialize and ListUpdate store the list and tap
 * callback and sort the list in place by DungeonKind, then build or refresh the ListView. The
 * ListView calls OnUpdateItem to fill each DungeonSymbolListItem with the entry at its row index.
 * The sort reorders the caller's own list object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class DungeonSymbolListComponent : SortListComponent, ListView.IListController {
	//ギミックソートの定義
	private delegate int		SortAlgorithm(DungeonSymbolListItem.InitData a, DungeonSymbolListItem.InitData b);

	//ソートしない場合の数字
	private static int	MAX_CELL			= 1;		//リストの最大数

	private List<DungeonSymbolListItem.InitData>	m_List;		//オブジェクト忘備用リスト
	private SortAlgorithm			m_SortAlgorithm;

	private Action<object>	m_OnTapCallback;	//ボタンが押された時のコールバック

	/********************************
	* 初期化
	********************************/
	public void Initialize(List<DungeonSymbolListItem.InitData> _list, Action<object> _onTapCallback )
	{
		Initialize( 0, 0, false );		//階層や場所は別リストを特に元にする必要がない

		SetAdditionalFunc(true,true);	//フィルター・ソートは使用しない

		m_List = _list;
		m_OnTapCallback = _onTapCallback;

		// Sorts with the category and order stored in the base class before the ListView reads any
		// row, so row indexes follow the sorted order.
		Sort( m_SortCategory1, m_SortOrder1 );

		//リストの初期化
		m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), 8, 0, false);
	}

	/********************************
	* リスト更新
	********************************/
	public void ListUpdate(List<DungeonSymbolListItem.InitData> _list, Action<object> _onTapCallback )
	{
		// Only refreshes the ListView built by Initialize; the base Initialize is not called again
		// here.
		SetAdditionalFunc(true,true);	//フィルター・ソートは使用しない

		m_List = _list;
		m_OnTapCallback = _onTapCallback;

		Sort( m_SortCategory1, m_SortOrder1 );

		m_ListView.Refresh( Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), false );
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
	public void	OnUpdateItem(int idx, ListView.IListItem listItem)
	{
		DungeonSymbolListItem _item = (DungeonSymbolListItem)listItem;
		// Reads m_List[idx] directly, so idx must be below the row count last given to the
		// ListView; otherwise ArgumentOutOfRangeException is thrown.
		_item.Initialize(idx, m_List[idx], GetAtlas, m_OnTapCallback);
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
		m_SortCategory1			= _category;
		m_SortOrder1			= _order;
		m_SortAlgorithm			= DefaultSort;
		// The order value is stored, but DefaultSort ignores it, so the list always ends up
		// ascending by DungeonKind.
		m_SortOrderValue1 		= m_SortOrder1 ? 1 : -1;
	}

	protected override void Sort(int _category, bool _order)
	{
		SetSortParam(_category, _order);
		
		m_List.Sort((DungeonSymbolListItem.InitData a, DungeonSymbolListItem.InitData b) =>
		{
			return m_SortAlgorithm(a, b);
		});
	}

	private int DefaultSort(DungeonSymbolListItem.InitData a, DungeonSymbolListItem.InitData b)
	{
		// Kinds are compared as ints: 2 against 5 gives −3, so kind 2 comes first. Entries with
		// equal kinds can end up in any order, because List.Sort is not stable.
		return (int)a.DungeonKind - (int)b.DungeonKind;
	}

	/********************************
	* アセット関数
	********************************/
	protected override uint GetResSubGroupId()
	{
		return (uint)eTorokkoAssets_SubGroup.Symbol;
	}
}
