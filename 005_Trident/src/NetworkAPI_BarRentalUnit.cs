/*
 * Sends the user id and a chosen unit id to the bar rental endpoint. On success it applies the
 * returned unit list and item list to PlayerManager, each only when present and non-empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;


public class NetworkAPI_BarRentalUnit : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("bar/rentalUnit");
    }
    protected override void OnSuccess(ResponseData resData)
    {
        // Returns early when IsError reports an error, so no player data is touched.
        if (IsError()) { return; }
        Dictionary<string, object> result = resData.GetResult();
        if (result.ContainsKey("userUnitList"))
        {
            List<object> userUnitList = DataGetter.GetDictData<List<object>>(result, "userUnitList");
            if (userUnitList.Count > 0)
            {
                PlayerManager.Instance.UpdateUserUnitList(userUnitList);
            }
        }
        if (result.ContainsKey("userItemList"))
        {
            List<object> userItemList = DataGetter.GetDictData<List<object>>(result, "userItemList");
            if (userItemList.Count > 0)
            {
                PlayerManager.Instance.UpdateUserItemList(userItemList);
            }
        }
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(ulong rentalUnitId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onFailed)
    {
        Hashtable param = new Hashtable();
        param.Add("userId", PlayerManager.Instance.myData.userId);
        // The ulong argument is sent under the key "unitId"; Add is used on a fresh table, so
        // neither key can already be present.
        param.Add("unitId", rentalUnitId);
        Run(param, false, onSuccess, onFailed);
    }
}
