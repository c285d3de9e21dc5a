using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads the player's data. When the reply asks for the terms to be accepted again, PlayerManager
/// keeps the terms flag and version and the terms text stays here for the popup.
/// </summary>
public class NetworkAPI_UserLogin : NetworkAPI_Base
{
	public string m_TermsTitle;

	public string m_TermsMsg;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/login");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;

		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();
		PlayerManager.Instance.CheckDispTermsOfService(result);
		if (result.ContainsKey("termsTitle"))
		{
			m_TermsTitle = DataGetter.GetDictData<string>(result, "termsTitle");
			m_TermsMsg = DataGetter.GetDictData<string>(result, "termsMsg");
		}
	}
}
