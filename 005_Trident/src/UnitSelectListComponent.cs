/*
 * Shows the user's units as a grid of six cells per row inside a sortable ListView. Initialize
 * stores the unit list and the owner's select and check callbacks, registers four sort categories,
 * and sorts the list in place. It then builds the view with one row per six units and updates the
 * owned/max counter. For each row it draws, the ListView calls OnUpdateItem, which slices that
 * row's units from the sorted list and hands them, with both callbacks, to the row item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitSelectListComponent : SortListComponent, ListView.IListController
{
    // 1列のセル数
    private static int MAX_CELL = 6;

    /// <summary>
    /// The caller's list, sorted in place by Sort, so the caller sees the new order as well.
    /// </summary>
    private List<UserUnitData> m_List;
    private SortAlgorithm m_SortAlgorithm;

    private Action<int, ulong> m_CallbackSelect;
    private Func<ulong, int> m_CallbackCheck;

    // ソート処理定義
    private delegate int SortAlgorithm(UserUnitData a, UserUnitData b);

    /// <summary>
    /// リストの初期化
    /// </summary>
    public void Initialize(List<UserUnitData> _list, int _sortParam, Action<int, ulong> _select, Func<ulong, int> _check)
    {
        // 基底クラスの初期化
        this.Initialize(_sortParam, 0, false);

        // 追加機能の有効設定
        this.SetAdditionalFunc(true, true);

        // リスト情報の設定
        this.m_List = _list;

        // コールバックの設定
        this.m_CallbackSelect = _select;
        // Both callbacks are only stored here. They reach each unit cell through OnUpdateItem.
        this.m_CallbackCheck = _check;

        // ソートボタンにカテゴリ情報を追加
        m_SortCategoryList.Add((int)UserConfigData.eSortType.TIME);
        m_SortCategoryList.Add((int)UserConfigData.eSortType.COST);
        m_SortCategoryList.Add((int)UserConfigData.eSortType.UNIT_LEVEL);
        m_SortCategoryList.Add((int)UserConfigData.eSortType.UNIT_RARITY);

        // 現在のソート情報でリストをソート
        this.Sort(this.m_SortCategory1, this.m_SortOrder1);

        // リストビュー初期化
        this.m_ListView.Initialize(this, Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()));

        // リスト表示切り替え
        this.DispSwitch(this.ListItemCount() > 0 ? true : false, TextGetter.Get("List_UnitNone"));

        // 所持数の表示を更新
        this.UpdateDispCount(this.ListItemCount(), this.ListItemMaxCount());
    }

    /// <summary>
    /// リストアイテムのリフレッシュ
    /// </summary>
    public void ListRefresh()
    {
        // The row count is the unit count over six, rounded up: 13 units give 3 rows, and 0 units
        // give 0 rows.
        this.m_ListView.Refresh(Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()));
    }

    /// <summary>
    /// リストの項目更新開始時コールバック
    /// </summary>
    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
    }

    /// <summary>
    /// アイテム初期化時にListView側から呼ばれるコールバック
    /// </summary>
    public void OnInitItem(ListView.IListItem _listItem)
    {
    }

    /// <summary>
    /// アイテム更新時にListView側から呼ばれるコールバック
    /// </summary>
    public void OnUpdateItem(int idx, ListView.IListItem listItem)
    {
        // リストのカウント計算
        int index_min = idx * this.ListItemCellCount();
        // Row idx covers list indices idx*6 through idx*6+5; for row 2 that is 12 to 17.
        int index_max = idx * this.ListItemCellCount() + (this.ListItemCellCount() - 1);

        // リストの最大カウントを超えていたら操作しない
        if (index_min >= this.ListItemCount()) { return; }

        // リストアイテムの取得
        UnitSelectListBaseItem item = (UnitSelectListBaseItem)listItem;

        int list_count;
        // The last row may be partial. With 13 units, row 2 starts at 12 and its end of 17 passes
        // the count, so only 13-12 = 1 unit is sliced.
        if (index_max >= this.ListItemCount())
        {
            list_count = this.ListItemCount() - index_min;      // リストの最大数にマスクする
        }
        else
        {
            list_count = this.ListItemCellCount();              // カウント最大
        }

        // アイテムの初期化
        item.Initialize(idx, this.m_List.GetRange(index_min, list_count), this.m_CallbackSelect, m_CallbackCheck, null, this.GetAtlas);
    }

    /// <summary>
    /// コンポーネントが管理するリストアイテム数取得
    /// </summary>
    protected override int ListItemCount()
    {
        return this.m_List.Count;
    }
    protected override int ListItemMaxCount()
    {
        // The max shown beside the item count in the owned counter comes from PlayerManager.
        return (int)SingletonMonoBehaviour<PlayerManager>.Instance.mMaxUnitCount;
    }

    /// <summary>
    /// 1列のセル数取得
    /// </summary>
    /// <returns></returns>
    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }

    /// <summary>
    /// ソート情報設定
    /// </summary>
    protected override void SetSortParam(int _category, bool _order)
    {
        this.m_SortCategory1 = _category;
        this.m_SortOrder1 = _order;

        UserConfigData.eSortType sortType = (UserConfigData.eSortType)_category;
        // Every category, including cost, level and rarity, resolves to GetTimeSort here.
        switch (sortType)
        {
            case UserConfigData.eSortType.TIME:
                this.m_SortAlgorithm = GetTimeSort;
                break;
            default:
                this.m_SortAlgorithm = GetTimeSort;
                break;
        }

        // Ascending maps to +1 and descending to -1, and the comparers multiply their difference
        // by this value. The saved setting packs category and direction into one int, so category
        // 3 descending is stored as -3.
        this.m_SortOrderValue1 = this.m_SortOrder1 ? 1 : -1;

        // ソート設定をマネージャーに記憶させる
        SingletonMonoBehaviour<PlayerManager>.Instance.SetSortParam(UserConfigData.eSortScene.Unit1, Mathf.Abs(this.m_SortCategory1) * this.m_SortOrderValue1);
    }

    /// <summary>
    /// リスト情報ソート
    /// </summary>
    protected override void Sort(int _category, bool _order)
    {
        this.SetSortParam(_category, _order);
        // The comparer reads m_SortAlgorithm when it is called, so SetSortParam must run before
        // the sort, as it does on the line above.
        this.m_List.Sort((UserUnitData a, UserUnitData b) =>
        {
            return this.m_SortAlgorithm(a, b);
        });
    }

    // 念のため同条件になったときの初期ソート関数
    private int DefaultSort(UserUnitData a, UserUnitData b)
    {
        return (int)(a.unitId - b.unitId);
    }

    // 時間
    private int GetTimeSort(UserUnitData a, UserUnitData b)
    {
        // Compares by UserUnitId scaled by the order sign. Equal ids fall back to DefaultSort on
        // unitId, which ignores the sort direction.
        int compare = (int)a.UserUnitId - (int)b.UserUnitId;
        return compare != 0 ? compare * this.m_SortOrderValue1 : this.DefaultSort(a, b);
    }

    // レベル
    private int LvSort(UserUnitData a, UserUnitData b)
    {
        int compare = a.level - b.level;
        return compare != 0 ? compare * this.m_SortOrderValue1 : this.DefaultSort(a, b);
    }

    /// <summary>
    /// リスト部品表示用のサブグループ取得
    /// </summary>
    protected override uint GetResSubGroupId()
    {
        return (uint)IconResource.eResSubGroup.MIDDLE;
    }
}
