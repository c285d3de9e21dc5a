using System.Collections.Generic;

/// <summary>
/// ギルド情報取得データ.
/// </summary>
public class GuildListData : BaseData
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="_dicData">辞書データ.</param>
	public GuildListData( Dictionary<string, object> _dicData )
	{
		// Every key except gp is read unconditionally; gp is optional and stays at 0 when missing.
		this.GuildId			= DataGetter.GetDictData<ulong>   (  _dicData,  "guildId" );
		this.GuildName			= DataGetter.GetDictData<string>  ( _dicData,  "guildName" );
		this.IconId				= DataGetter.GetDictData<uint>    ( _dicData,  "iconId" );
		this.MemberCount		= DataGetter.GetDictData<byte>    ( _dicData,  "memberCount" );
		this.MasterUserName		= DataGetter.GetDictData<string>  ( _dicData,  "masterUserName" );
		this.Ranking			= DataGetter.GetDictData<int>     ( _dicData,  "ranking" );
		// classKind is read as int here, unlike GuildData, which reads it as byte.
		this.ClassKind			= ( eGuildRankKind )DataGetter.GetDictData<int>  ( _dicData,  "classKind" );

		// 存在有無.
		if ( _dicData.ContainsKey( "gp" ) == true )
		{
			this.Gp			    = DataGetter.GetDictData<int>  ( _dicData,  "gp" );
		}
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
	/// ギルドアイコン ID.
	/// </summary>
	public uint IconId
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
	/// マスターユーザー名.
	/// </summary>
	public string MasterUserName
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
	/// ギルド点.
	/// </summary>
	public int Gp
	{
		get; private set;
	}

}
