/*
 * Calls the sendAllUnit development endpoint with the player's id and does no local handling of
 * the response.
 */
using System;
using System.Collections;

//============================
//ユーザーの所持ユニット
//============================
public class NetworkAPI_DummySendAllUnit : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "dummy/sendAllUnit" );
	}


	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	
	/// <summary>
	/// Left empty: nothing from the response is stored and the base OnSuccess is skipped.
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
