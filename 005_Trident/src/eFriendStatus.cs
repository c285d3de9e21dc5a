/// <summary>
/// フレンド状態.
/// </summary>
public enum eFriendStatus : byte
{
	FRIEND_STATUS_NONE = 0,
	/// <summary>
	/// Values group by tens: request states at 10 and 11, registered at 20.
	/// </summary>
	FRIEND_STATUS_REQUEST = 10,
	FRIEND_STATUS_APPROVAL_PENDING = 11,
	FRIEND_STATUS_REGISTERED = 20,
}
