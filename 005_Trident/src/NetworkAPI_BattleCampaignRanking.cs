/*
 * Requests a battle campaign ranking for one campaign and one list type. Run fills the reused
 * parameter table with the player id, the campaign id and a numeric kind before sending.
 */
using System.Collections;

public class NetworkAPI_BattleCampaignRanking : NetworkAPI_BaseType<BattleCampaignRankingDataArray>
{
	static readonly string URL = SystemManager.GetApiUrl("battlecampaign/ranking");

	Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<BattleCampaignRankingDataArray> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<BattleCampaignRankingDataArray> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(
		uint battleCampaignId,
		BattleCampaignRankingMenu.eBattleCampaignRankingListType type,
		System.Action<NetworkAPI_BaseType<BattleCampaignRankingDataArray>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleCampaignRankingDataArray>> onError
		)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;
		m_Parameter["battleCampaignId"] = battleCampaignId;
		// GUILD maps to kind 1 and every other list type maps to kind 2. For example, any enum
		// value other than GUILD sends kind 2.
		m_Parameter["kind"] = type == BattleCampaignRankingMenu.eBattleCampaignRankingListType.GUILD ? 1 : 2;

		this.Run(m_Parameter, false, onSuccess, onError);
	}
}
