/*
 * Shows guild members one per row. It uses a SizeListView whose row heights come from GetSize, or
 * the inherited fixed ListView when no SizeListView is assigned. Initialize stores the list, the
 * callbacks, the index of the one row to disable and the own-guild flag, builds the view, then
 * refreshes it with the requested scroll start. OnUpdateItem binds each row to a
 * GuildMemberDetailListItem, and OnIconLoaded redraws every processed item. Sorting is a no-op, so
 * members appear in the order given.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GuildMemberComponent : SortListComponent , MultiSizeListView.IMultiSizeListController , ListView.IListController
{
    [SerializeField]
    private RectTransform m_offset;

    [SerializeField]
    private SizeListView m_SizeListView;

    private List<UserData> m_List;

    private delegate int SortAlgorithm(uint _a, uint _b);

    private int m_nDisableListNum;

    private static int MAX_CELL = 1;
    private SortAlgorithm m_SortAlgorithm;

    private System.Action<object> m_OnTapCallback;
    private System.Action<object> m_OnLongTapCallback;
    private System.Action<object> m_OnTapKickCallback;
    private bool isListInit = false;
    private bool m_IsMyGuild = false;

    public void Initialize(List<UserData> _list, int _disableListNum,
        System.Action<object> _onCallback,
        System.Action<object> _onLongCallback, string _noneItemText,
        bool _isListStart,System.Action<object> _onKickCallback = null,bool _isMyGuild = false)
    {
        Initialize(0,0,false);

        m_OnTapCallback = _onCallback;
        m_OnLongTapCallback = _onLongCallback;
        m_OnTapKickCallback = _onKickCallback;
        m_List = _list;

        // Only the row whose index equals this value is drawn disabled, so a negative value
        // matches no row.
        m_nDisableListNum = _disableListNum;

        m_IsMyGuild = _isMyGuild;

        //! この呼び出しではスクロール開始位置指定できない為、別途対応
        if (!isListInit)
        {
            float offset = 0;
            if (m_offset != null)
            {
                offset = m_offset.GetHeight();
            }
            if (m_SizeListView != null)
            {
                // The SizeListView takes precedence; m_ListView is used only when no SizeListView
                // is assigned.
                m_SizeListView.Initialize(this, ListItemCount(), 8, offset, false);
            }
            else
            {
                m_ListView.Initialize(this, ListItemCount(), 8, offset, false);
            }
        }

        if (m_SizeListView != null)
        {
            // MAX_CELL is 1, so the row count equals the member count.
            m_SizeListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), _isListStart);
            // After each refresh, the view's rect is shifted by 0.01 on y.
            m_SizeListView.GetRectTransform().AddPosY(0.01f);
        }
        else
        {
            m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), _isListStart);
            m_ListView.GetRectTransform().AddPosY(0.01f);
        }
        DispSwitch(ListItemCount() > 0, _noneItemText);
    }

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
    }

    public void OnInitItem(ListView.IListItem _listItem)
    {

    }

    public void OnUpdateItem(int _idx, ListView.IListItem _listItem)
    {
        if (_idx < 0 || _idx >= m_List.Count)
        {
            return;
        }

        GuildMemberDetailListItem item = (GuildMemberDetailListItem)_listItem;

        // The disabled row is chosen by its position in m_List, so the index must refer to the
        // same list order that was passed in.
        bool bIsDisable = (_idx == m_nDisableListNum);
        item.Initialize(_idx, m_List[_idx], bIsDisable, GetAtlas , m_OnTapCallback, m_OnLongTapCallback, m_OnTapKickCallback , m_IsMyGuild);
    }

    protected override void OnIconLoaded()
    {
        if (m_SizeListView != null)
        {
            // Each processed item reruns UpdateDisplay from its cached data, disable flag and
            // atlas getter, so the rows are redrawn without being rebound.
            m_SizeListView.ProcessItem((ListView.IListItem item) => {
                GuildMemberDetailListItem its = item as GuildMemberDetailListItem;
                its.UpdateDisplay();
            });
            return;
        }
        m_ListView.ProcessItem((ListView.IListItem item) => {

            GuildMemberDetailListItem its = item as GuildMemberDetailListItem;

            //! ListItemを更新する
            its.UpdateDisplay();
        });
    }

    #region MultiSizeListView
    public Vector2 GetSize(int index)
    {
        // An out-of-range index reports a zero size instead of throwing.
        if (index < 0 || m_List.Count <= index)
        {
            return Vector2.zero;
        }

        UserData its = m_List[index];
        // Width stays zero. Height comes from CalculateHeight with the own-guild flag, which
        // follows the same rules SetParam uses to size the item.
        return new Vector2(0 , GuildMemberDetailListItem.CalculateHeight(m_IsMyGuild, its));
    }
    #endregion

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
        return 14;
    }
}
