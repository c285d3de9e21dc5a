/*
 * Posts one chat message to a chat group, sending the player's id, the message, its kind number
 * and the group id.
 */
using System;
using System.Collections;


//========================
//チャット送信要求
//========================
public class NetworkAPI_ChatSend : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "chat/send" );
	}
	
	
	protected override void OnSuccess( ResponseData resData )
	{
		
	}
	
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	
	/// <summary>
	/// isText picks the kind number: true sends 1 and false sends 2. The message is sent as given,
	/// with no checks here.
	/// </summary>
	public void Run( string message, bool isText, ulong _chatGroupId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ]      = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "message" ]     = message;              // メッセージ
		param[ "msgKind" ]     = ( isText ? 1 : 2 );   // メッセージ種別　テキスト：１　LINEスタンプ：２
		param[ "chatGroupId" ] = _chatGroupId;         // グループの所属するチャットグループ
		
		Run( param, false, onSuccess, onError, true, string.Empty );
	}
}
