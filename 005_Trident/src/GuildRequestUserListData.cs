using System.Collections.Generic;

/// <summary>
/// 依頼一覧.
/// </summary>
public class GuildRequestUserListData : UserData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="userId">ユーザーID.</param>
	private GuildRequestUserListData( ulong userId ) : base( userId )
	{
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="_dicData">辞書データ.</param>
	public GuildRequestUserListData( Dictionary<string, object> _dicData ) : base( _dicData )
	{
		// データ. ユーザー依頼参加状態区分.
		uint data = DataGetter.GetDictData<uint>( _dicData, "memberKind" );
		// memberKind is read as uint here, unlike GuildMemberData, which reads it as byte; both
		// are then cast to the same enum.
		this.MemberKind = (eMemberKind)data;

		// ユーザー依頼参加状態 ID.
		this.GuildRequestId = DataGetter.GetDictData<uint>( _dicData, "guildRequestId" );

		// バッジクラス.
		this.BadgeClass = DataGetter.GetDictData<uint>( _dicData,  "badgeClass" );

		// バッジ順位.
		this.BadgeRanking = DataGetter.GetDictData<uint>( _dicData, "badgeRanking" );

		// アイコン ID.
		this.IconId = DataGetter.GetDictData<uint>( _dicData, "iconId" );

		// レベル.
		this.Level = DataGetter.GetDictData<uint>( _dicData, "level" );
	}

	/// <summary>
	/// ユーザー依頼参加状態区分.
	/// </summary>
	public eMemberKind MemberKind { get; private set; }

	/// <summary>
	/// ユーザー依頼参加状態 ID.
	/// </summary>
	public ulong GuildRequestId { get; private set; }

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
	/// レベル[1-300].
	/// </summary>
	public uint Level { get; private set; }

}
