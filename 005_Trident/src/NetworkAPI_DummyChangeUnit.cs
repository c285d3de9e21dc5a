/*
 
============================================
ユニット変更通信クラス
============================================
 
*/

using System;
using System.Collections;

//============================
// ユニット変更通信
//============================
public class NetworkAPI_DummyChangeUnit : NetworkAPI_Base
{
	/*
	 * 送信データ
	 * userId = ユーザーID
	 * userUnitId = 変更後ユニットのユーザーユニットID
	*/
	
	protected override string GetURL()
	{
		// A development endpoint that changes the player's unit to the one with the given
		// user-unit id.
		return SystemManager.GetApiUrl( "dummy/changeUnit" );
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
    public void Run(ulong userUnitId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
		// Only the player's id and the user-unit id are sent. OnSuccess updates nothing, so local
		// unit data is not changed by this call.
		Hashtable param = new Hashtable();
		param[ "userId" ]  = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		param[ "userUnitId" ]   = userUnitId;

		Run( param, false, onSuccess, onError, true, string.Empty );
    }
}
