/*
 * Calls the release-block endpoint to lift a block on one user. It remembers that user's
 * ChatUserData so the caller can fetch it with GetChatUserData after the response.
 */
using System;
using System.Collections;

/// <summary>
/// ユーザーブロック削除
/// </summary>
public class NetworkAPI_ChatSetDrillingMember : NetworkAPI_Base
{
	private	ChatUserData	m_TargetData;
	private Hashtable		m_Param = new Hashtable( 2 );
	
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "chat/releaseBlock" );
	}
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	protected override void OnSuccess( ResponseData resData )
	{
	}
	
	public void Run( ChatUserData _data, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		// Stored first because targetUserId is read from it; a later Run replaces it.
		m_TargetData = _data;
		
		m_Param.Clear();
		m_Param[ "userId" ]			= SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		m_Param[ "targetUserId" ]   = m_TargetData.userId;
		
		Run( m_Param, false, onSuccess, onError, true, string.Empty );
	}
	
	public ChatUserData GetChatUserData()
	{
		return m_TargetData;
	}
}
