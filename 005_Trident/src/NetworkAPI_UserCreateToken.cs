using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Issues the API token. A user id of 0 in the reply means no account exists yet; the terms text
/// is then shown from m_TermsTitle and m_TermsMsg.
/// </summary>
public class NetworkAPI_UserCreateToken : NetworkAPI_Base
{
	public string m_TermsTitle;

	public string m_TermsMsg;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/createToken");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError, bool isFirst = false)
	{
		Hashtable hash = new Hashtable();
		hash["firstFlag"] = isFirst ? 1 : 0; //初回フラグ

		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();
		PlayerManager.Instance.SetApiToken(DataGetter.GetDictData<string>(result, "token"));
		// The expiry comes in server time and is compared with the local clock, so the server's
		// offset is taken off.
		PlayerManager.Instance.SetExpireDate(DateTime.Parse(DataGetter.GetDictData<string>(result, "expireDate")) - NetworkAPI.GetDiffTimeFromServer());
		PlayerManager.Instance.SetMyData(DataGetter.GetDictData<ulong>(result, "userId"));
		if (result.ContainsKey("termsTitle"))
		{
			m_TermsTitle = DataGetter.GetDictData<string>(result, "termsTitle");
			m_TermsMsg = DataGetter.GetDictData<string>(result, "termsMsg");
		}
	}
}
