using System.Collections.Generic;
/// <summary>
/// 昇格試験で使用するパラメータ
/// </summary>
public class PromotionExamData : BaseData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="_data"></param>
	public PromotionExamData(Dictionary<string, object> _data)
	{
		// Difficulty and trophyCount are read without checking that the keys exist, unlike level
		// and rewardList.
		difficulty = DataGetter.GetDictData<byte>(_data, "difficulty");
		torophyCount = DataGetter.GetDictData<int>(_data, "trophyCount");

		// When the "level" key is absent, level stays 0.
		if (_data.ContainsKey("level"))
		{
			level = DataGetter.GetDictData<uint>(_data, "level");
		}

		// The map data is built from the same dictionary, so map fields sit beside these exam
		// keys.
		mapData = new GuerrillaMapData(_data);

		// rewardList is always non-null and is empty when the key is missing.
		rewardList = new List<RewardData>();
		if (_data.ContainsKey( "rewardList"))
		{
			// A value that is not a List<object> makes this null, and the loop then throws.
			List<object> rewardInfoList = _data["rewardList"] as List<object>;

			for(int i = 0; i < rewardInfoList.Count; i++)
			{
				// Entries that are not dictionaries are passed on as null to RewardData.
				rewardList.Add(new RewardData(rewardInfoList[i] as Dictionary<string, object>));
			}
		}
	}

	/// <summary>
	/// 難易度
	/// </summary>
	public byte difficulty { get; private set; }
	/// <summary>
	/// トロフィー数
	/// </summary>
	public int torophyCount { get; private set; }
	/// <summary>
	/// レベル
	/// </summary>
	public uint level { get; private set; }

	/// <summary>
	/// マップデータ
	/// </summary>
	public BaseMapData mapData { get; private set; }

	/// <summary>
	/// マップID
	/// </summary>
	public uint MapId
	{
		get
		{
			// This throws if mapData is null, although the constructor always sets it.
			return mapData.mapId;
		}
	}

	/// <summary>
	/// 報酬リスト
	/// </summary>
	public List<RewardData> rewardList { get; private set; }
}
