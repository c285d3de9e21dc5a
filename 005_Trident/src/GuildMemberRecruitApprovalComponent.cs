/*
 * Shows pending join requests four to a row and forwards tap, approval and rejection actions for
 * each user. Initialize and ListUpdate both store the list, size the view as rows of four, toggle
 * the empty text, then update the move buttons. OnUpdateItem cuts the list into four-user slices
 * and hands each slice to a GuildMemberDetailBaseItem with no disabled entry, no kick callback and
 * the own-guild flag set. Sorting is a no-op, so requests stay in the order given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GuildMemberRecruitApprovalComponent : SortListComponent, ListView.IListController
{
    [SerializeField]
    private GameObject[] m_BtnMoveObjects;

    private List<UserData> m_List;

    private delegate int SortAlgorithm(uint _a, uint _b);

    private static int MAX_CELL = 4;
    private SortAlgorithm m_SortAlgorithm;

    private Action<object> m_OnTapCallback;
    private Action<object> m_OnLongTapCallback;
    private Action<object> m_OnTapApplovalCallback;
    private Action<object> m_OnTapDisApplovalCallback;

    private string m_NoneItemText;

    public void Initialize(List<UserData> _list, System.Action<object> _onCallback, System.Action<object> _onLongCallback, string _noneItemText,System.Action<object> _onTapApploval , System.Action<object> _onTapDisApploval)
    {
        Initialize(0,0,false);

        m_OnTapCallback = _onCallback;
        m_OnLongTapCallback = _onLongCallback;

        m_List = _list;
        m_NoneItemText = _noneItemText;

        m_OnTapApplovalCallback = _onTapApploval;
        m_OnTapDisApplovalCallback = _onTapDisApploval;

        // Ten requests give CeilToInt(10 / 4f) = 3 rows. The offset argument is 0 here.
        m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), 8, 0, false);
        DispSwitch(ListItemCount() > 0, m_NoneItemText);

        DispNextButton();
    }

    public void ListUpdate(List<UserData> _userData)
    {
        m_List = _userData;

        m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), false);
        DispSwitch(ListItemCount() > 0, m_NoneItemText);

        DispNextButton();
    }

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
    }

    public void OnInitItem(ListView.IListItem _listItem)
    {

    }

    public void OnUpdateItem(int _idx, ListView.IListItem _listItem)
    {

        // For ten requests and row 2, start_idx is 8 and addCount is 11, past the last index 9. So
        // count becomes 10 - 8 = 2 and the row shows two users.
        int start_idx = _idx * ListItemCellCount();
        int addCount = _idx * ListItemCellCount() + ListItemCellCount() - 1;
        if (start_idx >= ListItemCount())
        {
            return;
        }

        GuildMemberDetailBaseItem item = (GuildMemberDetailBaseItem)_listItem;

        int count;
        if (addCount >= ListItemCount())
        {
            count = ListItemCount() - start_idx;
        }
        else
        {
            count = ListItemCellCount();
        }
        // -1 matches no index, so no cell is disabled, and true makes every cell use the own-guild
        // layout.
        item.Initialize(_idx, m_List.GetRange(start_idx, count), -1, GetAtlas, m_OnTapCallback, m_OnLongTapCallback, null, true, m_OnTapApplovalCallback, m_OnTapDisApplovalCallback);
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

    private void DispNextButton()
    {
        bool isDispNext = true;

        // 申請中のユーザー数が上限数より少ない場合は表示しない
        if (m_List.Count <= MAX_CELL)
        {
            isDispNext = false;
        }

        for (int i = 0; i < m_BtnMoveObjects.Length; i++)
        {
            m_BtnMoveObjects[i].SetActive(isDispNext);
        }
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
