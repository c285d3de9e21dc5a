/*
 * Calls the bar gacha endpoint with the user id and a gacha kind. On success it writes the
 * returned units and items into PlayerManager, then refreshes the released-unit data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_BarExecGacha : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("bar/execGacha");
    }

    protected override void OnSuccess(ResponseData resData)
    {
        if (IsError()) { return; }
        Dictionary<string, object> result = resData.GetResult();
        // Unlike the item list, the unit list is read without a presence or count check and is
        // always passed on.
        List<object> userUnitList = DataGetter.GetDictData<List<object>>(result, "userUnitList");
        PlayerManager.Instance.UpdateUserUnitList(userUnitList);
        if (result.ContainsKey("userItemList"))
        {
            List<object> userItemList = DataGetter.GetDictData<List<object>>(result, "userItemList");
            if (userItemList.Count > 0)
            {
                PlayerManager.Instance.UpdateUserItemList(userItemList);
            }
        }
        // Runs after both lists are applied, so the refresh sees the new units and items.
        PlayerManager.Instance.UpdateReleaseUnitDatas();
            
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    /// <summary>
    /// Each instance keeps one table and Run overwrites its two keys each time, so the same object
    /// can be run again.
    /// </summary>
    private System.Collections.Hashtable m_Param = new System.Collections.Hashtable();

    public void Run( int _kind, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onFailed )
    {
        m_Param["userId"] = PlayerManager.Instance.myData.userId;
        m_Param["kind"] = _kind;
        Run( m_Param, false, onSuccess, onFailed );
    }

}
