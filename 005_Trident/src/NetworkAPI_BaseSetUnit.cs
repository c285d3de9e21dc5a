/*
 * Shared request for the set-unit endpoints. Run sends the player's id with two chosen unit ids,
 * and each subclass supplies only the URL through GetURL.
 */
using System;
using System.Collections;

public abstract class NetworkAPI_BaseSetUnit : NetworkAPI_Base {

	public void Run(long _selectUnitId1, long _selectUnitId2, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		hash["userUnitId1"] = _selectUnitId1;
		hash["userUnitId2"] = _selectUnitId2;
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
