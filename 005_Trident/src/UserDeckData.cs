/*
 * Reads one deck from a server dictionary: its id, its slot number and four unit ids from the keys
 * userUnitId1 to userUnitId4.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザの持つデッキデータ
/// </summary>
public class UserDeckData : BaseData
{
	public UserDeckData( Dictionary<string, object> data )
	{
		userDeckId = DataGetter.GetDictData<ulong>( data, "userDeckId" ,false );
		no = DataGetter.GetDictData<byte>( data, "no" ,false );

		userUnitIdList = new List<ulong>();

		// The list always holds four entries in slot order, index 0 holding userUnitId1; a missing
		// key fills its slot with whatever DataGetter returns.
		for ( int i = 0; i < 4; ++i)
		{
			ulong unitId = DataGetter.GetDictData<ulong>( data, string.Format("userUnitId{0}",i+1), false );
			userUnitIdList.Add( unitId );
		}
	}

	// ///////////////
	// getter / setter

	public ulong userDeckId
	{
		get;
		private set;
	}

	public byte no
	{
		get;
		private set;
	}

	public List<ulong> userUnitIdList
	{
		get;
		private set;
	}
}
