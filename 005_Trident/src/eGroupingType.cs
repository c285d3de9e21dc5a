/// <summary>
/// グルーピング種別.
/// </summary>
public enum eGroupingType : byte
{
	/// <summary>
	/// None is zero, the default.
	/// </summary>
	None,
	Quest,
	Free,
	FreeBattle = Free,
}
