/*
 * Fetches the battle campaign set result and applies it to local player state. After the base
 * success handling, and only when IsError reports no error, it updates items and adds each newly
 * obtained avatar and vehicle. It then updates units and owned vehicles, and last it refreshes the
 * menu header when level data is present. Each list is null-checked, so the server may leave any
 * of them out.
 */
using System.Collections;

public class NetworkAPI_BattleCampaignGetSetResult : NetworkAPI_BaseType<BattleCampaignGetSetResultData>
{
	static readonly string URL = SystemManager.GetApiUrl("battlecampaign/getSetResult");

	Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl() { return URL; }

	protected override void OnError(ResponseBase<BattleCampaignGetSetResultData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<BattleCampaignGetSetResultData> resData)
	{
		base.OnSuccess(resData);

		if (IsError() == false)
		{
			// Update calls are made only for a non-null list with at least one entry; an empty
			// list leaves the current data as it was.
			if (resData.Result.UserItemList != null && resData.Result.UserItemList.Count > 0)
			{
				PlayerManager.Instance.UpdateUserItemList(resData.Result.UserItemList);
			}

			var masterData = MasterUnitAvatar.ToArray();

			// ユニットアバターの取得
			if (resData.Result.GetAvatarList != null)
			{
				foreach (var getData in resData.Result.GetAvatarList)
				{
					// Each avatar id is resolved to a unit id and avatar number through the master
					// table built above.
					var unitAvatar = masterData.Find(getData.avatarId, (MasterUnitAvatar.MasterUnitAvatarData avatar, uint id) =>
					{ return avatar.unitAvatarId == id; });
					PlayerManager.Instance.AddNewUnitAvatar(unitAvatar.unitId, unitAvatar.avatarNo);
				}
			}

			// 乗り物を取得
			if (resData.Result.GetVehicleList != null)
			{
				foreach (var getData in resData.Result.GetVehicleList)
				{
					PlayerManager.Instance.AddNewVehicle(getData.vehicleId);
				}
			}

			if (resData.Result.UserUnitList != null && resData.Result.UserUnitList.Count > 0)
			{
				PlayerManager.Instance.UpdateUserUnitList(resData.Result.UserUnitList);
			}

			if (resData.Result.UserVehicleList != null && resData.Result.UserVehicleList.Count > 0)
			{
				PlayerManager.Instance.UpdateUserVehicleList(resData.Result.UserVehicleList);
			}

			// LevelData's contents are not read here. A non-null value only triggers the header
			// refresh, which runs after all the updates above.
			if (resData.Result.LevelData != null)
			{
				MenuManager.Instance.UpdateHeaderData();
			}
		}
	}

	public void Run(
		System.Action<NetworkAPI_BaseType<BattleCampaignGetSetResultData>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleCampaignGetSetResultData>> onError
		)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;

		this.Run(m_Parameter, false, onSuccess, onError);
	}
}
