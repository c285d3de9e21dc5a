/*
 * Requests the player's battle campaign history as BattleRecordData, sending only the user id and
 * leaving response handling to the base class.
 */
using System.Collections;

public class NetworkAPI_BattleCampignHistory : NetworkAPI_BaseType<BattleRecordData>
{
	static readonly string URL = SystemManager.GetApiUrl("battlecampaign/history");

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<BattleRecordData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<BattleRecordData> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(
		System.Action<NetworkAPI_BaseType<BattleRecordData>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleRecordData>> onError
		)
	{
		// A new table is made for each call, so no parameters carry over between requests.
		Hashtable hash = new Hashtable();

		hash["userId"] = PlayerManager.Instance.myData.userId;

		this.Run(hash, false, onSuccess, onError);
	}
}
