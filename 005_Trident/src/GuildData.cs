/*
 * Holds a guild's profile, built either from a parsed dictionary or by copying another GuildData.
 * Name, icon, class, ranking and master name are always read. The other fields are read only when
 * their keys are present; otherwise they keep their defaults: 0, null or the enum's zero value.
 * The Change methods let callers update single fields in place, and GetYesterDayLoginCount formats
 * the login ratio for display.
 */
using System.Collections.Generic;

/// <summary>
/// ギルド情報データ.
/// </summary>
public class GuildData : BaseData
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="_dicData">辞書データ.</param>
	public GuildData( Dictionary<string, object> _dicData )
	{
		// These five keys are read without a ContainsKey check, unlike the fields below.
		this.GuildName			= DataGetter.GetDictData<string>  ( _dicData,  "name" );
		this.IconId				= DataGetter.GetDictData<uint>    ( _dicData,  "iconId" );
		// classKind is read as a byte and cast, so a number with no named member still becomes an
		// eGuildRankKind value.
		this.ClassKind			= ( eGuildRankKind )DataGetter.GetDictData<byte>  ( _dicData,  "classKind" );
		this.Ranking			= DataGetter.GetDictDataIntZ( _dicData,  "ranking" );
		this.MasterUserName		= DataGetter.GetDictData<string>  ( _dicData,  "masterUserName" );

		if ( _dicData.ContainsKey( "guildId" ) == true )
		{
			// The value is read as uint and stored in the ulong property, so it stays within 0 to
			// 4294967295.
			this.GuildId		= DataGetter.GetDictData<uint>    ( _dicData,  "guildId" );
		}

		if ( _dicData.ContainsKey( "description" ) == true )
		{
			this.Description	= DataGetter.GetDictData<string>  ( _dicData,  "description" );
		}

		if ( _dicData.ContainsKey( "profile" ) == true )
		{
			this.Profile		= DataGetter.GetDictData<string>  ( _dicData,  "profile" );
		}

		if ( _dicData.ContainsKey( "memberCount" ) == true )
		{
			// memberCount is read as a byte, giving 0 to 255, and it is the cap used by
			// GetYesterDayLoginCount.
			this.MemberCount	= DataGetter.GetDictData<byte>    ( _dicData,  "memberCount" );
		}

		if ( _dicData.ContainsKey( "approvalKind" ) == true )
		{
			this.ApprovalKind	= ( eApprovalKind )DataGetter.GetDictData<byte>( _dicData,  "approvalKind" );
		}

		if ( _dicData.ContainsKey( "masterUserId" ) == true )
		{
			this.MasterUserId	= DataGetter.GetDictData<uint>    ( _dicData,  "masterUserId" );
		}

		if ( _dicData.ContainsKey( "point" ) == true )
		{
			this.Point			= DataGetter.GetDictDataIntZ( _dicData,  "point" );
		}

		if ( _dicData.ContainsKey( "yesterdayLoginCount" ) == true )
		{
			this.YesterdayLoginCount = DataGetter.GetDictDataIntZ( _dicData,  "yesterdayLoginCount" );
		}
	}

	/// <summary>
	/// コピーコンストラクタ.
	/// </summary>
	/// <param name="_guildData">コピー元ギルドデータ.</param>
	public GuildData( GuildData _guildData )
	{
		// Each property is copied by assignment, so later Change calls on either instance do not
		// affect the other.
		this.GuildId				= _guildData.GuildId;
		this.GuildName				= _guildData.GuildName;
		this.Description			= _guildData.Description;
		this.Profile				= _guildData.Profile;
		this.MemberCount			= _guildData.MemberCount;
		this.IconId					= _guildData.IconId;
		this.ApprovalKind			= _guildData.ApprovalKind;
		this.MasterUserId			= _guildData.MasterUserId;
		this.ClassKind				= _guildData.ClassKind;
		this.Ranking				= _guildData.Ranking;
		this.Point					= _guildData.Point;
		this.MasterUserName			= _guildData.MasterUserName;
		this.YesterdayLoginCount	= _guildData.YesterdayLoginCount;
	}

	/// <summary>
	/// ギルド ID.
	/// </summary>
	public ulong GuildId
	{
		get; private set;
	}

	/// <summary>
	/// ギルド名.
	/// </summary>
	public string GuildName
	{
		get; private set;
	}

	/// <summary>
	/// マスターユーザー名.
	/// </summary>
	public string MasterUserName
	{
		get; private set;
	}

	/// <summary>
	/// 説明.
	/// </summary>
	public string Description
	{
		get; private set;
	}

	/// <summary>
	/// プロフィール.
	/// </summary>
	public string Profile
	{
		get; private set;
	}

	/// <summary>
	/// メンバー数.
	/// </summary>
	public byte MemberCount
	{
		get; private set;
	}

	/// <summary>
	/// ギルドアイコン ID.
	/// </summary>
	public uint IconId
	{
		get; private set;
	}

	/// <summary>
	/// 承認区分.
	/// </summary>
	public eApprovalKind ApprovalKind
	{
		get; private set;
	}

	/// <summary>
	/// マスターユーザー ID.
	/// </summary>
	public ulong MasterUserId
	{
		get; private set;
	}

	/// <summary>
	/// ギルドランク.
	/// </summary>
	public eGuildRankKind ClassKind
	{
		get; private set;
	}

	/// <summary>
	/// 順位.
	/// </summary>
	public int Ranking
	{
		get; private set;
	}

	/// <summary>
	/// ポイント.
	/// </summary>
	public int Point
	{
		get; private set;
	}

	/// <summary>
	/// 昨日のログイン人数.
	/// </summary>
	public int YesterdayLoginCount
	{
		get; private set;
	}

	/// <summary>
	/// 昨日のログイン人数表示文字列を取得する.
	/// </summary>
	/// <returns>ログイン人数 / メンバー数.</returns>
	public string GetYesterDayLoginCount()
	{
		// The shown login count is capped at the member count. For example, 3 logins of 5 members
		// gives "3/5". 7 logins of 5 gives "5/5", and equal values take the second branch, also
		// "5/5".
		if ( this.YesterdayLoginCount < this.MemberCount )
		{
			return this.YesterdayLoginCount + "/" + this.MemberCount;
		}
		return this.MemberCount + "/" + this.MemberCount;
	}

	/// <summary>
	/// ギルド名変更.
	/// </summary>
	public void ChangeGuildName( string _name )
	{
		// The Change methods only assign the property, with no checks and no other effects.
		this.GuildName = _name;
	}

	/// <summary>
	/// 説明変更.
	/// </summary>
	public void ChangeDescription( string _description )
	{
		this.Description = _description;
	}

	/// <summary>
	/// プロフィール変更.
	/// </summary>
	public void ChangeProfile( string _profile )
	{
		this.Profile = _profile;
	}

	/// <summary>
	/// アイコン変更.
	/// </summary>
	public void ChangeIconId( uint _iconId )
	{
		this.IconId = _iconId;
	}

	/// <summary>
	/// 承認区分変更.
	/// </summary>
	public void ChangeApprovalKind( eApprovalKind _approvalKind )
	{
		this.ApprovalKind = _approvalKind;
	}

	/// <summary>
	/// ギルドマスター変更.
	/// </summary>
	public void ChangeGuildMasterChange( string _name, ulong _id )
	{
		// Name and ID are replaced together so that both refer to the same new master.
		this.MasterUserName = _name;
		this.MasterUserId = _id;
	}

	/// <summary>
	/// メンバー数変更.
	/// </summary>
	public void ChangeGuildMemberCount( byte _memberCount )
	{
		// A new member count also changes the cap that GetYesterDayLoginCount applies.
		this.MemberCount = _memberCount;
	}
}
