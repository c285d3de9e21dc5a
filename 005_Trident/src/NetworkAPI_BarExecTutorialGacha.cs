/*
 * Calls the tutorial gacha endpoint with the user id and the current tutorial state. On success it
 * applies whichever unit and item lists the server returned to PlayerManager, then refreshes the
 * released-unit data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_BarExecTutorialGacha : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("bar/execTutorialGacha");
    }

    protected override void OnSuccess(ResponseData resData)
    {
        if (IsError()) { return; }
        Dictionary<string, object> result = resData.GetResult();
        // The unit list is optional here and is applied even when empty, while the item list below
        // is applied only when present and non-empty.
        if ( result.ContainsKey( "userUnitList" ) )
        {
            List<object> userUnitList = DataGetter.GetDictData<List<object>>(result, "userUnitList");
            PlayerManager.Instance.UpdateUserUnitList(userUnitList);
        }
        if (result.ContainsKey("userItemList"))
        {
            List<object> userItemList = DataGetter.GetDictData<List<object>>(result, "userItemList");
            if (userItemList.Count > 0)
            {
                PlayerManager.Instance.UpdateUserItemList(userItemList);
            }
        }
        PlayerManager.Instance.UpdateReleaseUnitDatas();
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    private System.Collections.Hashtable m_Param = new System.Collections.Hashtable();

    public void Run( Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onFailed )
    {
        m_Param["userId"] = PlayerManager.Instance.myData.userId;
        // The tutorial state is sent as its integer value.
        m_Param["tutorialState"] = (int)PlayerManager.Instance.myData.tutorialState;
        Run( m_Param, false, onSuccess, onFailed );
    }
}
