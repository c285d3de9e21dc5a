/*
 * Marks the player ready in free battle, sending only the player's id with no ready value. The
 * success override reads nothing, and errors go to the base handler.
 */
using System;
using System.Collections;

public class NetworkAPI_FreeBattleSetReady : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("freebattle/setReady"); }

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
