using System.Collections.Generic;

/// <summary>
/// ギルドチーム情報.
/// </summary>
public class  GuildTeamData : BaseData {
	/// <summary>
	/// チームID.
	/// </summary>
	private ulong mTeamId;

	///	<summary>
	///	コンストラクタ.
	///	</summary>
	///	<param name="_dicData">辞書データ.</param>
	public GuildTeamData( Dictionary<string, object> _dicData )
	{
		this.mTeamId = DataGetter.GetDictData<ulong>( _dicData, "teamId" );
	}

	/// <summary>
	/// チームID.
	/// </summary>
	public ulong TeamId
	{
		get { return this.mTeamId; }
	}
}
