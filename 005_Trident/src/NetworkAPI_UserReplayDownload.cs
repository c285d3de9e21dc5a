using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches a battle's replay. The API answers with the folder that holds the replay files, and the
/// file named by PathConst.GetReplayFormat is then downloaded on the owner's coroutine; its bytes
/// go to onSuccess. A failure of either step calls onError.
/// </summary>
public class NetworkAPI_UserReplayDownload : NetworkAPI_Base
{
	private MonoBehaviour m_Owner;

	private ulong m_BattleId;

	private Action<byte[]> m_OnDownload;

	private Action m_OnFailed;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/replayDownload");
	}

	public void Run(MonoBehaviour owner, ulong battleId, uint joinId, Action<byte[]> onSuccess, Action onError)
	{
		m_Owner = owner;
		m_BattleId = battleId;
		m_OnDownload = onSuccess;
		m_OnFailed = onError;

		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		hash["battleId"] = battleId;
		hash["joinId"] = joinId;

		Run(hash, false, null, (NetworkAPI_Base api) => { m_OnFailed(); }, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();
		m_Owner.StartCoroutine(Download(DataGetter.GetDictData<string>(result, "url") + PathConst.GetReplayFormat(m_BattleId)));
	}

	private IEnumerator Download(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			m_OnFailed();
			yield break;
		}
		m_OnDownload(www.bytes);
	}
}
