/*
 * Approves a friend request from another user. On success it records which user was approved, so
 * callbacks can read that id from m_ApprovalUserId.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_FriendApproval : NetworkAPI_Base
{
	public ulong m_ApprovalUserId { get; private set; }

	protected override string GetURL() { return SystemManager.GetApiUrl("friend/approval"); }
	protected override void OnSuccess(ResponseData resData)
	{
		// This reads the stored base response rather than resData. The result must hold a
		// "userfriendData" dictionary, because the indexer is used without a key check.
		Dictionary<string, object> dictResData = m_baseResData.GetResult();
		Dictionary<string, object> userData = dictResData["userfriendData"] as Dictionary<string, object>;
		UserFriendData data = new UserFriendData(userData);
		m_ApprovalUserId = data.friendUserId;
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(ulong friendUserId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["friendUserId"] = friendUserId;

		Run(data, false, onSuccess, onError);
	}
}
