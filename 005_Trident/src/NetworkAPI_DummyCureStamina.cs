/*
 * A development request that sends a stamina value to the stamina-restore endpoint with the
 * player's id; nothing is updated locally on success.
 */
using System;
using System.Collections;

//============================
//スタミナを回復
// ※プロデューサー要望の為にサーバー作成してある物、基本使う予定なし
//============================
public class NetworkAPI_DummyCureStamina : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "dummy/cureStamina" );
	}


	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	
	protected override void OnSuccess( ResponseData resData )
	{
	}
	
	
	/*
	 * 現段階ではstmに1000を送信
	 * ダミー使用
	*/
	public void Run( short stamina, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		// stamina is a signed short, so values from -32768 to 32767 can be passed; no check is
		// made here.
		Hashtable param = new Hashtable();
		param[ "userId" ]  = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "stamina" ]   = stamina;
		
		Run( param, false, onSuccess, onError, true, string.Empty );
	}
}
