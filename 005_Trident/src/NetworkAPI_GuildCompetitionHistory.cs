/*
 * Requests the guild competition battle history for the current user and sends only userId. The
 * response is typed as BattleRecordData, and both overrides only call the base, so nothing local
 * is updated here.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildCompetitionHistory : NetworkAPI_BaseType<BattleRecordData> {

    private static readonly string URL = SystemManager.GetApiUrl("guildcompetition/history");

	protected override string GetUrl()
	{
		return URL;
	}

	protected override void OnError( ResponseBase<BattleRecordData> resData ) {
		base.OnError(resData);
	}

	protected override void OnSuccess( ResponseBase< BattleRecordData > resData ) {
		base.OnSuccess(resData);
		
	}
	
	public void Run(	Action<NetworkAPI_BaseType<BattleRecordData>> onSuccess, Action<NetworkAPI_BaseType<BattleRecordData>> onError)
	{
		Hashtable param = new Hashtable();
		param["userId"] = PlayerManager.Instance.myData.userId;

		Run(param, false, onSuccess, onError);
	}
}
