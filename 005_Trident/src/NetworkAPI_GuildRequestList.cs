/*
 * Fetches the requests currently being received on the user's guild page and sends only the user
 * id. OnSuccess parses nothing and OnError defers to the base, so this class updates no local
 * state.
 */
using System;
using System.Collections;

//-----------------------------------------------------------------
// 所属ギルドページ　受付中リスト取得
//-----------------------------------------------------------------
public class NetworkAPI_GuildRequestList : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("guild/requestList");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(
        Action<NetworkAPI_Base> _onSuccess,
        Action<NetworkAPI_Base> _onError)
    {
        Hashtable _param = new Hashtable();
        _param["userId"] = PlayerManager.Instance.myData.userId;

        Run(_param, false,
            _onSuccess, _onError);
    }
}
