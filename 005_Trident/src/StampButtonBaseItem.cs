using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;

/// <summary>
/// スタンプ一覧の1行. 行の分だけボタンを出し, 余ったボタンは隠す
/// </summary>
public class StampButtonBaseItem : MonoBehaviour, ListView.IListItem
{
	[SerializeField]
	private StampButton[] m_Buttons = null;

	public void Initialize(int _index, List<StampButton.StampData> _list, Func<string, AlphaSplitAtlas> _getAtlas)
	{
		for (int i = 0; i < m_Buttons.Length; i++)
		{
			bool isActive = i < _list.Count;
			m_Buttons[i].gameObject.SetActive(isActive);
			if (isActive)
			{
				m_Buttons[i].Initialize(_list[i], _getAtlas);
			}
		}
	}
}
