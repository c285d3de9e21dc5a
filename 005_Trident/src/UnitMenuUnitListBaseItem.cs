/*
 * Fills one row of the unit menu list. The first _max cells are shown; those with data get a unit
 * plus the click and active-check callbacks, while shown cells without data keep their frame, hide
 * the icon and are cleared. Cells beyond _max are hidden entirely, so the row follows the owner's
 * current column count.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityUI;

public class UnitMenuUnitListBaseItem : MonoBehaviour, ListView.IListItem
{
	[SerializeField]
	private List<UnitMenuUnitListItem> m_CellList;

	[SerializeField]
	private Animator m_Animator;

	private int m_Index;

	public void Initialize(int _index, int _max, List<UserUnitData> _list, Func<string, AlphaSplitAtlas> _getAtlas, Action<ulong> _onClick, Func<ulong, bool> _activeCheck)
	{
		this.m_Index = _index;
		AnimationUtility.AddEventOnFinished(this.m_Animator, "OnAnimatorDisabled");
		for (int i = 0; i < this.m_CellList.Count; i++)
		{
			if (i < _max)
			{
				this.m_CellList[i].gameObject.SetActive(true);
				if (i < _list.Count)
				{
					this.m_CellList[i].m_IconRoot.SetActive(true);
					// The index is row * _max + position, matching how the owner slices the list.
					this.m_CellList[i].Initialize(this.m_Index * _max + i, _list[i], _getAtlas, _onClick, _activeCheck);
				}
				else
				{
					this.m_CellList[i].m_IconRoot.SetActive(false);
					this.m_CellList[i].InitializeDesable();
				}
			}
			else
			{
				this.m_CellList[i].gameObject.SetActive(false);
			}
		}
	}

	public void OnAnimationStart(bool enable)
	{
		// The owner calls this only for animation starts that are not refreshes.
		this.m_Animator.enabled = enable;
	}
}
