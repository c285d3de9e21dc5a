/*
 * Fills one row of the rental list: each cell shows one unit from the row's slice, is cleared as
 * an empty slot, or is hidden when it lies past the row width.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;

public class RentalListBaseItem : MonoBehaviour, ListView.IListItem
{
	[SerializeField]
	protected List<RentalListItem> m_CellList;

	protected int m_Index;

	public virtual void Initialize(int _index, int _max, List<RentalUnitData> _list, Func<string, AlphaSplitAtlas> _getAtlas, Action<RentalUnitData> _select, Func<ulong, bool> _activeCheck)
	{
		m_Index = _index;
		for (int i = 0; i < m_CellList.Count; i++)
		{
			if (i < _max)
			{
				if (i < _list.Count)
				{
					m_CellList[i].gameObject.SetActive(true);
					// The cell index is row times row width plus column, so with _max 3, row 4
					// gives cells 12, 13 and 14.
					m_CellList[i].Initialize(m_Index * _max + i, _list[i], _getAtlas, _select, _activeCheck);
				}
				else
				{
					m_CellList[i].gameObject.SetActive(false);
					m_CellList[i].InitializeDesable();
				}
			}
			else
			{
				m_CellList[i].gameObject.SetActive(false);
			}
		}
	}
}
