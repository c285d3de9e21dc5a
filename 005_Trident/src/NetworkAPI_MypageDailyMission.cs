/*
 * Fetches the daily mission list for the user, typed as DailyMissionDataGroupList, through a URL
 * built once and cached in a static field. Run sends only userId, and both overrides only call the
 * base implementation.
 */
#region

using System;
using System.Collections;

#endregion

/// <summary>
/// ミッション状態の取得
/// </summary>
public class NetworkAPI_MypageDailyMission : NetworkAPI_BaseType<DailyMissionDataGroupList> {
    private static readonly string URL = SystemManager.GetApiUrl("dailymission/list");

    protected override string GetUrl() {
        return URL;
    }

    public void Run(Action<NetworkAPI_BaseType<DailyMissionDataGroupList>> onSuccess,
        Action<NetworkAPI_BaseType<DailyMissionDataGroupList>> onError) {
        var param = new Hashtable();
        param["userId"] = PlayerManager.Instance.myData.userId;

        Run(param, false, onSuccess, onError);
    }

    protected override void OnError(ResponseBase<DailyMissionDataGroupList> resData) {
        base.OnError(resData);
    }

    protected override void OnSuccess(ResponseBase<DailyMissionDataGroupList> resData) {
        base.OnSuccess(resData);
    }
}
