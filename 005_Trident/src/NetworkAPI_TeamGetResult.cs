using System;
using System.Collections;

/// <summary>
/// The result of the player's last battle; the callers read the result themselves.
/// </summary>
public class NetworkAPI_TeamGetResult : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("team/getResult"); }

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
