/*
 * Sends an item exchange request for the current user and, when the result directly grants a unit
 * avatar or a vehicle, registers it with PlayerManager. Run builds the request from the exchange
 * entry id and the count, and the response then reaches OnSuccess. OnSuccess reads the optional
 * addUnitAvatarData and addVehicleData entries from the result dictionary. A response may carry
 * either entry, both or neither, and each is handled on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//-----------------------------------------------------------------
// アイテム交換
//-----------------------------------------------------------------
public class NetworkAPI_ChangeItem : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("change/changeItem");
    }

    /// <summary>
    /// Nothing is added to PlayerManager when IsError reports an error or when the result
    /// dictionary is null, so a failed exchange leaves local player data untouched.
    /// </summary>
    protected override void OnSuccess(ResponseData responseData)
    {
        if (IsError() == false)
        {
            var resultData = responseData.GetResult();

            if (resultData != null)
            {
                // One out variable serves both TryGetValue lookups. The second lookup overwrites
                // it, so the vehicle block never sees the avatar entry.
                object addParam;
                //-----------------------------------------
                // addUnitAvatarData(直にアバターが増えた場合)があればそれの解析を行う
                //-----------------------------------------
                if(resultData.TryGetValue("addUnitAvatarData", out addParam))
                {
                    Dictionary<string, object> addUnitAvatarData = (Dictionary<string, object>)addParam;
                    uint unitId = DataGetter.GetDictData<uint>(addUnitAvatarData, "unitId");
                    int avatarNo = DataGetter.GetDictData<int>(addUnitAvatarData, "avatarNo");

                    // AvatarDataの取得
                    PlayerManager.Instance.AddNewUnitAvatar(unitId, avatarNo);
                }

                //-----------------------------------------
                // addVehicleData(直にvehicleが増えた場合)があればそれの解析を行う
                //-----------------------------------------
                if (resultData.TryGetValue("addVehicleData", out addParam))
                {
                    Dictionary<string, object> addVehicleData = (Dictionary<string, object>)addParam;
                    uint vehicleId = DataGetter.GetDictData<uint>(addVehicleData, "vehicleId");

                    // CustomVehicleDataの取得
                    PlayerManager.Instance.AddNewVehicle(vehicleId);
                }
            }
        }
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(
        ulong changeItemId,
        int changeCount,
        Action<NetworkAPI_Base> onSuccess,
        Action<NetworkAPI_Base> onError)
    {
        Hashtable param = new Hashtable();
        // The server key for the exchange amount is count, not changeCount.
        param["userId"] = PlayerManager.Instance.myData.userId;
        param["changeItemId"] = changeItemId;
        param["count"] = changeCount;

        Run(param, false,
            onSuccess, onError);
    }
}
