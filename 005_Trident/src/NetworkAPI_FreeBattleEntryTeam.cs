/*
 * Enters a team into free battle by its id, sending the player's id with it. The response is typed
 * NoneResponseData, and both overrides only forward to the typed base.
 */
using System;
using System.Collections;

public class NetworkAPI_FreeBattleEntryTeam : NetworkAPI_BaseType<NoneResponseData> {
	protected override string GetUrl() { return SystemManager.GetApiUrl("freebattle/entryTeam"); }
	protected override void OnError(ResponseBase<NoneResponseData> resData) {
		base.OnError(resData);

	}
	protected override void OnSuccess(ResponseBase<NoneResponseData> resData) {
		base.OnSuccess(resData);
	}

    public void Run(ulong _teamId, Action<NetworkAPI_BaseType<NoneResponseData>> _onSuccess, Action<NetworkAPI_BaseType<NoneResponseData>> _onError)
    {
        Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
        // teamId is the team being entered, while userId stays the caller.
        data["teamId"] = _teamId;

        Run(data, false, _onSuccess, _onError, true);
    }
}
