/*
 * Response wrapper holding the detailed normal dungeon data and a challenge end time string. It
 * has no deserialization hook, so its fields are exactly as received.
 */
using System;

[Serializable]
public class BattleModeSelectNormalDungeonInfo : BaseResponseData
{
	[UnityEngine.SerializeField]
	private BattleModeSelectDungeonDetailedData normalDungeonData;
	[UnityEngine.SerializeField]
	private string rareTresultChallengeEndTime;
	
	public BattleModeSelectNormalDungeonInfo(){}

	public BattleModeSelectDungeonDetailedData NormalDungeonData{ get {return this.normalDungeonData;}}
	public string RareTresultChallengeEndTime{ get {return this.rareTresultChallengeEndTime;}}
}
