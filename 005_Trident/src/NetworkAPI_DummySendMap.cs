/*
 * Calls the sendMap development endpoint for one map id, sending the player's id with it; nothing
 * is read from the response.
 */
using System;
using System.Collections;
using UnityEngine;

//============================
//マップデータ送信
//============================
public class NetworkAPI_DummySendMap : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "dummy/sendMap" );
	}


	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	
	protected override void OnSuccess( ResponseData resData )
	{
	}
	
	
	/// <summary>
	/// mapId is a ulong here, while the free-battle room request takes a uint.
	/// </summary>
	public void Run( ulong mapId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ]  = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "mapId" ]  = mapId;
		
		Run( param, false, onSuccess, onError, true, string.Empty );
	}
}
