/*
 * Takes the player out of their free-battle team, sending only the player's id. OnSuccess reads
 * nothing from the reply, and OnError defers to the base handler.
 */
using System;
using System.Collections;

public class NetworkAPI_FreeBattleLeaveTeam : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("freebattle/leaveTeam"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		Run(data, false, onSuccess, onError);
	}
}
