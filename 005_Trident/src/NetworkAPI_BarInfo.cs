/*
 * Requests the bar info endpoint, sending only the current user's id, and leaves all handling of
 * the response to the callbacks given to Run.
 */
using System;
using System.Collections;

public class NetworkAPI_BarInfo : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("bar/info");
    }

    protected override void OnSuccess(ResponseData resData)
    {

    }

    public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onFailed)
    {
        Hashtable hashTable = new Hashtable();
        hashTable["userId"] = PlayerManager.Instance.myData.userId;
        Run(hashTable, false, onSuccess, onFailed);
    }
}
