/*
 * Creates a chat group from a list of invited user ids, always including the player, and posts
 * them as one comma-separated string. OnSuccess does nothing.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_ChatCreateGroup : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("chat/createGroup");
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
	}
	
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
	
	// チャット作成APIコール
	public void Run( List<ulong> _inviteUserIds, System.Action<NetworkAPI_Base> _onSuccess, System.Action<NetworkAPI_Base> _onError )
	{
		ulong myId = PlayerManager.Instance.myData.userId;

		// 自分を含んでいない場合に追加
		if (!_inviteUserIds.Contains(myId)) {
			_inviteUserIds.Add(myId);
		}
		string sInviteUserIds = string.Empty;
		for (int i=0; i < _inviteUserIds.Count; i++) {
			sInviteUserIds += _inviteUserIds[i].ToString() + ',';
		}
		// Drops the trailing comma the loop leaves behind. For ids 5 and 9 plus own id 3, the
		// string goes from "5,9,3," to "5,9,3".
		sInviteUserIds = sInviteUserIds.TrimEnd(',');


		Hashtable hash = new Hashtable();
		hash["userId"] = myId;
		hash["inviteUserIds"] = sInviteUserIds;
		Run(hash, false, _onSuccess, _onError);
	}
}
