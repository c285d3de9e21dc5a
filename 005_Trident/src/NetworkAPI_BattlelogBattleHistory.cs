/*
 * Calls the battlefront battle history endpoint for the current player, sending only the user id
 * and leaving the typed BattleHistoryDataArray response to the base class.
 */
using System.Collections;

public class NetworkAPI_BattlelogBattleHistory : NetworkAPI_BaseType<BattleHistoryDataArray>
{
	static readonly string URL = SystemManager.GetApiUrl("battlefront/battleHistory");

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<BattleHistoryDataArray> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<BattleHistoryDataArray> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(
		System.Action<NetworkAPI_BaseType<BattleHistoryDataArray>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleHistoryDataArray>> onError
		)
	{
		// A fresh table for each call, so nothing from an earlier request is resent.
		Hashtable hash = new Hashtable();

		hash["userId"] = PlayerManager.Instance.myData.userId;

		this.Run(hash, false, onSuccess, onError);
	}
}
