/*
 * Reports one chat message by its id to the report endpoint, along with the player's id; no
 * response data is read here.
 */
using System;
using System.Collections;


//========================
//チャット不適切報告
//========================
public class NetworkAPI_ChatSendReport : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "chat/report" );
	}
	
	
	/// <summary>
	/// This override is empty: nothing is read on success and the base implementation is not
	/// called.
	/// </summary>
	protected override void OnSuccess( ResponseData resData )
	{
	}
	
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	
	public void Run( ulong _chatId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ]  = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "chatId" ]  = _chatId;              // メッセージID
		
		Run( param, false, onSuccess, onError, true, string.Empty );
	}
}
