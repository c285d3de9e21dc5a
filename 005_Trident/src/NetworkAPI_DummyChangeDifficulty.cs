/*

============================================
開発用API　難易度を変更する分
============================================

*/

using System;
using System.Collections;

//============================
// 難易度を変更する分
//============================
public class NetworkAPI_DummyChangeDifficulty : NetworkAPI_Base
{
	/// <summary>
	/// Holds the difficulty passed to the latest Run, so OnSuccess can apply it once the server has
	/// accepted the change.
	/// </summary>
	private uint m_Difficulty;
	
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "dummy/changeDifficulty" );
	}
	
	
	/*
	 * 送信データ
	 * userId = ユーザーID
	 * difficulty = 変更する難易度
	*/

	
    /*
     * 送信実行
     * 
     * difficultyValue = 変更する難易度
     * onSuccess 通信成功時の処理
     * onError   通信失敗時の処理
     */
    public void Run( uint difficultyValue, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
    {
		Hashtable param = new Hashtable();
		param[ "userId" ]      = PlayerManager.UserId;
        param[ "difficulty" ] = difficultyValue;
        // Saved alongside the request. If Run is called again before the first response arrives,
        // OnSuccess applies the newer value.
        m_Difficulty = difficultyValue;

		Run( param, false, onSuccess, onError, true, string.Empty );
    }
	
	protected override void OnSuccess( ResponseData resData )
	{
		// The local player data changes only after a successful response, so a failed request
		// leaves the client's difficulty as it was.
		SingletonMonoBehaviour<PlayerManager>.Instance.myData.SetDifficulty( m_Difficulty );
	}
	
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
}
