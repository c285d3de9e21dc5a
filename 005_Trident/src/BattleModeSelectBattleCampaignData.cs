/*
 * Open flag, time window and friend-offer kind of a battle campaign, as sent by the server.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleModeSelectBattleCampaignData : BaseAPIDeserializeData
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

	public BattleModeSelectBattleCampaignData()
	{
	}

	public int OpenFlag
	{
		get { return this.openFlag; }
	}

	public DateTime StartTime
	{
		// The string is parsed on every read with the current culture. A null or unparsable string
		// makes DateTime.Parse throw rather than return a default.
		get { return DateTime.Parse(this.startTime); }
	}

	public DateTime EndTime
	{
		get { return DateTime.Parse(this.endTime); }
	}

	public uint FriendOfferKind
	{
		get { return this.friendOfferKind; }
	}

	public override void OnAfterDeserialize()
	{
	}
}
