using System;
using System.Collections;

/// <summary>
/// Records that the player accepted the terms version the login reply asked for.
/// </summary>
public class NetworkAPI_UserSetTermsVersion : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/setTermsVersion");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		hash["termsVersion"] = PlayerManager.Instance.TermsVersion;

		Run(hash, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}
}
