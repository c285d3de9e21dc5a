/// <summary>
/// ピアエラーコード.
/// </summary>
public enum ePeerErrorCode
{
	/// <summary>
	/// Zero means no error; 1 to 4 name the connection stage that failed and 5 covers everything
	/// else.
	/// </summary>
	None = 0,

	/// <summary> ロビー接続失敗　</summary>
	ErrorConnectLobby = 1,

	/// <summary> ルーム接続失敗　</summary>
	ErrorConnectRoom = 2,

	/// <summary> IP取得失敗　</summary>
	ErrorGetRoomIp = 3,

	/// <summary> ルーム参加失敗　</summary>
	ErrorJoinRoom = 4,

	/// <summary> その他エラー　</summary>
	Error = 5,
}
