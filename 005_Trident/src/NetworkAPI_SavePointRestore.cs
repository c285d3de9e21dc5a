/*
 * A development request that restores a save point chosen by its id for the player. The response
 * carries no data (NoneResponseData), and both hooks defer to the base.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 開発用セーブポイント取得
/// </summary>
public class NetworkAPI_SavePointRestore : NetworkAPI_BaseType<NoneResponseData>
{
	/// <summary>
	/// Built once when the class is initialized and shared by all instances.
	/// </summary>
	private static readonly string URL = SystemManager.GetApiUrl( "savepoint/restore" );
	
	protected override string GetUrl()
	{
		return URL;
	}
	
	protected override void OnError( ResponseBase<NoneResponseData> resData )
	{
		base.OnError( resData );
	}
	
	protected override void OnSuccess( ResponseBase<NoneResponseData> resData )
	{
		base.OnSuccess( resData );
	}
	
	public void Run( ulong _id, Action<NetworkAPI_BaseType<NoneResponseData>> onSuccess, Action<NetworkAPI_BaseType<NoneResponseData>> onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ]	= SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "id" ]		= _id;
		
		Run( param, false, onSuccess, onError, true, string.Empty );
	}
}
