/*
 * Requests the data for the battle mode select screen, posting only the user id. GetUrl builds the
 * URL on each call instead of caching it in a static field, and both result paths defer to the
 * base class.
 */
using System.Collections;

/// <summary>
/// バトルモード選択画面
/// </summary>
public class NetworkAPI_BattleModeSelectInfo : NetworkAPI_BaseType<BattleModeSelectData>
{
	/** DNS + URI */
	protected override string GetUrl() { return SystemManager.GetApiUrl("team/battlemodeselect"); }

	protected override void OnError(ResponseBase<BattleModeSelectData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<BattleModeSelectData> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run( System.Action<NetworkAPI_BaseType<BattleModeSelectData>> onSuccess, System.Action<NetworkAPI_BaseType<BattleModeSelectData>> onError )
	{
		// A fresh table for each call holds the single userId parameter.
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		Run(hash, false, onSuccess, onError);
	}
}
