using System.Collections.Generic;

/// <summary>
/// ギルドバトルメンバーデータ.
/// </summary>
public class GuildSortMemberData
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="_dicData">辞書データ.</param>
	public GuildSortMemberData( Dictionary<string, object> _dicData )
	{
		// ユーザーID.
		if( _dicData.ContainsKey( "userId" ) == true )
		{
			this.userId = DataGetter.GetDictData<uint>( _dicData, "userId" );
		}

		// ログインフラグ[0-1].
		if ( _dicData.ContainsKey( "loginFlag" ) == true )
		{
			// Only the value 1 counts as logged in; any other number reads as false.
			this.loginFlag = DataGetter.GetDictData<int>( _dicData, "loginFlag" ) == 1;
		}
	}

	/// <summary>
	/// ユーザーID.
	/// </summary>
	public uint userId { get; private set; }

	/// <summary>
	/// ログインフラグ.
	/// </summary>
	public bool    loginFlag { get; private set; }
}
