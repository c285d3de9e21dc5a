using System;
using System.Collections;

/// <summary>
/// Creates a team on the given map and puts the player in it; the callers then go to grouping.
/// teamId 0 asks for a new team. soloFlag is 1 when the solo map of a dungeon is chosen.
/// </summary>
public class NetworkAPI_TeamCreate : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("team/create"); }

	protected override void OnSuccess(ResponseData resData) { }
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(uint mapId, ulong teamId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Run(mapId, teamId, 0, onSuccess, onError);
	}

	public void Run(uint mapId, ulong teamId, int soloFlag, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["mapId"] = mapId;
		data["teamId"] = teamId;
		data["soloFlag"] = soloFlag;
		Run(data, false, onSuccess, onError);
	}
}
