using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Claims presents and turns the response into player-data updates plus the lists the present
/// screen shows. The lists are rebuilt on each successful response.
/// </summary>
public class NetworkAPI_PresentReceive : NetworkAPI_Base
{
	public List<RewardData> m_RewardDataList;

	public List<GetUnitData> m_GetUnitDataList;

	// Presents still waiting; also read after an expired-present error (343).
	public int m_presentCount;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("present/receive");
	}

	/// <summary>
	/// _presentIds is one id or several joined by commas, sent unchanged as "ids".
	/// </summary>
	public void Run(string _presentIds, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hs = new Hashtable();
		hs["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		hs["ids"] = _presentIds;

		Run(hs, false, onSuccess, onError, true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();
		m_presentCount = DataGetter.GetDictData<int>(result, "presentCount");
		m_RewardDataList = DataGetter.GetDictDataList<RewardData>(result, "rewardList", d => new RewardData(d as Dictionary<string, object>)) ?? new List<RewardData>();
		m_GetUnitDataList = DataGetter.GetDictDataList<GetUnitData>(result, "getList", d => new GetUnitData(d as Dictionary<string, object>)) ?? new List<GetUnitData>();

		PlayerManager.Instance.UpdateMyData(DataGetter.GetDictData<Dictionary<string, object>>(result, "userData"));
		if (result.ContainsKey("userUnitList"))
		{
			PlayerManager.Instance.UpdateUserUnitList(DataGetter.GetDictData<List<object>>(result, "userUnitList"));
		}
		if (result.ContainsKey("userVehicleList"))
		{
			PlayerManager.Instance.UpdateUserVehicleList(DataGetter.GetDictData<List<object>>(result, "userVehicleList"));
		}
		if (result.ContainsKey("userItemList"))
		{
			PlayerManager.Instance.UpdateUserItemList(DataGetter.GetDictData<List<object>>(result, "userItemList"));
		}
		PlayerManager.Instance.UpdateReleaseUnitDatas();
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
		Dictionary<string, object> result = resData.GetResult();
		if (result != null && result.ContainsKey("presentCount"))
		{
			m_presentCount = DataGetter.GetDictData<int>(result, "presentCount");
		}
	}
}
