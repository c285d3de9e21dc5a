/*
 * Sends the player's push notification setting to user/changePushFlag, together with the current
 * user id.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// プッシュフラグ変更API
/// </summary>
public class NetworkAPI_ChangePushFlag : NetworkAPI_Base
{
	/// <summary>
	/// 実行.
	/// </summary>
	/// <param name="flag">プッシュフラグ.</param>
	/// <param name="onSuccess">成功時.</param>
	/// <param name="onError">エラー時.</param>
	public void Run(bool flag, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable hs = new Hashtable();
		// Reads the static PlayerManager.UserId, while other calls read myData.userId from the
		// PlayerManager instance.
		hs["userId"] = PlayerManager.UserId;
		// true is sent as 1 and false as 0.
		hs["pushFlag"] = flag ? 1 : 0;

		Run(hs, false, onSuccess, onError);
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/changePushFlag");
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
