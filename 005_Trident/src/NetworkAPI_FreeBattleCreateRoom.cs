/*
 * Creates a free-battle room on one map through the typed request base, which reads the response
 * as FreeBattleRoomData; the result hooks forward to the base.
 */
using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// 自由対戦プレイルーム作成
/// </summary>
public class NetworkAPI_FreeBattleCreateRoom : NetworkAPI_BaseType<FreeBattleRoomData>
{
	/// <summary>
	/// Resolved once when the class is first initialized and shared by every instance, so later
	/// changes to what GetApiUrl returns are not picked up.
	/// </summary>
	private static readonly string URL = SystemManager.GetApiUrl( "freebattle/createRoom" );
	
	protected override string GetUrl()
	{
		return URL;
	}
	
	protected override void OnError( ResponseBase<FreeBattleRoomData> resData )
	{
		base.OnError( resData );
	}
	
	protected override void OnSuccess( ResponseBase<FreeBattleRoomData> resData )
	{
		base.OnSuccess( resData );
	}
	
	public void Run( uint mapId, Action<NetworkAPI_BaseType<FreeBattleRoomData>> onSuccess, Action<NetworkAPI_BaseType<FreeBattleRoomData>> onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ]	= SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "mapId" ]	= mapId;
		
		Run( param, false, onSuccess, onError, true, string.Empty );
	}
}
