/*
 * The unlocked map ids of one dungeon kind, either parsed from a comma-separated string in a
 * dictionary or passed in directly together with the tutorial dungeon kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UnlockMapData : BaseData
{
	public UnlockMapData(Dictionary<string, object> data)
	{
		dungeonKind = DataGetter.GetDictData<uint>(data, "dungeonKind");
		string mapIdsStr = DataGetter.GetDictData<string>(data, "mapIds");
		// Null or empty input gives an empty array, never null.
		if (string.IsNullOrEmpty(mapIdsStr))
		{
			mapIds = new uint[0];
		}
		else
		{
			// For example, "3,7,12" becomes {3, 7, 12}; an empty entry such as in "3,,7" or any
			// non-numeric entry makes uint.Parse throw.
			mapIds = mapIdsStr.Split(',').Select(uint.Parse).ToArray<uint>();
		}
	}

	/// <summary>チュートリアル済みのときに使うコンストラクタ.</summary>
	public UnlockMapData(uint[] _mapIds)
	{
		this.dungeonKind = TorokkoConst.TUTORIAL_DUNGEON_KIND;
		this.mapIds = _mapIds;
	}

	public uint dungeonKind { get; private set; }

	public uint[] mapIds { get; private set; }
}
