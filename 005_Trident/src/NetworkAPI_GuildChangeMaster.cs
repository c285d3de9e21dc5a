/*
 * Hands guild leadership to another member. The caller's id goes out as userId and the chosen
 * member's id as masterUserId, and nothing is parsed on success.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildChangeMaster : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/changeMaster"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	/// <summary>
	/// _userId is the new master, not the caller.
	/// </summary>
	public void Run(ulong _userId, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["masterUserId"] = _userId;
		Run(data, false, _onSuccess, _onError);
	}
}
