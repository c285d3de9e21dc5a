using System.Collections.Generic;

/// <summary>
/// ギルドメンバーデータ.
/// </summary>
public class GuildMemberData : UserData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="userId">ユーザーID.</param>
	private GuildMemberData( ulong userId ) : base( userId )
	{
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="_dicData">辞書データ.</param>
	public GuildMemberData( Dictionary<string, object> _dicData ) : base( _dicData )
	{
		// ギルドメンバー区分.
		byte guildMemberKind = DataGetter.GetDictData<byte>( _dicData, "guildMemberKind" );
		// Casts without validation; an unknown kind passes through as an unnamed enum value.
		this.GuildMemberKind = (eGuildMemberKind)guildMemberKind;

		// 参加状態区分.
		byte memberKind = DataGetter.GetDictData<byte>( _dicData, "memberKind" );
		this.MemberKind = (eMemberKind)memberKind;

		// アイコン ID.
		this.IconId = DataGetter.GetDictData<uint>( _dicData, "iconId" );

		// レベル.
		this.Level = DataGetter.GetDictData<uint>( _dicData, "level" );

		// バッジクラス.
		this.BadgeClass = DataGetter.GetDictData<uint>( _dicData, "badgeClass" );

		// バッジ順位.
		this.BadgeRanking = DataGetter.GetDictData<uint>( _dicData, "badgeRanking" );
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GuildMemberData( ulong _userId, string _userName, uint _iconId, uint _level, uint _badgeClass, uint _badgeRanking, eMemberKind _memberKind ) : base( _userId, _userName )
	{
		this.GuildMemberKind = eGuildMemberKind.Member;
		this.MemberKind = _memberKind;
		this.IconId = _iconId;
		this.Level = _level;
		this.BadgeClass = _badgeClass;
		this.BadgeRanking = _badgeRanking;
	}

	/// <summary>
	/// ギルドメンバー区分.
	/// </summary>
	public eGuildMemberKind GuildMemberKind { get; private set; }

	/// <summary>
	/// 参加状態区分.
	/// </summary>
	public eMemberKind MemberKind { get; private set; }

	/// <summary>
	/// バッジクラス.
	/// </summary>
	public uint BadgeClass { get; private set; }

	/// <summary>
	/// バッジ順位.
	/// </summary>
	public uint BadgeRanking { get; private set; }

	/// <summary>
	/// アイコン ID.
	/// </summary>
	public uint IconId { get; private set; }

	/// <summary>
	/// レベル.
	/// </summary>
	public uint Level { get; private set; }
}
