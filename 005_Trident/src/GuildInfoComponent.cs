/*
 * Lists guild entries one per row and forwards tap, long-tap and cancel actions to the item for
 * each row. Initialize stores the callbacks and the list, sizes the list view to the entry count,
 * and toggles the empty-list text. ListRefresh swaps in a new list and redraws. OnUpdateItem binds
 * each visible row to the entry at the same index. Sorting is a no-op here, so rows keep the order
 * the caller supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GuildInfoComponent : SortListComponent, ListView.IListController
{
    [SerializeField]
    private RectTransform m_OffsetItem;

    private List<GuildListData> m_List;

    private delegate int SortAlgorithm(uint _a, uint _b);

    private SortAlgorithm m_SortAlgorithm;

    private Action<object> m_OnTapCallback;
    private Action<object> m_OnLongTapCallback;
    private Action<object> m_OnUesrRequestCancel;

    private string m_NoneItemText;

    private static int MAX_CELL = 1;

    public void Initialize(List<GuildListData> _list, System.Action<object> _onCallback, System.Action<object> _onLongCallback, string _noneItemText, System.Action<object> _onUesrRequestCancel = null)
    {
        Initialize(0,0,false);

        m_OnTapCallback = _onCallback;
        m_OnLongTapCallback = _onLongCallback;
        m_OnUesrRequestCancel = _onUesrRequestCancel;
        m_NoneItemText = _noneItemText;

        m_List = _list;
        // DispSwitch is first called with true. It is called again after the list view is built,
        // with the real non-empty result.
        DispSwitch(true, m_NoneItemText);

        float offset = 0;
        if (m_OffsetItem != null)
        {
            offset = m_OffsetItem.GetHeight();
        }
        // With one cell per row, the row count is simply the entry count.
        m_ListView.Initialize(this, ListItemCount(), 8, offset, false);
        DispSwitch(ListItemCount() > 0, m_NoneItemText);
    }

    public void ListRefresh(List<GuildListData> _list, bool _isListTop = true)
    {
        m_List = _list;

        m_ListView.Refresh(ListItemCount(), _isListTop);

        DispSwitch(ListItemCount() > 0, m_NoneItemText);
    }

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
    }

    public void OnInitItem(ListView.IListItem _listItem)
    {

    }

    public void OnUpdateItem(int _idx, ListView.IListItem _listItem)
    {
        // Indices outside the current list are ignored, which covers rows left over after
        // ListRefresh supplies a shorter list.
        if (_idx < 0 || _idx >= m_List.Count)
        {
            return;
        }
        GuildInfoListItem item = (GuildInfoListItem)_listItem;
        item.Initialize(_idx, m_List[_idx], GetAtlas, m_OnTapCallback, m_OnLongTapCallback, m_OnUesrRequestCancel);
    }

    protected override int ListItemCount()
    {
        return m_List.Count;
    }

    protected override int ListItemMaxCount()
    {

        // The maximum comes from PlayerManager's mMaxMapCount, not from the list size.
        return (int)SingletonMonoBehaviour<PlayerManager>.Instance.mMaxMapCount;
    }

    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }

    protected override void SetSortParam(int _category, bool _order)
    {
    }

    protected override void Sort(int _category, bool _order)
    {
    }

    protected override uint GetResSubGroupId()
    {
        return 15;
    }
}
