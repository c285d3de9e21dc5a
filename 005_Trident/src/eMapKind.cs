/// <summary>
/// マップ種別.
/// </summary>
public enum eMapKind : int
{
	/// <summary>
	/// Single and Normal take 1 and 2 by order; Limited and Three are set explicitly to 10 and 11.
	/// </summary>
	Invalid = 0,
	Single,							//1画面
	Normal,							//通常レール(1本線)
	Limited=10,						//限定マップ
    Three = 11,						//3Line専用マップ
}
