/// <summary>
/// ビューID.
/// </summary>
public enum eViewType : int
{
    /// <summary> ユニット詳細. </summary>
    UnitDetailView = 100,
    /// <summary> ユニット一覧画面. </summary>
    UnitListView = 101,
    /// <summary> 装備画面. </summary>
    EquipChangeView = 102,
    /// <summary> ユニット誕生. </summary>
    UnitBirthPopup = 103,
    /// <summary> デバッグ. </summary>
    DebugPopup = 104,
    /// <summary> ユニットプレビュー. </summary>
    UnitPreviewPopup = 105,
    /// <summary>  ユニット選択切り替え画面. </summary>
    UnitSelectChangeView = 106,
    /// <summary>  メニューのユニット一覧画面. </summary>
    UnitMenuUnitListView = 107,
    /// <summary>  ショップ一覧. </summary>
    ShopListView = 108,
    /// <summary>  フレンドリストビュー. </summary>
    FriendListView = 109,
    /// <summary>  トロッコプレビュー. </summary>
    VehiclePreviewPopup = 110,

    /// <summary> 宝箱詳細 </summary>
    TreasureDetailView = 4000,
    /// <summary> ダンジョン詳細 </summary>
    DungeonDetailView = 5001,
    /// <summary> 編成チーム選択V </summary>
    TeamSelectView = 5002,
    /// <summary> バトルチーム募集画面V </summary>
    BattleTeamRecruitmentView = 5003,

    /// <summary>  バトルリザルトの総討伐報酬 </summary>
    BattleResultTotalRewardView = 7001,
    /// <summary>  バトルリザルトのミッション進捗 </summary>
    BattleResultMissionView = 7002,

    /// <summary> ソートカテゴリー</summary>
    SortCategoryView = 8000,

	/// <summary> 年齢確認画面</summary>
	AgeConfirmView = 8001,

	/// <summary> ニュース詳細画面 </summary>
	NewsDetailPopup = 8002,

    /// <summary>  WEBビュー. </summary>
    WebViewPopup = 9000,

	/// <summary> 機種変更コード確認ダイアログ(ゲストアカウント引き継ぎビュー)</summary>
	ExeTakeOverView = 9100,

    /// <summary> 宝箱一覧ビュー</summary>
    SelectTreasureListView = 10000,

    /// <summary> 装備・欠片ビュー</summary>
    EquipStateView = 10100,

    /// <summary> ユーザーアイコン変更・ステータス変更ビュー</summary>
    UserIconChangeView = 10200,

    /// <summary>ユーザーテンプレート切替ビュー</summary>
    UserTemplateChangeView = 10300,

    /// <summary> プレゼントビュー</summary>
    PresentView = 10400,

    /// <summary> ユーザー登録ビュー</summary>
    UserRegistMenu = 10500,

    /// <summary>  メッセージ利用規約ビュー</summary>
    TermsOfChatPopup = 10601,

    /// <summary> メンテナンスビュー</summary>
    MaintenancePopup = 10700,

    /// <summary> ログインボーナス</summary>
    LoginBonusView = 10800,

    /// <summary> ログインボーナスアイテム受取</summary>
    LoginBonusGetItemPopup = 10801,

    /// <summary> デイリーミッション</summary>
    DailyMissionView = 10901,

    /// <summary> ギルドボストップビュー</summary>
    GuildBossTopPopup = 11000,
    /// <summary> ギルドボスリザルトビュー</summary>
    GuildBossBattleResultPopup = 11001,

    /// <summary> ギルドビュー</summary>
    GuildView = 12000,
    /// <summary> ギルドステートビュー</summary>
    GuildViewStateMenu = 12001,
    /// <summary> ギルドランキングビュー</summary>
    GuildViewRanking = 12002,
    /// <summary>ギルドサーチビュー</summary>
    GuildSearchView = 12010,
    /// <summary> ギルド募集ビュー</summary>
    GuildRecruitView = 12020,
    /// <summary> ギルドOPビュー</summary>
    GuildOptionView = 12030,
    /// <summary> 立ち上げビュー</summary>
    GuildCreateView = 12040,
    /// <summary> ギルド承認申請一覧ビュー</summary>
    GuildApprovalRequestView = 12050,
    /// <summary> ユーザー詳細ビュー</summary>
    UserDetailView = 12100,
    /// <summary> ギルドニュース</summary>
    GuildNewsView = 12200,
    /// <summary> ギルドニュース詳細</summary>
    GuildNewsDetailView = 12300,
    /// <summary> ギルドアイコン設定</summary>
    GuildIconListView = 12400,

    /// <summary> バー用のキャンペーンビュー</summary>
    BarCampaignView = 13000,
    /// <summary> バー用のレンタル一覧ビュー</summary>
    RentalListView = 13001,
	/// <summary> バー用のスカウト一覧ビュー</summary>
	ScoutListView = 13002,
	/// <summary> バー用スカウトポップアップ</summary>
	ScoutPopup = 13003,
    /// <summary> ガチャを引いたときのポップアップ</summary>
    GachaPopup = 13004,
    /// <summary> ガチャ引く前の確認ポップアップ</summary>
    GachaConfirmPopup = 13005,
    /// <summary> bar用のレンタルポップアップ </summary>
    RentalPopup = 13006,
    /// <summary> Gachaの排出率ポップアップ </summary>
    GachaEmissionRatePopup = 13007,
	/// <summary> Gachaの確率変動ポップアップ </summary>
	GachaAboutPickupUpdatePopup = 13008,


	/// <summary>  チャットビュー</summary>
	ChatView = 14000,
	/// <summary>  チャットグループビュー</summary>
	ChatGroupListView = 14100,
	/// <summary>  チャットメンバー選択ビュー</summary>
	ChatMemberView = 14200,
	/// <summary>  チャット未招待メンバービュー</summary>
	ChatNoneInviteMemberView = 14300,
	/// <summary>  チャットブロックリスト</summary>
	ChatBlockListPopup = 14301,

    /// <summary>  LINEグループ一覧</summary>
    LineInvitationListPopup = 15000,

    /// <summary> 報酬受取ポップアップ(ランクアップ) </summary>
    FameRankUpView = 20001,

    /// <summary> ダンジョン解放 </summary>
    DungeonUnlockView = 20002,

    /// <summary> ダンジョンメッセージ </summary>
    DungeonMessageView = 20003,

    /// <summary>  経験値獲得後の演出   </summary>
    ExpEffectView = 20004,
    /// <summary>プレイヤーレベルアップ演出 </summary>
    PlayerLevelupEffectView = 20005,

    /// <summary>  バトルキャンペーンレコード報酬 </summary>
    BCRecordPopup = 20006,
    /// <summary>  バトルキャンペーンクラスアップ報酬 </summary>
    BCClassUpPopup = 20007,
    /// <summary>  バトルキャンペーン最終リザルト </summary>
    BCFinalResultPopup = 20008,
    /// <summary> バトルキャンペーンSクラスランキング </summary>
    BCSRankResultPopup = 20009,

    /// <summary> 昇格試験の解放演出 </summary>
    PromotionExamUnlockView = 20010,

    /// <summary> ギルド対抗戦最終リザルト</summary>
    GuildCompetitionFinalResultPopup = 20011,
    /// <summary> ギルド対抗戦戦果ポイントリザルト</summary>
    GCPointResultPopup = 20012,
    /// <summary> パーフェクトボーナス表示 </summary>
    BattleResultPerfectBonusPopup = 20013,

    /// <summary> バトルキャンペーンポイントリザルト </summary>
    BCPointResultPopup = 20014,
    /// <summary> バトルキャンペーンセットリザルト </summary>
    BCBattleSetResultPopup = 20015,

    /// <summary> アイテム変更確認ビュー. </summary>
    ItemChangeConfirmPopup = 21000,

    /// <summary> ギルドビンゴボード </summary>
    GuildBingoView = 21001,

    /// <summary> フェアリーランタン　　</summary>
    FairyLanthanumView = 21002,

    /// <summary> プロフィール </summary>
    ProfileMenuView = 21003,

    /// <summary> 所有一覧　</summary>
    HunterPossessionListView = 21004,

    /// <summary>  アイテムリストビュー</summary>
    ItemListView = 30001,
    /// <summary>  アイテムアバター交換ビュー</summary>
    ItemExchangeAvatarView = 30002,
    /// <summary>  アイテムユニット交換ビュー</summary>
    ItemExchangeUnitView = 30003,

    /// <summary>  プレゼントビュー</summary>
    PresentMenuView = 30004,

    /// <summary> お知らせビュー　</summary>
    InformationBoardMenuView = 30005,

    /// <summary>  プレゼント受け取り単一ビュー</summary>
    PresentReceiveSingleView = 30010,
    /// <summary>  プレゼント受け取り複数ビュー</summary>
    PresentReceiveMultiView = 30011,

    /// <summary>  その他ビュー</summary>
    OtherMenuView = 31000,
    /// <summary>  設定</summary>
    ConfigView = 31001,
    /// <summary>  購入情報</summary>
    BuyInfoView = 31002,

    /// <summary> ヘルプビュー　</summary>
    HelpView = 31003,
    /// <summary> ヘルプ内容ビュー　</summary>
    HelpContentsView = 31004,

    /// <summary>  フリーバトル部屋ポップアップ</summary>
    FreeBattleRoomPopup = 32000,

    /// <summary>  バトルログポップアップ </summary>
    BattleLogPopup = 32001,

    /// <summary>  バトルログ表示ポップアップ </summary>
    BattleLogShowPopup = 32002,

    /// <summary>  バトルログ共有ポップアップ </summary>
    BattleLogSharePopup = 32003,

    /// <summary> ゴールド交換アイテムの確認画面 </summary>
    GoldShopConfirmPopup = 32004,

    /// <summary> LINEログイン確認用ダイアログ </summary>
    LineLoginConfirmDialog = 33000,

	/// <summary> ギルド対抗戦「出場ギルド選択」</summary>
	GuildCompetitionTeamSelectView = 40000,

	/// <summary> ギルド対抗戦クラスアップ報酬ポップアップ </summary>
	GCClassUpGuildPopup = 40001,

	/// <summary> 闘技場グループバトル </summary>
	BAGuildCompetitionMenuPopup = 50000,
	/// <summary> 闘技場バトルキャンペーン</summary>
	BABattleCampaignMenuPopup = 50001,
	/// <summary> 闘技場ポイント </summary>
	BAPointPopup = 50002,
	/// <summary> 闘技場 クラスチェンジ</summary>
	BAClassChangePopup = 50003,
	/// <summary> 闘技場 テストポップアップ </summary>
	BATestPopup = 50004,
	/// <summary> 闘技場 トーナメント</summary>
	BATournamentView = 50005,
	/// <summary> 闘技場 最終結果</summary>
	BattleArenaFinalResultPopup = 50006,
	/// <summary> 闘技場 ランキングポップアップ </summary>
	BARankingPopup = 50007,
	/// <summary> 闘技場 個人最終結果　</summary>
	BAFinalResultPopup = 50008,
	/// <summary> 闘技場（ダイアログ）インフォメーション</summary>
	BattleArenaInfoPopup = 50009,

	/// <summary>
	/// Sits far above other ranges so it does not clash with grouped view ids.
	/// </summary>
	SavePopup = 99001
}
