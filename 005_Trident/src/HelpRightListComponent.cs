/*
 * Shows help-content entries as rows, where each row holds up to m_MaxCell entries, and reports
 * taps through a callback that takes an entry index. Initialize sets the base sort state, stores
 * the list, callback and cell count, then sizes the list view to ceil(entries / cells) rows.
 * ListRefresh swaps in a new list and cell count and recomputes the row count. For each visible
 * row, the list view calls OnUpdateItem, which slices that row's entries out of m_List and passes
 * them to a HelpRightBaseListItem. m_List is read by ListItemCount, so Initialize or ListRefresh
 * must set it before any row math runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HelpRightListComponent : SortListComponent, ListView.IListController {

    /// <summary>
    /// Held by reference, so sorting or refilling it here or by the owner changes what the rows
    /// show.
    /// </summary>
    List<MasterHelpContents.MasterHelpContentsData> m_List;
    delegate int SortAlgorithm(MasterHelpContents.MasterHelpContentsData a, MasterHelpContents.MasterHelpContentsData b);
    SortAlgorithm m_SortAlgorithm;
    private Action<int> m_Callback;

    /// <summary>
    /// Number of entries per row, which is the divisor for every row and slice calculation below.
    /// </summary>
    private int m_MaxCell = 2;

    /// <summary>
    /// 初期化
    /// </summary>
	public void Initialize(List<MasterHelpContents.MasterHelpContentsData> _list, int _sortParam, Action<int> _callback, int _maxcell = 2 ) {
        Initialize(_sortParam, 0, false);

        m_List = _list;
        m_Callback = _callback;
        m_MaxCell = _maxcell;

        // Row count is rounded up so a partial last row still appears, e.g. 5 entries with 2 cells
        // gives ceil(2.5) = 3 rows.
        m_ListView.Initialize(this, Mathf.CeilToInt((float)ListItemCount()/ ListItemCellCount()), 8, 10f); //Cell
        // Both switches receive true only when the list has at least one entry.
        SetAdditionalFunc(ListItemCount() > 0 ? true : false);
        DispSwitch(ListItemCount() > 0 ? true : false);
    }

    /// <summary>
    /// 一覧の更新
    /// </summary>
    public void ListRefresh(List<MasterHelpContents.MasterHelpContentsData> _list, int _maxcell = 2) {
        m_List = _list;
        m_MaxCell = _maxcell;

        DispSwitch(ListItemCount() > 0 ? true : false);
        // Only the row count is recomputed here; the callback stored by Initialize is kept.
        m_ListView.Refresh(Mathf.CeilToInt((float)ListItemCount() / ListItemCellCount()));
    }

    #region ListView.IListController メソッド

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh) {

    }


    /// <summary>
    /// 一覧の初期化
    /// </summary>
	public void OnInitItem(ListView.IListItem _listItem) {

	}

    /// <summary>
    /// 各アイテムの更新処理 
    /// </summary>
    public void OnUpdateItem(int idx, ListView.IListItem listItem) {

        // First and last entry index for this row, e.g. row 2 with 2 cells gives start 4 and end
        // 5.
        int startindex = idx* ListItemCellCount(); //*2
        int endindex = ((idx * ListItemCellCount()) + (ListItemCellCount() - 1));//*2


        // A row index past the data returns early and leaves the item untouched.
        if (startindex >= m_List.Count) { //ここは保険的な
            return;
        }

        HelpRightBaseListItem _listItem = (HelpRightBaseListItem)listItem;

        int count; //1度に描画する数
       
        // A last row that is only partly filled takes just the remaining entries: with 5 entries,
        // row 2 has end 5 >= 5, so count = 5 - 4 = 1, which keeps GetRange inside the list.
        if (endindex >= ListItemCount()) {
            count = ListItemCount() - startindex;
        }
        else {
            count = ListItemCellCount();
        }

        // Passes the row's start index so the item can report absolute entry indexes to the
        // callback.
        _listItem.Initialize(startindex, idx, m_List.GetRange(startindex, count), m_Callback, m_MaxCell);
    }
    #endregion

    #region overrideメソッド

    /// <summary>
    /// アイテム数
    /// </summary>
	protected override int ListItemCount() {
        return m_List.Count;
    }

    /// <summary>
    /// アイテム数の最大値
    /// </summary>
	protected override int ListItemMaxCount() {
        return 0;
    }

    protected override int ListItemCellCount() {
        return m_MaxCell;
    }


    /// <summary>
    /// ソート条件の設定
    /// </summary>
    protected override void SetSortParam(int _category, bool _order) {
        m_SortCategory1 = _category;
        m_SortOrder1 = _order;
        // DefaultSort returns 0 for every pair, so all entries compare as equal.
        m_SortAlgorithm = DefaultSort;
        // Ascending maps to 1 and descending to -1, for use as a multiplier.
        m_SortOrderValue1 = m_SortOrder1 ? 1 : -1;
       
    }

    /// <summary>
    /// ソート
    /// </summary>
    protected override void Sort(int _category, bool _order) {
        SetSortParam(_category, _order);
       
        // Sorts the shared list object in place, so the caller's list sees the new order.
        m_List.Sort((a, b) => {
            return m_SortAlgorithm(a, b);
        });
    }

    /// <summary>
    /// デフォルトのソート処理
    /// </summary>
    int DefaultSort(MasterHelpContents.MasterHelpContentsData a, MasterHelpContents.MasterHelpContentsData b) {
       
        return 0;
    }


    /// <summary>
    /// リソースアクセス用グループID取得
    /// </summary>
    protected override uint GetResSubGroupId() {
        return 11u;
    }
    #endregion
}
