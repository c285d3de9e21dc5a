/*
 * Requests the battle arena result for the current player and applies whatever the response
 * carries to PlayerManager. Run sends only the user id. OnSuccess does nothing when IsError
 * reports an error. Otherwise it checks each key on its own, so any of them may be absent, and
 * applies units, items, new avatars, new vehicles and the vehicle list, in that order.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_BattleArenaResult : NetworkAPI_Base 
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("battlearena/getResult");
	}
	
	protected override void OnSuccess(ResponseData responseData)
	{
		if(IsError() == false)
		{
			var body = responseData.GetResult();
			if(body.ContainsKey("userUnitList"))
			{
				var userUnitList = DataGetter.GetDictData<List<object>>(body, "userUnitList");
				// An update call is made only when the list has at least one entry, so an empty
				// list leaves the player's current units untouched.
				if (userUnitList.Count > 0)
				{
					PlayerManager.Instance.UpdateUserUnitList(userUnitList);
				}
			}

			if (body.ContainsKey("userItemList"))
			{
				var userItemList = DataGetter.GetDictData<List<object>>(body, "userItemList");
				if (userItemList.Count > 0)
				{
					PlayerManager.Instance.UpdateUserItemList(userItemList);
				}
			}

			if (body.ContainsKey("getAvatarList"))
			{
				var getAvatarList = DataGetter.GetDictData<List<object>>(body, "getAvatarList");
				// The master table is built once, before the loop, so every avatar entry is
				// searched against the same array.
				var masterData = MasterUnitAvatar.ToArray();

				// The typed foreach casts each element to Dictionary<string, object> and throws
				// InvalidCastException if an element is anything else.
				foreach (Dictionary<string, object> data in getAvatarList)
				{
					uint unitAvatarId = DataGetter.GetDictData<uint>(data, "avatarId");
					// The response's avatarId is matched against unitAvatarId in the master table.
					// The match supplies the unit id and avatar number that AddNewUnitAvatar
					// takes.
					var unitAvatar = masterData.Find(unitAvatarId, (MasterUnitAvatar.MasterUnitAvatarData avatar, uint id) =>
						{ return avatar.unitAvatarId == id; });
					PlayerManager.Instance.AddNewUnitAvatar(unitAvatar.unitId, unitAvatar.avatarNo);
				}
			}
			
			if (body.ContainsKey("getVehicleList"))
			{
				var getVehicleList = DataGetter.GetDictData<List<object>>(body, "getVehicleList");
				foreach (Dictionary<string, object> data in getVehicleList)
				{
					uint vehicleId = DataGetter.GetDictData<uint>(data, "vehicleId");
					PlayerManager.Instance.AddNewVehicle(vehicleId);
				}
			}
			
			if (body.ContainsKey("userVehicleList"))
			{
				var userVehicleList = DataGetter.GetDictData<List<object>>(body, "userVehicleList");
				if (userVehicleList.Count > 0)
				{
					PlayerManager.Instance.UpdateUserVehicleList(userVehicleList);
				}
			}
		}
	}
	
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run( System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError )
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		Run(hash, false, onSuccess, onError);
	}
}
