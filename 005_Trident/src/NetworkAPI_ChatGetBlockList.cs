/*
 * Calls the block-list endpoint to get the users the player has blocked, sending only the player's
 * user id; OnSuccess adds no handling of its own.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// ブロックしているユーザーリスト
/// </summary>
public class NetworkAPI_ChatGetBlockList : NetworkAPI_Base
{
	private	Hashtable	m_Param = new Hashtable( 1 );
	
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "chat/listBlock" );
	}
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	protected override void OnSuccess( ResponseData resData )
	{
	}
	
	public void Run( Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		// The table is reused across calls, so it is cleared to keep values from an earlier
		// request out of this one.
		m_Param.Clear();
		m_Param[ "userId" ] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		
		Run( m_Param, false, onSuccess, onError, true, string.Empty );
	}
}
