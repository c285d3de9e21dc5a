/*
 * Requests the exchange list for one item id and sends only itemId, with no userId. OnSuccess
 * parses nothing and OnError only defers to the base class.
 */
using System;
using System.Collections;

//-----------------------------------------------------------------
// アイテム交換リスト取得
//-----------------------------------------------------------------
public class NetworkAPI_ChangeList : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("change/list");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(uint itemId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable param = new Hashtable();
        param["itemId"] = itemId;

        Run(param, false,
            onSuccess, onError);
    }
}
