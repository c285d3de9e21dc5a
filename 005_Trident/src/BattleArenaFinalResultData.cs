/*
 * Holds the final arena result: the user's class, ranking and points, the class and ranking
 * rewards, and optional level data. The dictionary constructor reads each top-level key only when
 * it is present and leaves the matching property null otherwise. Unlike the other entries,
 * userData is not stored but forwarded at once to PlayerManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleArenaFinalResultData
{
	public class UserBattleArenaData
	{
		public ArenaRankBadgeComponent.eClass firstClass;
		public uint secondClass;
		public int ranking;
		public int point;

		public UserBattleArenaData(Dictionary<string, object> data)
		{
			// All four keys are read without a presence check. firstClass is read as a uint here,
			// not an int as in BattleArenaClassChangeInfoData, before the cast to the enum.
			firstClass = (ArenaRankBadgeComponent.eClass)DataGetter.GetDictData<uint>(data, "firstClass");
			secondClass = DataGetter.GetDictData<uint>(data, "secondClass");
			ranking = DataGetter.GetDictData<int>(data, "ranking");
			point = DataGetter.GetDictData<int>(data, "point");
		}

		public UserBattleArenaData()
		{
			firstClass = ArenaRankBadgeComponent.eClass.Class_Silver;
			secondClass = 2;
			ranking = 100;
			point = 60;
		}
	}

	public BattleArenaFinalResultData(Dictionary<string, object> data)
	{
		if (data.ContainsKey("userBattleArenaData"))
		{
			Dictionary<string, object> userDict = DataGetter.GetDictData<object>(data, "userBattleArenaData") as Dictionary<string, object>;
			userBattleArenaData = userDict == null ? null : new UserBattleArenaData(userDict);
		}

		if (data.ContainsKey("classRewardList"))
		{
			// The key is classRewardList but the property is classupRewardList, so code searching
			// for one name will not find the other.
			classupRewardList = DataGetter.GetDictDataList<RewardData>(data, "classRewardList", d => new RewardData(d as Dictionary<string, object>));
		}

		if (data.ContainsKey("rankingRewardList"))
		{
			rankingRewardList = DataGetter.GetDictDataList<RewardData>(data, "rankingRewardList", d => new RewardData(d as Dictionary<string, object>));
		}

		if (data.ContainsKey("userData"))
		{
			// Building this object updates the shared player data in PlayerManager, so
			// constructing it twice from the same dictionary applies the update twice.
			PlayerManager.Instance.UpdateMyData (DataGetter.GetDictData<Dictionary<string, object>> (data, "userData"));
		}

		if (data.ContainsKey("levelData"))
		{
			Dictionary<string, object> levelDict = DataGetter.GetDictData<object>(data, "levelData") as Dictionary<string, object>;
			levelData = levelDict == null ? null : new ResponceLevelData(levelDict);
		}
	}

	public BattleArenaFinalResultData()
	{
		// Fixed values are used here, with levelData left null.
		userBattleArenaData = new UserBattleArenaData();
		rankingRewardList = new List<RewardData>();
		classupRewardList = new List<RewardData>();
	}

	public UserBattleArenaData userBattleArenaData { get; private set; }
	public List<RewardData> classupRewardList { get; private set; }
	public List<RewardData> rankingRewardList { get; private set; }
	public ResponceLevelData levelData { get; private set; }
}
