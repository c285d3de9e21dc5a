/*
 * Calls the clear-token endpoint with the device model and operating system from SysInfo instead
 * of the player id. Success changes no local state.
 */
using System;
using System.Collections;

public class NetworkAPI_UserClearToken : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/clearToken");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["deviceName"] = SysInfo.deviceModel;
		hash["deviceVersion"] = SysInfo.operatingSystem;

		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}
}
