using UnityEngine;
using System;

/// <summary>
/// ユーザ情報.
/// </summary>
[Serializable]
public class StandardUserData : NewUserData
{
	/// <summary>アイコンID.</summary>
	[SerializeField]
	uint iconId;

	/// <summary>
	/// プレイヤーLv.
	/// </summary>
	[SerializeField]
	uint level;

	/// <summary>
	/// バッジクラス.
	/// </summary>
	[SerializeField]
	uint badgeClass;
	
	/// <summary>
	/// バッジ順位.
	/// </summary>
	[SerializeField]
	uint badgeRanking;
	
	/// <summary>
	/// ギルド会員種別.
	/// </summary>
	[SerializeField]
	uint memberKind;

	/// <summary>アイコンID.</summary>
	public uint IconId { get { return iconId; } }

	/// <summary>
	/// プレイヤーLv.
	/// </summary>
	public uint Level { get { return level; } }

	/// <summary>
	/// バッジクラス.
	/// </summary>
	public uint BadgeClass { get { return badgeClass; } }

	/// <summary>
	/// バッジ順位.
	/// </summary>
	public uint BadgeRanking { get { return badgeRanking; } }

	/// <summary>
	/// ギルド会員種別.
	/// </summary>
	public uint MemberKind { get { return memberKind; } }
}
