/// <summary>
/// ソートカテゴリー.
/// </summary>
public enum eSortCategory : int
{
	/// <summary>
	/// Value 2 is not used.
	/// </summary>
	None = 0,
	GetTime = 1,// 入手日
	Level = 3,// レベル
	Type = 4,// 種別(ユニットOnly)
	Element = 5,// 属性(ユニットOnly)
}
