/*
 * Holds one purchasable map entry read from a string-keyed dictionary: purchase id, map id,
 * dungeon kind, price and a start and end time. The constructor sets every value once, and the
 * properties are read-only after that.
 */
using System;
using System.Collections.Generic;

public class BuyMapData : BaseData
{
	public BuyMapData(Dictionary<string, object> data)
	{
		this.buyMapId = DataGetter.GetDictData<uint>(data, "buyMapId");
		this.mapId = DataGetter.GetDictData<uint>(data, "mapId");
		this.price = DataGetter.GetDictDataIntZ(data, "price");
		this.dungeonKind = DataGetter.GetDictData<uint>(data, "dungeonKind");
		// DateTime.Parse throws on a null or unparsable string, so a bad startTime or endTime
		// makes construction fail instead of defaulting the time.
		this.startTime = DateTime.Parse(DataGetter.GetDictData<string>(data, "startTime"));
		this.endTime = DateTime.Parse(DataGetter.GetDictData<string>(data, "endTime"));
	}

	public uint buyMapId { get; private set; }

	public uint mapId { get; private set; }

	public uint dungeonKind { get; private set; }

	public int price { get; private set; }

	public DateTime startTime { get; private set; }

	public DateTime endTime { get; private set; }
}
