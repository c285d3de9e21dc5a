/*
 * Cancels the player's request to a guild. The guild id is kept so callbacks can learn through
 * GetCancelGuildId which request was cancelled.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildRequestCancel : NetworkAPI_Base
{
	ulong m_GuildId;
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/requestCancel"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(ulong _guildId, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError) {
		// The id is saved before the request is sent, so GetCancelGuildId returns it whether or
		// not the call succeeds.
		m_GuildId = _guildId;
		Hashtable data = new Hashtable();
        data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["guildId"] = m_GuildId;
		Run(data, false, _onSuccess, _onError);
	}

	public ulong GetCancelGuildId()
	{
		return m_GuildId;
	}

}
