/// <summary>
/// キャラ操作種別.
/// </summary>
public enum ePlayKind : int
{
	/// <summary>
	/// There is no zero member, so a default value matches none of these.
	/// </summary>
	Manual =1,// 手動
	ManualAuto =2,// 自動->手動
	Auto=3,// 自動
}
