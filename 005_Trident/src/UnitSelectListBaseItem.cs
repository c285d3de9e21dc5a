/*
 * Fills one row of selectable unit cells, passing each cell its unit plus the select, check,
 * detail and atlas callbacks, and hides the cells left without data. A cell's index is row * cell
 * count + position, so the third cell of row 1 in a four-cell row gets 6.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;

public class UnitSelectListBaseItem : MonoBehaviour, ListView.IListItem
{
	[SerializeField]
	private List<UnitSelectListItem> m_CellList;

	private int m_Index;

	public void Initialize(int _index, List<UserUnitData> _list, Action<int, ulong> _select, Func<ulong, int> _check, Action<UserUnitData> _detail, Func<string, AlphaSplitAtlas> _getAtlas)
	{
		this.m_Index = _index;
		for (int i = 0; i < this.m_CellList.Count; i++)
		{
			if (i < _list.Count)
			{
				this.m_CellList[i].gameObject.SetActive(true);
				this.m_CellList[i].Initialize(this.m_Index * this.m_CellList.Count + i, _list[i], _select, _check, _detail, _getAtlas);
			}
			else
			{
				this.m_CellList[i].gameObject.SetActive(false);
			}
		}
	}
}
