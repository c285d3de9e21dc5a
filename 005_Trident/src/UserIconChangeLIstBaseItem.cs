/*
 * One ListView row of user icon cells: it fills as many cells as the slice has entries and hides
 * the rest. Each shown cell gets its icon id, the shared callbacks, and a list index computed from
 * the row number and the cell count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//****************************************************************
/* < 制作内容 >
 *  ユーザアイコンのベースクラス
*/
//****************************************************************
public class UserIconChangeLIstBaseItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField] private List<UserIconChangeListItem> m_CellList;   // リストのセルリスト

    private int m_Index;
    /// <summary>
    /// リストの初期化
    /// </summary>

    public void Initialize(int _index, List<uint> _list, System.Action<uint> _select, System.Func<uint, int> _selectcheck, System.Func<uint, int> _equipcheck, System.Func<string, UnityUI.AlphaSplitAtlas> _getAtlas)
    {
        m_Index = _index;

        for (int i = 0; i < this.m_CellList.Count; i++)
        {
            if (i < _list.Count)
            {
                this.m_CellList[i].gameObject.SetActive(true);
                // For row 3 with 6 cells, cell 2 receives index 3*6+2 = 20, its position in the
                // full list.
                this.m_CellList[i].Initialize(this.m_Index * this.m_CellList.Count + i, _list[i], _select, _selectcheck, _equipcheck, _getAtlas);
            }
            else
            {
                // リストから部品が足りないのでディスプレイを下げる
                this.m_CellList[i].gameObject.SetActive(false);
            }
        }
    }
}
