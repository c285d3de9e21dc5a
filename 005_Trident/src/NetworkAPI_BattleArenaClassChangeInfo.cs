/*
 * Fetches the battle arena class-up result for the current user and applies each reward list in
 * the response to PlayerManager. The unit and item lists replace the held ones when non-empty.
 * Each newly granted avatar id is resolved through the unit avatar master to a unit and avatar
 * number before it is added. Each new vehicle id is added directly, and the full vehicle list is
 * applied last.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_BattleArenaClassChangeInfo : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("battlearena/getClassupResult");
    }

    protected override void OnSuccess(ResponseData responseData)
    {
        if (IsError()) { return; }

        //結果の受け取り
        Dictionary<string, object> result = responseData.GetResult();

        //所持ユニット情報
        if (result.ContainsKey("userUnitList"))
        {
            List<object> userUnitList = DataGetter.GetDictData<List<object>>(result, "userUnitList");
            if (userUnitList.Count > 0)
            {
                PlayerManager.Instance.UpdateUserUnitList(userUnitList);
            }
        }

        //所持アイテム情報
        if (result.ContainsKey("userItemList"))
        {
            List<object> userItemList = DataGetter.GetDictData<List<object>>(result, "userItemList");
            if (userItemList.Count > 0)
            {
                PlayerManager.Instance.UpdateUserItemList(userItemList);
            }
        }

        //所持アバター関連
        if (result.ContainsKey("getAvatarList"))
        {
            List<object> getAvatarList = DataGetter.GetDictData<List<object>>(result, "getAvatarList");
            // The master is copied to an array once, outside the loop, and each avatar id is
            // matched against unitAvatarId by a linear search.
            MasterUnitAvatar.MasterUnitAvatarData[] avatarMstArray = MasterUnitAvatar.ToArray();
            foreach (Dictionary<string, object> userAvatar in getAvatarList)
            {
                uint avatarId = DataGetter.GetDictData<uint>(userAvatar, "avatarId");
                MasterUnitAvatar.MasterUnitAvatarData avatarMst = UtilList.Find<MasterUnitAvatar.MasterUnitAvatarData, uint>(avatarMstArray, avatarId, (x, id) => { return x.unitAvatarId == id; });
                // The server sends only avatar ids, so the master lookup supplies the unitId and
                // avatarNo that AddNewUnitAvatar takes.
                PlayerManager.Instance.AddNewUnitAvatar(avatarMst.unitId, avatarMst.avatarNo);
            }
        }

        //所持機体関連
        if (result.ContainsKey("getVehicleList"))
        {
            List<object> getVehicleList = DataGetter.GetDictData<List<object>>(result, "getVehicleList");
            foreach (Dictionary<string, object> vehicleData in getVehicleList)
            {
                uint vehicleId = DataGetter.GetDictData<uint>(vehicleData, "vehicleId");
                // Vehicles are added one at a time, before the full userVehicleList below is
                // applied.
                PlayerManager.Instance.AddNewVehicle(vehicleId);
            }
        }

        if (result.ContainsKey("userVehicleList"))
        {
            List<object> userVehicleList = DataGetter.GetDictData<List<object>>(result, "userVehicleList");
            // As with the unit and item lists, an empty vehicle list is ignored rather than
            // applied.
            if (userVehicleList.Count > 0)
            {
                PlayerManager.Instance.UpdateUserVehicleList(userVehicleList);
            }
        }

    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable hashTable = new Hashtable();
        hashTable["userId"] = PlayerManager.Instance.myData.userId;
        Run(hashTable, false, onSuccess, onError);
    }
}
