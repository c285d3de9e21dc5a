/// <summary>
/// アセットタイプ
/// この名称をリストのキーに使用する
/// </summary>
public enum eAssetType
{
	/// <summary>
	/// Member names are used as list keys, so renaming a member changes its key even though the
	/// numbers follow declaration order.
	/// </summary>
	None,
	CharaIcon,				//キャラアイコン
	CharaPicture,			//キャラピクチャ
	CharaAvatar,			//キャラアバター
	Item,					//アイテム
	Map,					//マップサムネイル
	VehicleModel,			//トロッコ
	VehicleIcon,			//トロッコアイコン
	MenuCharaModel,    		// メニュー用キャラモデル
	BattleCharaModel,		// バトル用キャラモデル
	MenuEnemyModel,    		// メニュー用敵モデル
	BattleEnemyModel,		// バトル用敵モデル
	MenuBossModel,    		// メニュー用ボスモデル
	BattleBossModel,		// バトル用ボスモデル
	MapChip,				// マップチップ
	MapBackground,			// 背景レイヤー
	MapObject,				// 配置物
	Goal,					// ゴール

	UserIcon,  				// ユーザーアイコン
	GuildIcon,  			// ギルドアイコン
    BattleStamp,            // バトルスタンプ
    ChatStamp,              // チャットスタンプ
    CharaPiece,             // キャラの欠片画像
	DungeonAtlas, 			// ダンジョンアトラス
	EnemyIcon, 				// 敵のアイコン

	/// <summary>
	/// Inserting a member shifts the numbers of all that follow, so add new ones at the end.
	/// </summary>
	WeaponModel,			// 武器モデル
	ItemModel,				// アイテムモデル

	Effect,					// エフェクト
}
