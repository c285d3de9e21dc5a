/*
 * Adds a profile, raw time strings, a battle win bit field and battle and info IDs to
 * BattleCampaignUserData, all filled from serialized fields. OnAfterDeserialize only runs the base
 * class's post-load step, so nothing here is converted after loading and the time values stay
 * strings.
 */
using System;
using UnityEngine;

// ギルド対抗戦ユーザーデータ.
[Serializable]
public class GuildCompetitionUserData : BattleCampaignUserData
{
	// プロフィール文字列.
	[SerializeField]
	private string profile;

	// バトル勝者ビット.
	[SerializeField]
	private uint battleWinBit;

	// チケットキュア文字列.
	[SerializeField]
	private string ticketCureTime;

	// 名前変更文字列.
	[SerializeField]
	private string changeNameTime;

	// ミッション基準日数文字列.
	[SerializeField]
	private string missionBaseDate;

	// バトル情報 ID[1-∞].
	[SerializeField]
	private int battleCampaignId;

	// 情報区分ニュース情報 ID[1-∞].
	// UserGuildCompetitionのinfoIdと同じ.
	[SerializeField]
	private int infoId;

	// プロフィール文字列.
	public string Profile
	{
		get
		{
			return this.profile;
		}
	}

	/// <summary>
	/// バトル勝者ビット.
	/// </summary>
	public uint BattleWinBit { get { return this.battleWinBit; } private set { this.battleWinBit = value; } }

	// チケットキュア文字列.
	public string TicketCureTime
	{
		get
		{
			return this.ticketCureTime;
		}
	}

	// 名前変更文字列.
	public string ChangeNameTime
	{
		get
		{
			return this.changeNameTime;
		}
	}

	// ミッション基準日数文字列.
	public string MissionBaseDate
	{
		get
		{
			return this.missionBaseDate;
		}
	}

	// バトル情報 ID[1-∞].
	public int BattleCampaignId
	{
		get
		{
			return this.battleCampaignId;
		}
	}

	// 情報区分ニュース情報 ID[1-∞].
	public int InfoId
	{
		get
		{
			return this.infoId;
		}
	}

	public override void OnAfterDeserialize()
	{
		// Only delegates to the base; this override adds no step of its own.
		base.OnAfterDeserialize();
	}
}
