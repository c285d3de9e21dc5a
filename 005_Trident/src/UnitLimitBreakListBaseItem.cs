/*
 * Fills one row of the limit-break list. Each cell that has a unit in the slice is shown and
 * initialized with its global index, row times cell count plus column. The remaining cells are
 * hidden, so a short last row shows fewer cells.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using UnityEngine.UI;
using UnityUI;

public class UnitLimitBreakListBaseItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField]
    private List<UnitLimitBreakListItem> m_CellList;

    int m_Index;

    public void Initialize(int _index, List<UserUnitData> _list, Action<ulong> _select, Func<ulong, bool> _check, Func<string, AlphaSplitAtlas> _getAtlas)
    {
        m_Index = _index;

         for(int i = 0;i < m_CellList.Count;i++)
        {
            if (i < _list.Count)
            {
                m_CellList[i].gameObject.SetActive(true);

                // The stride here is m_CellList.Count, so this index matches the data index only
                // when every row holds a full set of cells.
                m_CellList[i].Initialize(m_Index * m_CellList.Count + i, _list[i], _select, _check, _getAtlas);
            }
            else
            {
                m_CellList[i].gameObject.SetActive(false);
            }
        }
    }

}
