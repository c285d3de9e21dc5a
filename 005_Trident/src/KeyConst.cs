/// <summary>
/// Keyをまとめた定数です。
/// </summary>
public class KeyConst
{
	/// <summary>
	/// Held as a const, so the text is copied into each compiled use site and can serve as a switch
	/// case label. The static readonly keys from the next line on are read from this class at run
	/// time and cannot be case labels.
	/// </summary>
	public const string KEY_MAINMENU_TRANSFERDATA = "KEY_MAINMENU_TRANSFERDATA";
	public const string KEY_PRE_MAINMENU = "KEY_PRE_MAINMENU";
	/// <summary>
	/// Like most keys here, the value repeats the constant's name. Code that writes the literal
	/// instead of using the constant must match it character for character.
	/// </summary>
	public static readonly string KEY_PRE_BAR = "KEY_PRE_BAR";

	////////   BATTLE   /////////
	public static readonly string KEY_PRE_BATTLEFRONT = "KEY_PRE_BATTLEFRONT";
	/// <summary>
	/// The battle-front and battle-log transfer keys differ in text, so a value stored under one is
	/// not found by a lookup with the other.
	/// </summary>
	public static readonly string KEY_BATTLEFRONT_TRANSFERDATA = "KEY_BATTLEFRONT_TRANSFERDATA";
	public static readonly string KEY_BATTLELOG_TRANSFERDATA = "KEY_BATTLELOG_TRANSFERDATA";
	/// <summary>
	/// The free-battle and battle-log popup keys are separate strings, so one cannot stand in for
	/// the other.
	/// </summary>
	public static readonly string KEY_FREEBATTLE_SHOW_POPUP = "KEY_FREEBATTLE_SHOW_POPUP";
	public static readonly string KEY_BATTLELOG_SHOW_POPUP = "KEY_BATTLELOG_SHOW_POPUP";
	public static readonly string KEY_BATTLE_REPLAY_END_BACK = "KEY_BATTLE_REPLAY_END_BACK";
	/// <summary>
	/// メインメニュー -> バトルフロントまでのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_FROM_MAINMENU_TO_BATTLEFRONT = "KEY_FROM_MAINMENU_TO_BATTLEFRONT";
	/// <summary>
	/// バトルモード選択 -> バトルフロントまでのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_FROM_BATTLEMODESELECT_TO_BATTLEFRONT = "KEY_FROM_BATTLEMODESELECT_TO_BATTLEFRONT";

	/// <summary>
	/// ギルド前画面 -> ギルド画面までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_PRE_GUILD = "KEY_PRE_GUILD";

	/// <summary>
	/// ギルド前画面 -> ギルド画面までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_PRE_GUILD_LOGIN_MEMBER = "KEY_PRE_GUILD_LOGIN_MEMBER";

	/// <summary>
	/// マルチ選出メンバーリスト画面 -> ギルド画面までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_PRE_CHAT_MEMBER_LIST = "KEY_PRE_CHAT_MEMBER_LIST";

	/// <summary>
	/// チャットポップアップを表示を受け渡しキー
	/// </summary>
	public static readonly string KEY_CHAT_SHOW_POPUP = "KEY_CHAT_SHOW_POPUP";

	/// <summary>
	/// ギルド駐屯地配備イベント -> ユニット一覧までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_GET_UNIT_ID = "KEY_GET_UNIT_ID";

	/// <summary>
	/// ギルド駐屯地配備イベント -> ユニット一覧までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_GET_BEFORE_LV = "KEY_GET_BEFORE_LV";
	/// <summary>
	/// ギルド駐屯地配備イベント -> ユニット一覧までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_GET_AFTER_LV = "KEY_GET_AFTER_LV";

	/// <summary>
	/// ギルド駐屯地配備イベント -> ユニット一覧までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_POP_ALERT_TITLE = "KEY_POP_ALERT_TITLE";

	/// <summary>
	/// ギルド駐屯地配備イベント -> ユニット一覧までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_POP_ALERT_MESSAGE = "KEY_POP_ALERT_MESSAGE";

	/// <summary>
	/// ギルド駐屯地配備イベント -> ユニット一覧までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_GET_UNIT_DATA = "KEY_GET_UNIT_DATA";

	/// <summary>
	/// バトルログ結果一覧(自分) -> バトルログまでのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_BATTLELOG_MYLIST = "KEY_BATTLELOG_MYLIST";
	/// <summary>
	/// バトルログ結果一覧(上位ハンター) -> バトルログまでのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_BATTLELOG_TOPLIST = "KEY_BATTLELOG_TOPLIST";

	/// <summary>
	/// バトルモード選択
	/// </summary>
	public static readonly string KEY_PRE_BATTLEMODESELECT = "KEY_PRE_BATTLEMODESELECT";


	/// <summary>
	/// アリーナバトル選択
	/// </summary>
	public static readonly string KEY_PRE_BATTLEARENA = "KEY_PRE_BATTLEARENA";

	//迷宮バトル選択
	public static readonly string KEY_PRE_DUNGEONBATTLE = "KEY_PRE_DUNGEONBATTLE";


	/// <summary>
	/// バトルフロント -> バトルモード選択画面までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_FROM_BATTLEFRONT_TO_BATTLEMODESELECT = "KEY_FROM_BATTLEFRONT_TO_BATTLEMODESELECT";
	/// <summary>
	/// アリーナバトル選択 -> バトルモード選択画面までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_FROM_BATTLEARENA_TO_BATTLEMODESELECT = "KEY_FROM_BATTLEARENA_TO_BATTLEMODESELECT";
	/// <summary>
	/// バトルモード選択 => アリーナバトル選択までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_FROM_BATTLEMODESELECT_TO_BATTLEARENA = "KEY_FROM_BATTLEMODESELECT_TO_BATTLEARENA";

	/// <summary>
	/// 迷宮バトル -> バトルモード選択画面までのデータ受け渡しキー
	/// </summary>
	public static readonly string KEY_FROM_DUNGEONBATTLE_TO_BATTLEMODESELECT = "KEY_FROM_DUNGEONBATTLE_TO_BATTLEMODESELECT";


	//////  且つて：WorldMap
	public const string KEY_UNIT_DETAIL_USER_UNIT_DATA = "KEY_USER_UNIT_DETAIL";
	/// <summary>
	/// From here to the end of the class the keys are const again, so they may appear in switch
	/// case labels and attribute arguments.
	/// </summary>
	public const string KEY_UNIT_DETAIL_TRANS_MENU = "KEY_UNIT_DETAIL_TRANS_MENU";
	/// <summary>
	/// The text differs from KEY_USER_UNIT_DETAIL, the value behind KEY_UNIT_DETAIL_USER_UNIT_DATA
	/// above, so the two unit-detail keys do not collide despite their similar names.
	/// </summary>
	public const string KEY_GET_UNIT_DETAIL = "KEY_GET_UNIT_DETAIL";
	/// <summary>
	/// The user ID and user name have two distinct keys, so values stored under them are kept
	/// apart.
	/// </summary>
	public const string KEY_UNIT_LIST_USER_ID = "KEY_UNIT_LIST_USER_ID";
	public const string KEY_UNIT_LIST_USER_NAME = "KEY_UNIT_LIST_USER_NAME";
	/// <summary>
	/// The five WORLDMAP_SHOW keys share a prefix, but each value is distinct, so their entries
	/// stay separate.
	/// </summary>
	public const string KEY_WORLDMAP_SHOW_PROMOTIONEXAM_MESSAGE_MAPID = "KEY_WORLDMAP_SHOW_PROMOTIONEXAM_MESSAGE_MAPID";
	public const string KEY_WORLDMAP_SHOW_AREA_DUNGEON_KIND = "KEY_WORLDMAP_SHOW_AREA_DUNGEON_KIND";
	public const string KEY_WORLDMAP_SHOW_AREA_DUNGEON_POPUP = "KEY_WORLDMAP_SHOW_AREA_DUNGEON_POPUP";
	public const string KEY_WORLDMAP_SHOW_AREA_TUTORIAL = "KEY_WORLDMAP_SHOW_AREA_TUTORIAL";
	public const string KEY_WORLDMAP_SHOW_AREA_DEBUG = "KEY_WORLDMAP_SHOW_AREA_DEBUG";
	public const string KEY_BAR_GET_UNIT_DATA = "KEY_BAR_GET_UNIT_DATA";
	public const string KEY_BAR_DISPLAY_UNIT_RENTAL = "KEY_BAR_DISPLAY_UNIT_RENTAL";
	public const string KEY_GROUPING_BACKMENU = "KEY_GROUPING_BACKMENU";
	/// <summary>
	/// The value drops the KEY_ prefix and is DUNGEON_INFO_POP, so searching for the constant's
	/// name as text will not find the stored key. Refer to it only through this constant.
	/// </summary>
	public const string KEY_GROUPING_DUNGEON_INFO_POP = "DUNGEON_INFO_POP";
	public const string KEY_DUNGEON_INFO_DATA = "KEY_DUNGEON_INFO_DATA";
	public const string KEY_PRE_DUNGEON_LIST_MENU = "KEY_PRE_DUNGEON_LIST_MENU";
	public const string KEY_BATTLEMODESELECT_INFO_DATA = "KEY_BATTLEMODESELECT_INFO_DATA";
	public const string KEY_BATTLE_MODE = "KEY_BATTLE_MODE";
	/// <summary>
	/// Every value in this class differs from every other, so no two constants address the same
	/// entry.
	/// </summary>
	public const string KEY_BATTLE_DATA = "KEY_BATTLE_DATA";

}
