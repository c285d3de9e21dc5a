/*
 * One list row that fills its fixed cells from a unit list, hiding cells beyond the list's length
 * and passing the shared lock flag to each shown cell. The grid layout is switched off during the
 * update and back on afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HunterPossessionListBaseItem : MonoBehaviour, ListView.IListItem
{
	[SerializeField]
	private List<HunterPossessionListItem> m_CellList;

	[SerializeField]
	private GridLayoutGroup m_GridLayoutGroup;

	protected int m_Index;

	public virtual void Initialize(int _index, List<UserUnitData> _list, bool _lock)
	{
		m_Index = _index;
		m_GridLayoutGroup.enabled = false;
		for (int i = 0; i < m_CellList.Count; i++)
		{
			if (i < _list.Count)
			{
				m_CellList[i].gameObject.SetActive(value: true);
				m_CellList[i].Init(_list[i], _lock);
			}
			else
			{
				m_CellList[i].gameObject.SetActive(value: false);
			}
		}
		m_GridLayoutGroup.enabled = true;
	}
}
