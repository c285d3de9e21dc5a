/*
 * Notifies the server that the app has resumed and applies any returned item list to the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UserOnResume : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/onResume");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;

		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		if (IsError() == false)
		{
			Dictionary<string, object> result200 = m_baseResData.GetResult();
			List<System.Object> userItemList = DataGetter.GetDictData<List<System.Object>>(result200, "userItemList", false);

			// The player's items and the header are refreshed only when the list has entries; an
			// empty list leaves both untouched.
			if (userItemList.Count > 0)
			{
				PlayerManager.Instance.UpdateUserItemList(userItemList);
				MenuManager.Instance.UpdateHeaderData();
			}
		}
	}
}
