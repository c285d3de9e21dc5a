/*
 * Applies incoming damage to teams and keeps their timed effects. ReceiveDamage sends boss teams
 * to the overridable ReceiveDamageBoss hook. For other teams it applies HP loss through
 * ReflectDamage, knockback, a stop-stack effect, healing and action counters, then refreshes the
 * max-damage and largest-shield team flags. AddEffect either refreshes a matching entry or stores
 * a new one through SearchAndSet into the team's effect array and its common or move list. The
 * countdown methods tick those lists, and expired entries go through EndCountdownEffect, are
 * removed, then Released and Inited for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using ASBattleMasterData;
using ASClientOperations.Room.Event;

namespace ASClientOperations.Room.Game.Base
{
    public partial class GameCtrlBase : ReuseObject
    {
		/// <summary>
		/// チームが攻撃を受けたときの処理
		/// </summary>
		/// <param name="damageInfo"></param>
		/// <param name="receiveTeam"></param>
		/// <param name="giveTeam"></param>
		/// <param name="givePlayer"></param>
		/// <param name="commandId"></param>
		/// <param name="cmdObjId"></param>
		/// <param name="effectGroupId"></param>
		/// <param name="effectId"></param>
        protected void ReceiveDamage(ResultDamageInfo damageInfo, TeamCtrl receiveTeam, TeamCtrl giveTeam, Player givePlayer = null,
            CommandID commandId = CommandID.NONE, CommandObjectID cmdObjId = CommandObjectID.NONE,
            EffectGroupID effectGroupId = EffectGroupID.NONE, EffectID effectId = EffectID.NONE)
        {
            // The local damage is floored at zero for the log and the boss path. The counter check
            // further down reads damageInfo.damage directly, so a negative value there still means
            // no damage was dealt.
            int damage = damageInfo.damage;
            Vector3 damageVec = damageInfo.damageVec;
            int damageStopCount = damageInfo.damageStopCount;

            if (damage < 0)
            {
                damage = 0;
            }

            Log(LogLevel.INFO, "[ReceiveDamage]Damage[{0}]", damage);

            //ボスキャラ
            if (receiveTeam.TeamType == TeamType.BOSS)
            {
                // Boss teams take only this hook. None of the knockback, stop-stack, heal, counter
                // or ranking steps below run for them, and the base hook does nothing.
                ReceiveDamageBoss(damage, damageVec, receiveTeam, giveTeam, commandId);
            }
            else
            {
                //反射
                ReflectDamage(true, receiveTeam, damageInfo, commandId, cmdObjId, effectId);

                //車両に吹き飛ばされる影響を追加
                receiveTeam.mVehicle.DamageVector(damageVec);
                // brakePower scales the remaining movement. A value of 0.25 keeps 75% of the move
                // vector, 1 stops it, and 0 leaves it unchanged.
                receiveTeam.mVehicle.mMoveVector *= (1f - damageInfo.brakePower);

                //ダメージ影響回数をスタック
                
                if(damageStopCount > 0)
                {
                    // Each hit that carries a stop count queues a non-passive
                    // STOP_BY_ATTACK/STOP_STACK effect whose countdown is the stop count.
                    // CountdownEffect then ticks it down like any other effect.
                    EffectSetData effectSetData = new EffectSetData();
                    effectSetData.effectGroupId = EffectGroupID.STOP_BY_ATTACK;
                    effectSetData.effectId = EffectID.STOP_STACK;
                    effectSetData.passiveFlg = false;
                    effectSetData.countdownMs = damageStopCount;
                    AddEffect(receiveTeam, effectSetData);
                }

                //回復量
                if (damageInfo.heal >= 0)
                {
                    // Heals caused by a command or command object always show as BALLOON.
                    // Effect-caused heals show as TEXT only when no effect group is given. If the
                    // command, object and effect ids are all NONE, no heal runs even when heal is
                    // zero or more.
                    if (commandId != CommandID.NONE || cmdObjId != CommandObjectID.NONE)
                    {
                        RecoveryHpExecution(receiveTeam, damageInfo.heal, eRecoveryType.BALLOON);
                    }
                    else if(effectId != EffectID.NONE)
                    {
                        if (effectGroupId == EffectGroupID.NONE)
                        {
                            RecoveryHpExecution(receiveTeam, damageInfo.heal, eRecoveryType.TEXT);
                        }
                        else
                        {
                            RecoveryHpExecution(receiveTeam, damageInfo.heal, eRecoveryType.BALLOON);
                        }
                    }
                }

                // The condition holds when the raw damage is at least 0 or shields cut something.
                // A hit of -1 with a cut value of 0 leaves every counter untouched.
                if (damageInfo.damage > -1 || damageInfo.damageCutValue > 0)
                {
                    //ダメージ回数
                    //最大ダメージ値
                    if (effectId != EffectID.HP_DECAY) // 毒のダメージはダメカ，チーム与ダメには入れない
                    {
                        // The same damage value feeds both the hit count and the maximum-damage
                        // record of the giving team. The damage cut is credited to the receiving
                        // team.
                        ActionCounter(giveTeam, ActionId.GIVE_DAMAGE_COUNT, damageInfo.damage);
                        ActionCounter(giveTeam, ActionId.MAX_GIVE_DAMAGE, damageInfo.damage);
                        ActionCounter(receiveTeam, ActionId.RECEIVE_DAMAGE_COUNT, damageInfo.damage);
                        ActionCounter(receiveTeam, ActionId.DAMAGE_CUT_COUNT, damageInfo.damageCutValue);
                    }
                }

                //与有効ダメージ値が最大のチームを記憶する
                if (mMaxDamageTeam != null)
                {
                    // The flag is cleared first and set again at the end, so this code leaves
                    // isMaxDamage on at most the one team it stores. The holder switches to
                    // giveTeam only on a strictly higher MAX_GIVE_DAMAGE: holder 300, giver 450
                    // gives the giver; an equal 300 keeps the holder. A null giveTeam leaves the
                    // holder unchanged.
                    mMaxDamageTeam.isMaxDamage = false;

                    if (giveTeam != null && mMaxDamageTeam.mActionCountArray[(int)ActionId.MAX_GIVE_DAMAGE] < giveTeam.mActionCountArray[(int)ActionId.MAX_GIVE_DAMAGE])
                    {
                        mMaxDamageTeam = giveTeam;
                    }
                }

                if (mMaxDamageTeam == null || mMaxDamageTeam.IsRetire() == true)
                {
                    // A full rescan runs when there is no holder or the holder retired. Only
                    // non-retired teams with a positive count qualify, and because of the strict
                    // comparison the earliest team in mTeamCtrlList wins a tie. If no team
                    // qualifies, the holder stays null and no flag is set.
                    mMaxDamageTeam = null;

                    foreach (TeamCtrl teamCtrl in mTeamCtrlList)
                    {
                        if (teamCtrl.IsRetire() == false && teamCtrl.mActionCountArray[(int)ActionId.MAX_GIVE_DAMAGE] > 0)
                        {
                            if (mMaxDamageTeam == null || mMaxDamageTeam.mActionCountArray[(int)ActionId.MAX_GIVE_DAMAGE] < teamCtrl.mActionCountArray[(int)ActionId.MAX_GIVE_DAMAGE])
                            {
                                mMaxDamageTeam = teamCtrl;
                            }
                        }
                    }
                }

                if (mMaxDamageTeam != null)
                {
                    mMaxDamageTeam.isMaxDamage = true;
                }

                //避けた回数値が最大のチームを記憶する
                if (mLargestShieldTeam != null)
                {
                    // This follows the same pattern as the damage record above but uses
                    // DAMAGE_CUT_COUNT, the damage shields cut. It is refreshed on every hit a non-boss
                    // team receives.
                    mLargestShieldTeam.isLargestShield = false;

                    // The shield record is compared against the receiving team, because the damage
                    // cut is counted on the side that was hit.
                    if (receiveTeam != null && mLargestShieldTeam.mActionCountArray[(int)ActionId.DAMAGE_CUT_COUNT] < receiveTeam.mActionCountArray[(int)ActionId.DAMAGE_CUT_COUNT])
                    {
                        mLargestShieldTeam = receiveTeam;
                    }
                }

                // This rescan matches the damage-holder rescan: it skips retired teams and teams
                // with a zero count, and the first team in list order wins a tie.
                if (mLargestShieldTeam == null || mLargestShieldTeam.IsRetire() == true)
                {
                    mLargestShieldTeam = null;

                    foreach (TeamCtrl teamCtrl in mTeamCtrlList)
                    {
                        if (teamCtrl.IsRetire() == false && teamCtrl.mActionCountArray[(int)ActionId.DAMAGE_CUT_COUNT] > 0)
                        {
                            if (mLargestShieldTeam == null || mLargestShieldTeam.mActionCountArray[(int)ActionId.DAMAGE_CUT_COUNT] < teamCtrl.mActionCountArray[(int)ActionId.DAMAGE_CUT_COUNT])
                            {
                                mLargestShieldTeam = teamCtrl;
                            }
                        }
                    }
                }

                if (mLargestShieldTeam != null)
                {
                    mLargestShieldTeam.isLargestShield = true;
                }
            }
		}

		/// <summary>
		/// 反射ダメージを含んだチームのHPを返す
		/// </summary>
		/// <param name="isReflect"></param>
		/// <param name="receiveTeam"></param>
		/// <param name="damageInfo"></param>
		/// <param name="commandId"></param>
		/// <param name="cmdObjId"></param>
		/// <param name="effectId"></param>
		/// <returns></returns>
		private int ReflectDamage(bool isReflect, TeamCtrl receiveTeam, ResultDamageInfo damageInfo, CommandID commandId = CommandID.NONE , CommandObjectID cmdObjId = CommandObjectID.NONE, EffectID effectId = EffectID.NONE)
		{
			
			// The 9999 cap is written back into damageInfo before anything is read from it, so
			// every later step sees the capped amount.
			if(damageInfo.damage > 9999){
				damageInfo.damage = 9999;
			}
			// reflectHP starts from the current HP and is used only in preview mode (isReflect
			// false), where the team's real HP is not changed.
			int reflectHP = receiveTeam.mCurrentHP;
			int damage = damageInfo.damage;

			if(damage < 0){
				damage = 0;
			}

			// Poison never kills. At HP 5, a poison tick of 20 leaves HP at 1. A team already at 0
			// HP is skipped, so poison cannot bring it back to 1.
			if (effectId == EffectID.HP_DECAY) // 毒のダメージはの場合は致死ダメージを受けない
			{
				if (receiveTeam.mCurrentHP >= 1)
				{
					if (isReflect)
					{
						receiveTeam.AddDamage(damage);
						if (receiveTeam.mCurrentHP <= 0)
						{
							receiveTeam.mCurrentHP = 1;
						}
					}
					else
					{
						// Preview of the poison rule: 5 - 20 = -15 is raised to 1, matching what
						// the real path would leave.
						reflectHP -= damage;
						if (reflectHP <= 0)
						{
							reflectHP = 1;
						}
					}
				}
			}
			else
			{
				if (isReflect)
				{
					// Real damage goes through AddDamage. When HP falls to zero or below and the
					// team holds TEAM_DEATH_TOLERANCE, that effect group is spent and HP is set to
					// 1.
					receiveTeam.AddDamage(damage);

					//致死ダメージ回避
					if (receiveTeam.mCurrentHP <= 0 && IsEffectGroup(receiveTeam, EffectGroupID.TEAM_DEATH_TOLERANCE))
					{
						RemoveEffect(receiveTeam, EffectGroupID.TEAM_DEATH_TOLERANCE);
						receiveTeam.mCurrentHP = 1;
					}
				}
				else
				{
					// The preview only checks for death tolerance and does not remove it, so
					// repeated previews never use up the effect.
					reflectHP -= damage;

					//致死ダメージ回避
					if (reflectHP <= 0 && IsEffectGroup(receiveTeam, EffectGroupID.TEAM_DEATH_TOLERANCE))
					{
						reflectHP = 1;
					}
				}
			}

			// These clamps to [0, MaxHP] change only the preview value. In real mode the method
			// returns mCurrentHP as AddDamage and the tolerance rule left it.
			if(reflectHP < 0){
				reflectHP = 0;
			}
		
			if(reflectHP > receiveTeam.MaxHP){
				reflectHP = receiveTeam.MaxHP;
			}

			if(isReflect == false){
				return reflectHP;
			}else{
				return receiveTeam.mCurrentHP;	
			}
		}

		/// <summary>
		/// ボスキャラが攻撃を受けたときの処理
		/// </summary>
		/// <param name="damage"></param>
		/// <param name="damageVec"></param>
		/// <param name="receiveTeam"></param>
		/// <param name="giveTeam"></param>
		/// <param name="commandId"></param>
		protected virtual void ReceiveDamageBoss(float damage, Vector3 damageVec, TeamCtrl receiveTeam, TeamCtrl giveTeam, CommandID commandId = CommandID.NONE){}

		/// <summary>
		/// 宝の所有権を移行し、宝奪取カウントを行う
		/// </summary>
		/// <param name="myTeam"></param>
		/// <param name="targetTeam"></param>
		private void StealTreasure(TeamCtrl myTeam, TeamCtrl targetTeam){

			// Stealing a treasure counts one gain for the thief and one loss for the victim. It
			// then heals the thief by half its MaxHP, truncated (1001 gives 500), and fires the
			// GET_TREASURE ability trigger.
			ActionCounter(myTeam, ActionId.TREASURE_GET_COUNT, 1);
			ActionCounter(targetTeam, ActionId.TREASURE_DEPRIVED_COUNT, 1);
			RecoveryHpExecution(myTeam, (int)(myTeam.MaxHP * 0.5f), eRecoveryType.BALLOON);
			AbilityProcess(eTriggerType.GET_TREASURE, myTeam);
		}

		/// <summary>
		/// hp回復を実行する。
		/// </summary>
		/// <param name="myTeam"></param>
		/// <param name="healPower"></param>
		private void RecoveryHpExecution(TeamCtrl myTeam, int healPower, eRecoveryType type){
			
			// BALLOON heals pass true to AddHeal, which the inline note ties to the HP gauge. The
			// log and the overridable callback run only when AddHeal reports success.
			bool isHealSuccess = false;
			
			if(type != eRecoveryType.BALLOON){
				isHealSuccess = myTeam.AddHeal(healPower);
			}else{
				isHealSuccess = myTeam.AddHeal(healPower, true);	//回復がHPゲージに反映される時の処理
			}
			
			if(isHealSuccess){
				Log(LogLevel.INFO, "[RecoveryHpExecution]teamId:{0}, power:{1}, type:{2}", myTeam.TeamId, healPower, type);
				CallbackRecoveryHpExecution(myTeam, healPower, type);
			}
		}

		/// <summary>
		/// HP回復が実行されたときの処理 
		/// </summary>
		/// <param name="myTeam"></param>
		/// <param name="healPower"></param>
		/// <param name="type"></param>
		protected virtual void CallbackRecoveryHpExecution(TeamCtrl myTeam,int healPower, eRecoveryType type){}

		/// <summary>
		/// アビリティの効果等でコマンドのクールタイムが短縮されたときの処理
		/// </summary>
		/// <param name="myTeam"></param>
		/// <param name="player"></param>
		/// <param name="commandNumber"></param>
		protected virtual void CallbackResetCoolTime(TeamCtrl myTeam, Player player, byte commandNumber){}

		/// <summary>
		/// Empty overridable hooks for creating, removing and moving command hit areas; the base
		/// class does nothing with them.
		/// </summary>
		protected virtual void CallbackCreateCommandHitArea(uint index, byte groupNumber, HitShape shape, ulong teamId, ulong userId){}
		protected virtual void CallbackRemoveCommandHitArea(uint index, byte groupNumber){}
		protected virtual void CallbackCommandHitArea(uint index, byte groupNumber, Vector3 pos, Vector3 sca, Vector3 rot){}

		/// <summary>
		/// 単体エフェクトの効果切れをカウントする
		/// </summary>
		/// <param name="countMs"></param>
		/// <param name="effectData"></param>
		/// <param name="team"></param>
		protected void CountdownEffect(int countMs, EffectData effectData, TeamCtrl team)
		{
			// Passive effects never count down, so they last until they are removed explicitly.
			if (effectData.mPassiveFlg == false)
			{
				effectData.mCountdownMs -= countMs;
			}

			// The countdown itself runs in every team state. The periodic poison, regen, shield,
			// boost and manipulation processing runs only in these four states, and only for a
			// team that is neither retired nor restarting.
			if (team.MyState == TeamState.PLAY_QUEST
				||team.MyState == TeamState.BATTLE_WIN
				||team.MyState == TeamState.LEAVE
				||team.MyState == TeamState.JOIN_WAIT
				)
			{
				//離脱していない、且つリスタート中で無い場合
				if (team.IsRetire() == false && team.IsRestart() == false)
                {
					if(effectData.mEffectId == EffectID.HP_DECAY)
					{
						PoisonEffectProcess(team, effectData, countMs);
					}
					if(effectData.mEffectId == EffectID.HP_REGENE)
					{
						if(effectData.mEffectGroupId == EffectGroupID.REGENE_MIST)
						{
							// Regen from the REGENE_MIST group heals only the team that owns the
							// treasure. Regen from any other group heals unconditionally.
							if(team.TeamId == GetTeam(mTreasure.mOwnerTeamId).TeamId)
							{
								RegeneEffectProcess(team, effectData, countMs);
							}
						}
						else
						{
							RegeneEffectProcess(team, effectData, countMs);
						}
					}
					if(effectData.mEffectId == EffectID.CRACK_SHIELD)
					{
						CrackShieldEffectProcess(team, effectData);
					}
					// Copied effects, which have a non-zero refEffectIndex, still run the id-based
					// processing above. They return here, so the FIRE_BOOST and SMISHINESS group
					// handling runs only on the original effect.
					if(effectData.mRefEffectIndex != 0) //転写エフェクトの場合
					{
						return;
					}
					switch(effectData.mEffectGroupId)
					{
						case EffectGroupID.FIRE_BOOST:	FireBoostEffectProcess(team, effectData);break;
						case EffectGroupID.SMISHINESS:		ManipulateEffectProcess(team, effectData);break;	//操作制限の場合
						default:break;
					}
				}
			}
		}

		/// <summary>
		/// 単体エフェクトチェック（移動エフェクト）
		/// </summary>
		/// <param name="team"></param>
		protected void CountdownMoveEffectList(TeamCtrl team, int countMs)
		{
            if (team.mMoveEffectList.Count <= 0)
            {
                return;
            }

            // Expired entries are gathered first and removed afterwards, because removing from
            // mMoveEffectList inside the index loop would shift the remaining entries. The list is
            // allocated only when something expires.
            var endEffectList = (List<EffectData>)null;

			var moveEffectCount = team.mMoveEffectList.Count;
			for (int n = 0; n < moveEffectCount; n++)
			{
                CountdownEffect(countMs, team.mMoveEffectList[n], team);

                // An entry expires when its countdown reaches zero or below and it is not passive.
                // Passive entries therefore never reach EndCountdownEffect through this path.
                if (team.mMoveEffectList[n].mCountdownMs <= 0 && team.mMoveEffectList[n].mPassiveFlg == false)
                {
                    if(endEffectList == null)
                    {
                        endEffectList = new List<EffectData>();
                    }

                    endEffectList.Add(team.mMoveEffectList[n]);
                }
			}

            if(endEffectList != null)
            {
                int count = endEffectList.Count;
                for(int i = 0; i < count; ++i)
                {
                    // EndCountdownEffect runs while the effect is still in the list, so its end
                    // handling can still see it. Release and Init then reset the entry for reuse
                    // by SearchAndSet.
                    EndCountdownEffect(team, endEffectList[i]);
                    team.mMoveEffectList.Remove(endEffectList[i]);
                    endEffectList[i].Release();
                    endEffectList[i].Init();
                }
            }
		}

        /// <summary>
        /// 単体エフェクトチェック（共有エフェクト）
        /// </summary>
        /// <param name="countMs">経過時間</param>
        protected void CountdownCommonEffectList(int countMs)
        {
            // Applies the same countdown, collect and remove cycle as the move list, to every
            // team's common-effect list.
            var teamCount = mTeamCtrlList.Count;
            if (teamCount <= 0)
            {
                return;
            }

            for (int i = 0; i < teamCount; ++i)
            {
                var commonEffectCount = mTeamCtrlList[i].mCommonEffectList.Count;
                if (commonEffectCount > 0)
                {
                    var endEffectList = (List<EffectData>)null;

                    var teamCtrl = mTeamCtrlList[i];

                    for (int n = 0; n < commonEffectCount; n++)
                    {
                        CountdownEffect(countMs, teamCtrl.mCommonEffectList[n], teamCtrl);

                        if (teamCtrl.mCommonEffectList[n].mCountdownMs <= 0 && teamCtrl.mCommonEffectList[n].mPassiveFlg == false)
                        {
                            if (endEffectList == null)
                            {
                                endEffectList = new List<EffectData>();
                            }

                            endEffectList.Add(teamCtrl.mCommonEffectList[n]);
                        }
                    }
                    if (endEffectList != null)
                    {
                        int endEffectListCount = endEffectList.Count;
                        for (int n = 0; n < endEffectListCount; ++n)
                        {
                            EndCountdownEffect(teamCtrl, endEffectList[n]);
                            teamCtrl.mCommonEffectList.Remove(endEffectList[n]);

                            // When a CHAIN_EFFECT ends, the chain team list is updated with false.
                            // AddEffect makes the matching update when the effect is added.
                            if (endEffectList[n].EffectId == EffectID.CHAIN_EFFECT)
                            {
                                UpdateChainTeamList(teamCtrl, endEffectList[n].EffectId, false);
                            }

                            endEffectList[n].Release();
                            endEffectList[n].Init();
                        }
                    }
                }
            }
        }

        /// <summary>
		/// 単体エフェクトの終了通知
		/// </summary>
		/// <param name="team"></param>
		/// <param name="effectData"></param>
		protected void EndCountdownEffect(TeamCtrl team, EffectData effectData)
		{
			EffectID id = effectData.mEffectId;

			// BREAKTHROUGH sets mParam1 to 1 on REVERSAL_BUFF and REVERSAL_BUFF_REV when it is
			// added. When it ends, those entries become non-passive, so they begin counting down.
			// A REVERSAL_BUFF whose mParam1 is not positive stays passive.
			if(id == EffectID.BREAKTHROUGH)
			{
				for (int i = 0; i < team.mCommonEffectList.Count; i++)
				{
					if(team.mCommonEffectList[i].mEffectId == EffectID.REVERSAL_BUFF && team.mCommonEffectList[i].mParam1 > 0)
					{
						team.mCommonEffectList[i].mPassiveFlg = false;
					}
                    else
					if(team.mCommonEffectList[i].mEffectId == EffectID.REVERSAL_BUFF_REV)
					{
						team.mCommonEffectList[i].mPassiveFlg = false;
					}
				}
			}
			else if(id == EffectID.PARALYSIS)
			{
				// The paralysis follow-up runs only on the server. It reuses the shared
				// mEffectResultData buffer, which is cleared first so earlier results are not sent
				// again.
				if (GameParameters.Instance.IsServer)
				{
					EffectResultBaseData effectResultBaseData = mEffectResultData;
					effectResultBaseData.Clear();

					EffectResultTeamInfo teamInfo = GetAndSetTeamInfo(effectResultBaseData, team.TeamId);

					// Taken together, the condition skips the tolerance effect only when the team
					// has both a DUMMY effect and some RECEIVE_DAMAGE-type effect. In every other
					// case, tolerance is granted once when paralysis ends.
					bool isIllusionExist = team.mCommonEffectList.Exists(a => a.mEffectId == EffectID.DUMMY);
                    bool isInvestigationExist = team.mCommonEffectList.Any(a => a.mEffectType == EffectType.RECEIVE_DAMAGE);
					//幻惑状態でない場合に麻痺が過ぎると麻痺厨が続いてしまうので
					if (!isIllusionExist || (isIllusionExist && !isInvestigationExist))
					{
						//麻痺が過ぎた時点で自動的に一度麻痺耐性エフェクトを付与
						EffectSetData paralysisEffectSetData = CreateParalysisEffectData(team);
						// CreateParalysisEffectData can yield NONE. In that case nothing is
						// recorded, applied or sent.
						if (paralysisEffectSetData.effectId != EffectID.NONE)
						{
							SetAddEffectData(paralysisEffectSetData, teamInfo);
							EffectReflectionProcess(effectResultBaseData);
							CallbackSendEffectResult(eTriggerType.NO_WAIT, 0, effectResultBaseData);
						}
					}
				}
			}
			else if(id == EffectID.ATTENUATION_MOVE_VEHICLE || id == EffectID.INCREASE_MOVE_VEHICLE)
			{
				//車両の加速力を減衰時の値に戻す
				team.mVehicle.mFluctAccelPower = GameParameters.Instance.VehicleMaxAccel * 1000d / (3600 * GameParameters.Instance.MoveVehicleSecounds) * (1d - GameParameters.Instance.MoveVehicleAttenuationRate);
			}

			//親のカウントダウンエフェクトが終了した時
			if (effectData.mParentFlg)
			{
				// Only parent effects notify the overridable end callback; copies and child
				// entries end silently.
				CallbackEndCountdownEffect(team.TeamId, effectData);
			}
		}

		/// <summary>
		/// 単体エフェクトが発生したときに呼ばれる
		/// </summary>
		/// <param name="teamId"></param>
		/// <param name="effectData"></param>
		protected virtual void CallbackEndCountdownEffect(ulong teamId, EffectData effectData){ }

        /// <summary>
        /// エフェクト追加データを保存する
        /// </summary>
        /// <returns></returns>
        protected bool SetAddEffectData(EffectSetData setData, ResultTeamInfo teamInfo)
        {
            // Fills a pooled sync instance taken from teamInfo and appends it to addEffectList.
            // effectIndex is not copied, and the method always returns true.
            var effectSync = teamInfo.GetEmptyAddEffectInstance();

            effectSync.effectGroupId = setData.effectGroupId;
            effectSync.effectId = setData.effectId;
            effectSync.setTeamId = setData.setTeamId;
            effectSync.setUserId = setData.setUserId;
            effectSync.userId = setData.userId;
            effectSync.targetTeamId = setData.targetTeamId;
            effectSync.countdownMs = setData.countdownMs;
            effectSync.passiveFlg = setData.passiveFlg;
            effectSync.abilityNumber = setData.abilityNumber;
            effectSync.param1 = setData.param1;
            effectSync.param2 = setData.param2;
            effectSync.refEffectIndex = setData.refEffectIndex;
            effectSync.hideFlg = setData.hideFlg;

            teamInfo.addEffectList.Add(effectSync);

            return true;
        }

        /// <summary>
        /// エフェクト追加データを保存する
        /// </summary>
        /// <returns></returns>
        protected bool SetAddEffectData(EffectSetData setData, EffectResultTeamInfo teamInfo)
        {
            // Same copy as the ResultTeamInfo overload, but targets the EffectResultTeamInfo
            // buffer used by the paralysis follow-up.
            var effectSync = teamInfo.GetEmptyAddEffectInstance();

            effectSync.effectGroupId = setData.effectGroupId;
            effectSync.effectId = setData.effectId;
            effectSync.setTeamId = setData.setTeamId;
            effectSync.setUserId = setData.setUserId;
            effectSync.userId = setData.userId;
            effectSync.targetTeamId = setData.targetTeamId;
            effectSync.countdownMs = setData.countdownMs;
            effectSync.passiveFlg = setData.passiveFlg;
            effectSync.abilityNumber = setData.abilityNumber;
            effectSync.param1 = setData.param1;
            effectSync.param2 = setData.param2;
            effectSync.refEffectIndex = setData.refEffectIndex;
            effectSync.hideFlg = setData.hideFlg;

            teamInfo.addEffectList.Add(effectSync);

            return true;
        }

        /// <summary>
        /// Works in three stages. It refreshes a matching ability effect, handles FLIGHT stacking
        /// and per-effect side effects when the call is not a sync, and finally stores a new entry.
        /// It returns the stored or refreshed EffectData, or null when nothing was stored.
        /// </summary>
        protected EffectData AddEffect(TeamCtrl team, EffectSetData setData, CommandID commandId = CommandID.NONE, bool isSync = false)
		{
			EffectData retData = null;
			bool isOverwrite = false;
			bool isAddList = true;

			// Refreshing needs a non-zero set team, set user and ability number, and no copy
			// reference. A match on effect id, set team, set user, ability number and target team
			// has its countdown replaced, not extended, and its params overwritten.
			if (setData.setTeamId != 0 && setData.setUserId != 0 && setData.abilityNumber != 0 && setData.refEffectIndex == 0)
			{
				if (MstEffectData.Instance.GetData(setData.effectGroupId, setData.effectId).EffectKind == EffectKind.COMMON)
				{
					int count = team.mCommonEffectList.Count;
					for (int n = 0; n < count; n++)
					{
						//同一のエフェクトを持っていた場合、有効時間を延長する
						if (team.mCommonEffectList[n].mEffectId == setData.effectId
							&& team.mCommonEffectList[n].mSetTeamId == setData.setTeamId
							&& team.mCommonEffectList[n].mSetUserId == setData.setUserId
							&& team.mCommonEffectList[n].mAbilityNumber == setData.abilityNumber
							&& team.mCommonEffectList[n].mTargetTeamId == setData.targetTeamId
							)
						{
							team.mCommonEffectList[n].mCountdownMs = setData.countdownMs;
							team.mCommonEffectList[n].mParam1 = setData.param1;
							team.mCommonEffectList[n].mParam2 = setData.param2;
							isOverwrite = true;
							retData = team.mCommonEffectList[n];
							break;

						}
					}
				}
				else if (MstEffectData.Instance.GetData(setData.effectGroupId, setData.effectId).EffectKind == EffectKind.MOVE)
				{
					int count = team.mMoveEffectList.Count;
					for (int n = 0; n < count; n++)
					{
						//同一のエフェクトを持っていた場合、有効時間を延長する
						if (team.mMoveEffectList[n].EffectId == setData.effectId
							&& team.mMoveEffectList[n].mSetTeamId == setData.setTeamId
							&& team.mMoveEffectList[n].mSetUserId == setData.setUserId
							&& team.mMoveEffectList[n].mAbilityNumber == setData.abilityNumber
							&& team.mMoveEffectList[n].mTargetTeamId == setData.targetTeamId
							)
						{
							team.mMoveEffectList[n].mCountdownMs = setData.countdownMs;
							team.mMoveEffectList[n].mParam1 = setData.param1;
							team.mMoveEffectList[n].mParam2 = setData.param2;
							isOverwrite = true;
							retData = team.mMoveEffectList[n];
						}
					}
				}
			}

			isAddList = true;

			// With isSync true, this whole block is skipped: no FLIGHT stacking, no ITEM_KEY
			// filter, no side effects and no early return. The effect goes straight to storage.
			if(isSync == false){
				//フライトエフェクトは無条件で一人一個
				//エフェクトの効果時間だけ延長するように変更
				switch(setData.effectId){
				case EffectID.FLIGHT:
					//飛翔エフェクトは一台で一個
					int count = team.mMoveEffectList.Count;
					for (int n = 0; n < count; n++)
					{
						if (team.mMoveEffectList[n].EffectId == EffectID.FLIGHT)
						{
							//同一のエフェクトを持っていた場合、有効時間を延長する
							team.mMoveEffectList[n].mCountdownMs += setData.countdownMs;
							isOverwrite = true;
							break;
						}						
					}
					break;
				default:						
					isAddList = true;
					break;
				}

				// While a team holds ITEM_KEY, new non-copy MOVE effects are rejected. The refresh
				// done above still stands, and an overwrite still returns below.
				if(setData.refEffectIndex == 0)
				{
					//マーカー移動時間UPエフェクトを持っている場合、移動時間UPエフェクトは受け付けない
					if(MstEffectData.Instance.GetData(setData.effectGroupId, setData.effectId).EffectKind == EffectKind.MOVE
                        && IsEffect(team, EffectID.ITEM_KEY))
					{
						isAddList = false;
					}
				}

				// These side effects also run when the add is an overwrite, because the overwrite
				// return comes after them.
				if(isAddList)
				{
					Player player = null;
					switch(setData.effectId)
					{
					case EffectID.COOL_TIME_REDUCTION:
						//指定コマンドのクールタイムを短縮する
						player = team.GetPlayer(setData.userId);
						for(int n = 0; n < player.CommandStateArray.Count; n++)
						{
							if(player.CommandStateArray[n].CommandNumber == setData.param2 && !player.CommandStateArray[n].IsReady)
							{
								// The cool-down is shortened by param1 as a fraction of the cool
								// time, for each not-ready command whose number equals param2. A
								// 10000 ms cool time with param1 0.3 removes 3000 ms from the
								// reuse counter.
								player.CommandStateArray[n].mReuseCounterMs -= (int)(player.CommandStateArray[n].CoolTimeMs * setData.param1);
							}
						}
						break;
					case EffectID.ATTENUATION_MOVE_VEHICLE:
					case EffectID.INCREASE_MOVE_VEHICLE:
						// A FIRE_BOOST speed change that a team sets on itself locks all of the
						// setting player's commands for 100000 ms.
						if(setData.refEffectIndex == 0 && setData.setTeamId == team.TeamId && setData.effectGroupId == EffectGroupID.FIRE_BOOST)
						{
							player = team.GetPlayer(setData.setUserId);
							player.mAllCommandReuseCounterMs = 100000;
							player.mMaxAllCommandReuseCounterMs = 100000;
						}
						break;
					case EffectID.BREAKTHROUGH:
						for(int n = 0; n < team.mCommonEffectList.Count; n++)
						{
							if(team.mCommonEffectList[n].mEffectId == EffectID.REVERSAL_BUFF)
							{
								// Setting mParam1 to 1 marks these reversal buffs, so that
								// EndCountdownEffect un-passives them when BREAKTHROUGH expires.
								team.mCommonEffectList[n].mParam1 = 1f;
							}
							else if(team.mCommonEffectList[n].mEffectId == EffectID.REVERSAL_BUFF_REV)
							{
								team.mCommonEffectList[n].mParam1 = 1f;
							}
						}
						break;
					case EffectID.COMMAND_SEAL:
						//全コマンドを使用不可にする
						player = team.GetPlayer(setData.userId);
						// The seal reuses the effect's own countdown as the all-command lock time
						// on the target player.
						player.mAllCommandReuseCounterMs = setData.countdownMs;
						break;
					case EffectID.ITEM_KEY:
						//転写でない移動エフェクトを全て除去する
						foreach(EffectData effect in team.mMoveEffectList.Where(a => a.mRefEffectIndex == 0).ToList())
						{
							// ToList takes a snapshot first, because RemoveEffect changes
							// mMoveEffectList while it is being enumerated.
							RemoveEffect(team, effect, eRemoveType.NATURE);
						}
						break;
					}
				}

				if(isOverwrite)
				{
					if(setData.countdownMs > 1)
					{
						Log(LogLevel.DEBUG, "[AddEffect:Overwrite][teamId]{0}[userId]{1}[effectIndex]{2}[effectID]{3}[Param1]{4}[Param2]{5}", team.TeamId, setData.userId, setData.effectIndex, setData.effectId.ToString(), setData.param1, setData.param2);
					}
					// An overwrite returns the refreshed entry. On the FLIGHT path, retData is
					// still null unless the refresh stage matched.
					return retData;
				}
			}


			if(isAddList){

				// An index of 0 means none was assigned yet. The server uses the running count
				// directly; the client adds 10000000, so a count of 42 becomes 42 on the server
				// and 10000042 on the client.
				if(setData.effectIndex == 0){
					if(GameParameters.Instance.IsServer){
						setData.effectIndex = team.mTotalEffectCount;
					}else{
						setData.effectIndex = 10000000 + team.mTotalEffectCount;
					}
				}

				// SearchAndSet returns a slot index. As the logs below show, -2 means the array is
				// full and -1 means the data could not be set.
				int index = SearchAndSet(team.mEffectArray, setData);
				if(index >= 0)
				{
					if(MstEffectData.Instance.GetData(
						team.mEffectArray[index].mEffectGroupId,
						team.mEffectArray[index].mEffectId).EffectKind == EffectKind.COMMON){
						// COMMON entries go to the common list. CHAIN_EFFECT updates the chain
						// teams, and a RECEIVE_DAMAGE-type effect may grant counter buffs to other
						// teams.
						team.mCommonEffectList.Add(team.mEffectArray[index]);

                        if (setData.effectId == EffectID.CHAIN_EFFECT)
                        {
                            UpdateChainTeamList(team, setData.effectId, isSync);
                        }


						AddEffectiveAttackEffect(team, team.mEffectArray[index]);
					}
					else if(MstEffectData.Instance.GetData(
						team.mEffectArray[index].mEffectGroupId,
						team.mEffectArray[index].mEffectId).EffectKind == EffectKind.MOVE){
						team.mMoveEffectList.Add(team.mEffectArray[index]);

						//影響するエフェクトを全員に配る
						if(!isSync && setData.refEffectIndex == 0 && setData.abilityNumber == 0 && setData.effectId != EffectID.FLIGHT){
							for(int n = 0; n < team.mChainTeamList.Count ; n++){								
								if(setData.effectGroupId != EffectGroupID.FIRE_BOOST && setData.effectGroupId != EffectGroupID.SMISHINESS){
									AddCopyEffect(team.mChainTeamList[n], team, setData);
								}
							}
						}

						switch(setData.effectId)
						{								
						case EffectID.ATTENUATION_MOVE_VEHICLE:
						case EffectID.INCREASE_MOVE_VEHICLE:
							// The base acceleration is recomputed first, so the fluctuating
							// acceleration starts from the updated base.
							UpdateBaseAccTeam(team);
							team.mVehicle.mFluctAccelPower = team.mVehicle.mBaseAccel;
							break;
						}
					}
						
					
					// The counter advances only after a successful store, so automatic indices
					// follow the number of stored effects.
					team.mTotalEffectCount++;
					if(setData.countdownMs > 1){
						Log(LogLevel.INFO, "[AddEffect][teamId]{0}[userId]{1}[effectIndex]{2}[effectID]{3}[Param1]{4}[Param2]{5}", team.TeamId, setData.userId, setData.effectIndex, setData.effectId.ToString(), setData.param1, setData.param2);
					}
					
					// Only parent entries notify the overridable add callback, which receives the
					// command id and the sync flag.
					if(team.mEffectArray[index].mParentFlg){
						CallbackAddEffect(team.TeamId, team.mEffectArray[index], commandId, isSync);
					}
					
					return team.mEffectArray[index];


				}else if(index == -2){
					Log(LogLevel.ERROR, "[AddEffect]out of range EffectArray.");
				}else if(index == -1){
					Log(LogLevel.WARN, "[AddEffect]Failed Set Data.");
				}

				return null;
			}else{
				Log(LogLevel.DEBUG, "[AddEffect]Not Add.[teamId]{0}[userId]{1}[effectIndex]{2}[effectID]{3}", team.TeamId, setData.userId, setData.effectIndex, setData.effectId.ToString());
				return null;
			}
		}

		/// <summary>
		/// 効果値有効状態時の処理
		/// </summary>
		/// <param name="targetTeam"></param>
		/// <param name="effectData"></param>
        protected void AddEffectiveAttackEffect(TeamCtrl targetTeam, EffectData effectData)
        {
            // When a DEF_DOWN effect of RECEIVE_DAMAGE type lands on a team, each player on any
            // other team with ANTI_DEBUFF gets a passive ANTI_DEBUFFBUFF_1 with param1 0.5, keyed
            // to that target team. The existence check allows only one per player, ability and
            // target.
            if (effectData.EffectType == EffectType.RECEIVE_DAMAGE)
            {
                foreach (TeamCtrl team in mTeamCtrlList)
                {
                    if (team.TeamId != targetTeam.TeamId)
                    {
                        foreach (Player player in team.mPlayerList)
                        {
                            foreach (AbilityData ability in player.mAbilityList)
                            {
                                switch (ability.mAbilityId)
                                {
                                case AbilityID.ANTI_DEBUFF:
                                    if (effectData.EffectId == EffectID.DEF_DOWN && !IsEffectGroupWithSetUserId(team, EffectGroupID.ANTI_DEBUFF, player.UserId, ability.mAbilityNumber, targetTeam.TeamId))
                                    {
                                        AddEffect(team, player.UserId, team.TeamId, player.UserId, ability.mAbilityNumber, EffectGroupID.ANTI_DEBUFF,
                                                  EffectID.ANTI_DEBUFFBUFF_1, true, 0, 0.5f, 0.0f, targetTeam.TeamId);
                                    }
									
									break;
                                default:
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// 効果値有効状態時エフェクトを除去する
		/// </summary>
		/// <param name="targetTeam"></param>
		/// <param name="effectData"></param>
        protected void RemoveEffectiveAttackEffect(TeamCtrl targetTeam, EffectData effectData)
        {
            // Mirror of AddEffectiveAttackEffect: it removes the ANTI_DEBUFF buff each other
            // team's players hold for this target, using the same player, ability and target key.
            if (effectData.EffectType == EffectType.RECEIVE_DAMAGE)
            {
                foreach (TeamCtrl team in mTeamCtrlList)
                {
                    if (team.TeamId != targetTeam.TeamId)
                    {
                        foreach (Player player in team.mPlayerList)
                        {
                            foreach (AbilityData ability in player.mAbilityList)
                            {
                                switch (ability.mAbilityId)
                                {
                                case AbilityID.ANTI_DEBUFF:
									if (effectData.EffectId == EffectID.DEF_DOWN && IsEffectGroupWithSetUserId(team, EffectGroupID.ANTI_DEBUFF, player.UserId, ability.mAbilityNumber, targetTeam.TeamId))
                                    {
                                        RemoveEffectWithSetUserId(team, EffectGroupID.ANTI_DEBUFF, player.UserId, ability.mAbilityNumber, targetTeam.TeamId);
                                    }
                                    break;
                                default:
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// エフェクトが発生したときに呼ばれる
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="effectData"></param>
		protected virtual void CallbackAddEffect(ulong teamId, EffectData effectData, CommandID commandId = CommandID.NONE, bool isSync = false){}
		
		/// <summary>
		/// A null sync event is ignored. Otherwise the event is turned into set data, and the index
		/// that AddEffect assigned is written back into the event.
		/// </summary>
		protected void AddEffect(TeamCtrl team, EventEffectSync syncData, CommandID commandId = CommandID.NONE, bool isSync = false)
		{
			if(syncData == null){
				return;
			}

			EffectSetData setData = new EffectSetData();
			setData.effectIndex = syncData.effectIndex;
			setData.effectGroupId = syncData.effectGroupId;
			setData.effectId = syncData.effectId;
			setData.userId = syncData.userId;
			setData.setTeamId = syncData.setTeamId;
			setData.setUserId = syncData.setUserId;
			setData.targetTeamId = syncData.targetTeamId;
			setData.abilityNumber = syncData.abilityNumber;
			setData.countdownMs = syncData.countdownMs;
			setData.refEffectIndex = syncData.refEffectIndex;
			setData.hideFlg = syncData.hideFlg;
			setData.passiveFlg = syncData.passiveFlg;
			setData.param1 = syncData.param1;
			setData.param2 = syncData.param2;

			EffectData effectData = AddEffect(team, setData, commandId, isSync);

			if(effectData != null){
				// The index is written back only when storage succeeded. A failed or rejected add
				// leaves the event's original index unchanged.
				syncData.effectIndex = effectData.mEffectIndex;
			}

		}

		/// <summary>
		/// Convenience overload that builds set data from separate arguments, with no copy
		/// reference and no preset index. Its result is discarded.
		/// </summary>
		protected void AddEffect(TeamCtrl team , ulong userId, ulong setTeamId , ulong setUserId, byte abilityNumber, EffectGroupID groupId , EffectID id , bool passiveFlg , int countdownMs, float param1 = 0, float param2 = 0, ulong targetTeamId = 0)
		{
			EffectSetData setData = new EffectSetData();
			setData.effectGroupId = groupId;
			setData.effectId = id;
			setData.userId = userId;
			setData.setTeamId = setTeamId;
			setData.setUserId = setUserId;
			setData.abilityNumber = abilityNumber;
			setData.countdownMs = countdownMs;
			setData.param1 = param1;
			setData.param2 = param2;
			setData.passiveFlg = passiveFlg;
			setData.targetTeamId = targetTeamId;
			AddEffect(team , setData);
		}

		/// <summary>
		/// The copy gets setUserId 0, so it can never match the refresh stage, which requires a
		/// non-zero set user. refEffectIndex points at the source effect, and the copy is hidden.
		/// This overload leaves FIRE_BOOST and SMISHINESS filtering to its caller.
		/// </summary>
		protected void AddCopyEffect(TeamCtrl myTeam, TeamCtrl setTeam, EffectSetData setData)
		{
			EffectSetData copyEffect = new EffectSetData();

			copyEffect.effectGroupId = setData.effectGroupId;
			copyEffect.effectId = setData.effectId;
			copyEffect.countdownMs = setData.countdownMs;
			copyEffect.passiveFlg = setData.passiveFlg;
			copyEffect.targetTeamId = setData.targetTeamId;
			copyEffect.setTeamId = setTeam.TeamId;
			copyEffect.setUserId = 0L;
			copyEffect.refEffectIndex = setData.effectIndex;
			copyEffect.hideFlg = true;
			copyEffect.param1 = setData.param1;
			copyEffect.param2 = setData.param2;
			AddEffect(myTeam, copyEffect);
		}

		/// <summary>
		/// Filters out FIRE_BOOST and SMISHINESS itself. It copies the source's remaining
		/// mCountdownMs, so the copy runs only as long as the original has left.
		/// </summary>
		protected void AddCopyEffect(TeamCtrl myTeam, TeamCtrl setTeam, EffectData data)
		{
			if(data.mEffectGroupId == EffectGroupID.FIRE_BOOST || data.mEffectGroupId == EffectGroupID.SMISHINESS){
				return;
			}

			EffectSetData copyEffect = new EffectSetData();
			
			copyEffect.effectGroupId = data.mEffectGroupId;
			copyEffect.effectId = data.mEffectId;
			copyEffect.countdownMs = data.mCountdownMs;
			copyEffect.passiveFlg = data.mPassiveFlg;
			copyEffect.targetTeamId = data.mTargetTeamId;
			copyEffect.setTeamId = setTeam.TeamId;
			copyEffect.setUserId = 0L;
			copyEffect.refEffectIndex = data.mEffectIndex;
			copyEffect.hideFlg = true;
			copyEffect.param1 = data.mParam1;
			copyEffect.param2 = data.mParam2;

			AddEffect(myTeam, copyEffect);
		}

		protected void AddEffectAllMember(TeamCtrl team, ulong setTeamId , ulong setUserId, byte abilityNumber, EffectID id , bool passiveFlg , int countdownMs, float param1, float param2 = 0.0f, EffectGroupID groupId = EffectGroupID.NONE)
		{
			// Adds one separate effect per player in the team. Each holder's userId is set
			// individually, while the source fields are shared by all of them.
			for(int n = 0 ; n < team.mPlayerList.Count ; n++){
				EffectSetData setData = new EffectSetData();
				setData.effectGroupId = groupId;
				setData.effectId = id;
				setData.userId = team.mPlayerList[n].UserId;		//エフェクトを保持するユーザー
				setData.setTeamId = setTeamId;
				setData.setUserId = setUserId;						//effectの発生源
				setData.abilityNumber = abilityNumber;				//effectの発生源
				setData.countdownMs = countdownMs;
				setData.param1 = param1;
				setData.param2 = param2;
				setData.passiveFlg = passiveFlg;
				AddEffect(team, setData);
			}
		}


    }

}
