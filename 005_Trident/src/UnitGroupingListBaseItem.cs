/*
 * Renders one row of the unit grouping grid. The row owns a fixed set of cells and fills only the
 * first _max of them, one per unit in the slice the list component passes in. Cells past _max are
 * hidden completely. Cells inside _max but past the slice keep their frame, hide their icon and
 * get InitializeDesable. The component turns the row's Animator on and off through
 * OnAnimationStart.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using UnityEngine.UI;
using UnityUI;

public class UnitGroupingListBaseItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField]
    private List<UnitGroupingListItem> m_CellList;

    [SerializeField]
    private Animator m_Animator;

    int m_Index;

    public void Initialize(int _index, int _max, List<UserUnitData> _list, Action<int, ulong> _select, Func<ulong, int> _indexCheck, Func<ulong, bool> _activeCheck, Func<string, AlphaSplitAtlas> _getAtlas, Func<bool> _isMaxSelected, Func<uint, bool> _isLimitedSelect)
    {
        m_Index = _index;

        // Hooks the "OnAnimatorDisabled" event to the end of m_Animator's animation; this runs on
        // every Initialize.
        AnimationUtility.AddEventOnFinished(m_Animator, "OnAnimatorDisabled");

        // Example: 8 cells, _max 3 and two units. Cells 0 and 1 show units, cell 2 is an empty
        // frame, and cells 3 to 7 are hidden.
        for (int i = 0; i < m_CellList.Count; i++)
        {
            if (i < _max)
            {
                m_CellList[i].gameObject.SetActive(true);

                if (i < _list.Count)
                {
                    m_CellList[i].m_IconRoot.SetActive(true);

                    // Global index is row times _max, the visible column count, so it
                    // matches the data index.
                    m_CellList[i].Initialize(m_Index * _max + i, _list[i], _select, _indexCheck, _activeCheck, _getAtlas, _isMaxSelected, _isLimitedSelect);
                }
                else
                {
                    m_CellList[i].m_IconRoot.SetActive(false);

                    m_CellList[i].InitializeDesable();
                }
            }
            else
            {
                m_CellList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by the list component's OnAnimationStart only when the row is not being refreshed.
    /// </summary>
    public void OnAnimationStart(bool enable)
    {
        m_Animator.enabled = enable;
    }
}
