/*
 * Marks the player's tutorial as finished through the typed base, which expects no response
 * payload.
 */
using System;
using System.Collections;

public class NetworkAPI_UserTutorialFinish : NetworkAPI_BaseType<NoneResponseData>
{
	/// <summary>
	/// Built once when the type is first initialized rather than on each call, so
	/// SystemManager.GetApiUrl must already work by the first use of this class.
	/// </summary>
	private static readonly string URL = SystemManager.GetApiUrl("user/tutorialFinish");

	protected override string GetUrl()
	{
		return URL;
	}

	protected override void OnError(ResponseBase<NoneResponseData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<NoneResponseData> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(Action<NetworkAPI_BaseType<NoneResponseData>> onSuccess, Action<NetworkAPI_BaseType<NoneResponseData>> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;

		Run(hash, false, onSuccess, onError, true);
	}
}
