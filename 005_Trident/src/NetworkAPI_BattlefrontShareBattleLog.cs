/*
 * Posts a share of one battle's log to one chat group. The response is typed as NoneResponseData
 * and handled by the base class.
 */
using System.Collections;

public class NetworkAPI_BattlefrontShareBattleLog : NetworkAPI_BaseType<NoneResponseData>
{
	static readonly string URL = SystemManager.GetApiUrl("battlefront/shareBattleLog");

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<NoneResponseData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<NoneResponseData> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(
		ulong _battleId,
		ulong _chatGroupId,
		System.Action<NetworkAPI_BaseType<NoneResponseData>> onSuccess,
		System.Action<NetworkAPI_BaseType<NoneResponseData>> onError
		)
	{
		Hashtable hash = new Hashtable();

		hash["userId"] = PlayerManager.Instance.myData.userId;
		// The battle id and the chat group id are sent alongside the player's own id, which every
		// request includes.
		hash["battleId"] = _battleId;
		hash["chatGroupId"] = _chatGroupId;

		this.Run(hash, false, onSuccess, onError);
	}
}
