/*
 * A development request that saves a new save point under a given name for the player, with the
 * response read as SavePointDataArray.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 開発用セーブポイントセーブ
/// </summary>
public class NetworkAPI_SavePointSave : NetworkAPI_BaseType<SavePointDataArray>
{
	private static readonly string URL = SystemManager.GetApiUrl( "savepoint/save" );
	
	protected override string GetUrl()
	{
		return URL;
	}
	
	protected override void OnError( ResponseBase<SavePointDataArray> resData )
	{
		base.OnError( resData );
	}
	
	protected override void OnSuccess( ResponseBase<SavePointDataArray> resData )
	{
		base.OnSuccess( resData );
	}
	
	/// <summary>
	/// The name is sent exactly as passed in; no trimming or length check is made here.
	/// </summary>
	public void Run( string _name, Action<NetworkAPI_BaseType<SavePointDataArray>> onSuccess, Action<NetworkAPI_BaseType<SavePointDataArray>> onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ]	= SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "name" ]		= _name;
		
		Run( param, false, onSuccess, onError, true, string.Empty );
	}
}
