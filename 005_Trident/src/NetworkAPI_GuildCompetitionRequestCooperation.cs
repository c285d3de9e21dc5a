/*
 * Sends a guild competition cooperation request with only the user id. OnSuccess is empty and
 * OnError defers to the base, so a success changes no local state.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildCompetitionRequestCooperation : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("guildcompetition/requestCooperation");
    }

    public void Run(Action< NetworkAPI_Base > onSuccess, Action< NetworkAPI_Base > onError)
    {
        Hashtable param = new Hashtable();
        param["userId"] = PlayerManager.Instance.myData.userId;

        Run(param, false, onSuccess, onError);
    }

    protected override void OnError( ResponseData resData ) {
		base.OnError(resData);
	}

	protected override void OnSuccess( ResponseData resData ) {
		
	}
}
