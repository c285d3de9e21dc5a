/*
 * One list row that holds a fixed set of member cells. Initialize fills as many cells as the given
 * slice has users and hides the rest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChatMemberListBaseItem : MonoBehaviour, ListView.IListItem {
	//ボタンオブジェクトリスト
	[SerializeField]
	protected List<ChatMemberListItem> m_CellList;

	protected int	m_Index;	// 一覧の座標

	//初期化
	public virtual void Initialize(int _index, List<ChatUserData> _list, ChatUserData _chatUserData, eMemberKind _tabKind, Action<object> m_onItemTapCallback, Action<object> _onItemLongTapCallback, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas, Dictionary<ulong,bool> _selectDict=null)
	{
		m_Index	= _index;

		// Cells at or beyond _list.Count are hidden, so a last row with 1 user and 2 cells shows
		// one cell. Each shown cell gets the overall index row × cell count + i; for example, row
		// 3 with 2 cells gives 6 and 7.
		for(int i=0; i<m_CellList.Count; ++i) {
			if(i < _list.Count) {
				m_CellList[i].gameObject.SetActive(true);
				ChatUserData  _currentGroup = _list[i];

				// When a selection map is passed, every user id in the slice must be a key in it,
				// or the Dictionary indexer throws KeyNotFoundException.
				if(_selectDict != null) {
					//グループメンバーリスト系統の為チェック
					m_CellList[i].Initialize(m_Index * m_CellList.Count + i, _list[i], _tabKind, m_onItemTapCallback, _onItemLongTapCallback, _getAtlas, _selectDict[_currentGroup.userId]);
				}
				else {
					m_CellList[i].Initialize(m_Index * m_CellList.Count + i, _list[i], _tabKind, m_onItemTapCallback, _onItemLongTapCallback, _getAtlas);
				}
			}
			else {
				m_CellList[i].gameObject.SetActive(false);
			}
		}
	}
}
