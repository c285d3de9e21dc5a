/*
 * Fills one row of the friend list: one child cell is activated and initialized per entry in the
 * given slice, and the remaining cells are hidden.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

//! フレンド一覧の共通セル
public class FriendListBaseItem : MonoBehaviour, ListView.IListItem
{

    [SerializeField]
    protected List<FriendListItem> m_CellList;

    protected int m_Index = 0;

    public virtual void Initialize(int _index, List<FriendListData> _list, Action<object> _callback, Action<object, bool> _btnTapCallback)
    {
        m_Index = _index;

        for (int i = 0; i < m_CellList.Count; i++)
        {
            if (i < _list.Count)
            {
                m_CellList[i].gameObject.SetActive(true);
                // _list holds only this row's slice, so cell i reads _list[i]. Its overall index
                // is row × cells + i; for example, row 3 with two cells gives 6 and 7.
                m_CellList[i].Initialize(m_Index * m_CellList.Count + i , _list[i], _callback);
            }
            else
            {
                m_CellList[i].gameObject.SetActive(false);
            }
        }

    }

}
