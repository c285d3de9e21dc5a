/// <summary>
/// ソート順.
/// </summary>
public enum eSortOrder : int
{
	/// <summary>
	/// Zero means no sort order chosen.
	/// </summary>
	None = 0,
	Asc = 1,// 昇順
	Desc = 2,// 降順
}
