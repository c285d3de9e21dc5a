/*
 * Requests the player's battle campaign challenge history, sending only the user id; both result
 * paths just defer to the base class.
 */
using System.Collections;

public class NetworkAPI_BattleCampignChallengeHistory : NetworkAPI_BaseType<BattleCampaignChallengeHistoryData>
{
	static readonly string URL = SystemManager.GetApiUrl("battlecampaign/challengeHistory");

	/// <summary>
	/// There is one table per instance, and it is refilled with the current user id at each Run.
	/// </summary>
	Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<BattleCampaignChallengeHistoryData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<BattleCampaignChallengeHistoryData> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(
		System.Action<NetworkAPI_BaseType<BattleCampaignChallengeHistoryData>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleCampaignChallengeHistoryData>> onError
		)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;

		this.Run(m_Parameter, false, onSuccess, onError);
	}
}
