/// <summary>
/// 脅威度.
/// </summary>
public enum eDifficulty : int
{
	/// <summary>
	/// Zero means unset; levels rise with the number.
	/// </summary>
	None =0,
	Basic = 1,
	Medium = 2,
	High = 3,
	Special = 4
}
