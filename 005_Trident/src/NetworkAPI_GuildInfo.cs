/*
 * Requests guild information, sending only the player's id. OnSuccess leaves the response
 * untouched, and OnError defers to the base handler.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildInfo : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/info"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
        data["userId"] = PlayerManager.UserId;
		Run(data, false, onSuccess, onError);
	}
}
