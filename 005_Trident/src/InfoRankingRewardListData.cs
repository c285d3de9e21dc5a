using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ランキング報酬
/// </summary>
[Serializable]
public class InfoRankingRewardListData : BaseAPIDeserializeData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public InfoRankingRewardListData()
	{
	}

	// ランキング報酬リスト
	[SerializeField] private List<InfoRankingRewardData> rewardList;
	/// <summary>ランキング報酬リスト</summary>
	public List<InfoRankingRewardData> RewardList { get { return this.rewardList; } }
}
