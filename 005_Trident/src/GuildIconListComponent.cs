/*
 * Shows a sortable grid of guild icon ids, six per row, and reports taps on them. Initialize
 * stores the selected id, the list and the tap callback, sorts the list ascending by id, and
 * builds the list view with one row for each group of six. OnUpdateItem later cuts that sorted
 * list into the slice each row item shows. ListUpdate changes only the highlighted id and redraws
 * the rows, keeping the existing list and its order. m_List is held by reference, so it must be
 * set before Sort or any row update runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class GuildIconListComponent : SortListComponent, ListView.IListController
{
    [SerializeField]
    private RectTransform m_Offest;

    private List<uint> m_List;

    private System.Action<uint> m_ItemTapCallback;

    private delegate int SortAlgorithm(uint a, uint b);

    private SortAlgorithm m_SortAlgorithm;

    private static int MAX_CELL = 6;

    private uint m_SelectIconId;

    public void Initialize(uint _selectIconId, List<uint> _list,System.Action<uint> _itemTapCallback)
    {
        m_SelectIconId=_selectIconId;
        // The base initialization runs first. The list and callback are assigned after it and
        // before Sort, which reads m_List.
        Initialize(0,0,false);

        m_List = _list;

        m_ItemTapCallback = _itemTapCallback;

        // Sorting reorders the caller's list object in place, so the caller sees the new order
        // too.
        Sort(m_SortCategory1, m_SortOrder1);

        float offset = 0;
        if (m_Offest != null)
        {
            offset = m_Offest.GetHeight();
        }
        // The row count rounds up: 13 icons give CeilToInt(13 / 6f) = 3 rows, and the last row
        // holds one icon.
        m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), 8, offset, false);
        DispSwitch(ListItemCount() > 0, TextGetter.Get("Guild_Icon_List_None"));
    }

    public void ListUpdate(uint _selectId)
    {
        m_SelectIconId=_selectId;
        m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), false);
        DispSwitch(ListItemCount() > 0, TextGetter.Get("Guild_Icon_List_None"));
    }

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
        //! just do nothing.
    }

    public void OnInitItem(ListView.IListItem _listItem)
    {

    }

    public void OnUpdateItem(int idx, ListView.IListItem listItem)
    {
        // Row idx covers entries idx*6 to idx*6+5. For 13 icons and idx 2, start_idx is 12 and
        // addCount is 17, which is past the end, so count becomes 13 - 12 = 1.
        int start_idx = idx * ListItemCellCount();
        int addCount = idx * ListItemCellCount() + ListItemCellCount() - 1;
        if (start_idx >= ListItemCount())
        {
            return;
        }
        GuildIconListBaseItem item = (GuildIconListBaseItem)listItem;

        int count;
        if (addCount >= ListItemCount())
        {
            count = ListItemCount() - start_idx;
        }
        else
        {
            count = ListItemCellCount();
        }

        item.Initialize(idx, m_SelectIconId,m_List.GetRange(start_idx, count), GetAtlas, m_ItemTapCallback);
    }

    protected override int ListItemCount()
    {
        return m_List.Count;
    }

    protected override int ListItemMaxCount()
    {

        return m_List.Count;
    }

    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }

    protected override void SetSortParam(int _category, bool _order)
    {
        m_SortCategory1 = _category;
        m_SortOrder1 = _order;

        m_SortAlgorithm = DefaultSort;

        // This is 1 when _order is true and -1 otherwise.
        m_SortOrderValue1 = m_SortOrder1 ? 1 : -1;
    }

    protected override void Sort(int _category, bool _order)
    {
        SetSortParam(_category, _order);
            
        // The sort is ascending by id, so ids 7, 3, 5 become 3, 5, 7.
        m_List.Sort( ((uint a, uint b) => {
            return m_SortAlgorithm(a,b);
        }));

    }

    int DefaultSort(uint a, uint b)
    {
        return (int)a-(int)b;
    }

    protected override uint GetResSubGroupId()
    {
        return 15;
    }
}
