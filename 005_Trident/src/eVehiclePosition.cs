/// <summary>
/// トロッコ位置.
/// </summary>
public enum eVehiclePosition : int
{
	/// <summary>
	/// Values are fixed numbers, not declaration order; RightFront is 1.
	/// </summary>
	RightBack	= 2,
	RightFront	= 1,
	LeftBack 	= 3,
	LeftFront	= 4,
}
