/*
 * Limit-breaks a unit by spending a material unit. On success the returned unit values are copied
 * into the stored unit, and the material is removed from the player's unit list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UnitLimitBreak : NetworkAPI_Base
{
	/// <summary>
	/// Kept from Run because the response handler needs the material id to drop that unit from the
	/// list.
	/// </summary>
	private ulong m_MaterialUnitId;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("unit/limitBreak");
	}

	public void Run(ulong _userUnitId, ulong _materialUnitId, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError)
	{
		m_MaterialUnitId = _materialUnitId;

		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		hash["userUnitId"] = _userUnitId;
		hash["materialUserUnitId"] = _materialUnitId;

		Run(hash, false, _onSuccess, _onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		if (!IsError())
		{
			Dictionary<string, object> result200 = m_baseResData.GetResult();

			Dictionary<string, object> userUnitDataDic = result200["userUnitData"] as Dictionary<string, object>;
			UserUnitData newUnitData = new UserUnitData(userUnitDataDic);
			UserUnitData baseUserUnitData = PlayerManager.Instance.userUnitList[newUnitData.UserUnitId];
			baseUserUnitData.CopyUnitData(newUnitData);
			// Removal comes after the copy and uses the id sent in Run, not one read from the
			// response.
			PlayerManager.Instance.userUnitList.Remove(m_MaterialUnitId);
		}
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
