/*
 * Takes the player out of their guild team, sending only the player's id. Success reads nothing,
 * and errors go to the base handler.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildTeamLeave : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guildTeam/leave"); }

	protected override void OnSuccess(ResponseData resData) { }
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
        data["userId"] = PlayerManager.UserId;
		Run(data, false, onSuccess, onError);
	}
}
