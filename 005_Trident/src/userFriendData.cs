/*
 * Holds a friend relation, built either from a parsed dictionary or by copying the parsed values
 * of a NewUserFriendData.
 */
using System.Collections.Generic;

public class UserFriendData : BaseData {

	public UserFriendData(Dictionary<string, object> _data)
	{
		id = DataGetter.GetDictData<ulong>( _data, "id" );
		userId = DataGetter.GetDictData<ulong>( _data, "userId" );
		friendUserId = DataGetter.GetDictData<ulong>( _data, "friendUserId" );
		status = DataGetter.GetDictData<uint>( _data, "status" );

	}

	public UserFriendData(NewUserFriendData _newUserFriendData)
	{
		// Reads the parsed ulong properties, so OnAfterDeserialize must have run on the source
		// first; otherwise the IDs read 0.
		id = _newUserFriendData.Id;
		userId = _newUserFriendData.UserId;
		friendUserId = _newUserFriendData.FriendUserId;
		status = _newUserFriendData.Status;
	}

	public ulong id
	{
		get; private set;
	}
	public ulong userId
	{
		get; private set;
	}
	public ulong friendUserId
	{
		get; private set;
	}
	public uint status
	{
		get; private set;
	}
}
