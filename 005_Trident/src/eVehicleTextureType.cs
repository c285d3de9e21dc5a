/// <summary>
/// トロッコテクスチャ種別.
/// </summary>
public enum eVehicleTextureType : int
{
	/// <summary> スタンダード </summary>
	Standard = 0,
	COMP = 1,
}
