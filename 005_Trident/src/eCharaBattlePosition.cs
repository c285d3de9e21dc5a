/// <summary>
/// キャラモデルの使用位置. MENU以外はバトルでの位置(リソースIDの1の位に入る)
/// </summary>
public enum eCharaBattlePosition : uint
{
	MENU = 0,
}
