/*
 * Requests battle arena info for the current user through the typed base class, which parses the
 * response as BattleArenaInfoData; both overrides only pass through to the base handlers.
 */
using System;
using System.Collections;

public class NetworkAPI_BattleArenaInfo : NetworkAPI_BaseType<BattleArenaInfoData>
{
    protected override string GetUrl()
    {
        return SystemManager.GetApiUrl("battlearena/info");
    }

    protected override void OnError(ResponseBase<BattleArenaInfoData> resData)
    {
        base.OnError(resData);
    }

    protected override void OnSuccess(ResponseBase<BattleArenaInfoData> resData)
    {
        base.OnSuccess(resData);
    }

    public void Run(Action<NetworkAPI_BaseType<BattleArenaInfoData>> onSuccess, Action<NetworkAPI_BaseType<BattleArenaInfoData>> onError)
    {
        // The current user's id is the only parameter sent.
        Hashtable param = new Hashtable()
            {
                { "userId", PlayerManager.Instance.myData.userId }
            };

        Run(param, false, onSuccess, onError);
    }
}
