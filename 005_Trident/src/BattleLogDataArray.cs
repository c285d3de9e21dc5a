/*
 * Read-only wrapper for a list of battle log entries, used for one's own logs and friends'
 * records. Serializing only logs an error, and an absent list becomes an empty one after
 * deserialization.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 自分のバトルログ、フレンドの戦歴を渡す時に利用するtypeArrayData
/// </summary>
[System.Serializable]
public class BattleLogDataArray : BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<BattleLogData>		battleLogList;
	public List<BattleLogData>		BattleLogList			{ get { return battleLogList; } }

	//Array data
	public void	OnBeforeSerialize()
	{
		Debug.LogError("OnBeforeSerialize is not supported by " + this.GetType());
	}
	
	public void	OnAfterDeserialize()
	{
		if(battleLogList == null)
		{
			battleLogList	= new List<BattleLogData>();
		}
	}
}
