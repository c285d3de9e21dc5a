/*
 * Holds the arena class a player had before and after a class change, the points and rewards that
 * go with it, and an optional level block. It is built either from a response dictionary or with
 * fixed values. The dictionary constructor reads each key only if it is present. A missing key
 * leaves its property at the type default: the enum's zero value, 0, or null for the reward list
 * and level data. Each scalar it reads is also written to the Unity log.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BattleArenaClassChangeInfoData
{
    public BattleArenaClassChangeInfoData(Dictionary<string, object> data)
    {
        if (data.ContainsKey("beforeFirstClass"))
        {
            // The first class arrives as an int and is cast straight to the enum, with no check
            // that the number is a defined member.
            beforeFirstClass = (ArenaRankBadgeComponent.eClass)DataGetter.GetDictData<int>(data, "beforeFirstClass");
            Debug.Log("beforeFirstClass:" + beforeFirstClass);
        }

        if (data.ContainsKey("beforeSecondClass"))
        {
            beforeSecondClass = DataGetter.GetDictData<uint>(data, "beforeSecondClass");
            Debug.Log("beforeSecondClass:" + beforeSecondClass);

        }

        if (data.ContainsKey("afterFirstClass"))
        {
            afterFirstClass = (ArenaRankBadgeComponent.eClass)DataGetter.GetDictData<int>(data, "afterFirstClass");
            Debug.Log("afterFirstClass:" + afterFirstClass);

        }

        if (data.ContainsKey("afterSecondClass"))
        {
            afterSecondClass = DataGetter.GetDictData<uint>(data, "afterSecondClass");
            Debug.Log("afterSecondClass:" + afterSecondClass);

        }

        if (data.ContainsKey("point"))
        {
            point = DataGetter.GetDictData<int>(data, "point");
            Debug.Log("point:" + point);

        }

        if (data.ContainsKey("classupRewardList"))
        {
            // Each list element is handed to RewardData through an 'as' cast, so an element that
            // is not a dictionary reaches RewardData as null.
            classupRewardList = DataGetter.GetDictDataList<RewardData>(data, "classupRewardList", d => new RewardData(d as Dictionary<string, object>));
        }

		if (data.ContainsKey("levelData"))
		{
			// A levelData value that is present but is not a dictionary gives null here, so
			// callers must null-check levelData whether or not the key was sent.
			Dictionary<string, object> levelDict = DataGetter.GetDictData<object>(data, "levelData") as Dictionary<string, object>;
			levelData = levelDict == null ? null : new ResponceLevelData(levelDict);
		}
    }

    /// <summary>
    /// Fixed values: Silver 1 to Silver 2 with 50 points and an empty reward list, while levelData
    /// stays null.
    /// </summary>
    public BattleArenaClassChangeInfoData()
    {
        beforeFirstClass = ArenaRankBadgeComponent.eClass.Class_Silver;
        beforeSecondClass = 1;
        afterFirstClass = ArenaRankBadgeComponent.eClass.Class_Silver;
        afterSecondClass = 2;
        point = 50;
        classupRewardList = new List<RewardData>();
    }

    public ArenaRankBadgeComponent.eClass beforeFirstClass { get; private set; }
    public uint beforeSecondClass { get; private set; }
    public ArenaRankBadgeComponent.eClass afterFirstClass { get; private set; }
    public uint afterSecondClass { get; private set; }
    public int point { get; private set; }
    public List<RewardData> classupRewardList { get; private set; }
    public ResponceLevelData levelData { get; private set; }
}
