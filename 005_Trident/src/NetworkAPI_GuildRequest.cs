/*
 * Sends a guild request for the given guild id together with the player's id. The success override
 * reads nothing back, and errors go to the base handler.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildRequest : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/request"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(ulong _guildId, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["guildId"] = _guildId;
		Run(data, false, _onSuccess, _onError);
	}
}
