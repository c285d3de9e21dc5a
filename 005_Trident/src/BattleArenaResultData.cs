/*
 * Holds a battle's win streak, point and experience changes and reward list, filled from a
 * string-keyed dictionary. Each key is read only when present, so an absent key leaves its
 * property at zero or, for the reward list, null. The parameterless constructor leaves everything
 * at those defaults.
 */
using System.Collections.Generic;
/// <summary>
/// バトル結果データ
/// </summary>
public class BattleArenaResultData
{
	public BattleArenaResultData(Dictionary<string, object> _data)
	{
		if (_data.ContainsKey("winCount"))
		{
			winCount = DataGetter.GetDictData<int>(_data, "winCount");
		}
		if (_data.ContainsKey("addPoint"))
		{
			addPoint = DataGetter.GetDictData<int>(_data, "addPoint");
		}
		if (_data.ContainsKey("addExp"))
		{
			addExp = DataGetter.GetDictData<int>(_data, "addExp");
		}
		if (_data.ContainsKey("battleRewardList"))
		{
			// Each list element is cast to a dictionary and handed to RewardData.
			battleRewardList = DataGetter.GetDictDataList<RewardData>(_data, "battleRewardList", d => new RewardData(d as Dictionary<string, object>));
		}
	}

	public BattleArenaResultData()
	{
	}

	/// <summary>
	/// 連勝数
	/// </summary>
	public int winCount { get; private set; }

	/// <summary>
	/// ポイント増加数
	/// </summary>
	public int addPoint { get; private set; }

	/// <summary>
	/// 経験値増加数
	/// </summary>
	public int addExp { get; private set; }

	/// <summary>
	/// 報酬情報
	/// </summary>
	public List<RewardData> battleRewardList { get; private set; }
}
