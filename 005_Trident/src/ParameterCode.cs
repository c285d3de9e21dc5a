/// <summary>
/// Keys of the parameters sent with a room operation and read from its response.
/// </summary>
public enum ParameterCode : byte
{
	/// <summary>
	/// The serialized payload. 0, the key under which replays keep the same payload
	/// (ReplayDataCtrl, BattleReplayManager).
	/// </summary>
	Data = 0,
}
