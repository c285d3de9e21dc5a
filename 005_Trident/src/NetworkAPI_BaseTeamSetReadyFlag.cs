using System;
using System.Collections;

/// <summary>
/// Shared body for ready-flag requests; subclasses give only the URL.
/// </summary>
public abstract class NetworkAPI_BaseTeamSetReadyFlag : NetworkAPI_Base
{
    protected NetworkAPI_BaseTeamSetReadyFlag() { }

    protected override void OnSuccess(ResponseData resData) { }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    /// <summary>
    /// The player's id and the ready state asked for (1 ready, 0 not) go into the request data.
    /// </summary>
    public void Run(bool isReady, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable data = new Hashtable();
        data["userId"] = PlayerManager.UserId;
        data["readyFlag"] = isReady ? 1 : 0;

        Run(data, false, onSuccess, onError);
    }
}
