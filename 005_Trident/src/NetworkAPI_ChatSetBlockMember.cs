/*
 * Registers a block against one other user through the typed request base, which reads the
 * response as a ChatBlockMemberDataArray; both result hooks simply forward to the base class.
 */
using System;
using System.Collections;

/// <summary>
/// ユーザーブロック
/// </summary>
public class NetworkAPI_ChatSetBlockMember : NetworkAPI_BaseType<ChatBlockMemberDataArray>
{
	private	Hashtable m_Param = new Hashtable( 2 );
	
	protected override string GetUrl()
	{
		return SystemManager.GetApiUrl( "chat/registBlock" );
	}
	
	protected override void OnError( ResponseBase<ChatBlockMemberDataArray> resData )
	{
		base.OnError( resData );
	}
	
	protected override void OnSuccess( ResponseBase<ChatBlockMemberDataArray> resData )
	{
		base.OnSuccess( resData );
	}
	
	public void Run( ulong _memberId, Action<NetworkAPI_BaseType<ChatBlockMemberDataArray>> onSuccess, Action<NetworkAPI_BaseType<ChatBlockMemberDataArray>> onError )
	{
		// The two-entry table is reused across calls, so it is cleared before it is refilled.
		m_Param.Clear();
		m_Param[ "userId" ]			= SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		m_Param[ "targetUserId" ]	= _memberId;
		
		Run( m_Param, false, onSuccess, onError, true, string.Empty );
	}
}
