/*
 * Sends only the current player's id to the free-battle select-unit endpoint. Success changes no
 * local state, and errors go to the base handler unchanged.
 */
using System;

public class NetworkAPI_FreeBattleSelectUnit : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("freebattle/selectUnit");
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
