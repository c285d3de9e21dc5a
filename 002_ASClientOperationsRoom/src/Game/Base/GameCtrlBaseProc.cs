/*
 * Runs the per-character command handlers of GameCtrlBase. Each handler receives the command
 * reservation, the caster's team and player, and a target team, and returns a result object. Many
 * handlers pass these arguments straight to a shared executor: targeted attack, thrown object,
 * heal, energy bomb F or R, cleave or ailment cure. The rest clear one of two reused buffers,
 * mCommandResData or mCommandResTeamPosData, and may collect hit teams into the shared
 * mCmdExeHitTeamList. They then add damage, effects or position changes through GetAndSetTeamInfo
 * and SetAddEffectData, and end with a Reflect call that applies the filled buffer. Most handlers
 * return that shared buffer, so its contents last only until the next handler clears it. The
 * burning handler returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base{
	public partial class GameCtrlBase : ReuseObject{
		#region 雷神・天、地The Rain
		/// <summary>雷神・天、地The Rain</summary>
		protected virtual CommandResultBaseData RaizinThunderFistExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// The result object is an instance field reused by every call, so it is cleared first.
			// Otherwise team entries and effects left from the previous command would leak into
			// this one.
			commandResult.Clear();
			//命中判定のあったチーム（敵のみ）
			this.mCmdExeHitTeamList.Clear();

			//実行チームのコマンドバフ取得
			EffectMixGive commonEffectMixMyTeam = GetEffectMixGive(myTeam,myPlayer
				,cmdRes.CommandId,CommandObjectID.INVALID);


//判定する
			for(int i = 0 ; i < cmdRes.mHitAreaList.Count ; i++){
				// Each hit area in the reservation is tested in turn with a sphere check of its
				// own position and range, so one command can reach teams spread over several
				// spots.
				TeamCtrl[] check = CollisionSphereRange(myTeam,cmdRes.mHitAreaList[i].mPosition,cmdRes.mHitAreaList[i].mRange,targetTeam);
				// A null array means nothing was found in this area, and the loop moves on to the
				// next area.
				if (check != null) {
					for (int j = 0; j < check.Length; j++) {
						// A team inside two overlapping areas would otherwise be listed twice and
						// take damage twice. List.Contains is a linear scan, so the cost grows
						// with the number of hits times the number of areas.
						if (!this.mCmdExeHitTeamList.Contains(check[j])) {
							// 重複していないチームだけ追加する（念の為、重複を排除する）
							this.mCmdExeHitTeamList.Add(check[j]);
						}
					}
				}
			}


			// When no area hit anything, no team entry is created and the empty result still goes
			// to the reflect step. Every hit team uses the same medium damage factor, vector and
			// stop count.
			if (this.mCmdExeHitTeamList != null && 0 < this.mCmdExeHitTeamList.Count) {
				//受けるダメージのパラメータを設定
				DamageParameters damageParameters = new DamageParameters{
					damageFactor	= CommonMethods.DAMAGE_FACTOR_MEDIUM,
					damageVector	= CommonMethods.DAMAGE_VECTOR_MEDIUM,
					damageStopCount	= CommonMethods.DAMAGE_STOP_MEDIUM
				};

				//ダメージ計算
				for (int i = 0; i < this.mCmdExeHitTeamList.Count; i++) {
					//受けた側の結果チーム情報を取得
					ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(commandResult,this.mCmdExeHitTeamList[i].TeamId);
					//実行チームのコマンドバフ取得
					EffectMixGive commonEffectMixTarget = GetEffectMixGive(commonEffectMixMyTeam,myTeam,myPlayer,this.mCmdExeHitTeamList[i]
						,cmdRes.CommandId,CommandObjectID.INVALID);
					//受けた側の受信エフェクト取得
					EffectMixReceive effectMixReceive = GetEffectMixReceive(this.mCmdExeHitTeamList[i],myTeam
						,CommandID.INVALID);
					//自身との関係性を持つガードのバフ計算
					commonEffectMixTarget = GetEffectMixGive(commonEffectMixTarget,myTeam,myPlayer);
					//ダメージ計算第1段階
					resTeamInfo = DamageCalculation(myTeam,myPlayer,this.mCmdExeHitTeamList[i],damageParameters
						,commonEffectMixTarget,effectMixReceive,resTeamInfo,commandResult);

					//自身へのダメージも記録されていた場合、自滅しないように
					if (resTeamInfo.teamId == myTeam.TeamId) {
						// This applies only when the hit list contains the caster's own team. The
						// damage recorded against the caster is capped so at least 1 HP remains.
						ResultDamageInfo damageInfo = resTeamInfo.GetDamageInfo(myTeam.TeamId);
						if (myTeam.CurrentHP - damageInfo.damage <= 0) {
							// Lethal and exactly-lethal hits are both lowered. With CurrentHP 100,
							// a damage of 130 or 100 gives 100 - damage <= 0, so the damage
							// becomes 99.
							damageInfo.damage = myTeam.CurrentHP - 1;
						}
					}
				}
			}

			//対象チームの反射フラグをチェックして反転させる
			TargetAllowExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);

			// The returned object is the shared buffer, so the caller must read it before the next
			// handler clears it.
			return commandResult;
		}
		#endregion 雷神・天、地The Rain
		
		#region 雷神・雷球The Thunderball
		/// <summary>雷神・雷球The Thunderball</summary>
		protected CommandResultBaseData RaizinThunderBall(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Uses the same thrown-object executor as the rock, tomahawk and paralysis handlers
			// and adds nothing of its own.
			return this.ThrowObjectExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 雷神・雷球The Thunderball
		
		#region 拳王・ソニックブローOksonic
		/// <summary>拳王・ソニックブローOksonic</summary>
		protected CommandResultBaseData MonkPalmBlowExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Forwards unchanged to TargetAllowExecution, which many handlers in this file share.
			// A change to that executor changes all of them together.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 拳王・ソニックブローOksonic
		
		#region 拳王・飛脚Legs
		/// <summary>拳王・飛脚Legs</summary>
		protected CommandResultBaseData MonkFlyingKickExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// The reservation, with its CommandId, is the only per-command input the shared
			// targeted executor receives here.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 拳王・飛脚Legs
		
		#region ドルイド・治癒Healing
		/// <summary>ドルイド・治癒Healing</summary>
		protected CommandResultBaseData DruidHealExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Heals through HealExecution. The paladin heal takes the same path but is virtual, so
			// only that one can be overridden on its own.
			return this.HealExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion ドルイド・治癒Healing
		
		#region ドルイド・ホーンチャージTasting
		/// <summary>ドルイド・ホーンチャージTasting</summary>
		protected CommandResultBaseData DruidHornChargeExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Plain delegation to the shared targeted-attack executor.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion ドルイド・ホーンチャージTasting
		
		#region 吸血鬼・チャームキッスThe lips
		/// <summary>吸血鬼・チャームキッスThe lips</summary>
		protected CommandResultBaseData VampireCharmKissExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Plain delegation to the shared targeted-attack executor.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 吸血鬼・チャームキッスThe lips
		
		#region ミンストレル・宝の行進Taking parade
		/// <summary>ミンストレル・宝の行進Taking parade</summary>
		protected virtual CommandResultBaseData MinstrelTreasureMarchExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){

			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// After the reset, the effect goes only to the team holding the treasure, and only
			// when that team is not the caster's and its state is PLAY_QUEST. A null from GetTeam
			// means no holder, and the result then stays empty.
			commandResult.Clear();

			//宝のオーナーのチームを取得し、
			TeamCtrl team = GetTeam(this.Treasure.OwnerTeamId);
			//誰かが持っていて
			if(team != null && team.TeamId != myTeam.TeamId){
				//実戦中なら
				if(team.MyState == TeamState.PLAY_QUEST){
					//結果のチーム情報に対し
					ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(commandResult,team.TeamId);

					// The same group and effect ids feed both the master-data lookup for the
					// duration and the effect record, so the countdown always belongs to the
					// effect being set.
					const EffectGroupID EFFID_GROUP = EffectGroupID.MIN_MARCH;
					const EffectID EFFID_EFF = EffectID.ADD_HIT_RANGE;
					//エフェクト登録
					EffectSetData effSetData = new EffectSetData(){
						effectGroupId = EFFID_GROUP,
						effectId = EFFID_EFF,
						setTeamId = myTeam.TeamId,
						setUserId = myPlayer.UserId,
						countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF).EffectTime,
						param1 = 5.0f
					};
					// Attaches ADD_HIT_RANGE with param1 5.0 to the holder's entry. setTeamId and
					// setUserId name the caster, not the receiver, as the source.
					SetAddEffectData(effSetData,resTeamInfo);
				}
			}

			//実戦中の場合、対象チームのロック対象チェックを行う
			CommonExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);
			// The reflect call runs on every path, including the empty one, so the command is
			// still processed when nobody else holds the treasure.
			return commandResult;
		}
		#endregion ミンストレル・宝の行進Taking parade
		
		#region ミンストレル・酔いどれタンゴStumbling Tango
		/// <summary>ミンストレル・酔いどれタンゴStumbling Tango</summary>
		protected virtual CommandResultBaseData MinstrelDrunkTangoExecution(CommandReservation cmdRes
			,CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){

			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// Only the first hit area is tested, through a box check that also takes the
			// reservation's mAddHitAreaX. No damage is dealt; each team hit only receives an
			// effect.
			commandResult.Clear();
			//命中判定のあったチーム（敵のみ）
			this.mCmdExeHitTeamList.Clear();

			//実行チームのコマンドバフ取得
			EffectMixGive commonEffectMixMyTeam = GetEffectMixGive(myTeam,myPlayer
				,cmdRes.CommandId,CommandObjectID.INVALID);


//判定する
			TeamCtrl[] check = CollisionBoxShortRange(myTeam,cmdRes.mHitAreaList[0].mPosition
				,cmdRes.mHitAreaList[0].mRange,cmdRes.mAddHitAreaX,false);
			// With a single collision call there is no second area to merge, so the array is
			// appended without the Contains check that the multi-area handlers use.
			if (check != null) {
				this.mCmdExeHitTeamList.AddRange(check);
			}


			// Each hit team gets its own SUP_CHARGE entry. The duration is a fixed 15000 ms, not a
			// master-data EffectTime as in most effects here.
			if (this.mCmdExeHitTeamList != null && 0 < this.mCmdExeHitTeamList.Count) {

				//受けるダメージのパラメータを設定
				//無し

				//ダメージ計算
				foreach(var teamInfoTarget in this.mCmdExeHitTeamList){
					//受けた側の結果チーム情報を取得
					ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(commandResult,teamInfoTarget.TeamId);
					
					const EffectGroupID EFFID_GROUP = EffectGroupID.MIN_DRUNK;
					const EffectID EFFID_EFF = EffectID.SUP_CHARGE;
					//エフェクト登録
					EffectSetData effSetData = new EffectSetData(){
						effectGroupId = EFFID_GROUP,
						effectId = EFFID_EFF,
						setTeamId = myTeam.TeamId,
						setUserId = myPlayer.UserId,
						countdownMs = 15000,
						param1 = 0.3f
					};
					// The caster is the setter and the hit team is the receiver, so the effect
					// sits on the hit team's entry.
					SetAddEffectData(effSetData,resTeamInfo);
				}
			}

			//実戦中の場合、対象チームのロック対象チェックを行う
			CommonExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);
			// Returns the shared buffer after the reflect step has seen it.
			return commandResult;
		}
		#endregion ミンストレル・酔いどれタンゴStumbling Tango
		
		#region ゴーレム・げんこつThrowing
		/// <summary>ゴーレム・げんこつThrowing</summary>
		protected CommandResultBaseData GolemRockThrowingExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Thrown-object delegation, the same as the thunderball handler.
			return this.ThrowObjectExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion ゴーレム・げんこつThrowing
		
		#region ゴーレム・マグマカウンターMagma Counter
		/// <summary>ゴーレム・マグマカウンターMagma Counter</summary>
		protected virtual CommandResultBaseData GolemMagmaCounterExecution(CommandReservation cmdRes
			,CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){

			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// The caster's own team is the only receiver: a GOL_MAGMA GUARD effect with passiveFlg
			// true, lasting the master-data EffectTime.
			commandResult.Clear();

			//結果のチーム情報に対し
			ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(commandResult,myTeam.TeamId);

			const EffectGroupID EFFID_GROUP = EffectGroupID.GOL_MAGMA;
			const EffectID EFFID_EFF = EffectID.GUARD;
			//エフェクト登録
			EffectSetData effSetData = new EffectSetData(){
				effectGroupId = EFFID_GROUP,
				effectId = EFFID_EFF,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF).EffectTime,
				passiveFlg = true
			};
			// No collision check runs, so the effect is set wherever other teams are.
			SetAddEffectData(effSetData,resTeamInfo);
			//実戦中の場合、対象チームのロック対象チェックを行う
			CommonExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);
			return commandResult;
		}
		#endregion ゴーレム・マグマカウンターMagma Counter
		
		#region 盗賊・闇隠れDark hide and sneak
		/// <summary>盗賊・闇隠れDark hide and sneak</summary>
		protected virtual CommandResultBaseData AssassinDarknessHidingExecution(CommandReservation cmdRes
			,CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){

			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// Same self-buff pattern as the magma counter, but the ASN_DARK ALPHA effect is
			// registered with passiveFlg false.
			commandResult.Clear();

			//結果のチーム情報に対し
			ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(commandResult,myTeam.TeamId);

			const EffectGroupID EFFID_GROUP = EffectGroupID.ASN_DARK;
			const EffectID EFFID_EFF = EffectID.ALPHA;
			//エフェクト登録
			EffectSetData effSetData = new EffectSetData(){
				effectGroupId = EFFID_GROUP,
				effectId = EFFID_EFF,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF).EffectTime,
				passiveFlg = false
			};
			SetAddEffectData(effSetData,resTeamInfo);
			//実戦中の場合、対象チームのロック対象チェックを行う
			CommonExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);
			return commandResult;
		}
		#endregion 盗賊・闇隠れDark hide and sneak
		
		#region 盗賊・アイスナイフIce knife
		/// <summary>盗賊・アイスナイフIce knife</summary>
		protected CommandResultBaseData AssassinIceKnifeExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Plain delegation to the shared targeted-attack executor.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 盗賊・アイスナイフIce knife
		
		#region 剣聖・千烈つばめFast slice
		/// <summary>剣聖・千烈つばめFast slice</summary>
		protected CommandResultBaseData ZoroThousandThrustExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Forwards to EnergyBombFExecution, which the tengu crossover handler also uses. The Z
			// slash below uses the R variant.
			return this.EnergyBombFExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 剣聖・千烈つばめFast slice
		
		#region 剣聖・Z斬りSlash slash Z
		/// <summary>剣聖・Z斬りSlash slash Z</summary>
		protected CommandResultBaseData ZoroZSlashExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Uses EnergyBombRExecution, the same as the paladin lance and the valkyrie ice spike.
			return this.EnergyBombRExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 剣聖・Z斬りSlash slash Z
		
		#region 聖騎士・槍付き→聖光発破When polishing the outer bent
		/// <summary>聖騎士・槍付き→聖光発破When polishing the outer bent</summary>
		protected CommandResultBaseData PaladinLanceExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Shares EnergyBombRExecution with the Z slash and the ice spike.
			return this.EnergyBombRExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 聖騎士・槍付き→聖光発破When polishing the outer bent
		
		#region 聖騎士・癒しの一撃Healing blow
		/// <summary>聖騎士・癒しの一撃Healing blow</summary>
		protected virtual CommandResultBaseData PaladinHealExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// This one is virtual, unlike the druid heal, so a subclass can change the paladin
			// heal while the druid heal keeps HealExecution.
			return this.HealExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 聖騎士・癒しの一撃Healing blow
		
		#region 魔女・サンダーボルトThunderbolt
		/// <summary>魔女・サンダーボルトThunderbolt</summary>
		protected CommandResultBaseData WizardThunderboltExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Uses CleaveExecution, which the valkyrie splash also uses.
			return this.CleaveExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 魔女・サンダーボルトThunderbolt
		
		#region 魔女・攻撃力UPFan-attack Power UP
		/// <summary>魔女・攻撃力UPFan-attack Power UP</summary>
		protected virtual CommandResultBaseData WizardAttackboostExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// Self-buff: BUF_ATK with param1 0.3 on the caster's team, registered as passive like
			// the magma guard.
			commandResult.Clear();

			//結果のチーム情報に対し
			ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(commandResult,myTeam.TeamId);

			const EffectGroupID EFFID_GROUP = EffectGroupID.WIZB_ATK;
			const EffectID EFFID_EFF = EffectID.BUF_ATK;
			//エフェクト登録
			EffectSetData effSetData = new EffectSetData(){
				effectGroupId = EFFID_GROUP,
				effectId = EFFID_EFF,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF).EffectTime,
				param1 = 0.3f,
				passiveFlg = true
			};
			SetAddEffectData(effSetData,resTeamInfo);
			//実戦中の場合、対象チームのロック対象チェックを行う
			CommonExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);
			return commandResult;
		}
		#endregion 魔女・攻撃力UPFan-attack Power UP
		
		#region パンダ・パーンチPa~nchi
		/// <summary>パンダ・パーンチPa~nchi</summary>
		protected CommandResultBaseData PandaPalmExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Plain delegation to the shared targeted-attack executor.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion パンダ・パーンチPa~nchi
		
		#region マグシ・痺れ薬Numbs for medicine
		/// <summary>マグシ・痺れ薬Numbs for medicine</summary>
		protected CommandResultBaseData MagushiParalysisPortionExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Thrown-object delegation.
			return this.ThrowObjectExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 痺れ薬Numbs for medicine
		
		#region 狂戦士・熊Three bears
		/// <summary>狂戦士・熊Three bears</summary>
		protected CommandResultBaseData BerserkerCallBearExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Plain delegation to the shared targeted-attack executor.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 狂戦士・熊Three bears
		
		#region 狂戦士・鉞Francisca
		/// <summary>狂戦士・鉞Francisca</summary>
		protected CommandResultBaseData BerserkerTomahawkExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Thrown-object delegation.
			return this.ThrowObjectExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 狂戦士・鉞Francisca
		
		#region 武将・火の沙汰Teeth of Fire
		/// <summary>武将・火の沙汰Teeth of Fire</summary>
		protected virtual CommandResultBaseData ShingenHinogotoshiExecution(CommandReservation cmdRes
			,CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){

			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// Two SGN_FIRE effects, HEAL and SUP_CHARGE, both with param1 0.5, go on the caster's
			// own entry. Each reads its own EffectTime from master data, so the two durations can
			// differ.
			commandResult.Clear();

			//結果のチーム情報に対し
			ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(commandResult,myTeam.TeamId);

			const EffectGroupID EFFID_GROUP = EffectGroupID.SGN_FIRE;
			const EffectID EFFID_EFF_1 = EffectID.HEAL;
			//エフェクト登録
			EffectSetData effSetData1 = new EffectSetData(){
				effectGroupId = EFFID_GROUP,
				effectId = EFFID_EFF_1,
				countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF_1).EffectTime,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				param1 = 0.5f
			};
			// Both SetAddEffectData calls write to the same resTeamInfo, so that entry ends up
			// holding both effects.
			SetAddEffectData(effSetData1,resTeamInfo);
			//エフェクト登録
			const EffectID EFFID_EFF_2 = EffectID.SUP_CHARGE;
			EffectSetData effSetData2 = new EffectSetData(){
				effectGroupId = EFFID_GROUP,
				effectId = EFFID_EFF_2,
				countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF_2).EffectTime,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				param1 = 0.5f
			};
			SetAddEffectData(effSetData2,resTeamInfo);

			//実戦中の場合、対象チームのロック対象チェックを行う
			CommonExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);
			return commandResult;
		}
		#endregion 武将・火の沙汰Teeth of Fire
		
		#region 武将・山の沙汰Mountain of sense
		/// <summary>武将・山の沙汰Mountain of sense</summary>
		protected virtual CommandResultBaseData ShingenYamanogotoshiExecution(CommandReservation cmdRes
			,CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){

			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// Four SGN_MOUNT effects go on the caster's entry: SUP_HPREGEN, SUP_MPREGEN, SUP_AVOID
			// and SUP_CURE. All use param1 0.5, and each has its own master-data duration. Adding
			// a fifth means one more const, record and SetAddEffectData on the same entry.
			commandResult.Clear();

			//結果のチーム情報に対し
			ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(commandResult,myTeam.TeamId);

			const EffectGroupID EFFID_GROUP = EffectGroupID.SGN_MOUNT;
			const EffectID EFFID_EFF_1 = EffectID.SUP_HPREGEN;
			//エフェクト登録
			EffectSetData effSetData1 = new EffectSetData(){
				effectGroupId = EFFID_GROUP,
				effectId = EFFID_EFF_1,
				countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF_1).EffectTime,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				param1 = 0.5f
			};
			SetAddEffectData(effSetData1,resTeamInfo);
			//エフェクト登録
			const EffectID EFFID_EFF_2 = EffectID.SUP_MPREGEN;
			EffectSetData effSetData2 = new EffectSetData(){
				effectGroupId = EFFID_GROUP,
				effectId = EFFID_EFF_2,
				countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF_2).EffectTime,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				param1 = 0.5f
			};
			SetAddEffectData(effSetData2,resTeamInfo);
			//エフェクト登録
			const EffectID EFFID_EFF_3 = EffectID.SUP_AVOID;
			EffectSetData effSetData3 = new EffectSetData(){
				effectGroupId = EFFID_GROUP,
				effectId = EFFID_EFF_3,
				countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF_3).EffectTime,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				param1 = 0.5f
			};
			SetAddEffectData(effSetData3,resTeamInfo);
			//エフェクト登録
			const EffectID EFFID_EFF_4 = EffectID.SUP_CURE;
			EffectSetData effSetData4 = new EffectSetData(){
				effectGroupId = EFFID_GROUP,
				effectId = EFFID_EFF_4,
				countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF_4).EffectTime,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				param1 = 0.5f
			};
			SetAddEffectData(effSetData4,resTeamInfo);

//実戦中の場合、対象チームのロック対象チェックを行う
			CommonExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);
			// Reflect runs even though no collision check was made, just as in the other self-buff
			// handlers.
			return commandResult;
		}
		#endregion 武将・山の沙汰Mountain of sense
		
		#region 忍者・ステルス NinjaStealthySteps
		/// <summary>忍者・ステルス NinjaStealthySteps</summary>
		protected virtual CommandResultBaseData NinjaStealthyStepsExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			//実行結果情報
			CommandResultTeamPos commandResult = this.mCommandResTeamPosData;
			// Movement commands use the separate team-position buffer. Its receiveTeamDiffPosArray
			// holds preallocated slots, and receiveTeamDiffPosList lists the slots in use.
			commandResult.Clear();

			//移動対象は自チーム
			ResultTeamPos teamPos = commandResult.receiveTeamDiffPosArray[0];
			teamPos.teamId = myTeam.TeamId;
			// The vehicle position is copied first so that the components not overwritten keep
			// their current values. X is then replaced by the offset to the first hit area: from X
			// 10 to a target X 40, the stored value is 30.
			teamPos.diffPos = myTeam.mVehicle.mPosition;

			//移動方法は指定の座標にテレポート（Ｙ座標は直前の座標を引継ぐ）
			teamPos.diffPos.X =  (cmdRes.mHitAreaList[0].mPosition.X - myTeam.mVehicle.mPosition.X);
			//結果のチーム座標情報に追加
			commandResult.receiveTeamDiffPosList.Add(teamPos);
			//実更新処理を受けた側に反映
			WarpExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);

			// The team-position buffer is returned through the CommandResultBaseData return type.
			return commandResult;
		}
		#endregion 忍者・ステルス NinjaStealthySteps

		#region 忍者・手裏剣Shuriken
		/// <summary>忍者・手裏剣Shuriken</summary>
		protected CommandResultBaseData NinjaShurikenExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Plain delegation to the shared targeted-attack executor.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 忍者・手裏剣Shuriken

		#region 天狗・神隠しKamikakushi
		/// <summary>天狗・神隠しKamikakushi</summary>
		protected virtual CommandResultBaseData TenguSpiritedAwayExecution(CommandReservation cmdRes
			,CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			//実行結果情報
			CommandResultTeamPos commandResult = this.mCommandResTeamPosData;
			// The slot indexing below starts from the count of receiveTeamDiffPosList, so it
			// depends on this reset leaving that list empty.
			commandResult.Clear();

			//命中判定のあったチーム（敵のみ）
			this.mCmdExeHitTeamList.Clear();
//対象を決める
			//使用者と同じ陣営のチームを除く相手チームを全員取得する
//判定する
			TeamCtrl[] check = CollisionSphereRange(myTeam,cmdRes.mHitAreaList[0].mPosition,cmdRes.mHitAreaList[0].mRange,targetTeam,false);
			if (check != null) {
				this.mCmdExeHitTeamList.AddRange(check);
			}
			if (this.mCmdExeHitTeamList != null && 0 < this.mCmdExeHitTeamList.Count) {
				foreach(var teamInfoTarget in this.mCmdExeHitTeamList){
					//移動対象はコマンドが命中した敵チーム
					ResultTeamPos teamPos = commandResult.receiveTeamDiffPosArray[commandResult.receiveTeamDiffPosList.Count];
					teamPos.teamId = teamInfoTarget.TeamId;
					// Unlike the stealth handler, X is set to a fixed value of TOROKKO_SIZE.X
					// times 2.5, not an offset to a point. If TOROKKO_SIZE.X were 4, every hit
					// team would get X 10, wherever it stands.
					teamPos.diffPos = teamInfoTarget.mVehicle.mPosition;
					//移動方法は横に移動
					teamPos.diffPos.X = CommonMethods.TOROKKO_SIZE.X*2.5;
					//結果のチーム座標情報に追加
					commandResult.receiveTeamDiffPosList.Add(teamPos);
				}
			}
			//実更新処理を受けた側に反映
			WarpExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);
			// WarpExecutionReflect has already received the filled buffer, which is returned here.
			return commandResult;
		}
		#endregion 天狗・神隠しKamikakushi
		
		#region 天狗・風威Bluster
		/// <summary>天狗・風威Bluster</summary>
		protected CommandResultBaseData TenguCrossOverExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Shares EnergyBombFExecution with the thousand-thrust handler.
			return this.EnergyBombFExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 天狗・風威Bluster
		
		#region 炎呪師・地獄の劫火Flames of Hell
		/// <summary>炎呪師・地獄の劫火Flames of Hell</summary>
		protected CommandResultBaseData FlamewitchBurningExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			//オブジェクト設置
			CommandObjectSetData objSetData = new CommandObjectSetData(){
				commandObjectId = CommandObjectID.FLW_BURN,
				commandObjectIndex = cmdRes.CommandReservationIndex,
				position = myTeam.mVehicle.mPosition,
				teamId = myTeam.TeamId,
				userId = myPlayer.UserId,
				targetTeamId = myTeam.TeamId,
				activateData = new ActivateTeamCount{	//出現から1000秒は消失しない
					mCountEnd = 1000,
				},
				moveData = new MoveFocus{	//チーム座標にステルス
					mOffset = Vector3.ZERO,
					mTeamId = myTeam.TeamId,
				},
			};
			// The FLW_BURN object is placed at the caster's vehicle position and keyed by the
			// reservation index. Through MoveFocus it follows the caster's team with a zero
			// offset, and its activation count ends at 1000. No effect is applied in this method.
			SetCommandObjectForExucution(objSetData);	//動作プロセス異常のためオブジェクト設置と効果処理は初動作時にやる必要あり。

			//エフェクト登録は別処理
			CommonExecutionReflect(cmdRes,null,myTeam,myPlayer,null);
			// This handler calls CommonExecutionReflect with a null result and target, then
			// returns null, so callers must accept a null result from it.
			return null;
		}
		#endregion 炎呪師・地獄の劫火Flames of Hell

		#region 炎呪師・ウィルス除去解除Virus Elimination
		/// <summary>炎呪師・ウィルス除去解除Virus Elimination</summary>
		protected CommandResultBaseData FlamewitchAilmentCureExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Reuses the elf ailment-cure path unchanged.
			return this.ElfAilmentCureExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 炎呪師・ウィルス除去解除Virus Elimination

		#region アマゾネス・スラッシュアックスSplashAx
		/// <summary>アマゾネス・スラッシュアックスSplashAx</summary>
		protected CommandResultBaseData AmazonessSlashAxeExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Plain delegation to the shared targeted-attack executor.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion アマゾネス・スラッシュアックスSplashAx
		
		#region アマゾネス・ロックスパイクRockSpike
		/// <summary>アマゾネス・ロックスパイクRockSpike</summary>
		protected CommandResultBaseData AmazonessRockSpikeExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Plain delegation to the shared targeted-attack executor.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion アマゾネス・ロックスパイクRockSpike
		
		#region 戦乙女・スプラッシュShieldSplash
		/// <summary>戦乙女・スプラッシュShieldSplash</summary>
		protected CommandResultBaseData ValkyrieSplashShotExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Shares CleaveExecution with the thunderbolt.
			return this.CleaveExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 戦乙女・スプラッシュShieldSplash
		
		#region 戦乙女・アイススパイクIceSpike
		/// <summary>戦乙女・アイススパイクIceSpike</summary>
		protected CommandResultBaseData ValkyrieIceSpikeExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Shares EnergyBombRExecution with the Z slash and the lance.
			return this.EnergyBombRExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 戦乙女・アイススパイクIceSpike

		#region 狩人・封魔の一射BulletSeal
		/// <summary>狩人・封魔の一射BulletSeal</summary>
		protected CommandResultBaseData VampirehunterDevilSealShotExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Plain delegation to the shared targeted-attack executor.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 狩人・封魔の一射BulletSeal
		
		#region 狩人・爆裂ボルトBurstBolt
		/// <summary>狩人・爆裂ボルトBurstBolt</summary>
		protected CommandResultBaseData VampirehunterExplosionBoltExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			// Plain delegation to the shared targeted-attack executor.
			return this.TargetAllowExecution(cmdRes,cmdResult,myTeam,myPlayer,targetTeam);
		}
		#endregion 狩人・爆裂ボルトBurstBolt
		
		#region 占い師・運気ダダ下げPulling the luck of
		/// <summary>占い師・運気ダダ下げPulling the luck of</summary>
		protected virtual CommandResultBaseData FortunetellerLosePowerExecution(CommandReservation cmdRes
			,CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){

			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// Collects hit teams over every hit area with the same de-duplication as the thunder
			// fist. This handler records no damage or effect itself.
			commandResult.Clear();
			//命中判定のあったチーム（敵のみ）
			this.mCmdExeHitTeamList.Clear();

			//判定する
			for(int i = 0 ; i < cmdRes.mHitAreaList.Count ; i++){
				TeamCtrl[] check = CollisionSphereRange(myTeam,cmdRes.mHitAreaList[i].mPosition,cmdRes.mHitAreaList[i].mRange,targetTeam,false);
				if (check != null) {
					for (int j = 0; j < check.Length; j++) {
						// A team found in more than one area is listed once.
						if (!this.mCmdExeHitTeamList.Contains(check[j])) {
							// 重複していないチームだけ追加する（念の為、重複を排除する）
							this.mCmdExeHitTeamList.Add(check[j]);
						}
					}
				}
			}

			//実行チームのコマンドバフ取得
			EffectMixGive commonEffectMixMyTeam = GetEffectMixGive(myTeam,myPlayer
				,cmdRes.CommandId,CommandObjectID.INVALID);


			if (this.mCmdExeHitTeamList != null && 0 < this.mCmdExeHitTeamList.Count) {
				for(int i=0;i<this.mCmdExeHitTeamList.Count;i++){
					// Each hit team gets an entry with nothing attached. Any change to those teams
					// is left to FortunetellerLosePowerExecutionReflect, which receives this
					// buffer.
					GetAndSetTeamInfo(commandResult,this.mCmdExeHitTeamList[i].TeamId);
				}
			}

			FortunetellerLosePowerExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);

			// Returns the buffer holding one empty entry per hit team.
			return commandResult;
		}
		#endregion 占い師・運気ダダ下げPulling the luck of
		
		#region 占い師・運命掻き寄せSwallow fate
		/// <summary>占い師・運命掻き寄せSwallow fate</summary>
		protected virtual CommandResultBaseData FortunetellerScoopUpFateExecution(CommandReservation cmdRes,
			CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){
			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// Self HEAL from the FOR_REST group with param1 0.3, which is lower than the 0.5 that
			// the fire handler's HEAL uses.
			commandResult.Clear();

			//結果のチーム情報に対し
			ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(commandResult,myTeam.TeamId);

			const EffectGroupID EFFID_GROUP = EffectGroupID.FOR_REST;
			const EffectID EFFID_EFF = EffectID.HEAL;
			//エフェクト登録
			EffectSetData effSetData = new EffectSetData{
				effectGroupId = EFFID_GROUP,
				effectId = EFFID_EFF,
				countdownMs = MstEffectData.Instance.GetData(EFFID_GROUP,EFFID_EFF).EffectTime,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				param1 = 0.3f,
			};
			SetAddEffectData(effSetData,resTeamInfo);

			//実戦中の場合、対象チームのロック対象チェックを行う
			CommonExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);
			// Returns the shared buffer with the caster's single HEAL entry.
			return commandResult;
		}
		#endregion 占い師・運命掻き寄せSwallow fate
		
		#region 暗黒騎士・暗黒領域Dark face Kuro
		/// <summary>暗黒騎士・暗黒領域Dark face Kuro</summary>
		protected virtual CommandResultBaseData DarkknightDarknessExecution(CommandReservation cmdRes
			,CommandResult cmdResult,TeamCtrl myTeam,Player myPlayer,TeamCtrl targetTeam){

			//実行結果情報
			CommandResultBaseData commandResult = this.mCommandResData;
			// Copies status effects from every team hit in the first area onto the caster's own
			// result entry. The targets get entries, but nothing is written to them here.
			commandResult.Clear();
			//命中判定のあったチーム（敵のみ）
			this.mCmdExeHitTeamList.Clear();
			//実行チームのコマンドバフ取得
			EffectMixGive commonEffectMixMyTeam = GetEffectMixGive(myTeam,myPlayer
				,cmdRes.CommandId,CommandObjectID.INVALID);
//判定する
			TeamCtrl[] check = CollisionSphereRange(myTeam,cmdRes.mHitAreaList[0].mPosition,cmdRes.mHitAreaList[0].mRange,targetTeam,false);
			if (check != null) {
				this.mCmdExeHitTeamList.AddRange(check);
			}

			if (this.mCmdExeHitTeamList != null && 0 < this.mCmdExeHitTeamList.Count) {
				// lasterUpper turns true once any condition has been copied in this call and is
				// not reset between targets. Under the ORDER rule, this allows at most one
				// condition across all targets.
				bool lasterUpper = false;
				//受けるダメージのパラメータを設定
				//無し
				//結果格納チーム（自身）取得
				ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(commandResult,myTeam.TeamId);

				int teamCnt = this.mCmdExeHitTeamList.Count;
				for(int i = 0 ; i < teamCnt ; i++ ){
					TeamCtrl teamInfoTarget = this.mCmdExeHitTeamList[i];
					//結果のチーム情報に対し
					ResultTeamInfo targetResTeamInfo = GetAndSetTeamInfo(commandResult,teamInfoTarget.TeamId);
					// The effects copied from targets are recorded on the user's own team entry,
					// not on the target's. targetResTeamInfo only makes sure each target has an entry.
					ResultDamageInfo damageInfo = resTeamInfo.GetDamageInfo(myTeam.TeamId);
					// Every effect that the target currently carries is examined. Only the
					// CONDITION, LV_UP and LV_DOWN types can produce a copy.
					foreach(var effectTarget in teamInfoTarget.mCommonEffectList){
						EffectSetData effSetData = new EffectSetData();
						switch(effectTarget.EffectType){
						case EffectType.CONDITION:
							{
								// teamOrder means the caster holds an ORDER effect; fullMember
								// means the caster already has some CONDITION effect.
								bool teamOrder = myTeam.mCommonEffectList.Exists(data => data.EffectId == EffectID.ORDER);
								bool fullMember = myTeam.mCommonEffectList.Any(data => data.EffectType == EffectType.CONDITION);
								//指揮官を仲間に入れているときは、状態異常が無く１度きりのみ
								if(teamOrder && (fullMember || lasterUpper)){
									// With ORDER present, copying stops once the caster has a
									// condition or one was copied earlier in this call. This break
									// leaves the outer switch with the blank record from the top
									// of the loop, the same value the default branches produce.
									// Example: the caster has ORDER and no condition, and the
									// target has PARALYSIS then POISON. Paralysis is copied,
									// lasterUpper turns true, and poison is dropped.
									break;
								}
							}
							//状態異常を付与
							switch(effectTarget.EffectId){
							// Known conditions are rebuilt for the caster by their factory methods
							// instead of being cloned. Each one also sets a bit in the caster's
							// damage info: 4 for paralysis, 8 for poison, 16 for ice crack.
							case EffectID.PARALYSIS:
								effSetData = CreateParalysisEffectData(myTeam);
								damageInfo.effectBitArray |= 4ul;
								break;
							case EffectID.POISON:
								effSetData = CreatePoisonEffectData(myTeam,myTeam,myPlayer);
								damageInfo.effectBitArray |= 8ul;
								// Poison keeps the target's Param1 and Param2, so the copy has the
								// strength of its source. The other two conditions use only what
								// their factories set.
								effSetData.param1 = effectTarget.Param1;
								effSetData.param2 = effectTarget.Param2;
								break;
							case EffectID.ICE_CRACK:
								effSetData = CreateIceCrackEffectData(myTeam);
								damageInfo.effectBitArray |= 16ul;
								break;
							// Any other condition id gives a blank record, which the INVALID
							// checks below skip.
							default:
								effSetData = new EffectSetData();
								break;
							}
							// The copy keeps the time left on the target's effect, and then
							// CheckAndSetResist applies the caster's resistance. lasterUpper is
							// set only here, so an unknown condition does not count toward the
							// ORDER limit.
							if(effSetData.effectId != EffectID.INVALID){
								//時間設定
								effSetData.countdownMs = effectTarget.CountdownMs;
								//状態異常耐性を適用
								effSetData = CheckAndSetResist(effSetData,myTeam);
								lasterUpper = true;
							}
							break;
						// Level up and level down effects are cloned field by field, including
						// their passive flag, countdown and both params.
						case EffectType.LV_UP:
						case EffectType.LV_DOWN:
							//エフェクトを引継ぐ
							effSetData = new EffectSetData();
							effSetData.effectGroupId = effectTarget.EffectGroupId;
							effSetData.effectId = effectTarget.EffectId;

							effSetData.passiveFlg = effectTarget.PassiveFlg;
							effSetData.countdownMs = effectTarget.CountdownMs;
							effSetData.param1 = effectTarget.Param1;
							effSetData.param2 = effectTarget.Param2;

							//設置者上書き
							effSetData.setTeamId = effectTarget.SetTeamId;
							effSetData.setUserId = effectTarget.SetUserId;

							//対象者のみ設置者上書き
							if(effectTarget.UserId != 0){
								// userId becomes the caster's user only when the source effect
								// names a user (UserId not 0). Otherwise it keeps the blank
								// record's value.
								effSetData.userId = myPlayer.UserId;
							}
							break;
						default:
							effSetData = new EffectSetData();
							break;
						}
						// Only records with a real effect id are added, and all of them go to the
						// caster's entry.
						if(effSetData.effectId != EffectID.INVALID){
							SetAddEffectData(effSetData,resTeamInfo);
						}
					}
				}
			}

			// The reflect step receives the buffer holding the caster's copied effects and the
			// targets' entries.
			DarkknightDarknessExecutionReflect(cmdRes,commandResult,myTeam,myPlayer,targetTeam);

			return commandResult;
		}
		#endregion 暗黒騎士・暗黒領域Dark face Kuro
	}
}
