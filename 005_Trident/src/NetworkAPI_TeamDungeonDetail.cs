using System;
using System.Collections;

/// <summary>
/// Map list of one dungeon for the given battle kind; the views read the result themselves.
/// </summary>
public class NetworkAPI_TeamDungeonDetail : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("team/dungeonDetail"); }

	protected override void OnSuccess(ResponseData resData) { }
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(uint dungeonKind, eBattleKind battleKind, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["dungeonKind"] = dungeonKind;
		data["battleKind"] = (int)battleKind;
		Run(data, false, onSuccess, onError);
	}
}
