/*
 * Calls the unit/deleteExpiredRentalUnit endpoint with only the user id. OnSuccess is empty and
 * OnError only defers to the base, so no local state changes here.
 */
using System;
using System.Collections;

public class NetworkAPI_DeleteExpiredRentalUnit : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("unit/deleteExpiredRentalUnit");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable param = new Hashtable();
        // Reads PlayerManager.UserId, not myData.userId as several sibling request classes do.
        param[ "userId" ] = PlayerManager.UserId;
       
        Run(param, false, onSuccess, onError);
    }
}
