/// <summary>
/// 一覧のソート定義
/// </summary>
public class SortDefine
{
	/// <summary>
	/// ソートの種類
	/// </summary>
	public enum Category
	{
		SORT_TIME = 0,
		SORT_LEVEL,
		SORT_TYPE,
		SORT_ELEMENT,
	}
}
