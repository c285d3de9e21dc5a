/*
 * Fetches the room the player is in for free battle, sending only the player's id. The typed base
 * parses the reply as FreeBattleRoomData, and both overrides only forward to it.
 */
using System;
using System.Collections;

public class NetworkAPI_FreeBattleRoomInfo : NetworkAPI_BaseType<FreeBattleRoomData> {
	protected override string GetUrl() { return SystemManager.GetApiUrl("freebattle/roomInfo"); }
	protected override void OnError(ResponseBase<FreeBattleRoomData> resData) {
		base.OnError(resData);

	}
	protected override void OnSuccess(ResponseBase<FreeBattleRoomData> resData) {
		base.OnSuccess(resData);
	}

	public void Run(Action<NetworkAPI_BaseType<FreeBattleRoomData>> onSuccess, Action<NetworkAPI_BaseType<FreeBattleRoomData>> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;

		Run(data, false, onSuccess, onError, true);
	}
}
