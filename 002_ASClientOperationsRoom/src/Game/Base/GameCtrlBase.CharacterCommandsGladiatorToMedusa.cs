/*
 * Resolves what each character's commands do once they fire, from the swordsman through the
 * snake-haired fighter, turning a CommandReservation into a result record of per-team effects,
 * damage or a chosen command. Most handlers follow one pattern: clear the shared result member
 * (mCommandResData or mCommandResCmdNumData), gather hit teams into the shared mCmdExeHitTeamList,
 * attach EffectSetData or damage per team through GetAndSetTeamInfo, then hand everything to a
 * reflect method. Because the result object and hit list are members that are cleared and
 * refilled, each call overwrites what the previous one built. Many commands reuse a generic
 * executor such as EnergyBombRExecution, TargetAllowExecution, CleaveExecution or
 * ShieldBreakExecution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;
namespace ASClientOperations.Room.Game.Base
{
	public partial class GameCtrlBase : ReuseObject
	{
		//! 剣士
		//!//!連鎖剣
		protected virtual CommandResultBaseData GladiatorChainHoldExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();
			// The hit list is a shared member, so it is emptied first; otherwise teams hit by the
			// previous command would still be in it.
			mCmdExeHitTeamList.Clear();

			//! ミックスエフェクトによるパラメータ加工
			var effectMixGive = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);

			// リストの取得
			var hitTeams = CollisionSphereRange(myTeam, cmdRes.mHitAreaList[0].mPosition, cmdRes.mHitAreaList[0].mRange, targetTeam);

			// 当たり判定の結果をメンバ変数にコピー
			if (hitTeams != null)
			{
				// Copies the sphere hits into the member list, so the later loop reads one list
				// whether or not the collision returned null.
				mCmdExeHitTeamList.AddRange(hitTeams);
			}

			// 剣の効果付与
			if ((mCmdExeHitTeamList != null) && (mCmdExeHitTeamList.Count > 0)) {
				// A single result entry for the caster's team is fetched once, outside the loop,
				// so every hit team's caster-side effect lands in the same entry.
				var mySetData = GetAndSetTeamInfo(retVal, myTeam.TeamId);
				// fx_m is the effect the caster's own team receives for each hit team.
				var fx_m = MstEffectData.Instance.GetData(EffectGroupID.DA2_CL_DEF_SHIELD, EffectID.CL_EFF_CHAIN);
				// fx_s is the effect each hit team receives.
				var fx_s = MstEffectData.Instance.GetData(EffectGroupID.DA2_CL_ATK_SWORD, EffectID.CL_EFF_CHAIN);
				// Each hit team adds two effects: one on the hit team and one on the caster's
				// team, so three hits give the caster's team three fx_m entries.
				for (int i=0; i<mCmdExeHitTeamList.Count; i+=1)
				{
					var team = mCmdExeHitTeamList[i];
					// Returns the existing entry for this team in retVal, or creates one.
					var setData = GetAndSetTeamInfo(retVal, team.TeamId);
					// 防御側ヒット者
					var subset = new EffectSetData() {
						effectGroupId = fx_s.EffectGroupId,
						effectId = fx_s.EffectId,
						countdownMs = fx_s.EffectTime,
						passiveFlg = fx_s.PassiveFlg,
						userId = 0,
						setTeamId = myTeam.TeamId,
						setUserId = myPlayer.UserId,
						targetTeamId = myTeam.TeamId,
					};
					// The hit team gets fx_s with targetTeamId set to the caster's team, linking
					// it back to the caster.
					this.SetAddEffectData(subset, setData);
					// 攻撃側ヒット者
					var set = new EffectSetData() {
						effectGroupId = fx_m.EffectGroupId,
						effectId = fx_m.EffectId,
						countdownMs = fx_m.EffectTime,
						passiveFlg = fx_m.PassiveFlg,
						userId = 0,
						setTeamId = myTeam.TeamId,
						setUserId = myPlayer.UserId,
						targetTeamId = team.TeamId,
					};
					// The caster's team gets fx_m with targetTeamId set to the hit team, so each
					// fx_m entry points at a different chained team.
					this.SetAddEffectData(set, mySetData);
				}
			}

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// This is the shared member, so its contents are replaced by the next handler that
			// clears it.
			return retVal;
		}
		//!//!連鎖突進
		protected CommandResultBaseData GladiatorJerkChainExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic EnergyBombR command.
			return EnergyBombRExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}

		//! ライカンスロープ
		//!//!クロススラッシュ
		protected CommandResultBaseData WarewolfCrossSlashExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic EnergyBombR command.
			return EnergyBombRExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}
		//!//!咆哮
		//! 移動速度・体幹減少.
		protected virtual CommandResultBaseData WarewolfHowlingExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();
			// Emptied so only this command's box hits are processed.
			mCmdExeHitTeamList.Clear();

			//! ミックスエフェクトによるパラメータ加工
			var effectMixGive = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);

			// リストの取得
			var hitTeams = CollisionBoxShortRange(myTeam, cmdRes.mHitAreaList[0].mPosition, cmdRes.mHitAreaList[0].mRange, cmdRes.mAddHitAreaX);

			// 当たり判定の結果をメンバ変数にコピー
			if (hitTeams != null)
			{
				// Box hits are extended by cmdRes.mAddHitAreaX, unlike the sphere-based handlers
				// above.
				mCmdExeHitTeamList.AddRange(hitTeams);
			}

			// 効果付与
			if ((mCmdExeHitTeamList != null) && (mCmdExeHitTeamList.Count > 0)) {
				// Every team in the box receives the same howling effect; with no hits, the result
				// holds no team entries and only the reflect step runs.
				for (int i=0; i<mCmdExeHitTeamList.Count; i+=1)
				{
					var team = mCmdExeHitTeamList[i];
					var setData = GetAndSetTeamInfo(retVal, team.TeamId);
					// The master record is looked up again for each team; it depends only on
					// constants, so every team gets identical values.
					var effectMaster = MstEffectData.Instance.GetData(EffectGroupID.DE1_WL_WOLF2, EffectID.WL_EFF_HOWLING);
					// No targetTeamId is set here, unlike the chain handler.
					var set = new EffectSetData() {
						effectGroupId = effectMaster.EffectGroupId,
						effectId = effectMaster.EffectId,
						passiveFlg = effectMaster.PassiveFlg, 
						countdownMs = effectMaster.EffectTime,
						userId = 0,
						setTeamId = myTeam.TeamId,
						setUserId = myPlayer.UserId,
					};
					// Adds the effect to the hit team's own entry.
					this.SetAddEffectData(set, setData);
				}
			}

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			return retVal;
		}

		//! 樽ロボット
		//!//!炎熱射
		protected CommandResultBaseData BarrelrobotFlameRadiationExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic EnergyBombF command.
			return EnergyBombFExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}
		//!//!炎の加護
		//! 指定一人のクールタイム短縮　デバフ付与.
		protected virtual CommandResultBaseData BarrelrobotFireBoostExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();

			// Both effects go to the caster's own team only; no collision is done.
			var mySetData = GetAndSetTeamInfo(retVal, myTeam.TeamId);

			// 追いつきの計算
			var masterTreasureTeam = GetTeam(mTreasure.mOwnerTeamId);
			// Catch-up time between the treasure owner's team and the caster's team is computed
			// with 0.25 and 10 in the advancing direction; its result is kept in a local that
			// nothing reads afterwards.
			var eataTime = GetTimeToCatchUp(
				masterTreasureTeam, myTeam, 0.25, 10, AvailableCatchUpDirection.ADVANCING);

			// CT配布
			var cooldownSet = new EffectSetData() {
				effectGroupId = MstEffectData.Instance.GetData(EffectGroupID.DA1_BAR_SELF, EffectID.DECREASE_CD_60SEC_RECOVER).EffectGroupId,
				effectId = MstEffectData.Instance.GetData(EffectGroupID.DA1_BAR_SELF, EffectID.DECREASE_CD_60SEC_RECOVER).EffectId,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				passiveFlg = MstEffectData.Instance.GetData(EffectGroupID.DA1_BAR_SELF, EffectID.DECREASE_CD_60SEC_RECOVER).PassiveFlg,
				param1 = 10,
			};
			// The cooldown effect carries param1 = 10 and no countdown, so its duration comes from
			// whatever reads the effect rather than from the master EffectTime.
			this.SetAddEffectData(cooldownSet, mySetData);

			// 燃焼法則
			var damageSet = new EffectSetData() {
				effectGroupId = MstEffectData.Instance.GetData(EffectGroupID.DA1_BAR_SELF, EffectID.DAMAGE).EffectGroupId,
				effectId = MstEffectData.Instance.GetData(EffectGroupID.DA1_BAR_SELF, EffectID.DAMAGE).EffectId,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				passiveFlg = MstEffectData.Instance.GetData(EffectGroupID.DA1_BAR_SELF, EffectID.DAMAGE).PassiveFlg,
			};
			// The damage effect is added to the caster's team after the cooldown one, so both
			// appear in that order in the same entry.
			this.SetAddEffectData(damageSet, mySetData);

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// Returns the cleared-and-filled shared result.
			return retVal;
		}

		//! シンドバット
		//!//!強奪
		protected virtual CommandResultBaseData SindbadRobberyExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResCmdNumData ;

			// 初期化
			retVal.Clear();
			// Uses the command-number result member, which carries a userId and commandNumber in
			// addition to team info.
			mCmdExeHitTeamList.Clear();

			// リストの取得
			var hitTeams = CollisionSphereRange(myTeam, cmdRes.mHitAreaList[0].mPosition, cmdRes.mHitAreaList[0].mRange, targetTeam);

			// 当たり判定の結果をメンバ変数にコピー
			if (hitTeams != null)
			{
				// Sphere hits against targetTeam become the candidates for the theft.
				mCmdExeHitTeamList.AddRange(hitTeams);
			}

			// コマンド強奪の計算
			if ((mCmdExeHitTeamList != null) && (mCmdExeHitTeamList.Count > 0)) {
				// Each hit team is scanned in turn; retVal.userId and commandNumber are
				// overwritten per team that has candidates, so the last such team in list order
				// decides the outcome.
				for (int i=0; i<mCmdExeHitTeamList.Count; i+=1)
				{
					var team = mCmdExeHitTeamList[i];
					// Creates a result entry for every hit team even when nothing is stolen from
					// it.
					var sets = GetAndSetTeamInfo(retVal, team.TeamId);
					// users and allStates are filled in lockstep, so index n in one matches index
					// n in the other.
					var users  = new List<Player>();
					var allStates = new List<CommandState>();
					// The ByAL pair collects unique commands that are not ready, also kept
					// index-aligned.
					var usersByAL  = new List<Player>();
					var allStatesByAL = new List<CommandState>();
					for (int j=0; j<team.mPlayerList.Count; j+=1)
					{
						var player = team.mPlayerList[j];
						// Every command slot of every player on the team is checked.
						for (int k=0; k<player.CommandStateArray.Count; k+=1)
						{
							var state = player.CommandStateArray[k];
							// ここでユニークかの判定と貼り付けしているコマンドIDのステータスをみて対象のみ格納
							if (IsUniqueCommand (state))
							{
								// Ready commands go to the first pair; anything else goes to the
								// ByAL pair.
								if (state.IsReady)
								{
									// READYだったらそのままuserId、commandIdを入れる
									allStates.Add(state);
									// A player is added once per qualifying command, so a player
									// with two ready unique commands is twice as likely to be
									// picked.
									users.Add(player);
								} else {
									// ALだったら、ALの終了時間を求めて、強奪した時に渡すコマンドにはALの終了時間がくっつった状態でわたる
									allStatesByAL.Add(state);
									usersByAL.Add(player);
								}
							}
						}
					}
					// Ready commands take priority: the not-ready pair is used only when no ready
					// unique command exists on the team.
					var retStates = (List<CommandState>)null;
					var retUsers = (List<Player>)null;
					if (allStates.Count > 0)
					{
						retStates = allStates;
						retUsers = users;
					}
					else
					{
						// Falls back to commands that are not ready; this pair may also be empty.
						retStates = allStatesByAL;
						retUsers = usersByAL;
					}
					// ランダムでどのプレイヤーのコマンドを奪ってやろうか？
					if ((retUsers.Count>0) && (retStates.Count>0))
					{
						// Random index in [0, Count); for three candidates it yields 0, 1 or 2,
						// and the same index selects both the player and the command.
						var index = GetRand().Next(0, retUsers.Count);
						// The player and command slot are written into the result for the reflect
						// step.
						retVal.userId = retUsers[index].UserId;
						// If no team yields a candidate, userId and commandNumber keep their
						// cleared values.
						retVal.commandNumber = retStates[index].CommandNumber;
					}
				}
			}

			//! 更新処理反映
			SindbadRobberyExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// The result, possibly with no chosen command, goes through the robbery-specific
			// reflect method instead of the common one.
			return retVal;
		}
		//!//!波の迎え
		protected CommandResultBaseData SindbadBringWaveExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic TargetAllow command.
			return TargetAllowExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}

		//! ドラグーン
		//!//!神龍の咆哮
		protected CommandResultBaseData DragoonDragonShoutExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// コマンドオブジェクト発生
			var setData = new CommandObjectSetData()
			{
				commandObjectId = CommandObjectID.DRAGOON_DRAGON_SHOUT,
				commandObjectIndex = cmdRes.CommandReservationIndex,
				teamId = myTeam.TeamId,
				userId = myPlayer.UserId,
				targetTeamId = myTeam.TeamId,
				massRate = 1.8f,
				position = myTeam.mVehicle.mPosition,
				moveData = new MoveFocus() { mOffset = Vector3.ZERO, mTeamId = myTeam.TeamId,},
			};
			// Spawns a command object at the caster's vehicle, tracking the caster's own team with
			// zero offset and mass rate 1.8; its later behaviour belongs to that object.
			SetCommandObjectForExucution(setData);

			// 共通反映処理
			CommonExecutionReflect(cmdRes, null, myTeam, myPlayer, null);
			// No per-team result is built here; the common reflect runs with null result and null
			// target, and null is returned.
			return null;
		}
		//!//!毒竜の息吹
		protected CommandResultBaseData DragoonPoisonDragonBreathExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic Cleave command.
			return CleaveExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
		}

		//! 聖騎士
		//!//!聖なる光剣
		protected virtual CommandResultBaseData GeneralHolyBladeChargeExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();

			// Charging only unlocks GENERAL_HOLY_BLADE_ATTACK for this player; the attack itself
			// is resolved when that command executes.
			SetActivateCommand (myTeam, myPlayer, ASBattleMasterData.CommandID.GENERAL_HOLY_BLADE_ATTACK);

			// Returns the cleared result without calling the common reflect step.
			return retVal;
		}
		/// <summary>
		/// The follow-up attack unlocked by the charge, resolved as a Cleave.
		/// </summary>
		protected CommandResultBaseData GeneralHolyBladeAttackExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			return CleaveExecution( cmdRes, cmdResult, myTeam, myPlayer, targetTeam );
		}
		//! 聖なる光剣の威力演算
		//! プレイヤー全体の与ダメージを演算してから、差分を
		protected virtual float GeneralHolyBladeDamageCalc (TeamCtrl myTeam)
		{
			// たくさん振ってほしいので、武器の基礎ダメージをレベル依存で増減して計算する。
			float patBase = myTeam.mPlayerList.Select(player => {
				// Per-player base is 600 scaled by 0.5 + 0.05 × Level: level 0 gives 300, level 10
				// gives 600, level 20 gives 900.
				return 600 * (player.Level * 0.05f + 0.5f);
			}).Sum();
			// Subtracts the team's summed base from its max HP and multiplies by 2.5; with four
			// level-10 players (2400) and mMaxHP 10000 this gives (10000 − 2400) × 2.5 = 19000,
			// and it goes negative when the summed base exceeds max HP.
			return (myTeam.mMaxHP - patBase) * 2.5f;
		}

		//! 聖騎士
		//!//!聖なる盾
		protected virtual CommandResultBaseData GeneralShieldOfLightExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();

			// リストの取得
			var mySetData = GetAndSetTeamInfo(retVal, myTeam.TeamId);

			// 聖なる盾演出生成
			var set = new EffectSetData() {
				effectGroupId = EffectGroupID.DA2_PA_ATK_SHIELD,
				effectId = EffectID.DEC_DAMAGE_VICT_30PERCENT,
				countdownMs = MstEffectData.Instance.GetData(EffectGroupID.DA2_PA_ATK_SHIELD, EffectID.DEC_DAMAGE_VICT_30PERCENT).EffectTime,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				param1 = 0.3f,
			};
			// The shield goes on the caster's own team with param1 0.3, paired with the 30 percent
			// damage-reduction effect ID.
			this.SetAddEffectData(set, mySetData);

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// Returns the shared result after the common reflect step.
			return retVal;
		}

		//! 格闘
		//!//!金剛力
		protected virtual CommandResultBaseData MuscleGirlPowerOfKongouExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();

			// リストの取得
			var mySetData = GetAndSetTeamInfo(retVal, myTeam.TeamId);

			// 金剛力演出生成
			var set = new EffectSetData() {
				effectGroupId = EffectGroupID.DA2_MAS_BUFF,
				effectId = EffectID.MUS_EFF_KONGOU,
				countdownMs = MstEffectData.Instance.GetData(EffectGroupID.DA2_MAS_BUFF, EffectID.MUS_EFF_KONGOU).EffectTime,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
			};
			// Only the caster's team gets the buff; duration comes from the master EffectTime.
			this.SetAddEffectData(set, mySetData);

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// Returns the shared result after the common reflect step.
			return retVal;
		}

		//! プリースト
		//!//!大地の聖母の加護
		protected virtual CommandResultBaseData PriestProtectionOfHolymotherExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResCmdNumData ;

			// 初期化
			retVal.Clear();

			// リストの取得
			var mySetData = GetAndSetTeamInfo(retVal, myTeam.TeamId);

			// Zero with a null list means no target was found; the command fields are then left as
			// cleared.
			UInt64 targetUserId = 0;
			// Stays null until the first qualifying command is found, which is what the later
			// check relies on.
			var targetCommandNumberList = (List<byte>)null;

			// 対象一人を選ぶ
			for (int i=0; i<myTeam.mPlayerList.Count; i+=1)
			{
				var player = myTeam.mPlayerList[i];
				// Matches team members that share the caster's UniqueUserId but have a different
				// UserId, so the caster's own entry is skipped.
				if ((player.UniqueUserId == myPlayer.UniqueUserId) && (player.UserId != myPlayer.UserId))
				{
					// With more than one matching player, targetUserId ends as the last one in
					// list order.
					targetUserId = player.UserId;
					// The command list is appended to for every matching player, not reset per
					// player.
					for (int k=0; k<player.CommandStateArray.Count; k+=1)
					{
						var state = player.CommandStateArray[k];
						// ユニークなやつと、レディの時は切れないので、統合する
						if ((IsUniqueCommand (state)) && (state.IsReady == false))
						{
							// Created lazily so that a non-null list always holds at least one
							// entry.
							if (targetCommandNumberList == null)
							{
								targetCommandNumberList = new List<byte>();
							}
							// Only unique commands that are not ready qualify, the opposite of the
							// robbery handler's preference.
							targetCommandNumberList.Add(state.CommandNumber);
						}
					}
				}
			}
			//  ユーザーは選ばれた時点で確定している。
			// 対象の中から一つを選ぶ
			// ランダムで誰かの行動を強制的に切り替えようか？
			if (targetCommandNumberList != null)
			{
				// Random index in [0, Count); the list is non-empty here, so the range is valid.
				var index = GetRand().Next(0, targetCommandNumberList.Count);
				retVal.userId = targetUserId;
				// The chosen command number is paired with targetUserId for the reflect step.
				retVal.commandNumber =
					targetCommandNumberList[index];
			}

			//! 更新処理反映
			PriestPrayExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// Returned after the priest-specific reflect step instead of the common one.
			return retVal;
		}
		//!//!拒絶の祈り
		protected CommandResultBaseData PriestRejectionPrayExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic EnergyBombR command.
			return EnergyBombRExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}

		//! ミノタウロス
		//!//!剣折り
		protected virtual CommandResultBaseData MinotaurSwordBreakerExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();
			// Emptied so only this command's box hits are processed.
			mCmdExeHitTeamList.Clear();

			//! ミックスエフェクトによるパラメータ加工
			var effectMixGive = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);

			// リストの取得
			var hitTeams = CollisionBoxShortRange(myTeam, cmdRes.mHitAreaList[0].mPosition, cmdRes.mHitAreaList[0].mRange, cmdRes.mAddHitAreaX);

			// 当たり判定の結果をメンバ変数にコピー
			if (hitTeams != null)
			{
				// Box hits extended by cmdRes.mAddHitAreaX become the targets.
				mCmdExeHitTeamList.AddRange(hitTeams);
			}

			// ヒットが存在していれば、発動
			// 剣の効果付与
			if ((mCmdExeHitTeamList != null) && (mCmdExeHitTeamList.Count() > 0)) {
				// Every hit team receives the same buff-removal effect; Count() here yields the
				// list's count.
				for (int i=0; i<mCmdExeHitTeamList.Count(); i+=1)
				{
					var team = mCmdExeHitTeamList[i];
					var setData = GetAndSetTeamInfo(retVal, team.TeamId);
					// Looked up per team, but with constant IDs, so each team gets identical
					// values.
					var effectMaster = MstEffectData.Instance.GetData(EffectGroupID.DE2_MT_BUFF, EffectID.MT_EFF_DIS_BUF);
					// The effect is owned by the caster but applied to the hit team's entry.
					var set = new EffectSetData() {
						effectGroupId = effectMaster.EffectGroupId,
						effectId = effectMaster.EffectId,
						passiveFlg = effectMaster.PassiveFlg, 
						countdownMs = effectMaster.EffectTime,
						userId = 0,
						setTeamId = myTeam.TeamId,
						setUserId = myPlayer.UserId,
					};
					// Adds the effect to the hit team's own entry.
					this.SetAddEffectData(set, setData);
				}
			}

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// Returns the shared result after the common reflect step.
			return retVal;
		}
		//!//!牛頭の強靭
		//! 移動速度・体幹減少.
		protected virtual CommandResultBaseData MinotaurUshionisObstinacyExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();
			// 自チームのリスト取得
			var mySetData = GetAndSetTeamInfo(retVal, myTeam.TeamId);

			// 牛頭の強靭演出生成
			var set = new EffectSetData() {
				effectGroupId = EffectGroupID.DE3_MT_BUFF,
				effectId = EffectID.MT_EFF_TOUOUL,
				countdownMs = MstEffectData.Instance.GetData(EffectGroupID.DE3_MT_BUFF, EffectID.MT_EFF_TOUOUL).EffectTime,
				passiveFlg = true,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
			};
			// Only the caster's team gets this effect, with passiveFlg forced to true instead of
			// read from the master.
			this.SetAddEffectData(set, mySetData);
			
			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);
			
			// Returns the shared result after the common reflect step.
			return retVal;
		}

		//! アルケミスト
		//!//!フローラルキュア
		protected virtual CommandResultBaseData AlchemistFloralCureExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 更新処理反映
			AlchemistDebuffCureExecutionReflect(cmdRes, null, myTeam, myPlayer, targetTeam);

			// All work happens in the alchemist-specific reflect method, which receives a null
			// result; null is returned.
			return null;
		}
		//!//!ツタゾーン
		protected CommandResultBaseData AlchemistIvyZoneExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic TargetAllow command.
			return TargetAllowExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}

		//! イエティ
		//!//!トドメ投げ
		protected CommandResultBaseData YetiForeBreakThrowExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic ShieldBreak command.
			return ShieldBreakExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}
		//!//!背後トドメ投げ
		protected CommandResultBaseData YetiRearBreakThrowExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic ShieldBreak command, like the front throw.
			return ShieldBreakExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}

		//! 操り人形
		//!//!操り少女
		protected virtual CommandResultBaseData MarionetteGirlManipulateExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();

			// 探索中でトルココ以外のチーム
			// 自チーム以外のチーム
			// リストの取得
			TeamCtrl inventoryTeam = null;// 宣言してないと怒られる。
			// Stays 0 when no team qualifies; it is only used once a team is chosen.
			var inventoryTeamDirection = 0;
			// The treasure owner's team is the reference for both the filter and the direction.
			var treasureTeam = GetTeam(mTreasure.mOwnerTeamId);
			// Candidates exclude the treasure owner and the caster and must be in PLAY_QUEST; the
			// query is lazy and is evaluated again by each later Count and Where.
			var teams = mTeamCtrlList.Where(team => (team.TeamId != treasureTeam.TeamId) && (team.TeamId != myTeam.TeamId) && (team.MyState == TeamState.PLAY_QUEST));
			// With zero candidates nothing is chosen and no effect is added.
			var teamsLength = teams.Count();
			if (teamsLength > 0)
			{
				var rand = GetRand();
				var resultTeamIndex = rand.Next(0, teamsLength);
				// Takes the candidate whose position in the filtered sequence equals the random
				// index, the same element ElementAt would return.
				inventoryTeam = teams.Where((t, i) => {return i == resultTeamIndex;}).First(); // 絶対に一つの物しか入らないので。
				// Direction is +1 when the treasure team's X is greater than the chosen team's X,
				// otherwise -1 (equal positions give -1).
				inventoryTeamDirection = (treasureTeam.mVehicle.mPosition.X - inventoryTeam.mVehicle.mPosition.X) > 0 ? 1 : -1;
				// Catch-up time toward the treasure team is computed with 0.5 and 5 when
				// approaching; the returned value is not stored.
				GetTimeToCatchUp(
					treasureTeam, inventoryTeam, 0.5f, 5, AvailableCatchUpDirection.APPROACHING);
			}

			// 操っている系エフェクトらしい
			if (inventoryTeam != null) {
				// The effect is recorded on the chosen team's entry, not the caster's.
				var inventoryTeamSetData = GetAndSetTeamInfo(retVal, inventoryTeam.TeamId);
				var effectMaster = MstEffectData.Instance.GetData(EffectGroupID.DE4_MR_UN_OSAE, EffectID.MR_EFF_UN_OSAE);
				// No countdownMs is set, so the entry keeps that field's default.
				var inventoryTeamSet = new EffectSetData() {
					effectGroupId = effectMaster.EffectGroupId,
					effectId = effectMaster.EffectId,
					setTeamId = myTeam.TeamId,
					setUserId = myPlayer.UserId,
					passiveFlg = effectMaster.PassiveFlg,
					param1 = 10.0f * inventoryTeamDirection,
				};
				// param1 becomes +10 or -10, pushing toward the treasure team's side along X.
				this.SetAddEffectData(inventoryTeamSet, inventoryTeamSetData);
			}

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// Returns the shared result after the common reflect step.
			return retVal;
		}

		//! 砲撃手
		//!//!ボンバーショット
		protected virtual CommandResultBaseData CannoneerBomberShotExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();

			// 当たり判定の結果をメンバ変数にコピー
			// チームが同じだった場合ヒット結果に１足してはいけない
			mCmdExeHitTeamList.Clear();

			//! 当たり範囲用インデックス
			var i = 0;

			// Every hit area in the reservation is tested, not only the first as in most handlers
			// here.
			for (i = 0; (i < cmdRes.mHitAreaList.Count); i++)
			{
				// 対象取得
				var list = CollisionSphereRange(myTeam, cmdRes.mHitAreaList[i].mPosition, cmdRes.mHitAreaList[i].mRange, targetTeam);

				// 追加
				if (list != null)
				{
					// Merges this area's hits into the member list.
					for (var k = 0; k < list.Length; k++)
					{
						// Contains skips teams already hit by an earlier area, so a team inside
						// two spheres is damaged once.
						if (!mCmdExeHitTeamList.Contains(list[k])) { mCmdExeHitTeamList.Add(list[k]); }
					}
				}
			} // of for 

			//! ミックスエフェクトによるパラメータ加工
			var effectMixGive = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);

			//! ダメージ計算
			if (0 < this.mCmdExeHitTeamList.Count)
			{
				// パラメータの作出
				var param = new DamageParameters() {
					damageFactor = CommonMethods.DAMAGE_FACTOR_LARGE,
					damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM,
					damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM,
				};

				// Each unique hit team gets one damage calculation with the large factor, medium
				// vector and medium stop count.
				foreach (var ht in this.mCmdExeHitTeamList)
				{
					// 返却用の構造体の取得
					var resultTeamInfo = GetAndSetTeamInfo(retVal, ht.TeamId);

					// ミックスエフェクトによるパラメータ加工
					var mixEffectMixGive = GetEffectMixGive(effectMixGive, myTeam, myPlayer, ht, cmdRes.CommandId);
					// Receive-side mix modifiers come from the hit team's own effects.
					var mixEffectMixReceive = GetEffectMixReceive(ht, myTeam, cmdRes.CommandId);

					// Give modifiers are refined twice: first for this target and command, then by
					// the caster's team and player.
					mixEffectMixGive = GetEffectMixGive(mixEffectMixGive, myTeam, myPlayer);

					//! 演算処理
					resultTeamInfo = this.DamageCalculation(myTeam, myPlayer, ht, param, mixEffectMixGive, mixEffectMixReceive, resultTeamInfo, retVal);
				} // of foreach
			} // of if

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// Returns the shared result after the common reflect step.
			return retVal;
		}
		//!//!魔導アーム
		protected CommandResultBaseData CannoneerMagicArmExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic TargetAllow command.
			return TargetAllowExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}

		//! 鍛冶師
		//!//!見よ、超定着
		protected virtual CommandResultBaseData BlacksmithSuperAnnealExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();

			// リストの取得
			var mySetData = GetAndSetTeamInfo(retVal, myTeam.TeamId);

			// 壁演出生成
			var eff = new EffectSetData() {
				effectGroupId = EffectGroupID.DE3_BSM_DHOST_WAL,
				effectId = EffectID.BSM_EFF_DEFENCE,
				countdownMs = MstEffectData.Instance.GetData(EffectGroupID.DE3_BSM_DHOST_WAL, EffectID.BSM_EFF_DEFENCE).EffectTime,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				param1 = (float)CommonMethods.TOROKKO_SIZE.X,
			};
			// The wall effect uses one vehicle width (TOROKKO_SIZE.X) as param1 and is placed on
			// the caster's team.
			this.SetAddEffectData(eff, mySetData);

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// Returns the shared result after the common reflect step.
			return retVal;
		}
		//!//!ハンマーホームラン
		protected CommandResultBaseData BlacksmithHammerHomerunExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic EnergyBombR command.
			return EnergyBombRExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}

		//!//!バードマン
		//!//!クイック・アサルト
		//! 探索開始時に、トルココ側に強制的に移動する。
		protected virtual CommandResultBaseData BirdmanQuickAssaultExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();

			// 自チームのリスト取得
			var mySetData = GetAndSetTeamInfo(retVal, myTeam.TeamId);

			// The push applies only when the caster's team does not own the treasure; the owner
			// just gets an empty entry and the reflect step.
			if (mTreasure.mOwnerTeamId != myTeam.TeamId)
			{
				// 強制ノックバック演出生成
				// 横位置は進行距離に応じて移動する。
				var distance = (cmdRes.mHitAreaList[0].mPosition.X - myTeam.mVehicle.mPosition.X) / CommonMethods.TOROKKO_SIZE.X;
				// distance is the hit area's X offset from the caster's vehicle, measured in
				// vehicle widths; y = 0.025 × distance, so a hit area 4 widths ahead gives y =
				// 0.1.
				var y = 0.5 * 0.05 * distance;
				// The vector is (y, −0.14, 0); its size grows with distance, and a hit area behind
				// the vehicle gives a negative first component.
				var damageParameters = new DamageParameters {
					damageVector = new Vector3(y, -2 * 0.07, 0)
				};

				// ミックスエフェクトによるパラメータ加工
				var mixEffectMixGive = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);
				// Both give and receive modifiers use the caster's team, because it is both source
				// and target of this damage.
				var mixEffectMixReceive = GetEffectMixReceive(myTeam, myTeam, cmdRes.CommandId);

				//! 演算処理
				mySetData = this.DamageCalculation(myTeam, myPlayer, myTeam, damageParameters,
					mixEffectMixGive, mixEffectMixReceive, mySetData, retVal);
			}

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			return retVal;
		}
		//! 回復羽根の散布
		protected virtual CommandResultBaseData BirdmanHealingFeatherExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// 宣言
			var retVal = mCommandResData ;

			// 初期化
			retVal.Clear();

			// 自チームのリスト取得
			var mySetData = GetAndSetTeamInfo(retVal, myTeam.TeamId);

			//! ミックスエフェクトによるパラメータ加工
			var effectMixGive = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);
			// heal = base HP at the caster's level × HEAL_FACTOR × team size × (1 + healPowerUp) ×
			// 1.25 / 15; if base × factor were 300 with four players and no power-up, that gives
			// 300 × 4 × 1.25 / 15 = 100.
			var heal = CommonMethods.GetBasicParam(ParamKind.HP, myPlayer.Level) * CommonMethods.HEAL_FACTOR * myTeam.mPlayerList.Count * (1 + effectMixGive.healPowerUp) * 1.25f / 15.0f;
			// Rounds half away from zero, so 12.5 becomes 13.
			heal = (float)Math.Round(heal, MidpointRounding.AwayFromZero);
			// The rounded amount is stored in the caster team's damage info as a 16-bit integer.
			mySetData.GetDamageInfo(myTeam.TeamId, false).heal = (Int16)heal;

			// 回復追加
			var eff = new EffectSetData() {
				effectGroupId = EffectGroupID.DE4_BM_OWN_HEAL,
				effectId = EffectID.BM_EFF_HEAL,
				countdownMs = MstEffectData.Instance.GetData(EffectGroupID.DE4_BM_OWN_HEAL, EffectID.BM_EFF_HEAL).EffectTime - 1000,
				passiveFlg = false,
				setTeamId = myTeam.TeamId,
				setUserId = myPlayer.UserId,
				param1 = heal,
			};
			// The effect lasts 1000 ms less than the master EffectTime and carries the same heal
			// amount in param1.
			this.SetAddEffectData(eff, mySetData);

			//! 更新処理反映
			CommonExecutionReflect(cmdRes, retVal, myTeam, myPlayer, targetTeam);

			// Returns the shared result after the common reflect step.
			return retVal;
		}

		//! 弓兵
		//!//!フォースナイプ
		protected CommandResultBaseData ArcherForeSnipeExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic TargetAllow command.
			return TargetAllowExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}
		//!//!背後ナイプ
		protected CommandResultBaseData ArcherBackSnipeExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic TargetAllow command.
			return TargetAllowExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}

		//! アイスジェネラル
		//!//!シールド氷結ゾーン
		protected CommandResultBaseData IcegeneralShieldFreezingZoneExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// コマンドオブジェクト発生
			var setData = new CommandObjectSetData()
			{
				commandObjectId = CommandObjectID.ICE_SHIELD_FREEZING_ZONE,
				commandObjectIndex = cmdRes.CommandReservationIndex,
				teamId = myTeam.TeamId,
				userId = myPlayer.UserId,
				massRate = 1.8f,
				position = myTeam.mVehicle.mPosition,
				moveData = new MoveFocus() { mOffset = Vector3.ZERO, mTeamId = myTeam.TeamId,},
			};
			// Spawns the freezing-zone object at the caster's vehicle, following the caster's
			// team; unlike the dragoon object, no targetTeamId is set.
			SetCommandObjectForExucution(setData);

			// 共通反映処理
			CommonExecutionReflect(cmdRes, null, myTeam, myPlayer, null);
			// Only the common reflect runs, with null result and null target, and null is
			// returned.
			return null;
		}
		//!//!フリージングコール
		protected CommandResultBaseData IcegeneralFrigidCallExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic TargetAllow command.
			return TargetAllowExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}

		//! メドゥーサ
		//!//!蛇睨み
		protected CommandResultBaseData MedusaSnakeSightExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic TargetAllow command.
			return TargetAllowExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}
		//!//!蛇牙
		protected CommandResultBaseData MedusaSnakeAttackExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
		{
			// Same resolution as the generic EnergyBombR command.
			return EnergyBombRExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
		}
	}
}
