/*
 * One friend entry from the API, extending NewUserFriendData with name, icon, level, profile,
 * badge, member kind, display name, picture URL, provider key and a send flag. The integer
 * memberKind is cast to eMemberKind after the base callback has run. The public firstClass,
 * secondClass and arenaRanking fields are not set in this class and keep their defaults until
 * other code assigns them.
 */
using UnityEngine;
using System;

[Serializable]
public class FriendListData : NewUserFriendData
{
	[SerializeField]
	private string	friendName;
	[SerializeField]
	private uint	iconId;
	[SerializeField]
	private uint	level;
	[SerializeField]
	private string	profile;
	[SerializeField]
	private uint	badgeClass;
	[SerializeField]
	private uint	badgeRanking;
	[SerializeField]
	private int memberKind;
	[SerializeField]
	private string displayName;
	[SerializeField]
	private string pictureUrl;
	[SerializeField]
	private string providerKey;
	[SerializeField]
	private int sendFlag;

	public ArenaRankBadgeComponent.eClass firstClass;
	public uint secondClass;
	public uint arenaRanking;

	public FriendListData()
	{
	}
	
	public string FriendName { get{ return this.friendName; } }
	public uint IconId { get{ return this.iconId; } }
	public uint Level { get{ return this.level; } }
	public string Profile { get{ return this.profile; } }
	public uint BadgeClass { get{ return this.badgeClass; } }
	public uint BadgeRanking { get{ return this.badgeRanking; } }
	public eMemberKind MemberKind{ get;private set; }
	public string DisplayName { get{ return this.displayName; } }
	public string PictureUrl { get{ return this.pictureUrl; } }
	public string ProviderKey { get{ return this.providerKey; } }
	/// <summary>
	/// Only the value 1 counts as sent; any other value reads as false.
	/// </summary>
	public bool SendFlag { get{ return this.sendFlag == 1;} }

	public override void OnAfterDeserialize() {
		// The base callback runs first, and the member kind is converted after it.
		base.OnAfterDeserialize ();
		MemberKind = (eMemberKind)memberKind;
	}
}
