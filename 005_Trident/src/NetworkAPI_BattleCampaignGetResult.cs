/*
 * Fetches the battle campaign result and grants what it reports. After the base success handling,
 * each avatar in GetAvatarList is resolved through the unit avatar master data and added to the
 * player. Each vehicle in GetVehicleList is added after that.
 */
using System.Collections;

public class NetworkAPI_BattleCampaignGetResult : NetworkAPI_BaseType<BattleCampaignGetResultData>
{
	static readonly string URL = SystemManager.GetApiUrl("battlecampaign/getResult");

	Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl() { return URL; }

	protected override void OnError(ResponseBase<BattleCampaignGetResultData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<BattleCampaignGetResultData> resData)
	{
		// Here the base handler runs first, before any avatar or vehicle is added.
		base.OnSuccess(resData);

		var masterData = MasterUnitAvatar.ToArray();

		// ユニットアバターの取得
		foreach (var getData in resData.Result.GetAvatarList)
		{
			// Matches the response's avatarId against unitAvatarId to get the unit id and avatar
			// number.
			var unitAvatar = masterData.Find(getData.avatarId, (MasterUnitAvatar.MasterUnitAvatarData avatar, uint id) =>
			{ return avatar.unitAvatarId == id; });
			PlayerManager.Instance.AddNewUnitAvatar(unitAvatar.unitId, unitAvatar.avatarNo);
		}

		// 乗り物を取得
		foreach (var getData in resData.Result.GetVehicleList)
		{
			PlayerManager.Instance.AddNewVehicle(getData.vehicleId);
		}
	}

	public void Run(
		System.Action<NetworkAPI_BaseType<BattleCampaignGetResultData>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleCampaignGetResultData>> onError
		)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;

		this.Run(m_Parameter, false, onSuccess, onError);
	}
}
