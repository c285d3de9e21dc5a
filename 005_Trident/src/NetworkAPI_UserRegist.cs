/*
 * Sends a new player's registration request and keeps the identity the server returns. Run builds
 * a table from the caller's name plus the app version, OS type, device model and OS version, then
 * hands it to the base class's Run. On success, OnSuccess stores the returned token and user id in
 * PlayerManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Registers a new player under the given name, with the fields UserRegistMenu.GetInfo lists.
/// </summary>
public class NetworkAPI_UserRegist : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/regist");
	}

	public void Run(string name, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		// Only the name comes from the caller; the other fields are read from the running app and
		// device.
		hash["name"] = name;
		hash["appVersion"] = Configuration.APP_VERSION;
		hash["deviceCd"] = Util.GetOSType();
		hash["deviceModel"] = SysInfo.deviceModel;
		hash["deviceVersion"] = SysInfo.operatingSystem;

		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();
		PlayerManager.Instance.SetApiToken(DataGetter.GetDictData<string>(result, "token"));
		PlayerManager.Instance.SetMyData(DataGetter.GetDictData<ulong>(result, "userId"));
	}
}
