/*
 * Fills one row of a shop grid: the first _max cells are shown and the rest hidden, the first
 * _list.Count of the shown cells get data, and any shown cell beyond the data has its icon hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemListBaseItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField]
    List<ShopItemListItem> m_CellList;

    [SerializeField]
    Animator m_Animator;

    int m_Index;

    public void Initialize(
        int _index
        , int _max
        , List<ItemListItemData> _list
        , Action<object> _onBuyChangeCallback
        , Func<string, UnityUI.AlphaSplitAtlas> _getAtlas
        )
    {
        m_Index = _index;

        AnimationUtility.AddEventOnFinished(m_Animator, "OnAnimatorDisabled");

        for (int i = 0; i < m_CellList.Count; ++i)
        {
            if (i < _max)
            {
                m_CellList[i].gameObject.SetActive(true);

                if (i < _list.Count)
                {
                    m_CellList[i].m_IconRoot.SetActive(true);
                    // Each cell gets a global index of row times _max plus column. For example,
                    // row 3 with _max 2 gives cells 6 and 7.
                    m_CellList[i].Initialize(m_Index * _max + i, _list[i], _onBuyChangeCallback, _getAtlas);
                }
                else
                {
                    // The cell stays visible but empty when the last row is short.
                    m_CellList[i].m_IconRoot.SetActive(false);
                }
            }
            else
            {
                m_CellList[i].gameObject.SetActive(false);
            }
        }
    }

    public void ChangeAnimatorEnable(bool enable)
    {
        m_Animator.enabled = enable;
    }
}
