/*
 * Wraps the guild competition ranking list from a JSON response. After deserialization it replaces
 * a missing list with an empty one, so GuildCompetitionRankingList is not null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルド対抗戦のランキングデータ
/// </summary>
[Serializable]
public class GuildCompetitionRankingDataArray : BaseResponseData, ISerializationCallbackReceiver
{
	/// <summary>
	/// ランキングリスト
	/// </summary>
	[SerializeField]
	private List<GuildCompetitionRankingData> guildCompetitionRankingList;

	/// <summary>
	/// ランキングリスト
	/// </summary>
	public List<GuildCompetitionRankingData> GuildCompetitionRankingList
	{
		get
		{
			return this.guildCompetitionRankingList;
		}
	}

	/// <summary>
	/// シリアライズ前処理.
	/// </summary>
	public void OnBeforeSerialize()
	{
	}

	public void OnAfterDeserialize()
	{
		// A list that arrived with entries is left untouched.
		if( this.guildCompetitionRankingList == null )
		{
			this.guildCompetitionRankingList = new List<GuildCompetitionRankingData>();
		}
	}
}
