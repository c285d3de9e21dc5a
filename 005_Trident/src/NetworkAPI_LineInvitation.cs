/*
 * Asks user/invitationMessage for an invitation message aimed at a provider key. On success it
 * reads invite10Flag from the result and, when the flag is 1, calls TuneManager.PostTuneInvite10.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// LINE招待メッセージ生成api.
/// </summary>
public class NetworkAPI_LineInvitation : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/invitationMessage");
	}

	/// <summary>
	/// 通信を実行する.
	/// </summary>
	public void Run(string _providerKey, System.Action<NetworkAPI_Base> _onSuccess, System.Action<NetworkAPI_Base> _onError)
	{
		Hashtable hs = new Hashtable();
		hs["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		hs["toProviderKey"] = _providerKey;

		Run (hs, false, _onSuccess , _onError);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> dic = resData.GetResult();

		// 10人目ミッション達成チェック　1:条件該当
		int invite10Flag = DataGetter.GetDictData<int>(dic, "invite10Flag");
		// Only a value of exactly 1 triggers the post; every other value is ignored.
		if( invite10Flag == 1) TuneManager.PostTuneInvite10();
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
