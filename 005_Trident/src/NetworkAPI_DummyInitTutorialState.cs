/*

============================================
チュートリアルの状態初期化
============================================

*/

using System;
using System.Collections;

//============================
// チュートリアルの状態初期化
//============================
public class NetworkAPI_DummyInitTutorialState : NetworkAPI_Base
{
	protected override string GetURL()
	{
		// A development endpoint that resets the player's tutorial state on the server.
		return SystemManager.GetApiUrl( "dummy/initTutorialState" );
	}


	/*
	 * 通信成功時のデータ変更実処理
	*/
	protected override void OnSuccess( ResponseData resData )
	{
	}
	
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
        
    // 送信実行
    public void Run( Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
		// Only the player's id is sent. Because OnSuccess is empty, the client's own copy of
		// tutorial progress is not reset by this call.
		Hashtable param = new Hashtable();
		param[ "userId" ]  = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		
		Run( param, false, onSuccess, onError, true, string.Empty );
    }
}
