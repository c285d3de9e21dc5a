/*
 * Calls the battle campaign cure-point endpoint with the player's id. On success it replaces the
 * player's item list with the one in the typed result, then hands the response to the base
 * handler.
 */
using System.Collections;

public class NetworkAPI_BattleCampaignCurePoint : NetworkAPI_BaseType<BattleCampaignCurePointResultData>
{
	static readonly string URL = SystemManager.GetApiUrl("battlecampaign/curePoint");

	/// <summary>
	/// The table lives as long as the instance, and each Run overwrites userId before sending.
	/// </summary>
	Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<BattleCampaignCurePointResultData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<BattleCampaignCurePointResultData> resData)
	{
		// The items are updated before base.OnSuccess runs.
		PlayerManager.Instance.UpdateUserItemList(resData.Result.UserItemList);

		base.OnSuccess(resData);
	}

	public void Run(
		System.Action<NetworkAPI_BaseType<BattleCampaignCurePointResultData>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleCampaignCurePointResultData>> onError
		)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;

		this.Run(m_Parameter, false, onSuccess, onError);
	}
}
