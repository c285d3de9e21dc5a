/*
 * Calls the access-token check endpoint with an empty parameter table and sends no player id.
 * Success changes no local state.
 */
using System;
using System.Collections;

public class NetworkAPI_UserCheckAccessToken : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/checkAccessToken");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();

		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}
}
