/*
 * Holds a dungeon kind, its map kind and the end time of its extreme map, all read from a
 * dictionary.
 */
using System;
using System.Collections.Generic;

public class ExtremeDungeonData : BaseData
{
	public ExtremeDungeonData(Dictionary<string, object> data)
	{
		dungeonKind = DataGetter.GetDictData<uint>(data, "dungeonKind");
		mapKind = (eMapKind)DataGetter.GetDictData<int>(data, "mapKind");
		// Any exception while reading or parsing the end time is caught, and DateTime.MinValue is
		// stored instead of failing construction.
		try
		{
			extremeMapEndTime = DateTime.Parse(DataGetter.GetDictData<string>(data, "extremeMapEndTime"));
		}
		catch (Exception)
		{
			extremeMapEndTime = DateTime.MinValue;
		}
	}
	public uint dungeonKind { get; private set; }
	public eMapKind mapKind { get; private set; }
	public DateTime extremeMapEndTime { get; private set; }
}
