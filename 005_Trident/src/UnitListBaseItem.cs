/*
 * Fills one list row of unit cells, giving the first _list.Count cells consecutive units and
 * hiding the rest. Each cell's index is row * cell count + position, so row 2 of a three-cell row
 * gives 6, 7 and 8.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;

public class UnitListBaseItem : MonoBehaviour, ListView.IListItem
{
	[SerializeField]
	protected List<UnitListItem> m_CellList;

	protected int m_Index;

	public virtual void Initialize(int _index, List<UserUnitData> _list, Func<string, AlphaSplitAtlas> _getAtlas)
	{
		this.m_Index = _index;
		for (int i = 0; i < this.m_CellList.Count; i++)
		{
			if (i < _list.Count)
			{
				this.m_CellList[i].gameObject.SetActive(true);
				this.m_CellList[i].Initialize(this.m_Index * this.m_CellList.Count + i, _list[i], _getAtlas);
			}
			else
			{
				this.m_CellList[i].gameObject.SetActive(false);
			}
		}
	}
}
