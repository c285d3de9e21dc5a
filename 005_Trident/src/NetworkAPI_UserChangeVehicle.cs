using System;
using System.Collections;

/// <summary>
/// Equips the given vehicle; the caller updates its local copy after success.
/// </summary>
public class NetworkAPI_UserChangeVehicle : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/changeVehicle");
	}

	public void Run(ulong userVehicleId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable param = new Hashtable();
		param["userId"] = PlayerManager.Instance.myData.userId;
		param["userVehicleId"] = userVehicleId;

		Run(param, false, onSuccess, onError);
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}
}
