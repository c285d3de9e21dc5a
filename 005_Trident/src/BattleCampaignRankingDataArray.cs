/*
 * Wraps the ranking API response as one list of BattleCampaignRankingData rows. Through
 * ISerializationCallbackReceiver, Unity calls OnAfterDeserialize after filling the field, which
 * turns a missing list into an empty one. OnBeforeSerialize only logs an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルキャンペーンランキング取得API結果データ
/// </summary>
[Serializable]
public class BattleCampaignRankingDataArray: BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<BattleCampaignRankingData> battleCampaignRankingList;

	/// <summary>
	/// リーグ・ランキング
	/// </summary>
	public List<BattleCampaignRankingData> BattleCampaignRankingList
	{
		get { return this.battleCampaignRankingList; }
	}

	/// <summary>
	/// JSONからC#クラスにシリアライズする際は実装してはいけない
	/// </summary>
	public void OnBeforeSerialize()
	{
		Debug.LogError("OnBeforeSerialize is not supported by " + GetType());
	}

	/// <summary>
	/// C#クラスからJSONにデシリアライズされた直後に実行される関数
	/// </summary>
	public void OnAfterDeserialize()
	{
		if (this.battleCampaignRankingList == null)
		{
			this.battleCampaignRankingList = new List<BattleCampaignRankingData>();
		}
	}
}
