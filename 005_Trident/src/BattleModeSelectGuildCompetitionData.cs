/*
 * Open flag, time window and friend-offer kind of a guild competition, with the same layout as the
 * battle campaign data.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleModeSelectGuildCompetitionData : BaseAPIDeserializeData
{
	[SerializeField]
	private int openFlag;
	[SerializeField]
	private string startTime;
	[SerializeField]
	private string endTime;
	[SerializeField]
	private uint friendOfferKind;
	[SerializeField]
	private uint resultFlag;

	public BattleModeSelectGuildCompetitionData()
	{
	}

	public int OpenFlag{ get { return this.openFlag;}}
	/// <summary>
	/// Both times are parsed on each access, and an empty or malformed string throws.
	/// </summary>
	public DateTime StartTime {get {return DateTime.Parse (this.startTime);}}
	public DateTime EndTime {get {return DateTime.Parse (this.endTime);}}
	public uint FriendOfferKind { get { return this.friendOfferKind; } }

	public override void OnAfterDeserialize()
	{
	}

}
