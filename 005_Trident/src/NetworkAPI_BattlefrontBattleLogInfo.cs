/*
 * Requests one battlefront battle log, identified by the sharing user's id and the battle id,
 * along with the requesting player's id; the base class handles the response.
 */
using System.Collections;

public class NetworkAPI_BattlefrontBattleLogInfo : NetworkAPI_BaseType<BattleLogDataResponse>
{
	static readonly string URL = SystemManager.GetApiUrl("battlefront/battleLogInfo");

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<BattleLogDataResponse> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<BattleLogDataResponse> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(
		ulong _shareUserId,
		ulong _battleId,
		System.Action<NetworkAPI_BaseType<BattleLogDataResponse>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleLogDataResponse>> onError
		)
	{
		Hashtable hash = new Hashtable();

		hash["userId"] = PlayerManager.Instance.myData.userId;
		// Both ids are passed through unchanged as ulong values, with no check here on their
		// range.
		hash["shareUserId"] = _shareUserId;
		hash["battleId"] = _battleId;

		this.Run(hash, false, onSuccess, onError);
	}
}
