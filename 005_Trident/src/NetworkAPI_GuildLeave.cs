/*
 * Takes the player out of their guild, sending only the player's id. OnSuccess does nothing, and
 * OnError defers to the base.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildLeave : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/leave"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		Run(data, false, _onSuccess, _onError);
	}
}
