/// <summary>
/// トロッコテクスチャ種別.
/// </summary>
public enum eVehicleTextureType : int
{
	/// <summary> スタンダード </summary>
	Standard = 0,

	/// <summary> 合成テクスチャ </summary>
	COMP,
}
