/*
 * Sends a friend request from the current user to the given user id through friend/request. The
 * result is left to the caller's callbacks and the base error handling.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// フレンド申請api.
/// </summary>
public class NetworkAPI_FriendRequest : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("friend/request");
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// 通信を実行する.
	/// </summary>
	public void Run(ulong _friendUserId, System.Action<NetworkAPI_Base> _onSuccess, System.Action<NetworkAPI_Base> _onError)
	{
		Hashtable hs = new Hashtable();
		hs["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		// The target id goes into the table as a ulong.
		hs["friendUserId"] = _friendUserId;

		Run (hs, false, _onSuccess , _onError);
	}
}
