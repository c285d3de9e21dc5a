/*
 * Asks the server to register the treasure for another user's record. Run keeps that record and
 * sends its id with the player's own id, and GetUserName later reads the name from the same kept
 * record.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 妖精ラ・ンタンゆーざーのお宝をもらえるかどうかのAPI
/// </summary>
public class NetworkAPI_RareTreasureRegist : NetworkAPI_Base {

	/// <summary>
	/// Set by Run and read by GetUserName; it stays null until Run has been called at least once.
	/// </summary>
	private FairyLanthanumUserData m_SendUserData;
	
	///--------------------------------------------------------------------------------
	/// <summary>
	/// URL作成
	/// </summary>
	///--------------------------------------------------------------------------------
	protected override string GetURL() {
		return SystemManager.GetApiUrl("raretreasure/regist");
	}
	
	///--------------------------------------------------------------------------------
	/// <summary>
	/// コマンド送信
	/// </summary>
	///--------------------------------------------------------------------------------
	public void Run(FairyLanthanumUserData _sendUserData, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		m_SendUserData = _sendUserData;
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		hash["sendUserId"] = m_SendUserData.userId;
		
		Run(hash, false, onSuccess, onError, true);
	}
	///--------------------------------------------------------------------------------
	/// <summary>
	/// 成功時
	/// </summary>
	///--------------------------------------------------------------------------------
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result200 = resData.GetResult();
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
	
	public string GetUserName() {
		// Returns the name held in the record passed to Run, not a value taken from the response.
		return m_SendUserData.userName;
	}
}
