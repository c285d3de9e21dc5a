/*
 * Holds a map's id, master record, optional deadline and unlock thresholds. The server-time
 * constructor lets the remaining time be measured against server time.
 */
using System;
using System.Collections.Generic;

public abstract class BaseMapData : BaseData
{
	public uint						mapId { get; private set; }
	public List<EnemyData>			m_EnemyDataList = new List<EnemyData>();
	public List<RewardData>			m_RewardDataList = new List<RewardData>();
	public DateTime					limitDate { get; set; }
	public bool						isLimited { get; private set; }
	public MasterMap.MasterMapData	mstMapData { get; private set; }
	public uint						openLevel { get; protected set;}
	public DateTime					curServerDateTime;
	public DateTime					curLocalDateTime;

	public abstract DateTime endDate { get ; }
	public abstract TimeSpan endTime { get; }

	public BaseMapData(Dictionary<string, object> data)
	{
		isLimited = false;
		mapId = DataGetter.GetDictData<uint>(data, "mapId");

		// Without "endTime" the map stays unlimited and limitDate stays at MinValue.
		limitDate = DateTime.MinValue;
		if (data.ContainsKey("endTime"))
		{
			limitDate = DateTime.Parse(DataGetter.GetDictData<string>(data, "endTime"));
			isLimited = true;
		}

		mstMapData = MasterMap.Get(mapId.ToString());
	}

	public BaseMapData(Dictionary<string, object> data , DateTime _time)
	{
		curServerDateTime = _time;
		// Pairs the server time with the local clock at the same moment, so GetTimeLimit can add
		// the elapsed time measured locally.
		curLocalDateTime = DateTime.Now;
		isLimited = false;
		mapId = DataGetter.GetDictData<uint>(data, "mapId");
		
		limitDate = DateTime.MinValue;
		if (data.ContainsKey("endTime"))
		{
			limitDate = DateTime.Parse(DataGetter.GetDictData<string>(data, "endTime"));
			isLimited = true;
		}
		
		mstMapData = MasterMap.Get(mapId.ToString());
	}

	public bool IsLocked(uint _trophyCount, uint _difficulty)
	{
		// The map stays locked unless both the trophy count and the difficulty reach the master's
		// thresholds. For example, with a requirement of 10 trophies at difficulty 2, 12 trophies
		// at difficulty 2 unlock it.
		return mstMapData.unlockTrophyCount <= _trophyCount && mstMapData.difficulty <= _difficulty ? false : true;
	}

	public bool IsLevelLocked(uint _level, uint _difficulty)
	{
		// Same rule as IsLocked, but uses openLevel, which derived classes set.
		return openLevel <= _level  && mstMapData.difficulty <= _difficulty ? false : true;
	}

	public TimeSpan GetTimeLimit()
	{
		// Server 12:00:00 at construction plus 30 local seconds gives 12:00:30. With the
		// one-argument constructor both stored times are MinValue, so this reduces to
		// DateTime.Now.
		var nowTime = curServerDateTime + (DateTime.Now - curLocalDateTime);
		return limitDate - (nowTime);
	}
}
