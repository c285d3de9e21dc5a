/*
 * Requests the member list of one chat group. Run records the group id and sends it with the
 * player's id, and GetChatMemberList later reads the groupMemberList array of the response into
 * ChatUserData objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;


//====================================
// チャットメンバーリスト　※BUG時の強制退出で使う可能性ありの為残しておく
//====================================
public class NetworkAPI_ChatMemberList : NetworkAPI_Base
{
	//通信毎に取得したチャットグループID
	private ulong m_ulChatGroupId;
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "chat/memberList" );
	}
	
	
	protected override void OnSuccess( ResponseData resData )
	{
		
	}
	
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	
	public void Run( ulong _chatGroupId, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError )
	{
		// Kept so GetChatGroupId can report which group the latest request was for.
		m_ulChatGroupId = _chatGroupId;
		Hashtable param = new Hashtable();
		param[ "userId" ]      = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "chatGroupId" ] = _chatGroupId;
		
		Run( param, false, _onSuccess, _onError, true, string.Empty );
	}
	//チャットメンバーチャットメンバーリスト
	public List<ChatUserData> GetChatMemberList()
	{
		// Returns null on error and an empty list if groupMemberList is missing. Otherwise it
		// returns one entry per array element, each element cast to a string-keyed dictionary
		// first.
		if ( !IsError() )
		{
			var result                  = m_baseResData.GetResult();
			List<ChatUserData> uList    = new List<ChatUserData>();
			//チャットグループデータ
			if ( result.ContainsKey( "groupMemberList" ) )
			{
				List<object> datalist = result[ "groupMemberList" ] as List<object>;
				for ( int i = 0; i < datalist.Count; ++i )
				{
					uList.Add( new ChatUserData( datalist[ i ] as Dictionary<string, object> ) );
				}
			}
			return uList;
		}
		return null;
	}
	public ulong GetChatGroupId()
	{
		return m_ulChatGroupId ;
	}
}
