/*
 * A scrollable grid for picking user units into a group. The column count is the scroll rect width
 * divided by 156, clamped to 1..8, and the list view gets one row per ceil(count / columns). The
 * list view calls OnUpdateItem for each visible row; that method cuts the row's slice out of
 * m_List and hands it, with the selection callbacks, to UnitGroupingListBaseItem. Sorting chains a
 * primary key, an optional secondary key and a final unitId comparison, and the chosen keys are
 * saved to PlayerManager unless m_IsTraining is set. CurrentUnitData, NextUnitData and
 * PrevUnitData look units up by UserUnitId in the sorted order, and next and previous wrap around
 * the ends.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using static ListView;            
using UnityUI;

public class UnitGroupingListComponent : SortListComponent, IListController
{
    GameObject m_test;
    const int ONE_CELL_WIDTH = 156;

    /// <summary>
    /// Upper bound on columns in ListItemCellCount; it is also passed to m_ListView.Initialize.
    /// </summary>
    const int MAX_CELL_COUNT = 8;

    List<UserUnitData> m_List;
    
    /// <summary>
    /// Holds 3 until Initialize or ListRectChangedAction measure the real width.
    /// </summary>
    int m_CellCount = 3;

    /// <summary>
    /// order is +1 or -1 and is multiplied into the raw difference, so -1 reverses the direction.
    /// </summary>
    private delegate int SortAlgorithm(UserUnitData a, UserUnitData b, int order);
    SortAlgorithm m_SortAlgorithm1;
    /// <summary>
    /// Secondary key; null means no secondary comparison is made.
    /// </summary>
    SortAlgorithm m_SortAlgorithm2;

    Action<int, ulong> m_CallbackSelect;
    Func<ulong, int> m_CallbackIndexCheck;
    Func<ulong, bool> m_CallbackActiveCheck;
    static readonly UnityEngine.Color32 POPUP_TAPGUARD_COLOR = new Color32(35, 11, 2, 242);

    /// <summary>
    /// Defaults used until Initialize runs. With them no selection limit is ever reached and every
    /// unit is allowed. Initialize always replaces m_IsMaxSelected, but replaces m_IsLimitedSelect
    /// only when a non-null delegate is given.
    /// </summary>
    Func<bool> m_IsMaxSelected = () => { return false; };
    Func<uint, bool> m_IsLimitedSelect = (uint uId) => { return true; };
    bool m_IsTraining = false;
    bool m_IsIconLoadEnd;

    /// <summary>
    /// Order matters: the sort categories are added before Sort, and _init and
    /// m_ListView.Initialize run after Sort, so both see the sorted order.
    /// </summary>
    public void Initialize(List<UserUnitData> _list, int _sortParam, int _sortParam2, bool _isTutorial, Action<int, ulong> _select, Func<ulong, int> _indexCheck, Func<ulong, bool> _activeCheck, Action<ulong> _init, Func<bool> _isMaxSelected, Func<uint, bool> _isLimitedSelect)
    {
        m_IsIconLoadEnd = false;

        m_IsTraining = _isTutorial;

        Initialize(_sortParam, _sortParam2, m_IsTraining);
       
        if (m_IsTraining)
        {
            SetAdditionalFunc(false, false);
        }
        else
        {
            SetAdditionalFunc(true, true);
        }
        
        m_IsMaxSelected = _isMaxSelected;

        if (_isLimitedSelect != null)
        {
            m_IsLimitedSelect = _isLimitedSelect;
        }

        // The width comes from the scroll rect, so the column count follows the layout width.
        m_ScrollWitdh = m_ScrollRect.rect.width;
        // Example: a width of 500 gives 3 columns (500 / 156 = 3.2, truncated); ListItemCellCount
        // keeps this between 1 and 8.
        m_CellCount = (int)(m_ScrollWitdh / ONE_CELL_WIDTH);

        m_List = _list;
        
        m_CallbackSelect = _select;
        m_CallbackIndexCheck = _indexCheck;
        m_CallbackActiveCheck = _activeCheck;

        // ソート適用.
        m_SortCategoryList.Add((int)SortDefine.Category.SORT_TIME);
        m_SortCategoryList.Add((int)SortDefine.Category.SORT_LEVEL);
        m_SortCategoryList.Add((int)SortDefine.Category.SORT_TYPE);
        m_SortCategoryList.Add((int)SortDefine.Category.SORT_ELEMENT);

        // Uses the private four-argument Sort; the two-argument override does nothing.
        Sort(m_SortCategory1, m_SortOrder1, m_SortCategory2, m_SortOrder2);

        if (_init != null && m_List.Count > 0)
        {
            // Reads the first item after sorting; an empty list selects nothing.
            _init.Invoke(m_List[0].UserUnitId);
        }
        
        // The float division keeps the last partial row. Example: 10 units in 3 columns gives
        // ceil(3.33) = 4 rows, whereas integer division would give 3 and drop the tenth unit.
        m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), MAX_CELL_COUNT);
    }

    public void ParamUpdate(List<UserUnitData> _list)
    {
        m_List = _list;

        // 更新時はセレクトの並び替えは行わない
        Sort(m_SortCategory1, m_SortOrder1);

        ListRefresh();

        // Shows the "List_LimitBreakMaterialNone" message when the list is empty.
        DispSwitch(ListItemCount() > 0 ? true : false, TextGetter.Get("List_LimitBreakMaterialNone"));

        UpdateDispCount(ListItemCount(), ListItemMaxCount());
    }

    /// <summary>
    /// Recomputes the row count from the current list and column count; the second argument is
    /// false here, while CallSort passes true.
    /// </summary>
    public void ListRefresh()
    {
        m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), false);
    }

    /// <summary>
    /// 選択したユニットまでまで移動
    /// </summary>
    public void ListPosChange(ulong _initSelected)
    {
        // Stays at row 0 when the id is not found.
        int _index = 0;

        for(int _i = 0;_i < m_List.Count;_i++)
        {
            if(m_List[_i].UserUnitId == _initSelected)
            {
                // Converts the list index to a row. Example: index 7 with 3 columns gives row 2.
                _index = _i / ListItemCellCount();
                break;
            }
        }
        m_ListView.ScrollListView(_index, true, false);
    }

    #region - LIST VIEW -

    /// <summary>
    /// Re-measures the column count after a layout change and refreshes, because the row count
    /// depends on it.
    /// </summary>
    protected override void ListRectChangedAction()
    {
        m_ScrollWitdh = m_ScrollRect.rect.width;
        m_CellCount = (int)(m_ScrollWitdh / ONE_CELL_WIDTH);

        ListRefresh();
    }

    /// <summary>
    /// Ignores items of any other type, and leaves the animator alone while a refresh is in
    /// progress.
    /// </summary>
    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
        if (!(item is UnitGroupingListBaseItem)) return;

        UnitGroupingListBaseItem unitListItem = (UnitGroupingListBaseItem)item;

        if (!isRefresh)
        {
            unitListItem.OnAnimationStart(enable);
        }
    }

    public void OnInitItem(IListItem _listItem)
    {
    }

    /// <summary>
    /// Example: row 3, 3 columns, 10 units. startIndex 9 and endIndex 11; since 11 is at or past
    /// 10, count = 1 and the slice is GetRange(9, 1).
    /// </summary>
    public void OnUpdateItem(int idx, IListItem listItem)
    {
        int startIndex = (idx * ListItemCellCount());
        int endIndex = (idx * ListItemCellCount()) + (ListItemCellCount() - 1);

        // Rows past the data get no update, which also keeps GetRange from reading past the end of
        // the list.
        if (startIndex >= ListItemCount()) return;

        UnitGroupingListBaseItem unitListItem = (UnitGroupingListBaseItem)listItem;
        int count;

        if (endIndex >= ListItemCount())
        {
            count = (ListItemCount() - startIndex);
        }
        else
        {
            count = ListItemCellCount();
        }

        unitListItem.Initialize(idx, ListItemCellCount(), m_List.GetRange(startIndex, count), m_CallbackSelect, m_CallbackIndexCheck, m_CallbackActiveCheck, GetAtlas, m_IsMaxSelected, m_IsLimitedSelect);
    }

    protected override int ListItemCount()
    {
        return m_List.Count;
    }

    protected override int ListItemMaxCount()
    {
        // Capacity reported by PlayerManager, shown next to the count in UpdateDispCount.
        return (int)SingletonMonoBehaviour<PlayerManager>.Instance.mMaxUnitCount;
    }

    protected override int ListItemCellCount()
    {
        // Keeps the column count from going to 0 on a very narrow rect or above 8 on a wide one.
        return Mathf.Clamp(m_CellCount, 1, MAX_CELL_COUNT);
    }
    #endregion

    #region - SORTER -

    /// <summary>
    /// A no-op; the category settings go through the private overloads below.
    /// </summary>
    protected override void SetSortParam(int _category, bool _order)
    {
        // 初期読み込み用.
        return;
    }

    /// <summary>
    /// The stored value is |category| times +1 or -1, so the sign holds the order. Example:
    /// category 2 in descending order is saved as -2.
    /// </summary>
    private void SetSortParam(int _category1, bool _order1, int _category2, bool _order2)
    {
        SetSortParam(_category1, _order1, true, ref m_SortAlgorithm1, ref m_SortCategory1, ref m_SortOrder1, ref m_SortOrderValue1);
        SetSortParam(_category2, _order2, false, ref m_SortAlgorithm2, ref m_SortCategory2, ref m_SortOrder2, ref m_SortOrderValue2);

        if (!m_IsTraining)
        {
            // ソート状態の保存.
            SingletonMonoBehaviour<PlayerManager>.Instance.SetSortParam(GetSortScene(), Mathf.Abs(m_SortCategory1) * m_SortOrderValue1);
            SingletonMonoBehaviour<PlayerManager>.Instance.SetSortParam(GetSortScene2(), Mathf.Abs(m_SortCategory2) * m_SortOrderValue2);
        }
    }

    /// <summary>
    /// Maps a category to its comparer. An unknown category falls back to the UserUnitId comparison
    /// for the primary key and to none for the secondary key. In training mode the primary key
    /// becomes DefaultSort and the secondary is dropped, but the category and order are still
    /// recorded.
    /// </summary>
    private void SetSortParam(int _inCategory, bool _inOrder, bool _isFirst, ref SortAlgorithm _algorithm, ref int _sortCategory, ref bool _sortOrder, ref int _sortOrderValue)
    {
        _sortCategory = _inCategory;
        _sortOrder = _inOrder;

        switch (_sortCategory)
        {
            case (int)SortDefine.Category.SORT_TIME:
                _algorithm = GetTimeSort;
                break;
            case (int)SortDefine.Category.SORT_LEVEL:
                _algorithm = LvSort;
                break;
            case (int)SortDefine.Category.SORT_TYPE:
                _algorithm = TypeSort;
                break;
            case (int)SortDefine.Category.SORT_ELEMENT:
                _algorithm = ElementSort;
                break;
            default:
                if(_isFirst)
                { 
                    _algorithm = GetTimeSort;
                }
                else
                {
                    _algorithm = null;
                }
                break;
        }

        if (m_IsTraining)
        {
            if (_isFirst)
            {
                _algorithm = DefaultSort;
            }
            else
            {
                _algorithm = null;
            }
        }

        // true gives +1 and false gives -1; the comparers multiply this into their result.
        _sortOrderValue = (_sortOrder) ? 1 : -1;
    }

    /// <summary>
    /// Re-sorts with both stored keys and refreshes the view, passing true as the second flag.
    /// </summary>
    protected override void CallSort()
    {
        Sort(m_SortCategory1, m_SortOrder1, m_SortCategory2, m_SortOrder2);

        m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), true);
    }

    protected override void Sort(int _category, bool _order)
    {
        // 初期読み込み用.
        return;
    }

    /// <summary>
    /// Builds the comparison chain: primary key, then secondary key if one is set, then unitId.
    /// Units equal on every earlier key are ordered by unitId.
    /// </summary>
    private void Sort(int _category1, bool _order1, int _category2, bool _order2)
    {
        SetSortParam(_category1, _order1, _category2, _order2);

        m_List.Sort(delegate(UserUnitData a, UserUnitData b)
        {
            int result = m_SortAlgorithm1(a, b, m_SortOrderValue1);

            if (result != 0)
            {
                return result;
            }
            
            if (m_SortAlgorithm2 != null)
            {
                result = m_SortAlgorithm2(a, b, m_SortOrderValue2);

                if (result != 0)
                {
                    return result;
                }
            }

            return DefaultSort(a, b, 0);
        });
    }

    /// <summary>
    /// order is ignored, so the final tie-break always orders by ascending unitId.
    /// </summary>
    private int DefaultSort(UserUnitData a, UserUnitData b, int order)
    {
        return (int)(a.unitId - b.unitId);
    }

    /// <summary>
    /// Compares by UserUnitId, each value cast to int first, and scales the result by order.
    /// </summary>
    private int GetTimeSort(UserUnitData a, UserUnitData b, int order)
    {
        int result = (int)(a.UserUnitId) - (int)(b.UserUnitId);

        return result * order;
    }

    private int LvSort(UserUnitData a, UserUnitData b, int order)
    {
        int result = a.level - b.level;

        return result * order;
    }

    private int TypeSort(UserUnitData a, UserUnitData b, int order)
    {
        int result = (int)(a.unitType - b.unitType);

        return result * order;
    }

    private int ElementSort(UserUnitData a, UserUnitData b, int order)
    {
        int result = (int)(a.unitElement - b.unitElement);

        return result * order;
    }

    /// <summary>
    /// Virtual so that a subclass can save its sort state under different scenes.
    /// </summary>
    protected virtual UserConfigData.eSortScene GetSortScene()
    {
        return UserConfigData.eSortScene.Unit1;
    }

    protected virtual UserConfigData.eSortScene GetSortScene2()
    {
        return UserConfigData.eSortScene.Unit2;
    }
    #endregion
   
    #region - CALLBACK -

    public void OnClickCategorySortRedBack()
    {
        // Opens the category sort popup with the dark tap-guard colour.
        OnClickCategorySort(POPUP_TAPGUARD_COLOR);
    }

    protected override void OnIconLoaded()
    {
        base.OnIconLoaded();

        // IsRefresh reports this flag; Initialize sets it back to false.
        m_IsIconLoadEnd = true;
    }

    #endregion

    protected override uint GetResSubGroupId()
    {
        return 1;
    }

    /// <summary>
    /// キャンバス設定
    /// </summary>
    protected override int GetCanvasSortingOrder()
    {
        return 1;
    }

    /// <summary>
    /// 今表示しているユニットの要素を取得
    /// </summary>
    public UserUnitData CurrentUnitData(ulong _userUnitId)
    {
        // FindIndex returns -1 when no unit has this id, and the error log below reports that
        // case.
        int _index = m_List.FindIndex(data => data.UserUnitId == _userUnitId);

        if (_index == -1)
        {
            Debug.LogError("想定外");
        }

        return m_List[_index];
    }

    /// <summary>
    /// 次に表示するユニットの要素を取得
    /// </summary>
    public UserUnitData NextUnitData(ulong _userUnitId)
    {
        int _index = m_List.FindIndex(data => data.UserUnitId == _userUnitId);

        if (_index == -1)
        {
            Debug.LogError("想定外");
        }

        // Wraps from the last unit to the first. Example: 5 units at index 4 load index 0.
        int _loadIndex = (_index + 1) == m_List.Count ? 0 : (_index + 1);
        return m_List[_loadIndex];
    }

    /// <summary>
    /// 前に表示するユニットの要素を取得
    /// </summary>
    public UserUnitData PrevUnitData(ulong _userUnitId)
    {
        int _index = m_List.FindIndex(data => data.UserUnitId == _userUnitId);


        if (_index == -1)
        {
            Debug.LogError("想定外");
        }

        // Wraps from the first unit to the last. Example: 5 units at index 0 load index 4.
        int _loadIndex = (_index - 1) < 0 ? (m_List.Count - 1) : (_index - 1);
        return m_List[_loadIndex];
    }

    public bool IsRefresh()
    {
        return m_IsIconLoadEnd;
    }

    public bool IsListUpdate()
    {
        return m_ListView.IsListUpdate();
    }
}
