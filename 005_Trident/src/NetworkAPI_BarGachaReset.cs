/*
 * Sends the user id to the bar gacha reset endpoint. On success it replaces the player's item list
 * in PlayerManager when the response carries a non-empty one, and leaves units and released-unit
 * data untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_BarGachaReset : NetworkAPI_Base
{
    /// <summary>
    /// Kept across calls; each Run overwrites its userId entry.
    /// </summary>
    private Hashtable m_Param = new Hashtable();

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("bar/gachaReset");
    }

    public void Run( Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onFailed)
    {
        m_Param["userId"] = PlayerManager.Instance.myData.userId;
        Run(m_Param, false, onSuccess, onFailed);
    }

    protected override void OnSuccess(ResponseData resData)
    {
        if (IsError()) { return; }
        Dictionary<string, object> result = resData.GetResult();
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
}
