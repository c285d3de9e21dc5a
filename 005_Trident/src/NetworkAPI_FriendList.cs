/*
 * Fetches the player's friend list, which the typed base parses into FriendListDataArray. Both
 * overrides only forward to the base.
 */
using System;
using System.Collections;

public class NetworkAPI_FriendList : NetworkAPI_BaseType<FriendListDataArray>
{
	/// <summary>
	/// Because the field is static readonly, the address is built once when the type is first used,
	/// and every request after that reuses it.
	/// </summary>
	static readonly string URL = SystemManager.GetApiUrl("friend/friendList");

	protected override string GetUrl() { return URL; }
	protected override void OnError(ResponseBase<FriendListDataArray> resData) {
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<FriendListDataArray> resData) {
		base.OnSuccess(resData);
	}

	public void Run(Action<NetworkAPI_BaseType<FriendListDataArray>> onSuccess, Action<NetworkAPI_BaseType<FriendListDataArray>> onError)
	{
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;

		Run(data, false, onSuccess, onError);
	}
}
