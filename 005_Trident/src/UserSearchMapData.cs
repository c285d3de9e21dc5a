/*
 * Holds one map-search entry: search id, map id, found flag and sort value from the server, with
 * its MasterMap row fetched at construction. SetFoundFlag lets the flag change locally later.
 */
using System.Collections.Generic;

/// <summary>
/// マップ探索用データ
/// </summary>
public class UserSearchMapData : BaseData
{
	public UserSearchMapData( Dictionary<string, object> data )
	{
		searchMapId = DataGetter.GetDictData<uint>( data, "searchMapId", false );
		mapId = DataGetter.GetDictData<uint>( data, "mapId", false );
		// The found flag is true only for a stored byte of 1.
		foundFlag = DataGetter.GetDictData<byte>( data, "foundFlag", false ) == 1;
		sort = DataGetter.GetDictData<int>( data, "sort", false );

		// Unlike UserMapData, the master row is fetched once here instead of on demand.
		Master = MasterMap.Get(mapId.ToString()); 		
	}

	// ////////////////////////////////////////////////
	// getter/setter

	public uint searchMapId
	{
		get;
		private set;
	}

	public uint mapId
	{
		get;
		private set;
	}

	public bool foundFlag
	{
		get;
		private set;
	}

	public int sort
	{
		get;
		private set;
	}

	public MasterMap.MasterMapData Master
	{
		get;
		private set;
	}

	// 発見フラグを立てる
	public void SetFoundFlag(bool flag)
	{
		this.foundFlag = flag;
	}
}
