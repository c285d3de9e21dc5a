/*
 * Fills one list row with cells from a data slice and hides the cells past the slice's end. Each
 * cell gets a global index of row times cells per row plus its slot, so row 3 with 2 cells gives
 * indices 6 and 7.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;

public class FairyLanthanumListBaseItem : MonoBehaviour, ListView.IListItem {
	[SerializeField]
	protected List<FairyLanthanumListItem> m_CellList;
	// 内部変数
	protected int m_Index;
	public virtual void Initialize(int _index, List<FairyLanthanumUserData> _list, eMemberKind _memberKind, FairyLanthanumUserData _flUserData, System.Action<object> m_onItemTapCallback, System.Action<object> _onItemLongTapCallback, Func<ulong, bool> _activeCheck, Func<string, AlphaSplitAtlas> _getAtlas) {
		m_Index = _index;
		for (int i = 0; i < m_CellList.Count; i++) {
			if (i < _list.Count) {
				m_CellList[i].gameObject.SetActive(true);
				m_CellList[i].Initialize((m_Index * m_CellList.Count) + i, _memberKind, _list[i], m_onItemTapCallback, _onItemLongTapCallback, _activeCheck, _getAtlas);
			} else {
				m_CellList[i].gameObject.SetActive(false);
			}
		}
	}
}
