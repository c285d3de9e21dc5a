/*
 * Answers a guild request by its id, either accepting or refusing it. The answer is remembered so
 * callbacks can check IsOk afterwards.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildRequestAsseent : NetworkAPI_Base
{
	bool m_IsOk;
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/requestAssent"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(ulong _guildRequestId, bool _isOk, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError) {
		// The answer is stored before sending, so IsOk reflects it even if the call fails. true
		// goes out as assentFlag 1 and false as 0.
		m_IsOk = _isOk;
		Hashtable data = new Hashtable();
        data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["guildRequestId"] = _guildRequestId;
		data["assentFlag"] = m_IsOk ? 1 : 0;
		Run(data, false, _onSuccess, _onError);
	}

	public bool IsOk()
	{
		return m_IsOk;
	}
}
