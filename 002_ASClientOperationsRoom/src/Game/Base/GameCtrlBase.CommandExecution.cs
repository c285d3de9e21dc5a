/* GameCtrlBase.cs -*- Mode: C#; Coding: utf-8-with-signature -*- */

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Runtime.Serialization.Json;

using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
	/// <summary>
	///     クエストの処理を行うオペレーション。
	/// </summary>
	public partial class GameCtrlBase : ReuseObject
	{
		/// <summary>
		///   命令の実行処理を行う。
		/// </summary>
		///
		/// <param name="cmdRes">予約一件分の情報。</param>
		/// <param name="cmdResult">スキル判定結果一件分の情報。</param>
		/// <param name="myTeam">対象コマンドを実行予定のチーム。</param>
		/// <param name="myPlayer">対象コマンドを実行予定のプレイヤー。</param>
		protected void	CommandExecution( CommandReservation cmdRes,
						  CommandResult cmdResult,
						  TeamCtrl myTeam,
						  Player myPlayer )
		{
			int	cmdResCnt	= mCommandReservationList.Count;

			//当たり判定の描画
			UpdateCommandHitArea(	cmdRes.CommandId,
						MstCommandData.Instance.GetData(cmdRes.CommandId).CreateAreaType,
						MstCommandData.Instance.GetData(cmdRes.CommandId).HitAreaType,
						cmdRes.mHitAreaList,
						myTeam.TeamId,
						myPlayer.UserId,
						cmdRes.TargetTeamId,
						cmdRes.mAddHitAreaX );
			
			// The target team is looked up once from the reservation and passed unchanged to
			// whichever handler the switch picks, so every handler sees the same target.
			TeamCtrl	targetTeam	= GetTeam( cmdRes.TargetTeamId );
			// resData stays null when no case matches, and that null is what gets sent as the
			// result further down if the reservation asks for one.
			CommandResultBaseData resData = null;

			//各コマンドのexec呼び出し、処理の振り分け
			switch( cmdRes.CommandId )
			{
			// Each handler gets the same five arguments and returns the result data that is sent
			// to clients afterwards; only the handler chosen here differs per command ID.
			case CommandID.EXE_ATTACK://通常攻撃
				resData	= NormalAttackExecution(	cmdRes,
									cmdResult,
									myTeam,
									myPlayer,
									targetTeam	);
				break;

			// Shield, shield break and normal attack are the only IDs that get their own action
			// counter in the second switch below; every other ID counts as a unique command.
			case CommandID.EXE_SHIELD:
				resData	= ShieldExecution(	cmdRes,
							cmdResult,
							myTeam,
							myPlayer,
							targetTeam	);
				break;

			case CommandID.EXE_SHIELD_BREAK:
				resData	= ShieldBreakExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			// The three dash variants share one handler, so any difference between them has to
			// come from the reservation or the master data, not from the dispatch here.
			case CommandID.EXE_DASH:
			case CommandID.EXE_DASH_FOR_VIKING:
			case CommandID.EXE_DASH_FOR_CLOSE:
				resData	= DashExecution(	cmdRes,
							cmdResult,
							myTeam,
							myPlayer,
							targetTeam	);
				break;
			
			// Both brake IDs go to the same handler; the Viking-specific one is not dispatched
			// separately.
			case CommandID.EXE_BRAKE:
			case CommandID.EXE_BRAKE_FOR_VIKING:
				resData	= BrakeExecution(	cmdRes,
							cmdResult,
							myTeam,
							myPlayer,
							targetTeam	);
				break;
			
			// The heal IDs share one handler in the same way as dash and brake above.
			case CommandID.EXE_HEAL:
			case CommandID.EXE_HEAL_FOR_VIKING:
				resData	= HealExecution(	cmdRes,
							cmdResult,
							myTeam,
							myPlayer,
							targetTeam	);
				break;
			
			case CommandID.EXE_MYTEAM_ONE_DAMAGE_UP:
			case CommandID.EXE_MYTEAM_ONE_DAMAGE_UP_FOR_VIKING:
				resData	= MyTeamOneDamageUpExecution(	cmdRes,
									cmdResult,
									myTeam,
									myPlayer,
									targetTeam	);
				break;
			
			case CommandID.EXE_ENERGYBOMB_FRONT:
				resData	= EnergyBombFExecution(	cmdRes,
							cmdResult,
							myTeam,
							myPlayer,
							targetTeam	);
				break;
			
			case CommandID.EXE_ENERGYBOMB_REAR:
				resData	= EnergyBombRExecution(	cmdRes,
							cmdResult,
							myTeam,
							myPlayer,
							targetTeam	);
				break;

			// Seven IDs, both buff and debuff plus their variants and the close-range snipe
			// permission, all go to the one TargetAllowExecution handler; the plain
			// EXE_ELF_SNIPE_ALLOW_ further down has its own handler instead.
			case CommandID.EXE_DEBUFF_ONE:
			case CommandID.EXE_BUFF_ONE:
			case CommandID.EXE_DEBUFF_ONE_FOR_VIKING:
			case CommandID.EXE_BUFF_ONE_FOR_VIKING:
			case CommandID.EXE_DEBUFF_ONE_FOR_CLOSE:
			case CommandID.EXE_BUFF_ONE_FOR_CLOSE:
			case CommandID.EXE_ELF_SNIPE_ALLOW_FOR_CLOSE:
				resData	= TargetAllowExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			case CommandID.EXE_PIRATES_RANDOM_SHOOTING:	//海賊ランダムシューティング
				resData = PiratesRandomShootingExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam);
				break;

			case CommandID.EXE_PIRATES_BRAKE_:		//海賊ブレーキ始動
				resData = PiratesBrakeExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			case CommandID.EXE_KNIGHT_CHARGE:		//魔ナイチャージ開始
				resData = KnightChargeExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			case CommandID.EXE_KNIGHT_CLEAVE:		//魔ナイ兜割り
				resData = KnightCleaveExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			case CommandID.EXE_AQUAWITCH_ICE_BALL:		//アクアウイッチ アイスボール
				resData = AquaWitchIceBallExecution(	cmdRes,
									cmdResult,
									myTeam,
									myPlayer,
									targetTeam	);
				break;

			case CommandID.EXE_AQUAWITCH_HEAL:		//アクアウイッチ回復
				resData = AquaWitchHealExecution(	cmdRes,
									cmdResult,
									myTeam,
									myPlayer,
									targetTeam	);
				break;

			case CommandID.EXE_CHAMELEON_INVISIBLE:		//カメレオン 遮断幕を使う
				resData = ChameleonInvisibleExecution(	cmdRes,
									cmdResult,
									myTeam,
									myPlayer,
									targetTeam	);
				break;

			case CommandID.EXE_CHAMELEON_POISON_BREATH:	//カメレオン 毒の息を吐く
				resData = ChameleonPoisonBreathExecution(	cmdRes,
									cmdResult,
									myTeam,
									myPlayer,
									targetTeam	);
				break;

			case CommandID.EXE_ELF_SNIPE_ALLOW_:		//エルフ狙撃許可
				resData = ElfSnipeAllowExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			case CommandID.EXE_ELF_AILMENT_CURE:		//エルフ状態異常回復
				resData = ElfAilmentCureExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			case CommandID.EXE_EXORCIST_CONMMAND_CANCELLER:		//除霊師陰陽の術で中断
				resData = ExorcistCommandCancellerExecution(	cmdRes,
										cmdResult,
										myTeam,
										myPlayer,
										targetTeam	);
				break;

			case CommandID.EXE_BEASTTIMER_DASH:		//獣使いの駆け足
				resData	= BeasttimerDashExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			case CommandID.EXE_BEASTTIMER_BERSERK:		//獣使いの狂信
				resData	= BeasttimerBerserkExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			// This ID is routed to VikingIronWallExecution, so the handler name and the case name
			// do not match; changing one needs checking the other.
			case CommandID.EXE_VIKING_ZEN_RYOKU_SEKKA_:	//バイキング全力赤化
				resData	= VikingIronWallExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			case CommandID.EXE_VIKING_IRON_BODY:		//バイキング 鉄の体
				resData	= VikingIronBodyExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam	);
				break;

			case CommandID.EXE_ONMYOUJI_RESTRAINT:		//陰陽師結界
				resData	= OnmyojiRestraintExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam);
				break;

			case CommandID.EXE_ONMYOUJI_SHIKIGAMI:		//陰陽師の式神呼び
				resData	= OnmyojiShikigamiExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam);
				break;

			case CommandID.EXE_KOMAINU_IMPACT:		//狛犬衝撃
				resData	= KomainuImpactExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam);
				break;

			case CommandID.EXE_KOMAINU_DAMAGE_CUT:		//狛犬の身を呈して守る
				resData	= KomainuDamageCutExecution(	cmdRes,
								cmdResult,
								myTeam,
								myPlayer,
								targetTeam);
				break;

			case CommandID.EXE_GUNMAN_WEAKPOINT_SHOT_:	//ガンマン弱点破壊
			// The forward variant of the weakpoint shot uses the same handler as the plain one.
			case CommandID.EXE_GUNMAN_WEAKPOINT_SHOT_FOR_FORWARD:
				resData	= GunmanWeakpointShotExecution(cmdRes,
							       cmdResult,
							       myTeam,
							       myPlayer,
							       targetTeam);
				break;

			case CommandID.EXE_GUNMAN_RELOAD:	//ガンマン リロード
				resData	= GunmanReloadExecution(cmdRes,
							cmdResult,
							myTeam,
							myPlayer,
							targetTeam);
				break;

			case CommandID.EXE_SHAMAN_BOMB:		//シャーマンボム
				resData = ShamanBombExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam	);
				break;

			case CommandID.EXE_SHAMAN_SONG:		//シャーマンソング
				resData = ShamanSongExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_FUZIN_WHIRLWIND_		://風神ワールウインド
				resData = FuzinWhirlwindExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_RAIZIN_THUNDER_FIST:	//雷神サンダーフィスト
				resData = RaizinThunderFistExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_RAIZIN_THUNDER_BALL:	//雷神サンダーボール
				resData = RaizinThunderBall( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_MONK_PALM_BLOW:	//モンクの張り手
				resData = MonkPalmBlowExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_MONK_FLYING_KICK:	//モンク 飛脚頭突き
				resData = MonkFlyingKickExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_DRUID_HEAL:	//ドルイド ヒール
				resData = DruidHealExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_DRUID_HORN_CHARGE:	//ドルイド 獣の角突進
				resData = DruidHornChargeExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			// Both kiss IDs share one handler, like the other Viking variants above.
			case CommandID.EXE_VAMPIRE_KISS:		//吸血鬼 誘惑の口付け発動コマンド
			case CommandID.EXE_VAMPIRE_KISS_FOR_VIKING:	//吸血鬼 誘惑の口付け発動コマンド
				resData = VampireCharmKissExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_MINSTREL_MARCH:	//吟遊詩人 宝物の行進
				resData = MinstrelTreasureMarchExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_MINSTREL_TANGO:	//吟遊詩人 酔歩のタンゴ
				resData = MinstrelDrunkTangoExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_GOLEM_ROCK_THROWING:	//ゴーレム ロックスロー
				resData = GolemRockThrowingExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_GOLEM_MAGMA_COUNTER:	//ゴーレム マグマカウンター
				resData = GolemMagmaCounterExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_ASSASSIN_DARKNESS_HIDING_:	//暗殺者 暗闇隠れ
				resData	= AssassinDarknessHidingExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_ASSASSIN_ICEKNIFE:		//暗殺者 氷のピック
				resData	= AssassinIceKnifeExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_ZORO_THOUSAND_THRUST_:	//ぞろめ 一冬一殺糸
				resData	= ZoroThousandThrustExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_ZORO_Z_SLASH:		//ぞろめ Zの太刀
				resData	= ZoroZSlashExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_PALADIN_LANCE:		//パラディン 聖槍
				resData	= PaladinLanceExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_PALADIN_HEAL:		//パラディン ヒール
				resData	= PaladinHealExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_WIZARD_THUNDERBOLT:		//ウィザード サンダーボルト
				resData	= WizardThunderboltExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_WIZARD_ATTACKBOOST_:		//ウィザード こうげきマイティブースト
				resData	= WizardAttackboostExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_PANDA_PALM:			//パンダ 張り手
				resData	= PandaPalmExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_MUGASHI_PARALYSIS_PORTION:	//ムガシ しびれ薬
				resData = MagushiParalysisPortionExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_BERSERKER_CALL_BEAR:		//バーサーカー ベア・コール
				resData = BerserkerCallBearExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_BERSERKER_TOMAHAWK:		//バーサーカー トマホーク
				resData = BerserkerTomahawkExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_SHINGEN_HINOGOTOSHI_:	//信玄 火之琴
				resData = ShingenHinogotoshiExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_SHINGEN_YAMANOGOTOSHI_:	//信玄 山之琴
				resData = ShingenYamanogotoshiExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_NINJA_STEALTHYSTEPS:		//忍者 忍び足
				resData = NinjaStealthyStepsExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_NINJA_SHURIKEN:		//忍者 手裏剣
				resData = NinjaShurikenExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_TENGU_SPIRITED_AWAY:		//天狗 神隠し
				resData	= TenguSpiritedAwayExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_TENGU_CROSS_OVER:		//天狗 交差
				resData	= TenguCrossOverExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_FLAMEWITCH_BURNING:		//炎術使い 炎獄終
				resData	= FlamewitchBurningExecution(		cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_FLAMEWITCH_AILMENT_CURE:	//炎術使い 状態異常回復
				resData	= FlamewitchAilmentCureExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_VALKYRIE_SPLESHSHOT:		//ワルキューレ スプレッシュショット
				resData	= ValkyrieSplashShotExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_VALKYRIE_ICESPIKE:		//ワルキューレ アイススパイク
				resData	= ValkyrieIceSpikeExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;
				
			case CommandID.EXE_VAMPIREHUNTER_DEVILSEALSHOT:	//吸血鬼ハンター 魔封じの矢
				resData	= VampirehunterDevilSealShotExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_VAMPIREHUNTER_EXPLOSIONBOLT:	//吸血鬼ハンター 破魔の射撃
				resData	= VampirehunterExplosionBoltExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_FORTUNETELLER_LOSE_POWER:	//占い師 力を抜く
				resData	= FortunetellerLosePowerExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_FORTUNETELLER_SCOOPUPFATE:	//占い師 運命を掬い取る
				resData	= FortunetellerScoopUpFateExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_DARKKNIGHT_DARKNESS:		//暗黒騎士 暗黒
				resData = DarkknightDarknessExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;


			case CommandID.EXE_GENERAL_HOLYBLADE_CHARGE:	//将軍 聖剣チャージ
				resData = GeneralHolyBladeChargeExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_GENERAL_HOLYBLADE_ATTACK:	//将軍 聖剣攻撃
				resData = GeneralHolyBladeAttackExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_GENERAL_SHIELD_OF_LIGHT:	//将軍 聖剣ディフェンド
				resData = GeneralShieldOfLightExecution(	cmdRes, cmdResult, myTeam, myPlayer, targetTeam );	
				break;

			case CommandID.EXE_DRAGOON_DRAGON_SHOUT:	//ドラゴン　ドラゴンシャウト
				resData = DragoonDragonShoutExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_DRAGOON_POISON_DRAGON_BREATH:	//ドラゴン　毒の吐息
				resData = DragoonPoisonDragonBreathExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_GLADIATOR_CHAIN_HOLD:	//剣闘士　鎖拘束
				resData	= GladiatorChainHoldExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_GLADIATOR_JERK_CHAIN:	//剣闘士　鎖で引っ張る
				resData	= GladiatorJerkChainExecution( cmdRes , cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_AMAZONESS_SLASH_AXE:		//アマゾネス 斬り裂き
				resData	= AmazonessSlashAxeExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_AMAZONESS_ROCK_SPIKE:	//アマゾネス ロックスパイク
				resData	= AmazonessRockSpikeExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_BARRELROBOT_FLAME_RADIATION:	//バレルロボット 火炎放射
				resData	= BarrelrobotFlameRadiationExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_BARRELROBOT_FIRE_BOOST:	//バレルロボット ファイアブースト
				resData	= BarrelrobotFireBoostExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_WAREWOLF_CROSS_SLASH:	//ウェアウルフ　クロススラッシュ
				resData = WarewolfCrossSlashExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_WAREWOLF_HOWLING:		//ウェアウルフ　ハウリング
				resData = WarewolfHowlingExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;



			// 船長
			case CommandID.EXE_SINDBAD_ROBBERY:		//船長　略奪
				resData = SindbadRobberyExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_SINDBAD_BRING_WAVE:		//船長　波を引き寄せる
				resData = SindbadBringWaveExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_MUSCLE_GIRL_POWER_OF_KONGOU:	//筋肉少女　金剛の力
				resData = MuscleGirlPowerOfKongouExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_PRIEST_PROTECTION_OF_HOLYMOTHER:	//プリースト　聖母の加護
				resData = PriestProtectionOfHolymotherExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_PRIEST_REJECTION_PRAY:		//プリースト　跳ね除ける祈り
				resData = PriestRejectionPrayExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_MINOTAUR_SWORD_BREAKER:	//ミノタウロス　剣折り
				resData = MinotaurSwordBreakerExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_MINOTAUR_USHIONIS_OBSTINACY:	//ミノタウロス　ウシオニスの頑固さ
				resData = MinotaurUshionisObstinacyExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_ALCHEMIST_FLORAL_CURE:	//錬金術師　フローラルキュア
				resData = AlchemistFloralCureExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_ALCHEMIST_IVY_ZONE:		//錬金術師　蔦の生垣
				resData = AlchemistIvyZoneExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_YETI_FOREBREAK_THROW:	//イエティ　前後払い
				resData = YetiForeBreakThrowExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_YETI_REARBREAK_THROW:	//イエティ　前後払い
				resData = YetiRearBreakThrowExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_MARIONETTE_GIRL_MANIPULATE:	//マリオネットガール　操る
				resData = MarionetteGirlManipulateExecution( cmdRes, cmdResult,  myTeam, myPlayer, targetTeam );
				break;



			case CommandID.EXE_CANNONEER_BOMBER_SHOT:	//キャノンエペ　ボンバーショット
				resData = CannoneerBomberShotExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_CANNONEER_MAGIC_ARM:		//キャノンエペ　マジックアーム
				resData = CannoneerMagicArmExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_BLACKSMITH_SUPER_ANNEAL:	//鍛冶屋　スーパーアニール
				resData = BlacksmithSuperAnnealExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_BLACKSMITH_HAMMER_HOMERUN:	//鍛冶屋　ハンマー・ホームラン
				resData = BlacksmithHammerHomerunExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_BIRDMAN_QUICK_ASSAULT:	//バードマン　クイックアサルト
				resData = BirdmanQuickAssaultExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_BIRDMAN_HEALING_FEATHER:	//バードマン　癒しの羽
				resData = BirdmanHealingFeatherExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_ARCHER_FORE_SNIPE:		//アーチャー　前方スナイプ
				resData = ArcherForeSnipeExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_ARCHER_BACK_SNIPE:		//アーチャー　後方スナイプ
				resData = ArcherBackSnipeExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_ICEGENERAL_SHIELD_FREEZING_ZONE:	//氷の将軍　シールド凍結ゾーン
				resData = IcegeneralShieldFreezingZoneExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_ICEGENERAL_FRIGID_CALL:	//氷の将軍　冷凍コール
				resData = IcegeneralFrigidCallExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;



			case CommandID.EXE_MEDUSA_SNAKE_SIGHT:		//メデューサ	スネーク・サイト
				resData = MedusaSnakeSightExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_MEDUSA_SNAKE_ATTACK:	//メデューサ	スネーク・アタック
				resData = MedusaSnakeAttackExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_STRATEGIST_MUCHUTENCHI:	//軍師	夢中転地
				resData = StrategistMuchutenchiExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_STRATEGIST_BURY_MUD_ATTACK:		//軍師	泥に埋もれる
				resData = StrategistBuryMudAttackExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_KUNGFUOLDMAN_TYPE_OF_THROUGH:	//功夫爺　一発モロ貫きゾーン
				resData = KungfuoldmanTypeOfThroughExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_KUNGFUOLDMAN_GALE_THRUST:	//功夫爺	疾風突き
				resData = KungfuoldmanGaleThrustExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_INDIAN_EAGLE_THROW:		//インディアン　鷲払い
				resData = IndianEagleThrowExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_INDIAN_BISON_TACKLE:	//インディアン	野牛タックル
				resData = IndianBisonTackleExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_OWL_WINDSTORM:	//梟梟　風の嵐
				resData = OwlWindstormExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_OWL_BREAK_GUARD:	//梟梟　ガードブレイク
				resData = OwlBreakGuardExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_ASURA_SWORD_DANCE:	//修羅　剣舞
				resData = AsuraSwordDanceExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			// The repeat form of the sword dance has its own handler separate from the first cast,
			// so the two can be changed independently.
			case CommandID.EXE_ASURA_SWORD_DANCE_REPEAT:	//修羅　剣舞(リピート)
				resData = AsuraSwordDanceRepeatExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_ASURA_SHURA_FACE:		//修羅　修羅顔
				resData = AsuraShuraFaceExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_SHEPHERD_SHEEP_TACKLE:	//羊飼い　羊タックル
				resData = ShepherdSheepTackleExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			// The sheep tackle has three IDs with three separate handlers: first tackle, delayed
			// repeat and plain repeat.
			case CommandID.EXE_SHEPHERD_SHEEP_TACKLE_REPEAT_DELAY:	//羊飼い　羊タックル(リピート、ディレイ)
				resData = ShepherdSheepTackleRepeatDelayExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_SHEPHERD_SHEEP_TACKLE_REPEAT:	//羊飼い　羊タックル(リピート)
				resData = ShepherdSheepTackleRepeatExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_SHEPHERD_MOFUMOFU_GUARD:	//羊飼い　モフモフガード
				resData = ShepherdMofumofuGuardExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;


			case CommandID.EXE_JOKER_REVERSE_DAMAGE_VEC:	//ジョーカー　リバースダメージベクトル
				resData = JokerReverseDamageVecExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			case CommandID.EXE_JOKER_REVOLUTION:		//ジョーカー　リボルーション
				resData = JokerRevolutionExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
				break;

			// An unknown ID is logged at FATAL level, but execution carries on: the counter below
			// still records a unique command, the success log still runs, and a null result can be
			// sent.
			default://リストにない
				Log( LogLevel.FATAL, "[CommandExecution]Exec Methods is none." );
				break;
			}//END switch( (CommandID)cmdRes.CommandId )

			//IPlayerのカウントアップ処理
			if( myPlayer != null )
			{
				// The counter is only updated when a player is present. The count is still charged
				// to myTeam, not to the player itself. IDs without their own case here add 1 to
				// UNIQUE_COMMAND_COUNT.
				switch( cmdRes.CommandId )
				{
				case CommandID.EXE_ATTACK:
					ActionCounter( myTeam, ActionId.ATTACK_COUNT, 1 );
					break;
					
				case CommandID.EXE_SHIELD:
					ActionCounter( myTeam, ActionId.SHIELD_COUNT, 1 );
					break;
					
				case CommandID.EXE_SHIELD_BREAK:
					ActionCounter( myTeam, ActionId.SHIELD_BREAK_COUNT, 1 );
					break;

				default:
					ActionCounter( myTeam, ActionId.UNIQUE_COMMAND_COUNT, 1 );
					break;
				}
			}
			// This success log is written for every call, including the default case that found no
			// handler.
			Log( LogLevel.INFO, "[CommandExecution]Success. cmdResIndex[{0}], cmdId[{1}], teamId[{2}], userId[{3}]", cmdRes.CommandReservationIndex, cmdRes.CommandId, cmdRes.TeamId, cmdRes.UserId );

			//コマンドの結果を送る
			if( cmdRes.IsLookResult )
			{
				// Only reservations flagged to show their result produce a send. In that case
				// resData may be null if the ID had no handler.
				CallbackSendCommandResult( cmdRes.CommandId, cmdRes.CommandReservationIndex, resData );
			}
		}//END protected void	CommandExecution( CommandReservation cmdRes,
		

		/// <summary>
		///   送った命令の処理を呼び出す。
		/// </summary>
		///
		/// <param name="commandId">命令id。</param>
		/// <param name="myTeam">命令を出したチーム。</param>
		/// <param name="data">結果情報。</param>
		/// <param name="waitTimer">コマンドを実行予定の時間。</param>
		protected virtual void	CallbackCommandExecution( CommandID commandId,
								  TeamCtrl myTeam,
								  Player myPlayer,
								  CommandResultBaseData data,
								  int waitTimer = 0 )
		{
		}
		

		/// <summary>
		///   命令結果送信処理を呼び出す。
		/// </summary>
		///
		/// <param name="commandId">命令id。</param>
		/// <param name="commandReservationIndex">予約命令id</param>
		/// <param name="commandData">処理結果情報。</param>
		protected virtual void	CallbackSendCommandResult(	CommandID commandId,
									uint commandReservationIndex,
									CommandResultBaseData commandData )
		{
		}
		

		/// <summary>
		///   予約されたコマンドをゲーム実行リストから削除する。
		/// </summary>
		///
		/// <param name="cmdRes">対象命令の予約データ。</param>
		protected void	RemoveCommand( CommandReservation cmdRes )
		{
			// Teardown runs in a fixed order: hit-area and removal callbacks first, then the
			// matching result entry, then the reservation itself.
			int	i;

			// 命令演算のあたり判定グループを削除し、
			// 画面表示も削除
			for( i = 0; i < cmdRes.mHitAreaList.Count; ++i )
			{
					// One removal callback is made per hit area, keyed by the reservation index
					// and the area's group number. These callbacks read cmdRes fields, so they
					// must run before cmdRes is released and reinitialised at the end.
					CallbackRemoveCommandHitArea(	cmdRes.CommandReservationIndex,	
													cmdRes.mHitAreaList[i].GroupNumber);
			}

			//命令実行リストから削除させる
			//命令実行終了のメッセージを送る
			CallbackRemoveCommand(	cmdRes.CommandReservationIndex,
									cmdRes.RemoveCon);

			// command Result list から削除する
			for( i = 0; i < mCommandResultList.Count; ++i )
			{
				// Result entries are matched to the reservation only by CommandReservationIndex.
				if( mCommandResultList[i].CommandReservationIndex
											== cmdRes.CommandReservationIndex )
				{
					// The result object is released and reinitialised before it is taken out of
					// the list, so it is reset by the time it leaves mCommandResultList.
					mCommandResultList[i].Release();
					mCommandResultList[i].Init();
					// Removing inside the loop is only done because the break right after stops
					// iterating. Only the first entry with a matching index is removed.
					mCommandResultList.Remove( mCommandResultList[i] );
					break;
				}
			}


			// command Reservation list　から削除する
			cmdRes.Release();
			// The reservation is reset before it is removed from mCommandReservationList. Any use
			// of cmdRes after this method sees the reinitialised object, not the executed command.
			cmdRes.Init();
			mCommandReservationList.Remove( cmdRes );
		}
		

		/// <summary>
		///   予約されたコマンドをゲーム実行リストから削除する。
		/// </summary>
		///
		/// <param name="commandReservationIndex">予約命令id。</param>
		/// <param name="removeCon">命令解除処理理由</param>
		protected virtual void CallbackRemoveCommand( uint commandReservationIndex, RemoveCondition removeCon)
		{
		}
		
		///	<summary>
		///	自チーム以外のターゲットを作成。
		///	</summary>
		///
		///	<param name="myTeam">自チーム情報</param>
		///
		///	<returns>
		///	相手チームのリスト
		///	</returns>
		public virtual List<TeamCtrl>	GetTargetTeamList( TeamCtrl myTeam )
		{
			// The base version returns the whole team list, including the calling team, and
			// returns that list itself, not a copy. CollisionBoxShortRange filters out the
			// caller's own team by ID. Overrides can narrow the list for other game modes.
			return	mTeamCtrlList;
		}


		/// <summary>
		///   シールド削りのあたり判定を行う。
		/// </summary>
		///
		/// <param name="myTeam">実行チーム</param>
		/// <param name="effectParams">命令パラメータ群</param>
		/// <param name="hitAreaList">あたり判定情報リスト</param>
		/// <param name="addHitRangeX">判定X範囲加算値</param>
		///
		/// <returns>
		///   相手チーム
		/// </returns>
		public	TeamCtrl[]	CollisionShieldBreak( TeamCtrl myTeam,
						      Player myPlayer,
						      TeamCtrl targetTeam,
						      EffectMixGive effectParams,
						      List<HitArea> hitAreaList,
						      float addHitRangeX	)
		{
			// Teams are collected across all hit areas. Nothing removes repeats, so a team inside
			// two areas is added twice.
			List<TeamCtrl>	hitList = new List<TeamCtrl>();

			// 判定方式で分ける
			foreach( HitArea hitArea in hitAreaList )
			{
				TeamCtrl[]		result = null;

				// Only sphere and short-range box shapes are checked. Any other shape leaves
				// result null, so that area contributes no hits.
				switch( hitArea.HitShape )
				{
				case HitShape.SPHERE:
					// The sphere test is given the target team, while the box test below works
					// from the full list returned by GetTargetTeamList and ignores targetTeam.
					result = CollisionSphereRange( myTeam, hitArea.mPosition, hitArea.mRange, targetTeam );
					break;
				
				case HitShape.BOX_SHORT_RANGE:
					result = CollisionBoxShortRange( myTeam, hitArea.mPosition, hitArea.mRange, addHitRangeX );
					break;
				}
			

				// 判定後の皆さんにシールド削りをするか調べる
				if( result != null && result.Length > 0 )
				{
					// A team caught by the area is kept only if it carries a SHEILD_BREAK entry in
					// its common effect list. The inner break keeps each area from adding the same
					// team more than once.
					foreach( TeamCtrl hitTeam in result )
					{
						foreach( EffectData effect in hitTeam.mCommonEffectList )
						{
							if( effect.EffectType == EffectType.SHEILD_BREAK )
							{
								hitList.Add( hitTeam );
								break;
							}
						}
					}
				}
			}


			// No hits gives null rather than an empty array, so callers must null-check.
			if(	hitList.Count > 0 )
			{
				return	hitList.ToArray();
			}

			return	null;
		}


		/// <summary>
		///   短距離矩形の判定を行う。
		/// </summary>
		///
		/// <param name="myTeam">実行チーム</param>
		/// <param name="position">判定の中心位置</param>
		/// <param name="range">判定の範囲</param>
		/// <param name="addRangeX">X範囲加算値</param>
		/// <param name="isMyTeamHit">自チームも判定するか</param>
		///
		/// <returns>
		///   判定に入ったチーム
		/// </returns>
		public TeamCtrl[] CollisionBoxShortRange(	TeamCtrl myTeam,
								Vector3 position,
								Vector3 range,
								float addRangeX,
								bool isMyTeamHit = false )
		{
			// The extra X range widens the box before every test below, including the broad-phase
			// check. For example, range.X 4 plus addRangeX 2 gives a half-width of 3.
			range.X	+= addRangeX;

			// A null team returns null before any list lookup. The box widening above has no
			// effect in that case.
			if( myTeam == null )		return	null;

			List<TeamCtrl>	targetList	= GetTargetTeamList( myTeam );

			List<TeamCtrl>	hitList		= new List<TeamCtrl>();

			// The command box is axis-aligned, so it is described by two half-extent vectors along
			// X and Y. Their unit vectors serve as two of the four separating axes.
			Vector2[]	cmdDir		= new Vector2[2];

			Vector2	cmdRangeVec		= new Vector2( position );

			// With range (6, 2) this gives half-extents (3, 0) and (0, 1), and unit axes (1, 0)
			// and (0, 1).
			cmdDir[0]			= new Vector2( range.X / 2, 0 );
			cmdDir[1]			= new Vector2( 0, range.Y / 2 );
			Vector2 cmdVec_X		= cmdDir[0].Normalize();
			Vector2 cmdVec_Y		= cmdDir[1].Normalize();

			// Every candidate must pass, in order, the quest-state check, the own-team check, the
			// Z-depth check, the coarse X check and four separating-axis tests. Any failure skips
			// that team.
			foreach( TeamCtrl t in	targetList )
			{
				//同クエストでなければスキップ
				if( myTeam.MyState != TeamState.PLAY_QUEST
				    ||	t.MyState != TeamState.PLAY_QUEST )	continue;

				// 判定対象がチームならfalse
				if( isMyTeamHit == false
				    &&	t.TeamId == myTeam.TeamId )	continue;

				// 判定範囲を越えてたらスキップ
				if( Math.Abs( t.Vehicle.Position.Z +  t.mVehicle.mCollisionPosition.Z - position.Z )
				    > range.Z / 2 + t.Vehicle.mHitScale.Z / 2 )	continue;
				
				// 相手の位置、大きさを取得
				Vector2[]	tDir		= new Vector2[2];
				// The target's centre is its vehicle position plus the collision offset, reduced
				// to a 2D vector for the separating-axis tests.
				Vector2	tRangeVec		= new Vector2( t.mVehicle.mPosition 
									       + t.mVehicle.mCollisionPosition );

				// The target's 2D size comes from the vehicle hit scale, and half of it is used on
				// each axis below.
				Vector2	tSize			= new Vector2( t.mVehicle.mHitScale );

				// 横に大きく外れてたら判定に掛からない
				if( tRangeVec.X + ( tSize.X / 2 + tSize.Y / 2 )
				    < cmdRangeVec.X - ( range.X / 2 + range.Y / 2 ) )	continue;

				// This mirrors the test above for a target lying beyond the command box on the
				// right; the one above catches targets on the left.
				if( tRangeVec.X - ( tSize.X / 2 + tSize.Y / 2 )
				    > cmdRangeVec.X + ( range.X / 2 + range.Y / 2 ) )	continue;
				

				//面倒だけど、SATの分離軸判定を行う
				double	rLen		= 0;
				// rLen holds the projected half-extent of the box that owns the current axis, and
				// len holds that of the other box. A gap exists when the centre-to-centre distance
				// projected on the axis exceeds rLen + len.
				double	len		= 0;


				// 垂直に伸ばしてみる、判定に入らなければ相手はスキップ
				tDir[0]				= new Vector2( tSize.X / 2, 0 );
				// The target's half-extents start axis-aligned and are then turned by its Z
				// rotation, so the target's own edges give the first two axes.
				tDir[1]				= new Vector2( 0, tSize.Y / 2 );
				
				// 回転行列で判定の向きに向ける
				tDir				= Rotate( tDir, (float)( t.mVehicle.mRotate.Z ) );

				// First axis: the target's rotated width direction. Projecting tDir[0] onto its
				// own unit vector just gives its length, the target half-width.
				Vector2 normVec			= tDir[0].Normalize();

				rLen = Vector2.Dot( tDir[0], normVec );

				// The command box reaches along this axis by the sum of its two projected
				// half-extents, because the box is symmetric about its centre.
				len = Math.Abs( Vector2.Dot( cmdDir[0], normVec ) )
				    + Math.Abs( Vector2.Dot( cmdDir[1], normVec ) );

				// Separation on this axis means the boxes cannot overlap, so the team is skipped.
				if( Math.Abs( Vector2.Dot( ( tRangeVec - cmdRangeVec ), normVec ) )
				    > ( rLen + len ) )	continue;
				
				// Second axis: the target's rotated height direction, tested the same way.
				normVec	 			= tDir[1].Normalize();

				rLen = Vector2.Dot( tDir[1], normVec );

				len = Math.Abs( Vector2.Dot( cmdDir[0], normVec ) )
				    + Math.Abs( Vector2.Dot( cmdDir[1], normVec ) );

				if( Math.Abs( Vector2.Dot( ( tRangeVec - cmdRangeVec ), normVec ) )
				    > ( rLen + len ) )	continue;
				

				// 判定対象各辺の垂直からも調べる
				rLen = Math.Abs( Vector2.Dot( tDir[0], cmdVec_X ) )
				     + Math.Abs( Vector2.Dot( tDir[1], cmdVec_X ) );

				// On the command box's own X axis its reach is just its half-width, while the
				// rotated target contributes both of its projected half-extents.
				len = Vector2.Dot( cmdDir[0], cmdVec_X );

				if( Math.Abs( Vector2.Dot( ( tRangeVec - cmdRangeVec ), cmdVec_X ) )
				    > ( rLen + len ) )	continue;

				// Last axis: the command box's Y direction. The same rule applies, with the
				// command half-height as len.
				rLen = Math.Abs( Vector2.Dot( tDir[0], cmdVec_Y ) )
				     + Math.Abs( Vector2.Dot( tDir[1], cmdVec_Y ) );

				len = Vector2.Dot( cmdDir[1], cmdVec_Y );

				if( Math.Abs( Vector2.Dot( ( tRangeVec - cmdRangeVec ), cmdVec_Y ) )
				    > ( rLen + len ) )	continue;

				// ここまでの分離軸判定を通過した場合判定に掛かった
				// 相手をリストに追加して次へ
				hitList.Add( t );
			}

			// As with the shield-break check, an empty result comes back as null.
			if( hitList.Count > 0 )
			{
				return	hitList.ToArray();
			}

			return	null;
		}


		/// <summary>
		///   短距離矩形回転行列計算
		/// </summary>
		///
		/// <param name="rect">自元の矩形を指す2次元ベクトル配列</param>
		/// <param name="rot">回転角度</param>
		///
		/// <returns>
		///   回転後の2次元ベクトル配列
		/// </returns>
		private Vector2[] Rotate( Vector2[] rect, float rot )
		{
			// The output array has the same length as the input. The input vectors are left
			// untouched, and each rotated vector is written to the matching slot.
			Vector2[] result = new Vector2[rect.Length];

			int i=0;

			foreach( Vector2 vertex in rect )
			{
				// This is the standard counter-clockwise 2D rotation, and Math.Cos and Math.Sin
				// take rot in radians. Example: rot = π/2 turns (3, 0) into (0, 3) and (0, 1) into
				// (-1, 0).
				result[i].X	= Math.Cos( rot ) * vertex.X - Math.Sin( rot ) * vertex.Y;
				result[i].Y	= Math.Sin( rot ) * vertex.X + Math.Cos( rot ) * vertex.Y;
				i++;
			}

			// The caller in CollisionBoxShortRange replaces its tDir with this new array, so
			// element 0 stays the width direction and element 1 the height direction.
			return	result;
		}
	}
}
