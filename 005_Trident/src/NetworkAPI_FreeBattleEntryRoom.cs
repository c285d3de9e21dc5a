/*
 * Asks the server to enter the player into a numbered free-battle room. The typed base parses the
 * reply as FreeBattleRoomData, and both overrides only forward to it.
 */
using System;
using System.Collections;

public class NetworkAPI_FreeBattleEntryRoom : NetworkAPI_BaseType<FreeBattleRoomData> {
	protected override string GetUrl() { return SystemManager.GetApiUrl("freebattle/entryRoom"); }
	protected override void OnError(ResponseBase<FreeBattleRoomData> resData) {
		base.OnError(resData);

	}
	protected override void OnSuccess(ResponseBase<FreeBattleRoomData> resData) {
		base.OnSuccess(resData);
	}

	public void Run(uint roomNo, Action<NetworkAPI_BaseType<FreeBattleRoomData>> onSuccess, Action<NetworkAPI_BaseType<FreeBattleRoomData>> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		// The room number is passed through without any range check.
		data["roomNo"] = roomNo;

		Run(data, false, onSuccess, onError, true);
	}
}
