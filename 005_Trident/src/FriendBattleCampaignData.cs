/*
 * One friend's battle campaign entry in a friend list: user id, class, win bits, points, ranking,
 * guild and user names, icon, badge, member kind and next-class point. Only the user id needs
 * conversion: it arrives as a string and is parsed to ulong after deserialization.
 */
using UnityEngine;
using System;

/// <summary>
/// バトルキャンペーンユーザーデータ
/// </summary>
[System.Serializable]
public class FriendBattleCampaignData : BaseAPIDeserializeData
{
	[SerializeField]
	private string							userId;						// ユーザーID
	/// <summary>
	/// Set only by OnAfterDeserialize; stays 0 if the string is missing or is not a valid unsigned
	/// number.
	/// </summary>
	public ulong							UserId				{ get; private set; }

	[SerializeField]
	private uint							startClass;					// 昇格可能クラス
	public uint								StartClass			{ get { return startClass; } }

	[SerializeField]
	private uint							battleWinBit;				// 対人戦日本戦歴
	/// <summary>
	/// Returned as the raw bit field, with no decoding here.
	/// </summary>
	public uint								BattleWinBit		{ get { return battleWinBit; } }

	[SerializeField]
	private int								point;						// トロフィー数
	public int								Point				{ get { return point; } }

	[SerializeField]
	private uint							ranking;					// 順位
	public uint								Ranking				{ get { return ranking; } }

	[SerializeField]
	private string							guildName;					// ギルド名
	public string							GuildName			{ get { return guildName; } }

	[SerializeField]
	private string							name;						// ユーザー名
	public string							Name				{ get { return name; } }

	[SerializeField]
	private uint							iconId;						// マイプロフィールID
	public uint								IconId				{ get { return iconId; } }

	[SerializeField]
	private uint							badgeClass;					// 表彰バッジクラス
	public uint								BadgeClass			{ get { return badgeClass; } }

	[SerializeField]
	private uint							badgeRanking;				// 表彰バッジ順位
	public uint								BadgeRanking		{ get { return badgeRanking; } }

	[SerializeField]
	private uint							memberKind;					//会員ステータス
	public uint								MemberKind			{ get { return memberKind; } }

	[SerializeField]
	private uint							nextClassPoint;				// 昇格
	public uint								NextClassPoint		{ get { return nextClassPoint; } }




	//////////
	public override void OnAfterDeserialize()
	{
		ulong ul;
		//ulongはparseに対応していないのでこの対処
		if (ulong.TryParse(this.userId, out ul))
		{
			this.UserId			= ul;
		}
	}
}
