/*
 * Requests normal dungeon info with only the user id. GetUrl builds the URL on each call, and the
 * typed response is left to the base class.
 */
using System.Collections;

/// <summary>
/// 通常ダンジョン
/// </summary>
public class NetworkAPI_DungeonBattleInfo : NetworkAPI_BaseType<BattleModeSelectNormalDungeonInfo>
{
	/** DNS + URI */
	protected override string GetUrl() { return SystemManager.GetApiUrl("team/normalDungeonInfo"); }

	protected override void OnError(ResponseBase<BattleModeSelectNormalDungeonInfo> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<BattleModeSelectNormalDungeonInfo> resData)
	{
		base.OnSuccess(resData);		
	}

	public void Run( System.Action<NetworkAPI_BaseType<BattleModeSelectNormalDungeonInfo>> onSuccess, System.Action<NetworkAPI_BaseType<BattleModeSelectNormalDungeonInfo>> onError )
	{
		// A fresh table for each call holds the single userId parameter.
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		Run(hash, false, onSuccess, onError);
	}
}
