/*
 * One list row holding a fixed set of shop cells: Initialize fills the first cells from the row's
 * slice of data and hides the rest, and the list controller switches the row's animator on or off.
 */
using System;
using System.Collections.Generic;
// uGUI
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップ購入画面一覧アイテム基底クラス
/// </summary>
public class ShopListBaseItem : MonoBehaviour, ListView.IListItem
{
	// アイテムリストコンポーネント生成前提で管理
	[SerializeField]			private List<ShopListItem>						m_CellList			= null;
	[SerializeField]			private VerticalLayoutGroup						m_Layout			= null;
	[SerializeField]			private Animator								m_Animator			= null;

	private int m_Index = 0;

	/// <summary>
	/// Cells past _max are hidden, while cells below _max but past _list.Count stay visible with an
	/// empty icon root. Each cell gets index row*_max+cell: row 3 with _max 2 gives 6 and 7.
	/// </summary>
	public void Initialize(int _index, int _max, List<ShopData> _list, Func<bool> _ageCheck, Action<bool> _ageSet)
	{
		// interfaceポインタ配列のidxを保持
		m_Index = _index;

		// Registers an event named OnAnimatorDisabled to fire when the animator's animation
		// finishes.
		AnimationUtility.AddEventOnFinished(m_Animator, "OnAnimatorDisabled");

		for (int idx = 0; idx < m_CellList.Count; ++idx)
		{
			if (idx < (_max))
			{
				// ショップCellを表示
				m_CellList[idx].gameObject.SetActive(true);
				if (idx < _list.Count)
				{
					m_CellList[idx].m_IconRoot.SetActive(true);
					m_CellList[idx].Initialize(m_Index * _max + idx, _list[idx], _ageCheck, _ageSet);
				}
				else
				{
					// アイテムがない場所の子要素は無効化
					m_CellList[idx].m_IconRoot.SetActive(false);
				}
			}
			else
			{
				// ショップCellを非表示
				m_CellList[idx].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 個別アニメーターの有効無効を切り替える
	/// </summary>
	/// <param name="enable">有効か無効化</param>
	public void ChangeAnimatorEnable(bool enable)
	{
		m_Animator.enabled = enable;
	}
}
