/*
 * Requests information on a guild chosen by id, sending the caller's id along with it. Nothing is
 * parsed on success.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildOtherGuildInfo : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/otherGuildInfo"); }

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
