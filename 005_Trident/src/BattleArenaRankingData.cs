/*
 * One row of the arena ranking: position, points, the player's name, guild, level, icon, badge and
 * class. After deserialization it converts the two fields whose stored form differs from what
 * callers use: the user ID string and the member kind number.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleArenaRankingData : BaseAPIDeserializeData
{
	[SerializeField]
	private uint ranking;
	[SerializeField]
	private string userId;
	[SerializeField]
	private uint point;
	[SerializeField]
	private string guildName;
	[SerializeField]
	private string name;
	[SerializeField]
	private uint level;
	[SerializeField]
	private uint iconId;
	[SerializeField]
	private uint badgeClass;
	[SerializeField]
	private uint badgeRanking;
	[SerializeField]
	private int memberKind;
	[SerializeField]
	private ArenaRankBadgeComponent.eClass firstClass;
	[SerializeField]
	private uint secondClass;

	public BattleArenaRankingData()
	{
    }

	public uint Ranking { get { return this.ranking; } }
	public ulong UserId { get; private set; }
	public uint Point { get { return this.point; } }
	public string GuildName { get { return this.guildName; } }
	public string Name { get { return this.name; } }
	public uint Level { get { return this.level; } }
	public uint IconId { get { return this.iconId; } }
	public uint BadgeClass { get { return this.badgeClass; } }
	public uint BadgeRanking { get { return this.badgeRanking; } }
	public eMemberKind MemberKind { get; private set; }

	public ArenaRankBadgeComponent.eClass FirstClass { get { return this.firstClass; } }
	public uint SecondClass { get { return this.secondClass; } }

	public override void OnAfterDeserialize()
	{
		ulong userId;
		// A user ID that is null, non-numeric or out of ulong range leaves UserId unchanged, which
		// is 0 on a fresh object.
		if (UInt64.TryParse(this.userId, out userId))
		{
			UserId = userId;
		}

		// The cast has no range check, so an unknown number becomes an undefined eMemberKind
		// value.
		MemberKind = (eMemberKind)memberKind;
	}
}
