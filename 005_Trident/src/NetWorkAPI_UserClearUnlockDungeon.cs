using System;
using System.Collections;

/// <summary>
/// Tells the server the unlock effects have been shown. The pending unlock lists in PlayerManager
/// are worked off by the menus one effect at a time, so they are left alone here.
/// </summary>
public class NetWorkAPI_UserClearUnlockDungeon : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/clearUnlockDungeon");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;

		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}
}
