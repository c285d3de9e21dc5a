/*
 * Fetches the information for one map by its id from map/mapInfo and leaves the response to the
 * caller.
 */
using System.Collections;

/// <summary>
/// マップ情報取得のAPIクラス
/// </summary>
public class NetworkAPI_MapInfo : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("map/mapInfo");
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// 通信を実行する.
	/// </summary>
	public void Run(uint mapId, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable hs = new Hashtable();
		// mapId is sent as a uint.
		hs["mapId"] = mapId;

		Run (hs, false, onSuccess, onError);
	}
}
