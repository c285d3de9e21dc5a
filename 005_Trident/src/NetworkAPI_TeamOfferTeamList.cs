/*
 * Requests the list of offered teams for a map, sending the player's id and the map id through the
 * typed base. These overrides keep the base's default success and error handling.
 */
using System;
using System.Collections;

public class NetworkAPI_TeamOfferTeamList : NetworkAPI_BaseType<OfferTeamListDataArray>
{
	/// <summary>
	/// Reused across calls; each Run rewrites userId and mapId before sending the same table.
	/// </summary>
	private Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl()
	{
		return SystemManager.GetApiUrl("team/offerTeamList");
	}

	protected override void OnError(ResponseBase<OfferTeamListDataArray> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<OfferTeamListDataArray> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(uint mapId, Action<NetworkAPI_BaseType<OfferTeamListDataArray>> onSuccess, Action<NetworkAPI_BaseType<OfferTeamListDataArray>> onError)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;
		m_Parameter["mapId"] = mapId;

		Run(m_Parameter, false, onSuccess, onError, true);
	}
}
