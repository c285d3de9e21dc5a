/// <summary>
/// Background music kinds numbered implicitly, from None 0 through BattleFront 8.
/// </summary>
public enum eBgmType : int
{
	None,
	Pub,
	Town,
	Guild,
	Grouping,
	WorldMap,
	Title,
	Gacha,
	BattleFront,
}
