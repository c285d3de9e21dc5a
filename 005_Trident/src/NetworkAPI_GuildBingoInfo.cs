/*
 * Requests the guild bingo state for the user and sends only userId. OnSuccess parses nothing and
 * OnError defers to the base class, so no local state is touched.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildBingoInfo : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("guildbingo/info");
    }

    public void Run(Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError)
    {
        var _param = new Hashtable();
        _param["userId"] = PlayerManager.Instance.myData.userId;
        Run(_param, false, _onSuccess, _onError);
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }
}
