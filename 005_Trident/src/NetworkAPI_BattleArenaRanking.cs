/*
 * Requests battle arena ranking data through the typed base class, which parses the reply as
 * BattleArenaRankingDataArray. The request names the arena, the ranking list type and the user.
 */
using System;
using System.Collections;

public class NetworkAPI_BattleArenaRanking : NetworkAPI_BaseType<BattleArenaRankingDataArray>
{

    /// <summary>
    /// Built once, when the type is initialised, rather than on every request, so later changes to
    /// what GetApiUrl returns are not picked up.
    /// </summary>
    static readonly string URL = SystemManager.GetApiUrl("battlearena/ranking");

    protected override string GetUrl()
    {
        return URL;
    }

    protected override void OnError(ResponseBase<BattleArenaRankingDataArray> resData)
    {
        base.OnError(resData);
    }

    protected override void OnSuccess(ResponseBase<BattleArenaRankingDataArray> resData)
    {
        base.OnSuccess(resData);
    }

    public void Run(uint battleArenaId, BARankingPopup.eBattleArenaRankingListType type, Action<NetworkAPI_BaseType<BattleArenaRankingDataArray>> onSuccess, Action<NetworkAPI_BaseType<BattleArenaRankingDataArray>> onError)
    {
        // The list type enum is sent as its unsigned integer value under "kind".
        Hashtable param = new Hashtable()
            {
                {"userId", PlayerManager.Instance.myData.userId },
                {"battleArenaId",battleArenaId },
                {"kind",(uint)type},
            };

        Run(param, false, onSuccess, onError);
    }
}
