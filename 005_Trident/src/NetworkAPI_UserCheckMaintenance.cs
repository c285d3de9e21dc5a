using System;
using System.Collections;

/// <summary>
/// Asks whether the server is in maintenance; callers read responce.IsMaintenance.
/// </summary>
public class NetworkAPI_UserCheckMaintenance : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/checkMaintenance");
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
