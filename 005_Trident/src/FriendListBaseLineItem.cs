/*
 * Row variant for FriendListLineItem cells. Unlike the base row, it passes the button callback
 * through to each cell's Init as well as the tap callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// よく一緒に遊ぶ人
/// </summary>
public class FriendListBaseLineItem : FriendListBaseItem {

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_list"></param>
    /// <param name="_callback"></param>
    /// <param name="_btnTapCallback"></param>
    public override void Initialize(int _index, List<FriendListData> _list, Action<object> _callback, Action<object, bool> _btnTapCallback) {
        m_Index = _index;

        for(int i = 0; i < m_CellList.Count; i++) {
            // Every cell must be a FriendListLineItem, because the as cast gives null for any
            // other type.
            FriendListLineItem cell = m_CellList[i] as FriendListLineItem;
            if(i < _list.Count) {
                cell.gameObject.SetActive(true);
                // The overall index matches the base row; for example, row 1 with two cells gives
                // 2 and 3.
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
