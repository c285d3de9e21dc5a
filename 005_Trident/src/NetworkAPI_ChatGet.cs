/*
 * Calls the chat list endpoint for one chat group, sending the player's user id, the group id and
 * the id of the last chat already held. The group id is also kept in the public mGroupId, so code
 * that handles the response can tell which group was asked for.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


//========================
//チャット取得要求
//========================
public class NetworkAPI_ChatGet : NetworkAPI_Base
{
	public ulong mGroupId;
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "chat/list" );
	}
	
	
	protected override void OnSuccess( ResponseData resData )
	{
		
	}
	
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	
	public void Run(ulong _chatGroupId,ulong _lastId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable param = new Hashtable();
		param[ "userId" ]      = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "chatGroupId" ] = _chatGroupId;                                     // チャットグループID
		param[ "lastChatId" ]  = _lastId;                                     // 自分が取得した最新のチャットID
		
		mGroupId               = _chatGroupId;
		Run( param, false, onSuccess, onError, true, string.Empty );
	}
}
