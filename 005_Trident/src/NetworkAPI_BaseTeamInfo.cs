/*
 * Base for team-info requests. Subclasses add only the endpoint, while Run sends the player's id
 * and firstFlag: 1 when isConnectInit is true, 0 otherwise.
 */
using System;
using System.Collections;

public abstract class NetworkAPI_BaseTeamInfo : NetworkAPI_Base {
	protected NetworkAPI_BaseTeamInfo() { }

	protected override void OnSuccess(ResponseData resData) { }

	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

    public void Run(bool isConnectInit, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = PlayerManager.UserId;
		data["firstFlag"] = isConnectInit ? 1 : 0; //初回フラグ

		Run(data, false, onSuccess, onError);
	}
}
