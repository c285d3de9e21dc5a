/*
 * Asks the server to raise a unit to a given level. It then writes the returned unit values into
 * the player's stored unit and applies the returned gold data before refreshing the header.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UnitLevelUp : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("unit/levelUp");
	}
	
	public void Run(ulong _userUnitId, uint _level, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		hash["userUnitId"] = _userUnitId;
		hash["nextLevel"] = _level;

		Run(hash, false, _onSuccess, _onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		if (!IsError())
		{
			Dictionary<string, object> result200 = m_baseResData.GetResult();

			Dictionary<string, object> userUnitDataDic = result200["userUnitData"] as Dictionary<string, object>;
			UserUnitData newUnitData = new UserUnitData(userUnitDataDic);
			// The existing entry is updated in place from the new object rather than being
			// replaced in the list.
			UserUnitData baseUserUnitData = PlayerManager.Instance.userUnitList[newUnitData.UserUnitId];
			baseUserUnitData.CopyUnitData(newUnitData);

			Dictionary<string, object> keenDataDic = result200["keenData"] as Dictionary<string, object>;
			// Gold is updated before the header refresh so the header reads the new amount.
			PlayerManager.Instance.myData.UpdateGold(keenDataDic);
			MenuManager.Instance.UpdateHeaderData();
		}
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
