/*
 * Calls the initBuyUnit development endpoint for the player, sending only the player's id and
 * reading nothing from the response.
 */
using System;
using System.Collections;

//============================
//ユニット－配置データ初期化
//============================
public class NetworkAPI_DummyInitBuyUnit : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "dummy/initBuyUnit" );
	}


	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	
	/// <summary>
	/// This override is empty, so neither local data nor the base implementation is touched on
	/// success.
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
