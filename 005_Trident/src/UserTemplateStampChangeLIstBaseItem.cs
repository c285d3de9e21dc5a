/*
 * One ListView row of stamp cells: cells with a matching entry in the slice are shown and
 * initialized, and the rest are hidden. Each cell's index is row times cell count plus position,
 * so with 3 cells row 2, cell 1 gets 7. That is the stamp's index in the whole list, which the
 * check and select callbacks use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//****************************************************************
/* < 制作内容 >
 *  定型スタンプのベースクラス
*/
//****************************************************************
public class UserTemplateStampChangeLIstBaseItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField] private List<UserTemplateStampChangeListItem> m_CellList;   // リストのセルリスト

    private int m_Index;

    /// <summary>
    /// リストの初期化
    /// </summary>
    public void Initialize(int _index, List<string> _list, System.Action<int> _select, System.Func<int, int> _check)
    {
        m_Index = _index;

        for (int i = 0; i < this.m_CellList.Count; i++)
        {
            if (i >= _list.Count)
            {
                // 表示するデータが無いセルは非表示
                this.m_CellList[i].gameObject.SetActive(false);
                continue;
            }

            this.m_CellList[i].gameObject.SetActive(true);
            this.m_CellList[i].Initialize(this.m_Index * this.m_CellList.Count + i, _list[i], _select, _check);
        }
    }
}
