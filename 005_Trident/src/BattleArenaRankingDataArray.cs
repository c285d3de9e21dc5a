/*
 * Response wrapper holding the arena ranking list, meant only to be read from a response.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BattleArenaRankingDataArray : BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<BattleArenaRankingData> battleArenaRankingList;

	public BattleArenaRankingDataArray()
	{
	}

	public List<BattleArenaRankingData> BattleArenaRankingList { get { return this.battleArenaRankingList; } }

	public void OnBeforeSerialize()
	{
		// Serializing this object logs an error and prepares nothing.
		Debug.LogError("OnBeforeSerialize is not supported by " + GetType());
	}

	public void OnAfterDeserialize()
	{
		// An absent list becomes empty so readers can iterate it without a null check.
		if (battleArenaRankingList == null)
		{
			battleArenaRankingList = new List<BattleArenaRankingData>();
		}
	}
}
