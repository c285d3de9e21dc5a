/*
 * A row item that spreads a slice of users across its fixed set of cells. It activates one cell
 * per user, hides the remaining cells, and gives each active cell its overall list index and the
 * shared callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;

public class GuildMemberDetailBaseItem : MonoBehaviour, ListView.IListItem {

    [SerializeField]
    protected List<GuildMemberDetailListItem> m_CellList;

    protected int m_Index;

    public virtual void Initialize(int _index, List<UserData> _list, int _disableListNum, Func<string, AlphaSplitAtlas> _getAtlas, System.Action<object> _callback, System.Action<object> _onLongCallback , System.Action<object> _onTapKickCallback = null, bool _isMyGuild = false
                                , System.Action<object> _onTapApplovalCallback = null , System.Action<object> _onTapDisApplovalCallback = null)
    {
        m_Index = _index;
        for (int i = 0; i < m_CellList.Count; i++)
        {
            if (i < _list.Count)
            {
                m_CellList[i].gameObject.SetActive(true);
                // The overall index assumes every row has m_CellList.Count cells. With four cells,
                // row 2 cell 1 gives 2*4+1 = 9, which is then compared with _disableListNum; a
                // value of -1 disables no cell.
                int its_Index = m_Index * m_CellList.Count + i;
                bool bIsDisable = (its_Index == _disableListNum);
                m_CellList[i].Initialize(its_Index, _list[i], bIsDisable, _getAtlas, _callback, _onLongCallback, _onTapKickCallback, _isMyGuild, _onTapApplovalCallback, _onTapDisApplovalCallback);
            }
            else
            {
                m_CellList[i].gameObject.SetActive(false);
            }
        }
    }
}
