/*
 * Requests the bar rental list endpoint, sending only the current user's id in a one-entry table,
 * and leaves the response to the callbacks given to Run.
 */
using System;
using System.Collections;


public class NetworkAPI_BarRentalList : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("bar/rentalList");
    }
    protected override void OnSuccess(ResponseData resData)
    {

    }

    public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onFailed)
    {
        Hashtable param = new Hashtable() { { "userId", PlayerManager.Instance.myData.userId } };
        Run(param, false, onSuccess, onFailed);
    }
}
