/*
 
============================================
全ユニットレベル変更通信クラス
============================================
 
*/

using System;
using System.Collections;

//============================
// 全ユニットレベル変更通信
//============================
public class NetworkAPI_DummyChangeAllUnitLevel : NetworkAPI_Base
{
	/*
	 * 送信データ
	 * userId = ユーザーID
	 * level  = 変更後レベル
	*/
	
	protected override string GetURL()
	{
		// This is a development endpoint under the dummy path that sets a new level for all of the
		// player's units on the server.
		return SystemManager.GetApiUrl( "dummy/changeAllUnitLevel" );
	}

	/*
	 * 通信成功時のデータ変更実処理
	 * object = 通信で取得したユーザー情報
	*/
	protected override void OnSuccess( ResponseData resData )
	{
	}
	
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
        
    // 送信実行
    public void Run(ushort level, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
		// Only the player's id and the target level are sent. As a ushort, the level can range
		// from 0 to 65535, and no further range check is made here.
		Hashtable param = new Hashtable();
		param[ "userId" ]  = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "level" ]    = level;

		Run( param, false, onSuccess, onError, true, string.Empty );
    }
}
