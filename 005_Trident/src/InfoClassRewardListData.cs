using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クラス報酬
/// </summary>
[Serializable]
public class InfoClassRewardListData : BaseAPIDeserializeData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public InfoClassRewardListData()
	{
	}

	// クラス報酬リスト
	[SerializeField] private List<InfoClassRewardData> rewardList;
	/// <summary>クラス報酬リスト</summary>
	public List<InfoClassRewardData> RewardList { get { return this.rewardList; } }
}
