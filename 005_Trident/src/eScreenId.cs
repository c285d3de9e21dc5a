/// <summary>
/// シーンID.
/// </summary>
public enum eScreenId : int
{
	/// <summary> 無効なシーンID. </summary>
	None = 0,
	/// <summary> デバッグメニュー. </summary>
	DebugMenu = 1,
	/// <summary> デバッグ＿モデルビュアー. </summary>
	DebugModelViewerMenu = 2,

	/// <summary> タイトルメニュー. </summary>
	TitleMenu = 1000,
	/// <summary> ユーザー登録メニュー. </summary>
	UserRegistMenu = 2000,

	/// <summary> ダウンロードメニュー. </summary>
	DownloadMenu = 3000,
	/// <summary> メインメニュー. </summary>
	MainMenu = 4000,
	/// <summary> 運営お知らせ.</summary>
	AdminInformationMenu = 4002,
	/// <summary> ユニット一覧.</summary>
	UnitListMenu = 4004,
	/// <summary> ユニット詳細.</summary>
	UnitDetailMenu = 4005,
	/// <summary> フレンド.</summary>
	FriendMenu = 4006,
	/// <summary> プロフィール.</summary>
	ProfileMenu = 4007,
	/// <summary> プレゼント.</summary>
	PresentMenu = 4008,
	/// <summary> ショップ.</summary>
	ShopMenu = 4009,
	/// <summary> アイテム一覧.</summary>
	ItemListMenu = 4010,

	/// <summary> バトルリザルトメニュー. </summary>
	BattleResultMenu = 5000,
	/// <summary> グルーピングメニュー. </summary>
	GroupingMenu = 5001,
	/// <summary> ギルドグルーピングメニュー. </summary>
	GuildGroupingMenu = 5002,
	/// <summary> マップメニュー. </summary>
	WorldMapMenu = 5004,
	/// <summary> 地図検索メニュー. </summary>
	SearchMapMenu = 5005,
	/// <summary> フィールドメニュー. </summary>
	AreaMapMenu = 5006,
	/// <summary> ダンジョンリストメニュー. </summary>
	DungeonListMenu = 5007,
	/// <summary> フリーバトル部屋メニュー. </summary>
	FreeBattleRoomMenu = 5009,
	/// <summary> フリーバトルグルーピングメニュー. </summary>
	FreeBattleGroupingMenu = 5010,

	/// <summary> バトルメニュー. </summary>
	BattleMenu = 6000,

	/// <summary>  バーメニュー. </summary>
	BarMenu = 7000,
	/// <summary>  バーガチャアニメメニュー. </summary>
	BarGachaAnimationMenu = 7001,
	/// <summary>  バーユニット詳細メニュー. </summary>
	BarUnitDetailMenu = 7002,
	/// <summary>  レンタル精算メニュー.</summary>
	BarRentalResult = 7003,

	/// <summary>  ギルドメニュー. </summary>
	GuildMenu = 8000,

	/// <summary>  バトルフロントトップメニュー. </summary>
	BattleFrontTopMenu = 9000,
	/// <summary>  バトルキャンペーンメニュー. </summary>
	BattleCampaignMenu = 9001,
	/// <summary>  バトルログメニュー. </summary>
	BattleLogMenu = 9002,
	/// <summary>  フリーバトル部屋作成メニュー. </summary>
	FreeBattleCreateRoomMenu = 9003,
	/// <summary>  フリーバトル部屋検索メニュー. </summary>
	FreeBattleJoinRoomMenu = 9004,
	/// <summary>  ギルド対抗戦グルーピングメニュー. </summary>
	GuildCompetitionGroupingMenu = 9005,

	/// <summary>  バトルモード選択メニュー. </summary>
	BattleModeSelectMenu = 10000,

	/// <summary> アリーナメニュー. </summary>
	BattleArenaMenu = 11000,

	/// <summary> ダンジョンメニュー. </summary>
	DungeonBattleMenu = 12000,

	/// <summary> 画面へ戻る時の別名. </summary>
	GuildTopMenu = GuildMenu,
	DungeonSelectMenu = DungeonListMenu,
}
