/*
 * Wraps a deserialized list of battle log entries for reading only. Serializing logs an error, and
 * deserializing turns an absent list into an empty one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BattleHistoryDataArray : BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<BattleLogData>		battleHistoryList;
	public List<BattleLogData>		BattleLogList			{ get { return battleHistoryList; } }

	//Array data
	public void	OnBeforeSerialize()
	{
		Debug.LogError("OnBeforeSerialize is not supported by " + this.GetType());
	}
	
	public void	OnAfterDeserialize()
	{
		if(battleHistoryList == null)
		{
			battleHistoryList	= new List<BattleLogData>();
		}
	}
}
