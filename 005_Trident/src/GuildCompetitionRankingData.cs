using System;
using UnityEngine;

/// <summary>
/// ギルド対抗戦のランキングデータ
/// </summary>
[Serializable]
public class GuildCompetitionRankingData : BaseAPIDeserializeData
{
	/// <summary>
	/// 順位
	/// </summary>
	[SerializeField]
	private uint ranking;

	/// <summary>
	/// ギルド ID
	/// </summary>
	[SerializeField]
	private uint guildId;

	/// <summary>
	/// ギルド点
	/// </summary>
	[SerializeField]
	private uint point;

	/// <summary>
	/// ギルド名
	/// </summary>
	[SerializeField]
	private string guildName;

	/// <summary>
	/// メンバー数
	/// </summary>
	[SerializeField]
	private uint memberCount;

	/// <summary>
	/// アイコン ID
	/// </summary>
	[SerializeField]
	private uint iconId;

	/// <summary>
	/// 順位
	/// </summary>
	public uint Ranking
	{
		get
		{
			return this.ranking;
		}
	}

	/// <summary>
	/// ギルド ID
	/// </summary>
	public uint GuildId
	{
		get
		{
			return this.guildId;
		}
	}

	/// <summary>
	/// ギルド点
	/// </summary>
	public uint Point
	{
		get
		{
			return this.point;
		}
	}

	/// <summary>
	/// ギルド名
	/// </summary>
	public string GuildName
	{
		get
		{
			return this.guildName;
		}
	}

	/// <summary>
	/// メンバー数
	/// </summary>
	public uint MemberCount
	{
		get
		{
			return this.memberCount;
		}
	}

	/// <summary>
	/// アイコン ID
	/// </summary>
	public uint IconId
	{
		get
		{
			return this.iconId;
		}
	}
}
