/*
 * Leaves the current team, sending a leave code with the player's id. Nothing is read on success,
 * and errors go to the base.
 */
using System;
using System.Collections;

public class NetworkAPI_TeamLeave : NetworkAPI_Base
{
    protected override string GetURL() { return SystemManager.GetApiUrl("team/leave"); }

	protected override void OnSuccess(ResponseData resData) { }
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public enum eLeaveCd
    {
		None,
        Personal,
		Team,
	}
    public void Run(eLeaveCd leaveCd, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		// The enum is sent as its integer: None 0, Personal 1, Team 2, since no values are set
		// explicitly.
		data["leaveCd"] = (int)leaveCd;
		Run(data, false, onSuccess, onError);
	}
}
