/*
 * Sends the player's id and a map id to the team auto-matching endpoint through the typed base.
 * These overrides keep the base's default success and error handling.
 */
using System;
using System.Collections;

public class NetworkAPI_TeamAutoMatching : NetworkAPI_BaseType<AutoMatchingData>
{
	/// <summary>
	/// One table is reused for every call; Run overwrites both keys before each send.
	/// </summary>
	private Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl()
	{
		return SystemManager.GetApiUrl("team/autoMatching");
	}

	protected override void OnError(ResponseBase<AutoMatchingData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<AutoMatchingData> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(uint mapId, Action<NetworkAPI_BaseType<AutoMatchingData>> onSuccess, Action<NetworkAPI_BaseType<AutoMatchingData>> onError)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;
		m_Parameter["mapId"] = mapId;

		Run(m_Parameter, false, onSuccess, onError, true);
	}
}
