/*
 * Calls the initHaveUnit development endpoint for the player with only the player's id; the
 * response is not read here.
 */
using System;
using System.Collections;

//============================
//ユニット購入データ初期化
//============================
public class NetworkAPI_DummyInitHaveUnit : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "dummy/initHaveUnit" );
	}


	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	
	/// <summary>
	/// There is no success handling, and the base OnSuccess is not called.
	/// </summary>
	protected override void OnSuccess( ResponseData resData )
	{
	}
	
	
	public void Run( Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ]  = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		
		Run( param, false, onSuccess, onError, true, string.Empty );
	}
}
