using System;
using System.Collections;

/// <summary>
/// Joins the team with the given teamId.
/// </summary>
public class NetworkAPI_TeamEntry : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("team/entry"); }

	protected override void OnSuccess(ResponseData resData) { }
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(ulong teamId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["teamId"] = teamId;
		Run(data, false, onSuccess, onError);
	}
}
