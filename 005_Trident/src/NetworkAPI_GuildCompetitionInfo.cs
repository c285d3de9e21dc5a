/*
 * Requests guild competition info, typed as GuildCompetitionResultData, and sends only userId.
 * Unlike the sibling classes, GetUrl builds the URL on each call instead of caching it in a static
 * field. Both overrides only defer to the base.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildCompetitionInfo : NetworkAPI_BaseType<GuildCompetitionResultData> {

	protected override string GetUrl()
	{
		return SystemManager.GetApiUrl( "guildCompetition/info" );
	}
	
	public void Run(	Action<NetworkAPI_BaseType<GuildCompetitionResultData>> onSuccess, Action<NetworkAPI_BaseType<GuildCompetitionResultData>> onError)
	{
		Hashtable param = new Hashtable();
		param["userId"] = PlayerManager.Instance.myData.userId;
		
		Run(param, false, onSuccess, onError);
	}

	protected override void OnError( ResponseBase<GuildCompetitionResultData> resData ) {
		base.OnError(resData);

	}

	protected override void OnSuccess( ResponseBase< GuildCompetitionResultData > resData ) {
		base.OnSuccess(resData);
	}
}
