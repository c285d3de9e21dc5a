/*
 * Calls the leave endpoint for a chat group with the player's id and the group id, and can keep
 * the group's data for the caller.
 */
using System;
using System.Collections;


//self＝退出          member＝強制退出
//========================
//チャット退出要求
//========================
public class NetworkAPI_ChatLeave : NetworkAPI_Base
{
	private ChatGroupData m_ChatGroupData = null;	//このAPI呼び出し時に渡されたチャットグループデータ
	
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "chat/leave" );
	}
	
	
	protected override void OnSuccess( ResponseData resData )
	{
		
	}
	
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	
	/// <summary>
	/// Keeps the group data for GetChatGroupData, then delegates to the id-only overload.
	/// </summary>
	public void Run( ChatGroupData _chatGroupData, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError )
	{
		m_ChatGroupData = _chatGroupData;
		Run( m_ChatGroupData.chatGroupId, _onSuccess, _onError );
	}
	/// <summary>
	/// This overload leaves m_ChatGroupData untouched, so GetChatGroupData still returns whatever
	/// an earlier call stored, or null if none did.
	/// </summary>
	public void Run( ulong _chatGroupId, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ]      = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "chatGroupId" ] = _chatGroupId;
		
		Run( param, false, _onSuccess, _onError, true, string.Empty );
	}
	
	public ChatGroupData GetChatGroupData()
	{
		return m_ChatGroupData;
	}
}
