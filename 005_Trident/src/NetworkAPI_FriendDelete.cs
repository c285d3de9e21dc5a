/*
 * Removes a friend, sending a kind value along with the friend's id. On success it keeps the
 * deleted user's id, parsed from the response.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_FriendDelete : NetworkAPI_Base
{
	public ulong m_DeleteUserId { get; private set; }

	protected override string GetURL() { return SystemManager.GetApiUrl("friend/delete"); }
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> dictResData = m_baseResData.GetResult();
		string userIdStr = dictResData["friendUserId"] as string;
		// friendUserId must arrive as a decimal string, so "12345" becomes 12345. A non-string
		// value turns into null through the as cast, and Parse then throws.
		m_DeleteUserId = ulong.Parse(userIdStr);
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(ulong friendUserId, uint kind, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["friendUserId"] = friendUserId;
		data["kind"] = kind;

		Run(data, false, onSuccess, onError);
	}
}
