using System;
using System.Collections;

/// <summary>
/// Room id, room server id and room type of the team's battle; BattleManager reads the result.
/// </summary>
public class NetworkAPI_TeamBattleInfo : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("team/battleInfo"); }

	protected override void OnSuccess(ResponseData resData) { }
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		Run(data, false, onSuccess, onError);
	}
}
