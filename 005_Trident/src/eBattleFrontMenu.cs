public enum eBattleFrontMenu : int
{
	Operator,// オペレーター
	PromotionExam,//昇格試験
	BattleCampaign,//バトルキャンペーン
	FreeBattleTop,//フリーバトルトップ
	FreeBattleCreateRoom,//フリーバトル部屋作成
	FreeBattleJoinRoom,//フリーバトル部屋参加
	GuildCompetition,//ギルド対抗戦
	/// <summary>
	/// Num counts the menus before it and is sized for arrays; keep it last.
	/// </summary>
	Num
}
