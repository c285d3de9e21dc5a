using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Row variant whose cells are FriendListLineInvitationListItem. It fills each one through Init
/// with its overall index, its entry and the tap callback, and hides cells beyond the slice.
/// </summary>
public class FriendListBaseLineInvitationItem : FriendListBaseItem {

    public override void Initialize(int _index, List<FriendListData> _list, Action<object> _callback, Action<object, bool> _btnTapCallback) {
        m_Index = _index;
        
        for(int i = 0; i < m_CellList.Count; i++) {
            // Every cell in m_CellList must be a FriendListLineInvitationListItem, because the as
            // cast gives null for any other type.
            FriendListLineInvitationListItem cell = m_CellList[i] as FriendListLineInvitationListItem;
            if(i < _list.Count) {
                cell.gameObject.SetActive(true);
                cell.Init(
                    m_Index * m_CellList.Count + i,
                    _list[i],
                    _callback
                );
            } else {
                cell.gameObject.SetActive(false);
            }
        }
    }
}
