/*
 * Requests the users who can be invited to a chat group and exposes them as three separately
 * parsed lists. Run records the group id and then sends it with the player's id. After the
 * response, each getter reads a different array from the same result (friendList, guildMemberList,
 * lineFriendList) into ChatUserData objects. GetChatGroupId reports the group of the most recent
 * Run, so a response can be matched to its group.
 */
using System;
using System.Collections;
using System.Collections.Generic;


//====================================
// チャットユーザー情報リスト
//====================================
public class NetworkAPI_ChatInviteUserList : NetworkAPI_Base
{
	//通信毎に取得したチャットグループID
	private ulong m_ulChatGroupId;
	
	
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "chat/inviteUserList" );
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
		// Stored before sending so GetChatGroupId answers for this request; a later Run overwrites
		// it.
		m_ulChatGroupId = _chatGroupId;
		Hashtable param = new Hashtable();
		param[ "userId" ]      = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "chatGroupId" ] = _chatGroupId;
		
		Run( param, false, _onSuccess, _onError, true, string.Empty );
	}
	
	public ulong GetChatGroupId()
	{
		return m_ulChatGroupId;
	}
	//大同盟メンバーのチャット招待リストを取得
	public List<ChatUserData> GetFriendChatGroupList()
	{
		// Returns null on error and an empty list when friendList is absent; otherwise it returns
		// one ChatUserData per element.
		if ( !IsError() )
		{
			var result                 = m_baseResData.GetResult();
			List<ChatUserData> uList   = new List<ChatUserData>();
			//チャットグループデータ
			if ( result.ContainsKey( "friendList" ) )
			{
				List<object> datalist = result[ "friendList" ] as List<object>;
				for ( int i = 0; i < datalist.Count; ++i )
				{
					uList.Add( new ChatUserData( datalist[ i ] as Dictionary<string, object> ) );
				}
			}
			return uList;
		}
		return null;
	}
	//同盟メンバーのチャット招待リストを取得
	public List<ChatUserData> GetGuildChatGroupList()
	{
		// Same pattern as the getter above, reading guildMemberList.
		if ( !IsError() )
		{
			var result                 = m_baseResData.GetResult();
			List<ChatUserData> uList   = new List<ChatUserData>();
			//チャットグループデータ
			if ( result.ContainsKey( "guildMemberList" ) )
			{
				List<object> datalist = result[ "guildMemberList" ] as List<object>;
				for ( int i = 0; i < datalist.Count; ++i )
				{
					uList.Add( new ChatUserData( datalist[ i ] as Dictionary<string, object> ) );
				}
			}
			return uList;
		}
		return null;
	}
	//LINEフレンドのチャット招待リストを取得
	public List<ChatUserData> GetLINEFriendChatGroupList()
	{
		// Same pattern again, reading lineFriendList.
		if ( !IsError() )
		{
			var result                 = m_baseResData.GetResult();
			List<ChatUserData> uList   = new List<ChatUserData>();
			//チャットグループデータ
			if ( result.ContainsKey( "lineFriendList" ) )
			{
				List<object> datalist = result[ "lineFriendList" ] as List<object>;
				for ( int i = 0; i < datalist.Count; ++i )
				{
					uList.Add( new ChatUserData( datalist[ i ] as Dictionary<string, object> ) );
				}
			}
			return uList;
		}
		return null;
	}
}
