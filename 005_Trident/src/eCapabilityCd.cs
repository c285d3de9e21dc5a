/// <summary>
/// 汎用種別コード.
/// </summary>
public enum eCapabilityCd : int
{
	/// <summary>
	/// Zero means no capability; the others are fixed numbers.
	/// </summary>
	None = 0,
	Command = 1,
	Ability = 2
}
