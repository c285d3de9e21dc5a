using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Row variant for FriendListWaitApprovalItem cells. It hands each cell the button callback, which
/// the cell calls with true to approve and false to reject.
/// </summary>
public class FriendListBaseWaitApprovalItem : FriendListBaseItem {

    public override void Initialize(int _index, List<FriendListData> _list, Action<object> _callback, Action<object, bool> _btnTapCallback) {
        m_Index = _index;

        for(int i = 0; i < m_CellList.Count; i++) {
            // Every cell must be a FriendListWaitApprovalItem, because the as cast gives null for
            // any other type.
            FriendListWaitApprovalItem cell = m_CellList[i] as FriendListWaitApprovalItem;
            if(i < _list.Count) {
                cell.gameObject.SetActive(true);
                cell.Init(
                    m_Index * m_CellList.Count + i,
                    _list[i],
                    _callback,
                    _btnTapCallback
                );
            } else {
                cell.gameObject.SetActive(false);
            }
        }
    }
}
