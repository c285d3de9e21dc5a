/*
 * Takes the player out of the current free-battle room, sending only the player's id. The response
 * is typed NoneResponseData, and both overrides just forward to the typed base.
 */
using System;
using System.Collections;

public class NetworkAPI_FreeBattleLeaveRoom : NetworkAPI_BaseType<NoneResponseData> {
	protected override string GetUrl() { return SystemManager.GetApiUrl("freebattle/leaveRoom"); }
	protected override void OnError(ResponseBase<NoneResponseData> resData) {
		base.OnError(resData);

	}
	protected override void OnSuccess(ResponseBase<NoneResponseData> resData) {
		base.OnSuccess(resData);
	}

	public void Run(Action<NetworkAPI_BaseType<NoneResponseData>> onSuccess, Action<NetworkAPI_BaseType<NoneResponseData>> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;

		Run(data, false, onSuccess, onError, true);
	}
}
