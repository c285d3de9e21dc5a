/*
 * Toggles a unit's favorite mark. Run sends the flipped flag and keeps the unit; on success the
 * kept unit is flipped the same way and copied into the player's stored unit with that id.
 */
using System;
using System.Collections;

public class NetworkAPI_UnitFavorid : NetworkAPI_Base
{
	private UserUnitData favoridUnitData;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("unit/favorid");
	}
	
	public void Run(UserUnitData _userUnitData, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		hash["userUnitId"] = _userUnitData.UserUnitId;
		// ロジックを合わせるために 0 = お気に入りじゃない、1 = お気に入り
		hash["favoridFlag"] = _userUnitData.favoridFlag == 1 ? 0 : 1;

		// Kept so that OnSuccess knows which unit to flip and which stored entry to update.
		favoridUnitData = _userUnitData;

		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		UserUnitData baseUserUnitData = PlayerManager.Instance.userUnitList[favoridUnitData.UserUnitId];

		// A flag of 1 becomes 0 and any other value becomes 1, matching the value Run sent.
		if(favoridUnitData.favoridFlag == 1)
		{
			favoridUnitData.ChangeUnitFavoridFlag(0);
		}
		else
		{
			favoridUnitData.ChangeUnitFavoridFlag(1);
		}

		baseUserUnitData.CopyUnitData(favoridUnitData);
		
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
