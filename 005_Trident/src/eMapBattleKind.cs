/// <summary>
/// マップマスターのbattleKind
/// </summary>
public enum eMapBattleKind : uint
{
	/// <summary>
	/// The value comes from eBattleKind, so casting between the two enums keeps the kind.
	/// </summary>
	GuildCompetitionBattle = eBattleKind.GuildCompetition,
	BossSupportBattle = eBattleKind.GuildBossBattle,
}
