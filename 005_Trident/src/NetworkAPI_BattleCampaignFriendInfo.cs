/*
 * Requests friend data for one battle campaign. Run writes the player id and the campaign id into
 * a reused parameter table and sends it, and the base class handles the typed response.
 */
using System.Collections;

public class NetworkAPI_BattleCampaignFriendInfo : NetworkAPI_BaseType<FriendBattleCampaignDataArray>
{
	static readonly string URL = SystemManager.GetApiUrl("battlecampaign/friendInfo");

	Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<FriendBattleCampaignDataArray> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<FriendBattleCampaignDataArray> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(
		uint battleCampaignId,
		System.Action<NetworkAPI_BaseType<FriendBattleCampaignDataArray>> onSuccess,
		System.Action<NetworkAPI_BaseType<FriendBattleCampaignDataArray>> onError
		)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;
		// Overwritten on every call, so the table only holds the campaign of the latest request.
		m_Parameter["battleCampaignId"] = battleCampaignId;

		this.Run(m_Parameter, false, onSuccess, onError);
	}
}
