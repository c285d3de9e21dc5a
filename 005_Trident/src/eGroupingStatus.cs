/// <summary>
/// グルーピング状態.
/// </summary>
public enum eGroupingStatus : byte
{
	/// <summary>
	/// Byte values run from 0 to 3 in the order shown.
	/// </summary>
	None            = 0,
	UnitSelect      = 1,
	BattleReady     = 2,
	BattleGo        = 3
}
