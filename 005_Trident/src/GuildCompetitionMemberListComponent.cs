/*
 * Shows a guild competition member list through a ListView, one member per row. Initialize and
 * Refresh store the list and size the view to its count. The view then calls OnUpdateItem for each
 * visible row, which hands that member and the stored tap callback to a
 * GuildCompetitionMemberListRowItem. ShowIndicator only ever turns the indicator on.
 */
using System;
using System.Collections.Generic;
using static ListView;
using UnityEngine;

public class GuildCompetitionMemberListComponent : BaseListComponent, IListController
{
    [Header("----- GuildCompetitionMemberListComponent -----------------")]
    [SerializeField]
    private GameObject m_objIndicator;

    private List<MemberGuildCompetitionData> m_List;

    private Action<object> m_tapCallback;

    private readonly int MAX_CELL = 1;

    /// <summary>
    /// ListView
    /// </summary>
    public ListView View
    {
        get { return m_ListView; }
    }

    public void Initialize(List<MemberGuildCompetitionData> _list, Action<object> _callback)
    {
        m_List = _list;
        m_tapCallback = _callback;
        // The row count comes from the list at this moment; a later change in length needs Refresh
        // to resize the view.
        m_ListView.Initialize(this, m_List.Count);
    }

    /// <summary>
    /// インジケーターを表示する
    /// </summary>
    public void ShowIndicator()
    {
        m_objIndicator.SetActive(true);
    }
    /// <summary>
    /// リストを更新
    /// </summary>
    /// <param name="_list"></param>
    public void Refresh(List<MemberGuildCompetitionData> _list)
    {
        m_List = _list;
        // The list is stored by reference, so rows redrawn later read whatever the caller's list
        // holds then.
        m_ListView.Refresh(m_List.Count, true);
    }
    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
    }

    public void OnInitItem(ListView.IListItem listItem)
    {
    }
    public void OnUpdateItem(int _idx, ListView.IListItem _listItem)
    {
        // The view may ask for an index outside the current list; such rows are left as they are.
        if (_idx < 0 || _idx >= m_List.Count)
        {
            return;
        }
        GuildCompetitionMemberListRowItem rowItem = (GuildCompetitionMemberListRowItem)_listItem;
        rowItem.Initialize(_idx, m_List[_idx], m_tapCallback);
    }
    protected override int ListItemCount()
    {
        return m_List.Count;
    }
    protected override int ListItemMaxCount()
    {
        return 0;
    }
    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }
    protected override uint GetResSubGroupId()
    {
        return 14;
    }
}
