/*
 * Fills one row of an icon selection list from a slice of icon IDs, activating one cell per ID and
 * hiding the rest. Each cell gets its overall index, the currently selected icon ID, its own ID,
 * the atlas getter and the tap callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// アイコン選択リストの各項目リスト
/// </summary>
public class GuildIconListBaseItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField]
    private List<GuildIconListItem> m_CellList;

    private int m_Index;


    //--------------------------------------------------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(int _index, uint _selectIconId, List<uint> _list, Func<string, AlphaSplitAtlas> _getAtlas, Action<uint> _iconTapCallback)
    {
        m_Index = _index;

        for (int i = 0; i < m_CellList.Count; i++)
        {
            if (i < _list.Count)
            {
                m_CellList[i].gameObject.SetActive(true);
                // The overall index is row × cells + i; for example, row 2 with three cells gives
                // indices 6, 7 and 8.
                m_CellList[i].Initialize(m_Index * m_CellList.Count + i, _selectIconId, _list[i], _getAtlas, _iconTapCallback);
            }
            else
            {
                m_CellList[i].gameObject.SetActive(false);
            }
        }

    }
}
