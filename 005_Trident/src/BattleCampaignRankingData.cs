/*
 * One row of the battle-campaign ranking: rank, point, guild and player names, icon, badge class
 * and ranking, member kind and class kind. The user id arrives as a string and the member kind as
 * an int. OnAfterDeserialize converts them into UserId and MemberKind, which read 0 and the
 * default enum value until it runs.
 */
using System;
using UnityEngine;

/// <summary>
/// バトルキャンペーンランキングデータ
/// </summary>
[Serializable]
public class BattleCampaignRankingData : BaseAPIDeserializeData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleCampaignRankingData()
	{
	}

	[SerializeField] private uint ranking;
	[SerializeField] private string userId;
	[SerializeField] private uint point;
	[SerializeField] private string guildName;
	[SerializeField] private string name;
	[SerializeField] private uint iconId;
	[SerializeField] private uint badgeClass;
	[SerializeField] private uint badgeRanking;
	[SerializeField] private int memberKind;
	[SerializeField] private uint classKind;

	/// <summary>ランキング</summary>
	public uint Ranking { get { return this.ranking; } }
	/// <summary>プレイヤーID</summary>
	public UInt64 UserId { get; private set; }
	/// <summary>ポイント</summary>
	public uint Point { get { return this.point; } }
	/// <summary>ギルド名</summary>
	public string GuildName { get { return this.guildName; } }
	/// <summary>プレイヤー名</summary>
	public string Name { get { return this.name; } }
	/// <summary>プレイヤーアイコン</summary>
	public uint IconId { get { return this.iconId; } }
	/// <summary>クラス種別</summary>
	public uint BadgeClass { get { return this.badgeClass; } }
	/// <summary>クラスランキング</summary>
	public uint BadgeRanking { get { return this.badgeRanking; } }
	/// <summary>チームメンバー区分</summary>
	public eMemberKind MemberKind { get; private set; }
	/// <summary>クラス区分　0:ランク外;1:BRONZE;2:SILVER;3:GOLD</summary>
	public uint ClassKind { get { return this.classKind; } }

	/// <summary>
	/// デシリアライズ直後にユーザIDとメンバー区分を変換する
	/// </summary>
	public override void OnAfterDeserialize()
	{
		UInt64 tempUserId;
		// A userId such as "12345" becomes 12345, while a null, empty or non-numeric string leaves
		// UserId unchanged.
		if ( UInt64.TryParse( this.userId, out tempUserId ) )
		{
			this.UserId = tempUserId;
		}

		// The cast does not check the value, so an int with no matching eMemberKind member is kept
		// as a bare number.
		this.MemberKind = ( eMemberKind )this.memberKind;
	}
}
