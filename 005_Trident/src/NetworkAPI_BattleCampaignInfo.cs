/*
 * Requests battle campaign info for the current player, sending only the user id; success and
 * error handling are passed unchanged to the base class.
 */
using System.Collections;

public class NetworkAPI_BattleCampaignInfo : NetworkAPI_BaseType<BattleCampaignResultData>
{
	static readonly string URL = SystemManager.GetApiUrl("battlecampaign/info");

	/// <summary>
	/// Kept for the instance's lifetime, and Run overwrites userId on each call.
	/// </summary>
	Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<BattleCampaignResultData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<BattleCampaignResultData> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(
		System.Action<NetworkAPI_BaseType<BattleCampaignResultData>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleCampaignResultData>> onError
		)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;

		this.Run(m_Parameter, false, onSuccess, onError);
	}
}
