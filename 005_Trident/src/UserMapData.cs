/*
 * Adds a used flag and a master lookup to a map record whose base fields come from BaseMapData.
 * End date and time are not stored per user; they are read through Master from the MasterMap row
 * keyed by the map id as a string.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザの持つマップデータ
/// </summary>
public class UserMapData : BaseMapData
{
	/// <summary>
	/// Cached master row, filled on the first access to Master.
	/// </summary>
	private MasterMap.MasterMapData m_master;

	public UserMapData( Dictionary<string, object> data ) : base( data )
	{
		if ( data.ContainsKey ( "useFlag" ) ) {
			// Only a stored value of exactly 1 counts as true; a missing key also gives false.
			useFlag = DataGetter.GetDictData<byte>( data, "useFlag" ,false ) == 1 ? true : false;
		} else {
			useFlag = false;
		}
	}

	public MasterMap.MasterMapData Master {
		get {
			// If MasterMap.Get returns null, nothing is cached and the lookup repeats on the next
			// access.
			if( m_master == null ) m_master = MasterMap.Get(mapId.ToString()); 
			return m_master;
		}
	}

	public bool useFlag
	{
		get;
		private set;
	}

	public override DateTime endDate
	{
		// Read through Master, so this needs a master row to exist for mapId.
		get { return Master.endDate; }
	}

	public override TimeSpan endTime
	{
		get { return Master.endTime; }
	}

	public override string ToString()
	{
		return string.Format ("[UserMapData: userMapId={0}, mapId={1}, useFlag={2}]", 0, mapId, useFlag);
	}
}
