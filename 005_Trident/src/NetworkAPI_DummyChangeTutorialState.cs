/*
 
 ============================================
 チュートリアルの状態変更通信クラス
 ============================================
 
 */

using System;
using System.Collections;

//============================
// チュートリアルの状態変更通信
//============================
public class NetworkAPI_DummyChangeTutorialState : NetworkAPI_Base
{
	/*
	 * 送信データ
	 * userId = ユーザーID
	 * state  = チュートリアルの状態
	*/
	
	protected override string GetURL()
	{
		// A development endpoint that sets the player's tutorial state directly on the server.
		return SystemManager.GetApiUrl( "dummy/changeTutorialState" );
	}

	/*
	 * 通信成功時のデータ変更実処理
	 * object = 通信で取得したユーザー情報
	*/
	protected override void OnSuccess( ResponseData resData )
	{
	}
	
	
	/// <summary>
	/// Error handling is left entirely to the base class.
	/// </summary>
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
        
    // 送信実行
    public void Run(uint _state, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
		// Sends the player's id and the raw state number. OnSuccess is empty, so the client's own
		// player data is not updated by this call.
		Hashtable param = new Hashtable();
		param[ "userId" ] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "state" ]   = _state;

		Run( param, false, onSuccess, onError, true, string.Empty );
    }
}
