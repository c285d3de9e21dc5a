/*
 * Response holding four daily mission groups: login, battle, guild and hunter. After
 * deserialization any missing group is replaced by an empty DailyMissionDataGroup, so each getter
 * returns an object. A group created this way still has a null mission list.
 */
using UnityEngine;
using System;

[Serializable]
public class DailyMissionDataGroupList : BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private DailyMissionDataGroup loginMissionData;
	[SerializeField]
	private DailyMissionDataGroup battleMissionData;
	[SerializeField]
	private DailyMissionDataGroup guildMissionData;
	[SerializeField]
	private DailyMissionDataGroup hunterMissionData;

	public DailyMissionDataGroupList()
	{
	}
	
	public DailyMissionDataGroup LoginMissionData { get { return this.loginMissionData; } }
	public DailyMissionDataGroup BattleMissionData { get { return this.battleMissionData; } }
	public DailyMissionDataGroup GuildMissionData { get { return this.guildMissionData; } }
	public DailyMissionDataGroup HunterMissionData { get { return this.hunterMissionData; } }

	public void OnBeforeSerialize()
	{
	}
	
	public void OnAfterDeserialize()
	{
		// The null-coalescing assignments keep groups that arrived and create new ones only for
		// absent entries.
		this.loginMissionData = this.loginMissionData ?? new DailyMissionDataGroup();
		this.battleMissionData = this.battleMissionData ?? new DailyMissionDataGroup();
		this.guildMissionData = this.guildMissionData ?? new DailyMissionDataGroup();
		this.hunterMissionData = this.hunterMissionData ?? new DailyMissionDataGroup();
	}
}
