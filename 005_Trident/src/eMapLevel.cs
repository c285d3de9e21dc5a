/// <summary>
/// マップの難易度(マップマスターのdifficulty)
/// </summary>
public enum eMapLevel : uint
{
	Easy = 1,
	Normal = 2,
	Hard = 3,
	VeryHard = 4,
}
