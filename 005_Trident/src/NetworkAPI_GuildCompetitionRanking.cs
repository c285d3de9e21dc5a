/*
 * Requests a guild competition ranking, typed as GuildCompetitionRankingDataArray, and picks which
 * list from the menu's list type. Both overrides only defer to the base.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildCompetitionRanking : NetworkAPI_BaseType<GuildCompetitionRankingDataArray> {

	protected override string GetUrl()
	{
		return SystemManager.GetApiUrl( "guildcompetition/ranking" );
	}
	
	
	public void Run(uint guildCompetitionId, GuildCompetitionRankingMenu.eGuildCompetitionRankingListType type, Action<NetworkAPI_BaseType<GuildCompetitionRankingDataArray>> onSuccess, Action<NetworkAPI_BaseType<GuildCompetitionRankingDataArray>> onError)
	{
        Hashtable param = new Hashtable();
		param["userId"] = PlayerManager.Instance.myData.userId;
		param["guildCompetitionId"] = guildCompetitionId;
		// The server takes a number, not the enum. GUILD becomes 1 and every other list type
		// becomes 2, so an added enum value would also send 2.
		param["kind"] = type == GuildCompetitionRankingMenu.eGuildCompetitionRankingListType.GUILD ? 1 : 2;

		Run(param, false, onSuccess, onError);
	}

	protected override void OnSuccess( ResponseBase< GuildCompetitionRankingDataArray > resData ) {
		base.OnSuccess(resData);
		
	}

	protected override void OnError( ResponseBase<GuildCompetitionRankingDataArray> resData ) {
		base.OnError(resData);

	}
}
