/*
 * Wraps the challenge-history API response as one list of ChallengeHistoryBattleCampaignData
 * entries. OnAfterDeserialize replaces a missing list with an empty one, so once it has run the
 * list property does not return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// バトルキャンペーン挑戦履歴API結果データ
/// </summary>
[Serializable]
public class BattleCampaignChallengeHistoryData: BaseResponseData
{
	[SerializeField]
	private List<ChallengeHistoryBattleCampaignData> challengeHistoryBattleCampaignData;


	/// <summary>
	/// バトルキャンペーン挑戦履歴固有データ
	/// </summary>
	public List<ChallengeHistoryBattleCampaignData> ChallengeHistoryBattleCampaignDataList
	{
		get { return this.challengeHistoryBattleCampaignData; }
	}

	/// <summary>
	/// JSONからC#クラスにシリアライズする際は実装してはいけない
	/// </summary>
	public void OnBeforeSerialize()
	{
		// Writing this type back out is not supported; the method only logs an error naming the
		// runtime type.
		Debug.LogError("OnBeforeSerialize is not supported by " + GetType());
	}

	/// <summary>
	/// C#クラスからJSONにデシリアライズされた直後に実行される関数
	/// </summary>
	public void OnAfterDeserialize()
	{
		if (this.challengeHistoryBattleCampaignData == null)
		{
			this.challengeHistoryBattleCampaignData = new List<ChallengeHistoryBattleCampaignData>();
		}
	}
}
