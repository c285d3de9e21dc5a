/*
 * Calls the invite-group endpoint for one chat group with the player's id, the group id, and the
 * ids of the users to invite joined into one comma-separated string.
 */
using System;
using System.Collections;
using System.Collections.Generic;


//====================================
// チャット招待リスト
//====================================
public class NetworkAPI_ChatInviteGroup : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "chat/inviteGroup" );
	}
	
	
	protected override void OnSuccess( ResponseData resData )
	{
		
	}
	
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	
	public void Run( ulong _chatGroupId, List<ulong> _inviteUserIds, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError )
	{
		//カンマで区切った文字列生成
		string ids = string.Empty;
		// Each id gets a trailing comma and the last one is trimmed afterwards, so ids 5, 9, 12
		// give "5,9,12"; an empty list sends an empty string.
		for ( int i = 0; i < _inviteUserIds.Count; ++i )
		{
			ids += _inviteUserIds[i].ToString() + ',';
		}
		ids = ids.TrimEnd( ',' );
		
		Hashtable param = new Hashtable();
		param[ "userId" ]         = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "chatGroupId" ]    = _chatGroupId;    // チャットグループ
		param[ "inviteUserIds" ]  = ids;             // ユーザーIDa,b,...
		
		Run( param, false, _onSuccess, _onError, true, string.Empty );
	}
}
