/*
 * Fetches the player's chat group list. Run sends the player's user id to the group list endpoint,
 * and after the response GetChatGroupList turns the chatGroupList array into ChatGroupData
 * objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;


//====================================
// チャットグループリスト
//====================================
public class NetworkAPI_ChatGroupList : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "chat/groupList" );
	}
	
	
	protected override void OnSuccess( ResponseData resData )
	{
		
	}
	
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	
	public void Run( Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		
		Run( param, false, _onSuccess, _onError, true, string.Empty );
	}
	
	//チャットグループチャットグループリスト
	public List<ChatGroupData> GetChatGroupList()
	{
		// Returns null when the request ended in error and an empty list when the result has no
		// chatGroupList key. Otherwise it returns one ChatGroupData per array element, each built
		// from that element cast to a string-keyed dictionary.
		if ( ! IsError() )
		{
			var result                  = m_baseResData.GetResult();
			List<ChatGroupData> groupList       = new List<ChatGroupData>();
			//チャットグループデータ
			if ( result.ContainsKey( "chatGroupList" ) )
			{
				List<object> datalist = result[ "chatGroupList" ] as List<object>;
				for ( int i = 0; i < datalist.Count; ++i )
				{
					groupList.Add( new ChatGroupData( datalist[ i ] as Dictionary<string, object> ) );
				}
			}
			return groupList;
		}
		return null;
	}
}
