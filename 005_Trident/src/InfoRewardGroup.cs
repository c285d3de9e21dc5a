/*
 * Fills one reward block of a notice: a title Text plus a fixed, serialized list of InfoRewardItem
 * slots. Each Initialize overload builds the title from its own data and shows one slot per
 * reward, hiding spare slots. Rewards beyond the slot count are not shown. The arena variant fills
 * only the first slot, passing the class data itself as the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// 個別でのお知らせ
/// </summary>
public class InfoRewardGroup : MonoBehaviour
{
	[Header("----- InfoRewardGroup -----------------")]
	[SerializeField]
	private Text m_RewardTitle;
	[SerializeField]
	private List<InfoRewardItem> m_RewardList;

	void Awake()
	{
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Batlle・Arena用の初期化
    /// </summary>
    /// <param name="_data"></param>
    public void Initialize_BattleArena(InfoArenaClassRewardData _data)
    {
		// The title is the class name of FirstClass, then SecondClass as given, then the fixed
		// suffix. At least one slot must exist in m_RewardList.
		m_RewardTitle.text = string.Format("{0}{1}クラス報酬", ArenaRankBadgeComponent.getClassName((ArenaRankBadgeComponent.eClass)_data.FirstClass), _data.SecondClass);
		m_RewardList[0].gameObject.SetActive(true);
		ItemInit(_data, m_RewardList[0]);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_data"></param>
    public void Initialize(InfoClassRewardListData _data)
	{
        // A null or empty list leaves the title and all slots untouched.
        if (_data.RewardList != null && _data.RewardList.Count > 0) 
		{
			// Only the first reward's class goes into the title.
			m_RewardTitle.text = string.Format(TextGetter.Get("BattleCampaign_FinalResult_ClassReward"), (eClassKind)_data.RewardList[0].Class);
			List<InfoClassRewardData> list = _data.RewardList;
			// The loop breaks once the slots run out. With 5 rewards and 3 slots, 3 are shown.
			// With 2 rewards and 3 slots, 2 are shown and the third is hidden.
			int max = Mathf.Max(list.Count, m_RewardList.Count);
			for (int i = 0; i < max; i++) 
			{
				if (m_RewardList.Count <= i)
				{
					break;
				}
				if (list.Count <= i)
				{
					m_RewardList[i].gameObject.SetActive(false);
				}
				else
				{
					m_RewardList[i].gameObject.SetActive(true);
					ItemInit(list[i], m_RewardList[i]);
				}
			}
		}
	}

	public void Initialize(InfoRankingRewardListData _data)
	{
		if (_data.RewardList != null && _data.RewardList.Count > 0)
		{
			UInt32 startRank = _data.RewardList[0].StartRanking;
			UInt32 endRank = _data.RewardList[0].EndRanking;

			// The title comes from the first entry's ranks. Equal ranks give one rank, an endRank
			// of 0 gives the start rank followed by the Common_Kara text, and any other pair gives
			// start, Common_Kara, end. When both ranks are 0, the first branch wins.
			if (startRank == endRank)
			{
				var StartRank = string.Format("{0}{1}", startRank, TextGetter.Get("Guild_Ranking_Simple"));
				m_RewardTitle.text = string.Format("{0}", StartRank);
			}
			else if (endRank == 0)
			{
				var StartRank = string.Format("{0}{1}", startRank, TextGetter.Get("Guild_Ranking_Simple"));
				m_RewardTitle.text = string.Format("{1}{0}{2}", TextGetter.Get("Common_Kara"), StartRank, string.Empty);
			}
			else
			{
				var StartRank = string.Format("{0}{1}", startRank, TextGetter.Get("Guild_Ranking_Simple"));
				var EndRank = string.Format("{0}{1}", endRank, TextGetter.Get("Guild_Ranking_Simple"));
				m_RewardTitle.text = string.Format("{1}{0}{2}", TextGetter.Get("Common_Kara"), StartRank, EndRank);
			}

			List<InfoRankingRewardData> list = _data.RewardList;
			int max = Mathf.Max(list.Count, m_RewardList.Count); 
			for (int i = 0; i < max; i++)
			{
				if (m_RewardList.Count <= i)
				{
					break;
				}
				if (list.Count <= i)
				{
					m_RewardList[i].gameObject.SetActive(false);
				}
				else
				{
					m_RewardList[i].gameObject.SetActive(true);
					ItemInit(list[i], m_RewardList[i]);
				}
			}
		}
	}

    /// <summary>
    /// init
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_item"></param>
    void ItemInit(NewRewardData _data, InfoRewardItem _item)
    {
        // The arena, class and ranking rewards all reach the slot through this NewRewardData
        // parameter.
        _item.Initialize(_data);
    }
}
