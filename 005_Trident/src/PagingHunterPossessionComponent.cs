/*
 * Pages through per-level unit lists, one InitData per page, and shows a 1-based page number, the
 * page total and the page's level. Init stores the list, hides both arrows when there are fewer
 * than two pages, and draws the page at m_OpenPage. ListUpdate redraws the page at m_OpenPage
 * without touching the total or the arrows. The list must not be empty, because both methods index
 * it directly.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public class PagingHunterPossessionComponent : BasePagingComponent
{
	[StructLayout(LayoutKind.Sequential, Size = 1)]
	public struct InitData
	{
		public uint Level
		{
			get;
			private set;
		}

		public List<UserUnitData> UnitDataList
		{
			get;
			private set;
		}

		public InitData(uint _level, List<UserUnitData> _unitDataList)
		{
			Level = _level;
			UnitDataList = _unitDataList;
		}
	}

	[SerializeField]
	private Text m_LeftNumber;

	[SerializeField]
	private Text m_RightNumber;

	[SerializeField]
	private Text m_PlayerLevelValue;

	[SerializeField]
	private HunterPossessionListComponent m_HunterPossessionListComponent;

	private List<InitData> m_InitDataList;

	public void Init(List<InitData> _list)
	{
		m_InitDataList = _list;
		m_Pages = m_InitDataList.Count;
		if (m_InitDataList.Count <= 1)
		{
			m_LeftButton.SetActive(value: false);
			m_RightButton.SetActive(value: false);
		}
		m_LeftNumber.text = (m_OpenPage + 1).ToString();
		m_RightNumber.text = m_Pages.ToString();
		bool isLock = false;
		// A page is locked when the player's level is below the page's level. For example, a level
		// 5 player viewing a level 7 page sees every cell locked.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.myData.level < m_InitDataList[m_OpenPage].Level)
		{
			isLock = true;
		}
		m_HunterPossessionListComponent.Initialize(m_InitDataList[m_OpenPage].UnitDataList, isLock);
		m_PlayerLevelValue.text = m_InitDataList[m_OpenPage].Level.ToString();
	}

	public override void ListUpdate()
	{
		m_LeftNumber.text = (m_OpenPage + 1).ToString();
		bool isLock = false;
		if (SingletonMonoBehaviour<PlayerManager>.Instance.myData.level < m_InitDataList[m_OpenPage].Level)
		{
			isLock = true;
		}
		m_PlayerLevelValue.text = m_InitDataList[m_OpenPage].Level.ToString();
		m_HunterPossessionListComponent.ListRefresh(m_InitDataList[m_OpenPage].UnitDataList, isLock);
	}
}
