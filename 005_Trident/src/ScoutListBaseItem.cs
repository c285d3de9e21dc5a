/*
 * Fills one row of the scout list from ScoutListRowData. Title rows need nothing beyond the base
 * update, while cell rows show, blank or hide each cell. UpdateDisplay redraws only the cells that
 * are active in the hierarchy.
 */
using System;
using UnityEngine;
using UnityUI;

public class ScoutListBaseItem : HeaderAddListRowBaseItem
{
	[SerializeField]
	private Animator m_Animator;

	private int m_Index;

	public void Initialize(int _index, ScoutListRowData _data, Func<string, AlphaSplitAtlas> _getAtlas, Action<ulong> _onClick, Func<ulong, bool> _activeCheck)
	{
		m_Index = _index;
        AnimationUtility.AddEventOnFinished(this.m_Animator, "OnAnimatorDisabled");
		base.UpdateData(_data);
		if (_data.Type == HeaderAddListRowData.eType.Title)
		{

		}
		else if (_data.Type == HeaderAddListRowData.eType.Cell)
		{
			for (int i = 0; i < m_CellList.Count; i++)
			{
				// ScoutListComponent pads its rows with empty entries up to the row width. Entries
				// with null Data hide the icon and clear the cell, and cells past the entry count
				// are hidden.
				if (i < _data.ItemList.Count)
				{
					m_CellList[i].gameObject.SetActive(true);
					UserUnitData data = ((ScoutListItemData)_data.ItemList[i]).Data;
					bool isLock = ((ScoutListItemData)_data.ItemList[i]).IsLock;
					if (data != null)
					{
						((ScoutListItem)m_CellList[i]).m_IconRoot.SetActive(true);
						((ScoutListItem)m_CellList[i]).Initialize(m_Index * m_CellList.Count + i, data, isLock, _getAtlas, _onClick, _activeCheck);
					}
					else
					{
						((ScoutListItem)m_CellList[i]).m_IconRoot.SetActive(false);
						((ScoutListItem)m_CellList[i]).InitializeDesable();
					}
				}
				else
				{
					m_CellList[i].gameObject.SetActive(false);
				}
			}
		}
	}

	public void UpdateDisplay()
	{
		// Cells that are not ScoutListItem, and inactive cells, are skipped, so only visible units
		// redraw.
		for (int i = 0, count= this.m_CellList.Count; i < count; i++)
		{
            ScoutListItem ScoutListItem = this.m_CellList[i] as ScoutListItem;
			if ( ScoutListItem == null )
			{
				continue;
			}
            if ( ScoutListItem.gameObject.activeInHierarchy )
			{
                ScoutListItem.UpdateDisplay();
			}
		}
	}
}
