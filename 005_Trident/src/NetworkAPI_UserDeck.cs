using System;
using System.Collections;

/// <summary>
/// Saves the unit ids of one deck; the caller updates its local copy after success.
/// </summary>
public class NetworkAPI_UserDeck : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/deck");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError, byte no, ulong[] userUnitIdList)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		hash["no"] = no;
		// Sent comma-separated, e.g. "5,8,13", as NetworkAPI_UnitSell sends its ids.
		hash["userUnitIds"] = string.Join(",", userUnitIdList);

		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}
}
