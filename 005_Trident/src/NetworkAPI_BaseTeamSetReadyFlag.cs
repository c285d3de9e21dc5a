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
    /// Only the player's id goes into the request data.
    /// </summary>
    public void Run(bool isReady, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable data = new Hashtable();
        data["userId"] = PlayerManager.UserId;

        Run(data, false, onSuccess, onError);
    }
}
