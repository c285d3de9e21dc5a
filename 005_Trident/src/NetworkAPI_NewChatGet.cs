/*
 * Fetches chat messages through the typed request base, which reads the response as ChatDataArray.
 * One Run overload asks about a single group, and the other asks about several groups at once
 * using comma-joined id lists. Both reuse one parameter table and set the public mGroupId.
 */
using System;
using System.Linq;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;


//========================
//チャット取得要求
//========================
public class NetworkAPI_NewChatGet : NetworkAPI_BaseType<ChatDataArray>
{
	public ulong mGroupId;
	
	private Hashtable	m_Param = new Hashtable( 3 );
	
	protected override string GetUrl()
	{
		return SystemManager.GetApiUrl( "chat/list" );
	}
	
	protected override void OnError( ResponseBase<ChatDataArray> resData )
	{
		base.OnError( resData );
	}
	
	protected override void OnSuccess( ResponseBase<ChatDataArray> resData )
	{
		base.OnSuccess( resData );
	}
	
	public void Run( ulong _chatGroupId, ulong _lastId
					, Action<NetworkAPI_BaseType<ChatDataArray>> onSuccess
					, Action<NetworkAPI_BaseType<ChatDataArray>> onError )
	{
		mGroupId					= _chatGroupId;
		
		// Clearing matters because the two overloads use different keys. Without it, a multi-group
		// call made after a single-group one would also send the old chatGroupId and lastChatId.
		m_Param.Clear();
		m_Param[ "userId" ]         = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		m_Param[ "chatGroupId" ]    = _chatGroupId;                   // チャットグループID
		m_Param[ "lastChatId" ]     = _lastId;                        // 自分が取得した最新のチャットID
		
		Run( m_Param, false, onSuccess, onError, true, string.Empty );
	}
	
	public void Run( ulong[] _chatGroupId, ulong[] _lastId
					, Action<NetworkAPI_BaseType<ChatDataArray>> onSuccess
					, Action<NetworkAPI_BaseType<ChatDataArray>> onError
					, ulong currentId )
	{
		// Here the current group is passed in separately rather than taken from the arrays.
		mGroupId					= currentId;
		
		m_Param.Clear();
		m_Param[ "userId" ]			= SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		// Each array is joined in its own order, so groups {3, 7} and last ids {120, 0} give "3,7"
		// and "120,0".
		m_Param[ "chatGroupIds" ]	= string.Join( ",", _chatGroupId.Select( x => x.ToString() ).ToArray() );
		m_Param[ "lastChatIds" ]	= string.Join( ",", _lastId.Select( x => x.ToString() ).ToArray() );
		
		Run( m_Param, false, onSuccess, onError, true, string.Empty );
	}
}
