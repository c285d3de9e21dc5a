/*
 * Sells a batch of the player's units by sending their ids as one comma-separated string. Success
 * changes no local state.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UnitSell : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("unit/sell");
	}
	
	public void Run(List<ulong> userUnitIdList, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		
		string userUnitIds = string.Empty;
		// A comma follows every id except the last: [5, 8, 13] gives "5,8,13", a single id gives
		// "5", and an empty list sends an empty string.
		for (int i = 0; i < userUnitIdList.Count; i++)
		{
			if (i == (userUnitIdList.Count - 1))
			{
				userUnitIds = userUnitIds + userUnitIdList[i];
			}
			else
			{
				userUnitIds = userUnitIds + userUnitIdList[i] + ",";
			}
		}

		hash["userUnitIds"] = userUnitIds;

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
