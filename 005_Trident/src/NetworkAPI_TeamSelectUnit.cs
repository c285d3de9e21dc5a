/*
 * Sends only the current player's id to the team select-unit endpoint. Success changes no local
 * state, and errors go to the base handler.
 */
using System;

public class NetworkAPI_TeamSelectUnit : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("team/selectUnit");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
