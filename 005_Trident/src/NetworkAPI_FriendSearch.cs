/*
 * Looks up a player by playerId, and the typed base returns the result as FriendSearchUserData.
 * Both overrides only forward to the base.
 */
using System;
using System.Collections;

public class NetworkAPI_FriendSearch : NetworkAPI_BaseType<FriendSearchUserData>
{
	/// <summary>
	/// Computed once when the type is first initialized, not on each request.
	/// </summary>
	static readonly string URL = SystemManager.GetApiUrl("friend/search");

	protected override string GetUrl() { return URL; }
	protected override void OnError(ResponseBase<FriendSearchUserData> resData) {
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<FriendSearchUserData> resData) {
		base.OnSuccess(resData);
	}

	public void Run(ulong playerId, Action<NetworkAPI_BaseType<FriendSearchUserData>> onSuccess, Action<NetworkAPI_BaseType<FriendSearchUserData>> onError)
	{
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		// playerId is the player being searched for, while userId remains the caller.
		data["playerId"] = playerId;

		Run(data, false, onSuccess, onError);
	}
}
