/*
 * Asks the server to clear the player's friend badge, sending only the player's id. The success
 * override reads nothing from the reply.
 */
using System;
using System.Collections;

public class NetworkAPI_FriendRemoveBadge : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("friend/removeBadge"); }
	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;

		Run(data, false, onSuccess, onError);
	}
}
