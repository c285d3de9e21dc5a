/*
 * Popup that groups the player's released units by level into pages for the paging component,
 * building those pages during pre-show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HunterPossessionListView : BasePopupView
{
	[SerializeField]
	private Text m_HunterPossession;

	[SerializeField]
	private PagingHunterPossessionComponent m_PagingHunterPossessionListComponent;

	private List<PagingHunterPossessionComponent.InitData> m_InitDataList = new List<PagingHunterPossessionComponent.InitData>();

	public override void OnPreShow()
	{
		m_HunterPossession.text = TextGetter.Get("Possession_Hunter_Text");
		// Levels run from 1 up to the count of releaseUnitList, and levels with no units are
		// skipped, so page numbers need not match levels. For example, if only levels 1 and 3 have
		// units, page 2 shows level 3.
		for (uint level = 1u; level <= SingletonMonoBehaviour<PlayerManager>.Instance.releaseUnitList.Count; level++)
		{
			List<UserUnitData> list = new List<UserUnitData>();
			List<UserUnitData> releaseUnitDatas = SingletonMonoBehaviour<PlayerManager>.Instance.GetReleaseUnitDatas(level);
			if (releaseUnitDatas == null || releaseUnitDatas.Count <= 0)
			{
				continue;
			}
			list.AddRange(releaseUnitDatas);
			if (list.Count > 0)
			{
				m_InitDataList.Add(new PagingHunterPossessionComponent.InitData(level, list));
			}
		}
		m_PagingHunterPossessionListComponent.Init(m_InitDataList);
	}

	public override void OnPostShow()
	{
		m_FooterAnimator.SetActive(value: true);
	}

	public override void OnPreClose()
	{
	}

	public override void OnPostClose()
	{
	}

	public void Init()
	{
	}
}
