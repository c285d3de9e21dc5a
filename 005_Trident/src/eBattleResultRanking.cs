/// <summary>
/// バトル結果の順位
/// </summary>
public enum eBattleResultRanking
{
	RANKING_1 = 1,
}
