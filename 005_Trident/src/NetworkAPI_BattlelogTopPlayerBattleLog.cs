/*
 * Calls the battlefront top-player battle log endpoint with only the user id; the base class
 * handles the BattleLogDataArray response.
 */
using System.Collections;

public class NetworkAPI_BattlelogTopPlayerBattleLog : NetworkAPI_BaseType<BattleLogDataArray>
{
	static readonly string URL = SystemManager.GetApiUrl("battlefront/topPlayerBattleLog");

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<BattleLogDataArray> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<BattleLogDataArray> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(
		System.Action<NetworkAPI_BaseType<BattleLogDataArray>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleLogDataArray>> onError
		)
	{
		// A fresh table for each call, holding just the user id.
		Hashtable hash = new Hashtable();

		hash["userId"] = PlayerManager.Instance.myData.userId;

		this.Run(hash, false, onSuccess, onError);
	}
}
