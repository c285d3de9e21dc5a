/// <summary>
/// クエスト種別.
/// </summary>
public enum eBattleKind : byte
{
	/// <summary>
	/// Zero exists so a byte of 0 converts to a named value.
	/// </summary>
	NoneBattle = 0,// =暗黙キャストするために追加
	TutorialBattle = 1,// チュートリアル

	NormalBattle = 10,// 通常クエスト
	PromotionBattle = 11,// 昇格試験
	BattleCampaign = 12,// バトルキャンペーン
	GuildCompetition = 13,// ギルド対抗戦
	GuildBossBattle = 20,// ギルドボス討伐

	FreeBattle = 30,// フリーバトル
	/// <summary>
	/// TournamentBattle is 14 but declared after FreeBattle; values are explicit, so declaration
	/// order means nothing here.
	/// </summary>
	TournamentBattle = 14,//闘技場

	DebugBattle = 99,// テストクエスト

	// 別名
	Nothing = NoneBattle,
	BATTLE_KIND_FREE = FreeBattle,
	DEBUG = DebugBattle,
}
