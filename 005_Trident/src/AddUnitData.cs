/*
 * Builds a unit-acquisition record from a server dictionary. It reads the unit ID and the owned
 * counts before and after the acquisition, then SetParameters turns each count into a level and
 * into progress within that level.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 手持ちのユニットに追加する、もしくはすでに手持ちにいるユニットの情報を取得できます.
/// </summary>
public class AddUnitData : GetUnitData
{
	public AddUnitData(Dictionary<string, object> _data)
	{
		unitId = DataGetter.GetDictData<ulong>(_data, "unitId");

		ushort beforeCount = DataGetter.GetDictData<ushort>(_data, "beforeCount");
		ushort afterCount = DataGetter.GetDictData<ushort>(_data, "afterCount");

		SetParameters(beforeCount, afterCount);
	}



    /// <summary>
    /// Levels come from TorokkoUtil.CalculateLevelByCount, and thresholds from
    /// TorokkoConst.UNIT_LEVEL indexed by level. For example, with thresholds starting {0, 1, 3}, a
    /// count of 2 at level 1 gives a current count of 2−1=1 and a span of 3−1=2.
    /// </summary>
    void SetParameters(ushort _beforeCount, ushort _afterCount)
    {
        beforeLevel = TorokkoUtil.CalculateLevelByCount(_beforeCount);
        afterLevel = TorokkoUtil.CalculateLevelByCount(_afterCount);

        //現在、前後レベルのユニットの所有数を導出する
        if (beforeLevel >= TorokkoConst.UNIT_LEVEL.Length - 1) //MAXレベルの場合
        {
            beforeLevelCurCount = -1;
            beforeLevelMaxCount = -1;
        }
        else
        {
            beforeLevelCurCount = _beforeCount - TorokkoConst.UNIT_LEVEL[beforeLevel];
            beforeLevelMaxCount = TorokkoConst.UNIT_LEVEL[beforeLevel + 1] - TorokkoConst.UNIT_LEVEL[beforeLevel];
        }

        if (afterLevel == TorokkoConst.UNIT_LEVEL.Length - 1) //MAXレベルの場合
        {
            afterLevelCurCount = TorokkoConst.UNIT_LEVEL[TorokkoConst.UNIT_LEVEL.Length - 1];
            afterLevelMaxCount = TorokkoConst.UNIT_LEVEL[TorokkoConst.UNIT_LEVEL.Length - 1];
        }
        else
        {
            afterLevelCurCount = _afterCount - TorokkoConst.UNIT_LEVEL[afterLevel];
            afterLevelMaxCount = TorokkoConst.UNIT_LEVEL[afterLevel + 1] - TorokkoConst.UNIT_LEVEL[afterLevel];
        }

        // newFlag is true only when the unit was not owned before. isLevelup compares levels only,
        // not counts.
        newFlag = (_beforeCount == 0);
        isLevelup = beforeLevel != afterLevel;
    }
}
