/*
 * Records a vehicle the user owns, built from a server dictionary or, by the second constructor,
 * from a vehicle master id alone.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザの持つ車情報
/// </summary>
public class UserVehicleData : BaseData
{
	public UserVehicleData( Dictionary<string, object> data )
	{
		userVehicleId = DataGetter.GetDictData<ulong>( data, "userVehicleId" ,false );
		vehicleId = DataGetter.GetDictData<uint>( data, "vehicleId" ,false );
	}

	public UserVehicleData( uint dummyVehicleId )
	{
		// Records not built from server data get userVehicleId 0.
		userVehicleId = 0;
		vehicleId = dummyVehicleId;
	}

	// //////////////////////////////////////////
	// getter/setter

	public ulong userVehicleId
	{
		get;
		private set;
	}

	public uint vehicleId
	{
		get;
		private set;
	}
}
