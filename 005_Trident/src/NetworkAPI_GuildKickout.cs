/*
 * Removes a member from a guild. userId is the caller and kickUserId is the member to remove, and
 * nothing is parsed on success.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildKickout : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/kickout"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(ulong _kickUserId, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["kickUserId"] = _kickUserId;
		Run(data, false, _onSuccess, _onError);
	}
}
