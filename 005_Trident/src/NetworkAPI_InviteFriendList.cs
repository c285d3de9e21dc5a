/*
 * Fetches one page of friends to invite, which the typed base parses into FriendListDataArray.
 * Both overrides only forward to the base.
 */
using System;
using System.Collections;

public class NetworkAPI_InviteFriendList : NetworkAPI_BaseType<FriendListDataArray>
{
	/// <summary>
	/// Built once when the type is first used, not per request.
	/// </summary>
	static readonly string URL = SystemManager.GetApiUrl("friend/inviteFriendList");

	protected override string GetUrl() { return URL; }
	protected override void OnError(ResponseBase<FriendListDataArray> resData) {
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<FriendListDataArray> resData) {
		base.OnSuccess(resData);
	}

	public void Run(int _page, Action<NetworkAPI_BaseType<FriendListDataArray>> onSuccess, Action<NetworkAPI_BaseType<FriendListDataArray>> onError)
    {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		// _page is sent as given, with no bounds check.
		data["page"] = _page;

		Run(data, false, onSuccess, onError);
	}

}
