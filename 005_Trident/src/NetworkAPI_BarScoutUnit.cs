/*
 * Sends the user id, a unit id and a count to the bar scout endpoint. On success it applies the
 * returned unit and item lists to PlayerManager when they are present and non-empty, then
 * refreshes the released-unit data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_BarScoutUnit : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("bar/scoutUnit");
    }

    public void Run( ulong _unitId, int _count, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onFailed)
    {
        // A new table is built on each call, so repeated Runs on the same object do not share
        // parameters.
        Hashtable hashTable = new Hashtable();
        hashTable["userId"] = PlayerManager.Instance.myData.userId;
        hashTable["unitId"] = _unitId;
        hashTable["count"] = _count;

        Run(hashTable, false, onSuccess, onFailed);
    }

    protected override void OnSuccess(ResponseData resData)
    {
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
        // Called even when neither list came back, and after any list updates so it sees their
        // results.
        PlayerManager.Instance.UpdateReleaseUnitDatas();
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }
}
