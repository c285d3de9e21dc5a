using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// サウンド関連の定数を定義するクラス
/// </summary>
public class SoundConst
{
	/// <summary>
	/// 狩人獲得時のBGMフェードにかかる時間（秒）
	/// </summary>
	public const float HUNTER_GET_FADE_BGM_TIME = 0.2f;
	
	/// <summary>
	/// バトルBGM一覧を取得する
	/// </summary>
	public static List<MusicData> GetBattleBgmList(string dungeonPrefix, eBattleKind battleKind)
	{
		// Promotion battles and campaign battles use the "Boss" variants, and every other kind
		// uses "Normal".
		string bgmPostfix = "Normal";

		switch(battleKind)
		{
			case eBattleKind.PromotionBattle:
			case eBattleKind.BattleCampaign:
				bgmPostfix = "Boss";
				break;

			default:
				bgmPostfix = "Normal";
				break;
		}

		List<MusicData> bgmList = new List<MusicData>();

		// The order matters: main, chaser, slow motion, beat. Only the main track gets
		// BGM_BATTLE_RATE, and the other three get 0.
		bgmList.Add(new MusicData(string.Format(BgmBattleMain, dungeonPrefix, bgmPostfix), TorokkoConst.eBgmType.Battle, BGM_BATTLE_RATE));
		// Prefix "01" with Boss gives "bgm01BossChacer"; the spelling "Chacer" must match the
		// asset name.
		bgmList.Add(new MusicData(string.Format(BgmBattleChacer, dungeonPrefix, bgmPostfix), TorokkoConst.eBgmType.Battle, 0));
		bgmList.Add(new MusicData(string.Format(BgmBattleSlowmotion, dungeonPrefix, bgmPostfix), TorokkoConst.eBgmType.Battle, 0));
		bgmList.Add(new MusicData(string.Format(BgmCaveBeat, dungeonPrefix, bgmPostfix), TorokkoConst.eBgmType.Battle, 0));

		return bgmList;
	}


	/// <summary>
	/// バトルBGMファイル名フォーマット
	/// </summary>
	private static string BgmBattleMain { get { return "bgm{0}{1}"; } }
	
	
	/// <summary>
	/// バトルBGMチェイサーモード時ファイル名フォーマット
	/// </summary>
	private static string BgmBattleChacer { get { return "bgm{0}{1}Chacer"; } } 


	/// <summary>
	/// バトルBGMスローモーション時のファイル名フォーマット
	/// </summary>
	private static string BgmBattleSlowmotion { get { return "bgm{0}{1}Slowmotion"; } }


	/// <summary>
	/// バトルBGMビートファイルのファイル名フォーマット
	/// 
	/// バトルシーンでBGMがキャッシュから再生されるので、他のファイルでも使う可能性を考えて必ずキャッシュされるように登録しておく。
	/// </summary>
	private static string BgmCaveBeat{ get { return "bgm{0}{1}Beat"; } }


	/// <summary>
	/// メインシーン用BGMファイル名
	/// </summary>
	public static string BgmMain { get { return "bgmMain"; } }


	/// <summary>
	/// 集会所用BGMファイル名
	/// </summary>
	public static string BgmGrouping { get { return "bgmGrouping"; } }


	/// <summary>
	/// ワールドマップ用BGMファイル名
	/// </summary>
	public static string BgmWorldMap { get { return "bgmWorldMap"; } }


	// ガチャ ////////////////////////////////////////

	/// <summary>
	/// ガチャピックアップ登場時のSE
	/// </summary>
	public static string GachaPickupAppear { get { return "gachaPickupAppear"; } }


	/// <summary>
	///  ガチャでカードがセットされたときのSE
	/// </summary>
	public static string GachaPickupCardSet { get { return "gachaPickupCardSet"; } }


	/// <summary>
	///  ガチャでカードが捲られるときのSE
	/// </summary>
	public static string GachaCardTurnUp { get { return "gachaCardTurnUp"; } }


	/// <summary>
	///  ガチャ結果でカードがシャッフルされるときのSE
	/// </summary>
	public static string GachaCardShuffle { get { return "gachaCardShuffle"; } }


	/// <summary>
	///  ガチャで狩人を獲得したときのSE
	/// </summary>
	public static string GachaGetHunter { get { return "gachaGetHunter"; } }


	// ギルドメニュー関連SE ////////////////////////////////////////

	/// <summary>
	///  スタンプ
	/// </summary>
	public static string GuildBingoStamp { get { return "sysBingoStamp"; } }


	/// <summary>
	///  ビンゴ、バトルログ演出
	/// </summary>
	public static string GuildBingoLine { get { return "sysBingoLine"; } }


	/// <summary>
	///  ビンゴ、バトルログ結果
	/// </summary>
	public static string GuildBingoResult { get { return "sysBingoResult"; } }


	// 戦利品：XX 経験値上昇 関連のSE ////////////////////////////////////////

	/// <summary>
	///  ゲージUP
	/// </summary>
	public static string HunterLvGaugeUp { get { return "sysGaugeUP"; } }


	/// <summary>
	///  ゲージOVER
	/// </summary>
	public static string HunterLvGaugeOver { get { return "sysGaugeOver"; } }


	/// <summary>
	///  新狩人獲得
	/// </summary>
	public static string HunterJoin { get { return "sysHunterJoin"; } }


	/// <summary>
	///  LVUP
	/// </summary>
	public static string HunterLvUp { get { return "sysHunterLVUP"; } }


	/// <summary>
	///  LVUP
	/// </summary>
	public static string PlayerLvUp { get { return "sysPlayerLvUp"; } }


	/// <summary>
	/// 狩人レベルアップSE文字列を取得する
	/// </summary>
	public static string GetLevelUpSe( int levelUpCount ){

		// LvUP数は４まで に丸め込む
		levelUpCount = Mathf.Clamp( levelUpCount, 1, 4 );

		// Counts are clamped to the range 1 to 4: a count of 0 plays "sysHunterLVCountUP1", and 9
		// plays "sysHunterLVCountUP4".
		return string.Format( "sysHunterLVCountUP{0}", levelUpCount.ToString() );
	}

	/// <summary>
	/// 狩人ランクアップ
	/// </summary>
	public static string RankUp { get { return "sysRankUp"; } }

	/// <summary>
	/// 狩人ランクダウン(みんなの気持ちが離れていくフェーズで使用している)
	/// </summary>
	public static string RankDown { 	get { return "btlMissionRetire"; } }


	// リザルト（宝箱） ////////////////////////////////////////


	/// <summary>
	/// 宝箱オープン時のSE
	/// </summary>
	public static string ResultTreasureOpen { get { return "resultTreasureOpen"; } }


	/// <summary>
	/// 信頼値ランタンオープン時のSE
	/// </summary>
	public static string ResultLanternOpen{ get { return "resultLanternOpen"; } }


	/// <summary>
	/// MVP獲得リザルト演出用
	/// </summary>
	public static string ResultGet1stMvp { get { return "resultGet1stMvp"; } }

	
	// リザルト（勝敗）：Win ////////////////////////////////////////

	/// <summary>
	/// リザルト勝利演出用
	/// </summary>
	public static string ResultWin { get { return "resultWin"; } }

	/// <summary>
	/// リザルト勝利演出用タイマー
	/// </summary>
	public static float ResultWin_PlayTime { get { return 5.0f; } }


	// リザルト（勝敗）：Lose ////////////////////////////////////////

	/// <summary>
	/// リザルト敗北演出用
	/// </summary>
	public static string ResultLose { get { return "resultLose"; } }


	/// <summary>
	/// リザルト敗北演出用タイマー
	/// </summary>
	public static float ResultLose_PlayTime { get { return 5.0f; } }

	
	//リザルト（勝敗）：Normal ////////////////////////////////////////
	

	/// <summary>
	/// リザルト通常終了演出用
	/// </summary>
	public static string ResultNormal { get {return "resultNormal";} } 


	/// <summary>
	/// リザルト通常終了演出用
	/// </summary>
	public static float ResultNormal_PlayTime {get{ return 6.0f; } } 


	// カウントダウン関連 ////////////////////////////////////////


	/// <summary>
	///  15分以下時のカウントダウンのSE
	/// </summary>
	public static string SysCountUp {
		// The SE name is "CountUp", although it plays for a countdown.
		get {	return "sysCountUp";	}
	}


	/// <summary>
	///  迷宮解放のSE
	/// </summary>
	public static string DungeonUnlock {
		get {	return "sysOpenDungeon";	}
	}


	/// <summary>
	/// スロ失敗ジングルSE
	/// </summary>
	public static string JingleMissionFailed {
		get {	return "btlMissionFailure";	}
	}


	/// <summary>
	/// MP不足・敗北時のジングルSE
	/// </summary>
	public static string JingleRetire {
		// RankDown uses the same SE name, so both play the same sound.
		get {	return "btlMissionRetire";	}
	}


	/// <summary>
	/// スロ成功ジングルSE
	/// </summary>
	public static string JingleMissionClear {
		get {	return "btlMissionSuccess";	}
	}


	/// <summary>
	/// (リザルト結果)宝箱がデカい時
	/// </summary>
	public static string ResultBigTreasureOpen{
		get { return "btlResultBigTreasureOpen";	}
	}

 
	/// <summary>
	///  カウントストップ演出のSE
	/// </summary>
	public static string ResultCountStop {
		get { return "btlResultCountStop";	}
	}


	/// <summary>
	/// (リザルト結果)カウントアップ演出のSE
	/// </summary>
	public static string ResultCountUP{
		get { return "btlResultCountUP";	}
	}

	/// <summary>
	/// (リザルト結果)宝箱がミニの時
	/// </summary>
	public static string ResultMiniTreasureOpen {
		get { return "btlResultMiniTreasureOpen";	}
	}


	/// <summary>
	/// パーフェクトボーナスジングルSE
	/// </summary>
	public static string JinglePerfectBonus {
		get { return "sysPerfect";	}
	}


	/// <summary>
	/// 最終結果ジングルSE
	/// </summary>
	public static string JingleFinalResult {
		get { return "sysFinalResult";	}
	}

	/// <summary>
	/// Used as the rate of the main battle track in GetBattleBgmList.
	/// </summary>
	public static readonly float BGM_BATTLE_RATE = 1.0f;

}
