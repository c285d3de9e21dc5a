/*
 * Resolves reserved battle commands into a command result for this game control. Each Execution
 * method takes a CommandReservation, the acting team and player, and a target team, and fills
 * per-team entries with damage, heals and effects to add or remove. The result buffers
 * mCommandResData and mCommandPosResData and the hit list mCmdExeHitTeamList are instance fields
 * reused across calls and cleared at the start of each method, so one call must finish before the
 * next starts. Attack commands collect hit teams by collision, tune a DamageParameters by
 * CommandId, then mix effects, calculate damage and add status effects per hit team. Every method
 * calls its matching ExecutionReflect on the filled result before returning it.
 */
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;
//命令解決機能のベースクラス。 
namespace ASClientOperations.Room.Game.Base
{
    /// <summary> 
    /// ゲーム制御のベースクラス 
    /// </summary> 
    public partial class GameCtrlBase : ReuseObject
    {
        //--------------------------------------------------------------
        // 命令解決関連の処理
        //--------------------------------------------------------------

        #region "コマンド実行処理"
        /// <summary>命令解決 バリア破壊</summary>
        /// <param name="cmdRes">コマンド予約</param>
        /// <param name="cmdResult">コマンド結果</param>
        /// <param name="myTeam">自チーム情報</param>
        /// <param name="myPlayer">自プレイヤー情報</param>
        /// <param name="targetTeam">相手チーム情報</param>
        /// <returns>コマンド結果</returns>
        protected virtual CommandResultBaseData ShieldBreakExecution(CommandReservation cmdRes, CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // The result is built in the shared mCommandResData field rather than a new object, so
            // it takes part in the reuse described above for every command that uses this buffer.
            CommandResultBaseData returnValues = mCommandResData;
            // Clear must come before any GetAndSetTeamInfo call, otherwise heals, damage and
            // effects left by the previous command would be mixed into this one.
            returnValues.Clear();

            // The shared hit list is emptied before collision so the loop below only walks teams
            // hit by this command.
            mCmdExeHitTeamList.Clear();

            // バリア破壊の判定を行う
            EffectMixGive tmpGime = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);
            // tmpGime is the caster-side effect mix for this command, built once and then refined
            // per hit team inside the loop. A null collision result is tolerated by the guard on
            // the next line.
            TeamCtrl[] resultData = CollisionShieldBreak(myTeam, myPlayer, targetTeam, tmpGime,
                cmdRes.mHitAreaList, cmdRes.mAddHitAreaX);

            if (resultData != null) { mCmdExeHitTeamList.AddRange(resultData); }

            // With no hit team the whole damage block is skipped, but ShieldBreakExecutionReflect
            // still runs on the cleared result.
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                //条敵が攻撃が当たるならダメージを計算する

                //基礎データ
                DamageParameters da = new DamageParameters();

                // A single DamageParameters with only its default values is shared by every hit
                // team, since this command sets no command-specific fields. Each team writes to
                // its own entry keyed by its TeamId.
                foreach (var enemyTeam in mCmdExeHitTeamList)
                {
                    // The give mix is built in two steps: first from tmpGime adjusted for this
                    // enemy team and the command, then merged again with the caster's own effects
                    // after the receive mix is taken. DamageCalculation gets the final mix.
                    EffectMixGive teamGime = GetEffectMixGive(tmpGime, myTeam, myPlayer, enemyTeam, cmdRes.CommandId);
                    // The receive mix is taken from the hit team against myTeam. Its
                    // invalidShieldBreak flag is read only after the damage step.
                    EffectMixReceive teamGimeResult = GetEffectMixReceive(enemyTeam, myTeam);

                    // 効果を足す
                    teamGime = GetEffectMixGive(teamGime, myTeam, myPlayer);

                    // DamageCalculation takes this entry and returns one, and the returned
                    // reference is what the later flag and removal steps write to.
                    var TeamResultData = GetAndSetTeamInfo(returnValues, enemyTeam.TeamId);
                    TeamResultData = DamageCalculation(myTeam, myPlayer, enemyTeam, da, teamGime, teamGimeResult, TeamResultData, returnValues);
                    // When the receive mix reports invalidShieldBreak, bit value 4096 is OR-ed
                    // into the damage info keyed by the attacker's team id. Damage has already
                    // been calculated, so this only marks the result.
                    if (teamGimeResult.invalidShieldBreak)
                    {
                        TeamResultData.GetDamageInfo(myTeam.TeamId).effectBitArray |= 4096UL;
                    }

                    // 守護獣特性：守護獣ワンショットダメージ上昇
                    if (myPlayer != null && myPlayer.IsAbility(AbilityID.IVSA_A1_09_BATU_20170414)) // ダメージ吸収
                    {
                        // 自身のHPの5％相当が自身へのＨＰ回復効果　：　小数点以下切り捨て
                        short intPow = (short)(myTeam.mMaxHP * 0.05f);

                        // The heal goes to the caster's own team entry, not the hit team's. The
                        // amount, computed just above, is truncated by the cast: a max HP of 1234
                        // gives 61.7 and so 61.
                        ResultDamageInfo resultInfo = GetAndSetTeamInfo(returnValues, myTeam.TeamId).GetDamageInfo(myTeam.TeamId);

                        // 受け取った回復値を格納
                        if (resultInfo.heal < 0)
                        {
                            // A negative heal is treated as no heal recorded yet and is replaced
                            // rather than added to, so -1 becomes 61.
                            resultInfo.heal = intPow;
                        }
                        else
                        {
                            // A zero or positive heal accumulates. Because this runs inside the
                            // hit loop, the bonus is added once per hit team: two hit teams with
                            // 61 each add 122.
                            resultInfo.heal += intPow;
                        }
                    }

                    // 守護獣特性：守護獣状態解除
                    if (myPlayer != null && myPlayer.IsAbility(AbilityID.IVSA_A1_21_UBATERU_20170414) && // 解呪
                        IsHitRandom(5))
                    {
                        // 強制解除対象の状態異常エフェクトリスト
                        var effectDataList = new List<EffectData>();
                        // Candidates are INJECTION-type effects from both the common and the move
                        // effect lists of the hit team. Effects of other types are never chosen
                        // here.
                        effectDataList.AddRange(enemyTeam.mCommonEffectList.Where(a => a.EffectType == EffectType.INJECTION));
                        // The common list is added first, so its effects come before the move
                        // list's in the candidate indices.
                        effectDataList.AddRange(enemyTeam.mMoveEffectList.Where(a => a.EffectType == EffectType.INJECTION));

                        // 対象となるデータがあれば
                        if (effectDataList.Count > 0)
                        {
                            // The Count > 0 guard keeps the random range non-empty. One index
                            // below Count is drawn, so at most one effect is listed for removal
                            // per hit team per use.
                            var rand = GetRand().Next(0, effectDataList.Count);
                            var effectData = effectDataList[rand];
                            // The removal is recorded by effect index with the FORCE type. The
                            // effect list itself is not changed here; only the result entry
                            // receives the request.
                            var data = new RemoveEffectInfo()
                            {
                                effectIndex = effectData.mEffectIndex,
                                removeType = eRemoveType.FORCE
                            };
                            // It goes to the entry that DamageCalculation returned for the hit
                            // team, next to that team's damage data.
                            TeamResultData.removeEffectList.Add(data);
                        }
                    }
                }
            }

            // 命令解決反映処理
            ShieldBreakExecutionReflect(cmdRes, returnValues, myTeam, myPlayer, targetTeam);

            // ShieldBreakExecutionReflect has already run on returnValues at this point, so the
            // Reflect step saw the complete result.
            return returnValues;
        }

        /// <summary>命令解決 行動阻害許可(ダッシュ)</summary>
        /// <param name="cmdRes">コマンド予約</param>
        /// <param name="cmdResult">コマンド結果</param>
        /// <param name="myTeam">自チーム情報</param>
        /// <param name="myPlayer">自プレイヤー情報</param>
        /// <param name="targetTeam">相手チーム情報</param>
        /// <returns>コマンド結果</returns>
        protected virtual CommandResultBaseData DashExecution(CommandReservation cmdRes, CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // コマンド結果確保
            CommandResultBaseData returnValues = mCommandResData;
            // Dash needs no collision and no damage. It only adds one effect to the caster's team
            // entry in the cleared shared result.
            returnValues.Clear();

            // 結果情報のチーム情報
            ResultTeamInfo teamResultData = GetAndSetTeamInfo(returnValues, myTeam.TeamId);

            //エフェクトセットデータの設定
            EffectSetData setData = new EffectSetData();
            {
                // The group and effect ids must form a pair that MstEffectData knows, since the
                // duration is looked up with both.
                setData.effectGroupId = EffectGroupID.IVSA_A1_80_DASH;
                setData.effectId = EffectID.IVSA_A1_80_DASH;
                // Duration comes from master data, so changing it means changing the MstEffectData
                // record, not this code.
                setData.countdownMs = MstEffectData.Instance.GetData(setData.effectGroupId, setData.effectId).EffectTime;            // エフェクト持続
                setData.passiveFlg = false;         // パッシブじゃない
                // param1 is passed to the effect as-is. BrakeExecution uses the same layout with
                // 0.06.
                setData.param1 = 0.08f;
                setData.setTeamId = myTeam.TeamId; // 対象チームID
                // myPlayer may be null for this command; setUserId then keeps its default value.
                if (myPlayer != null) { setData.setUserId = myPlayer.UserId; } // 対象プレイヤーID
            }

            // エフェクトを設定
            SetAddEffectData(setData, teamResultData);

            // 命令実行で必要な処理：CommandReflectで実行する
            DashExecutionReflect(cmdRes, returnValues, myTeam, myPlayer, targetTeam);

            // 結果情報返却
            return returnValues;
        }

        /// <summary>命令解決 行動阻害許可(ブレーキ)</summary>
        /// <param name="cmdRes">コマンド予約</param>
        /// <param name="cmdResult">コマンド結果</param>
        /// <param name="myTeam">自チーム情報</param>
        /// <param name="myPlayer">自プレイヤー情報</param>
        /// <param name="targetTeam">相手チーム情報</param>
        /// <returns>コマンド結果</returns>
        protected virtual CommandResultBaseData BrakeExecution(CommandReservation cmdRes, CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // コマンド結果確保
            CommandResultBaseData returnValues = mCommandResData;
            // Same flow as DashExecution with the brake effect pair: clear, fill the myTeam entry
            // only, reflect, return.
            returnValues.Clear();

            // 結果情報のチーム情報
            ResultTeamInfo teamResultData = GetAndSetTeamInfo(returnValues, myTeam.TeamId);

            // エフェクトセットデータの設定
            EffectSetData setData = new EffectSetData();
            {
                // Only the effect pair and param1 differ from the dash setup. Duration again comes
                // from master data.
                setData.effectGroupId = EffectGroupID.IVSA_A1_80_BRAKE;
                setData.effectId = EffectID.IVSA_A1_80_BRAKE;
                setData.countdownMs = MstEffectData.Instance.GetData(setData.effectGroupId, setData.effectId).EffectTime;            // エフェクト持続
                setData.passiveFlg = false;         // パッシブじゃない
                setData.param1 = 0.06f;
                setData.setTeamId = myTeam.TeamId; // 対象チームID
                // A null myPlayer leaves setUserId unset, as in DashExecution.
                if (myPlayer != null) { setData.setUserId = myPlayer.UserId; } // 対象プレイヤーID
            }

            // エフェクトを設定
            SetAddEffectData(setData, teamResultData);

            // 命令実行で必要な処理：CommandReflectで実行する
            BrakeExecutionReflect(cmdRes, returnValues, myTeam, myPlayer, targetTeam);

            return returnValues;
        }

        /// <summary>命令解決 回復</summary>
        /// <param name="cmdRes">コマンド予約</param>
        /// <param name="cmdResult">コマンド結果</param>
        /// <param name="myTeam">自チーム情報</param>
        /// <param name="myPlayer">自プレイヤー情報</param>
        /// <param name="targetTeam">相手チーム情報</param>
        /// <returns>コマンド結果</returns>
        protected virtual CommandResultBaseData HealExecution(CommandReservation cmdRes, CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Heal uses the base result buffer and does no collision. Only the caster's team entry
            // is written.
            CommandResultBaseData returnValues = mCommandResData;
            returnValues.Clear();

            ResultTeamInfo teamResultData = GetAndSetTeamInfo(returnValues, myTeam.TeamId);
            // Only healPowerUp is read from this mix.
            var tmpGime = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);
            // healHp = basic HP for the player's level × HEAL_FACTOR × (1 + healPowerUp) × players
            // in myTeam. If the first two factors give 150, healPowerUp is 0.2 and there are 3
            // players, healHp = 150 × 1.2 × 3 = 540. myPlayer.Level is read without a check, so
            // this command needs a non-null player.
            var healHp = CommonMethods.GetBasicParam(ParamKind.HP, myPlayer.Level) * CommonMethods.HEAL_FACTOR * (1f + tmpGime.healPowerUp) * myTeam.mPlayerList.Count;
            // Rounded half away from zero before the cast to short, so 540.5 becomes 541. The
            // value overwrites any heal on this entry, unlike the accumulating bonus in
            // ShieldBreakExecution.
            teamResultData.GetDamageInfo(myTeam.TeamId).heal = (short)System.Math.Round(healHp, System.MidpointRounding.AwayFromZero);

            // 命令実行で必要な処理：CommandReflectで実行する
            HealExecutionReflect(cmdRes, returnValues, myTeam, myPlayer, targetTeam);
            return returnValues;
        }

        /// <summary>命令解決 エナジーバスター(召喚時攻撃)の基本処理</summary>
        /// <param name="cmdRes">コマンド予約</param>
        /// <param name="cmdResult">コマンド結果</param>
        /// <param name="myTeam">自チーム情報</param>
        /// <param name="myPlayer">自プレイヤー情報</param>
        /// <param name="targetTeam">相手チーム情報</param>
        /// <returns>コマンド結果</returns>
        protected virtual CommandResultBaseData MyTeamOneDamageUpExecution(CommandReservation cmdRes, CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Adds one passive effect to the caster's team entry without collision.
            // myPlayer.UserId is read without a check, so the player must be non-null.
            CommandResultBaseData returnValues = mCommandResData;
            returnValues.Clear();

            ResultTeamInfo TeamResultData = GetAndSetTeamInfo(returnValues, myTeam.TeamId);
            var tmpGime = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);

            EffectSetData emd = new EffectSetData();
            emd.effectGroupId = EffectGroupID.ATM_X1_21_CHARGE;
            emd.effectId = EffectID.ATM_X1_21_CHARGE;
            // Duration is taken from master data, while param1 0.3 is fixed here. passiveFlg is
            // true, unlike the Dash and Brake effects.
            emd.countdownMs = MstEffectData.Instance.GetData(emd.effectGroupId, emd.effectId).EffectTime; // 持続
            emd.setTeamId = myTeam.TeamId;
            emd.setUserId = myPlayer.UserId;
            emd.param1 = 0.3f;
            emd.passiveFlg = true;
            SetAddEffectData(emd, TeamResultData);

            // 命令実行で必要な処理：CommandReflectで実行する
            MyTeamOneDamageUpExecutionReflect(cmdRes, returnValues, myTeam, myPlayer, targetTeam);

            return returnValues;
        }

        /// <summary>命令解決 エナジーバスター(いっせにハイパー)の基本処理</summary>
        /// <param name="cmdRes">コマンド予約</param>
        /// <param name="cmdResult">コマンド結果</param>
        /// <param name="myTeam">自チーム情報</param>
        /// <param name="myPlayer">自プレイヤー情報</param>
        /// <param name="targetTeam">相手チーム情報</param>
        /// <returns>コマンド結果</returns>
        protected virtual CommandResultBaseData MyOneDamageUpExecution(CommandReservation cmdRes, CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Same self-buff pattern as MyTeamOneDamageUpExecution with the ATM_X2_06 passive
            // pair. Here tmpGime feeds the strength of the effect.
            CommandResultBaseData returnValues = mCommandResData;
            returnValues.Clear();

            ResultTeamInfo TeamResultData = GetAndSetTeamInfo(returnValues, myTeam.TeamId);
            var tmpGime = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);

            EffectSetData emd = new EffectSetData();
            emd.effectGroupId = EffectGroupID.ATM_X2_06_PASSIVE;
            emd.effectId = EffectID.ATM_X2_06_PASSIVE;
            // Duration comes from master data for this pair.
            emd.countdownMs = MstEffectData.Instance.GetData(emd.effectGroupId, emd.effectId).EffectTime; // 持続
            emd.passiveFlg = true; // 打っておくと効果があるもの
            emd.setTeamId = myTeam.TeamId;
            emd.setUserId = myPlayer.UserId;
            // Both setUserId and userId are set to the caster, whereas MyTeamOneDamageUpExecution
            // sets only setUserId.
            emd.userId = myPlayer.UserId;
            // param1 scales with the caster's attackBoostPowerUp: a boost of 0.2 gives 0.5 × 1.2 =
            // 0.6, and no boost leaves 0.5.
            emd.param1 = 0.5f * (1 + tmpGime.attackBoostPowerUp); // ここは他で算出しない
            SetAddEffectData(emd, TeamResultData);

            // 命令実行で必要な処理：CommandReflectで実行する
            MyOneDamageUpExecutionReflect(cmdRes, returnValues, myTeam, myPlayer, targetTeam);

            return returnValues;
        }

        /// <summary>命令解決 エナジーバスター(炎の爆弾)の基本処理</summary>
        /// <param name="cmdRes">コマンド予約</param>
        /// <param name="cmdResult">コマンド結果</param>
        /// <param name="myTeam">自チーム情報</param>
        /// <param name="myPlayer">自プレイヤー情報</param>
        /// <param name="targetTeam">相手チーム情報</param>
        /// <returns>コマンド結果</returns>                                                                                    
        protected virtual CommandResultBaseData EnergyBombFExecution(CommandReservation cmdRes, CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Uses the position-result buffer mCommandPosResData instead of mCommandResData. It is
            // cleared the same way and returned through the base return type.
            CommandResultPositionData returnValues = mCommandPosResData;
            returnValues.Clear();

            mCmdExeHitTeamList.Clear();
            // Only the first hit area is passed to the box collision, so cmdRes.mHitAreaList must
            // have at least one entry.
            EffectMixGive tmpGime = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);
            // ボックス（中距離）にあたっているチームを抽出//
            TeamCtrl[] boxShortRangeResult = CollisionBoxShortRange(myTeam, cmdRes.mHitAreaList[0].mPosition,
                cmdRes.mHitAreaList[0].mRange, cmdRes.mAddHitAreaX, false);

            if (boxShortRangeResult != null) { mCmdExeHitTeamList.AddRange(boxShortRangeResult); }

            // 衝突判定終了
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                // Fields not set in the switch keep the DamageParameters defaults, and a command
                // id not listed uses those defaults unchanged.
                DamageParameters da = new DamageParameters();

                // The commands share this method but differ in tuning. Both POISON ids and
                // BIGENERGYBOMB_F set only the vector and stop count. FIREBOMB_F, ENERGYBOMB_F and
                // ERUPT_F also set the medium damage factor.
                switch (cmdRes.CommandId)
                {
                    case ASBattleMasterData.CommandID.FBI_C2_27_POISON:
                    case ASBattleMasterData.CommandID.HYR_C2_27_POISON:
                        // The two POISON ids use the front medium vector; ENERGYBOMB_F,
                        // BIGENERGYBOMB_F and ERUPT_F use the plain medium vector.
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    case ASBattleMasterData.CommandID.FBI_A1_31_FIREBOMB_F:
                        da.damageFactor = CommonMethods.DAMAGE_FACTOR_MEDIUM;
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    case ASBattleMasterData.CommandID.ATM_A1_37_ENERGYBOMB_F:
                        // ATM_A1_37_ENERGYBOMB_F
                        da.damageFactor = CommonMethods.DAMAGE_FACTOR_MEDIUM;
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    case ASBattleMasterData.CommandID.ATM_B1_30_BIGENERGYBOMB_F:
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    case ASBattleMasterData.CommandID.YDM_A2_07_ERUPT_F:
                        // YDM_A2_07_ERUPT_F
                        da.damageFactor = CommonMethods.DAMAGE_FACTOR_MEDIUM;
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        // ERUPT_F alone sets hitCount to 5, and it also writes param1 = 5 on each
                        // hit team's entry below.
                        da.hitCount = 5;
                        break;
                    default:
                        break;
                }
 
                // Count is read once before the loop. The loop only reads the list, so the bound
                // stays valid.
                int enemyTeamCount = mCmdExeHitTeamList.Count;
                for (int i = 0; i < enemyTeamCount; ++i)
                {
                    // DamageCalculation's return value replaces this entry, so the status effects
                    // below go to whatever entry the damage step returned.
                    ResultTeamInfo TeamResultData = GetAndSetTeamInfo(returnValues, mCmdExeHitTeamList[i].TeamId);

                    EffectMixGive teamGime = GetEffectMixGive(tmpGime, myTeam, myPlayer, mCmdExeHitTeamList[i], cmdRes.CommandId);
                    EffectMixReceive teamGimeResult = GetEffectMixReceive(mCmdExeHitTeamList[i], myTeam);

                    //効果を足す
                    teamGime = GetEffectMixGive(teamGime, myTeam, myPlayer);

                    //攻撃して成功した時、並びにダメージ処理
                    TeamResultData = DamageCalculation(myTeam, myPlayer, mCmdExeHitTeamList[i], da, teamGime, teamGimeResult, TeamResultData, returnValues);

                    // 状態を変更する
                    switch (cmdRes.CommandId)
                    {
                        // Only FBI_C2_27_POISON adds poison. HYR_C2_27_POISON shares the damage
                        // tuning above but has no status case.
                        case ASBattleMasterData.CommandID.FBI_C2_27_POISON:
                            // ・毒
                            {
                                /// 処理対象チームに状態異常「場合」メルトかなしくなかったら
                                bool flagBurn = mCmdExeHitTeamList[i].mCommonEffectList.Exists(a => (int)a.mEffectId == 100012);
                                bool flagFikadan = (mCmdExeHitTeamList[i].mCommonEffectList.Any(a => a.mEffectType == EffectType.FIKADAN));
                                // Poison is skipped only when the hit team has both a common
                                // effect with id 100012 and a FIKADAN-type effect. continue ends
                                // this team's iteration, and since nothing follows the switch,
                                // only the poison and its bit are skipped.
                                if (flagBurn && flagFikadan)
                                {
                                    continue;
                                }
                                var poisonEffect = CreatePoisonEffectData(mCmdExeHitTeamList[i], myTeam, myPlayer);
                                // CreatePoisonEffectData can return an INVALID effect id, in which
                                // case nothing is added.
                                if (poisonEffect.effectId != ASBattleMasterData.EffectID.INVALID)
                                {
                                    SetAddEffectData(poisonEffect, TeamResultData);
                                }
                                // Bit value 8 is still set on the attacker-keyed damage info when
                                // the created effect was INVALID and not added.
                                TeamResultData.GetDamageInfo(myTeam.TeamId).effectBitArray |= 8UL;
                            }
                            break;
                        case ASBattleMasterData.CommandID.YDM_A2_07_ERUPT_F:
                            // param1 on the hit team's entry is set to 5 regardless of the hit
                            // team's current effects.
                            TeamResultData.param1 = 5f;
                            break;
                    }
                }
            }

            // 命令実行で必要な処理：CommandReflectで実行する
            EnergyBombFExecutionReflect(cmdRes, returnValues, myTeam, myPlayer, targetTeam);

            return returnValues;
        }

        /// <summary>命令解決 エナジーバスター(氷の破壊)の基本処理</summary>
        /// <param name="cmdRes">コマンド予約</param>
        /// <param name="cmdResult">コマンド結果</param>
        /// <param name="myTeam">自チーム情報</param>
        /// <param name="myPlayer">自プレイヤー情報</param>
        /// <param name="targetTeam">相手チーム情報</param>
        /// <returns>コマンド結果</returns>                                                                                    
        protected virtual CommandResultBaseData EnergyBombRExecution(CommandReservation cmdRes, CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Same structure as EnergyBombFExecution: shared position buffer, box collision on the
            // first hit area, per-command damage tuning, then a single status branch.
            CommandResultPositionData returnValues = mCommandPosResData;
            returnValues.Clear();

            mCmdExeHitTeamList.Clear();
            EffectMixGive tmpGime = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);
            // ボックス（中距離）にあたっているチームを抽出//
            TeamCtrl[] boxShortRangeResult = CollisionBoxShortRange(myTeam, cmdRes.mHitAreaList[0].mPosition,
                cmdRes.mHitAreaList[0].mRange, cmdRes.mAddHitAreaX, false);

            if (boxShortRangeResult != null) { mCmdExeHitTeamList.AddRange(boxShortRangeResult); }

            // 衝突判定終了
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                DamageParameters da = new DamageParameters();

                // ICEBREAK_R, FREEZEBOMB_MAX_R and ENERGYBOMB_R use the plain medium vector.
                // FREEZEBOMB_R and ENERGYBOMB_MAX_R use the front vector. VAZITIKKU_R and both
                // FIREBOMB_MAX_R ids keep the default damage factor.
                switch (cmdRes.CommandId)
                {
                    case ASBattleMasterData.CommandID.GAZELLE_A2_23_ICEBREAK_R:
                        // GAZELLE_A2_23_ICEBREAK_R
                        da.damageFactor = CommonMethods.DAMAGE_FACTOR_MEDIUM;
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    case ASBattleMasterData.CommandID.HYR_A1_27_FREEZEBOMB_R:
                        da.damageFactor = CommonMethods.DAMAGE_FACTOR_MEDIUM;
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    case ASBattleMasterData.CommandID.HYR_A1_28_FREEZEBOMB_MAX_R:
                    case ASBattleMasterData.CommandID.ATM_A1_38_ENERGYBOMB_R:
                        // HYR_A1_28_FREEZEBOMB_MAX_R
                        // ATM_A1_38_ENERGYBOMB_R
                        da.damageFactor = CommonMethods.DAMAGE_FACTOR_MEDIUM;
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    case ASBattleMasterData.CommandID.ATM_X2_26_ENERGYBOMB_MAX_R:
                        // ATM_X2_26_ENERGYBOMB_MAX_R
                        da.damageFactor = CommonMethods.DAMAGE_FACTOR_MEDIUM;
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    case ASBattleMasterData.CommandID.IVSA_A2_24_VAZITIKKU_R:
                        // IVSA_A2_24_VAZITIKKU_R
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    case ASBattleMasterData.CommandID.YDM_A26_27_FIREBOMB_MAX_R:
                    case ASBattleMasterData.CommandID.YDM_A1_27_FIREBOMB_MAX_R:
                        // YDM_A26_27_FIREBOMB_MAX_R
                        // YDM_A1_27_FIREBOMB_MAX_R
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    default:
                        break;
                }
  
                // Per hit team the order matches the F variant: entry, give mix, receive mix,
                // caster merge, DamageCalculation, status.
                int enemyTeamCount = mCmdExeHitTeamList.Count;
                for (int i = 0; i < enemyTeamCount; ++i)
                {
                    ResultTeamInfo TeamResultData = GetAndSetTeamInfo(returnValues, mCmdExeHitTeamList[i].TeamId);

                    EffectMixGive teamGime = GetEffectMixGive(tmpGime, myTeam, myPlayer, mCmdExeHitTeamList[i], cmdRes.CommandId);
                    EffectMixReceive teamGimeResult = GetEffectMixReceive(mCmdExeHitTeamList[i], myTeam);

                    //効果を足す
                    teamGime = GetEffectMixGive(teamGime, myTeam, myPlayer);

                    //攻撃して成功した時、並びにダメージ処理
                    TeamResultData = DamageCalculation(myTeam, myPlayer, mCmdExeHitTeamList[i], da, teamGime, teamGimeResult, TeamResultData, returnValues);

                    // 状態を変更する
                    switch (cmdRes.CommandId)
                    {
                        // Only YDM_A1_27 gets the ice-crack effect. YDM_A26_27 shares its damage
                        // tuning above but falls to default here.
                        case ASBattleMasterData.CommandID.YDM_A1_27_FIREBOMB_MAX_R:
                            // YDM_A1_27_FIREBOMB_MAX_R
                            {
                                /// 処理対象チームに状態異常「場合」メルトかなしくなかったら
                                bool flagBurn = mCmdExeHitTeamList[i].mCommonEffectList.Exists(a => (int)a.mEffectId == 100012);
                                bool flagFikadan = mCmdExeHitTeamList[i].mCommonEffectList.Any(a => a.mEffectType == EffectType.FIKADAN);
                                // メルトが付与されていないか
                                if (flagBurn == false || (flagBurn && flagFikadan == false))
                                {
                                    EffectSetData iceCrack = CreateIceCrackEffectData(mCmdExeHitTeamList[i]);
                                    if (iceCrack.effectId != ASBattleMasterData.EffectID.INVALID)
                                    {
                                        SetAddEffectData(iceCrack, TeamResultData);
                                    }

                                    // Bit value 16 is set whenever the condition passes, including
                                    // when the created effect was INVALID and not added.
                                    TeamResultData.GetDamageInfo(myTeam.TeamId).effectBitArray |= 16UL;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // 命令実行で必要な処理：CommandReflectで実行する
            EnergyBombRExecutionReflect(cmdRes, returnValues, myTeam, myPlayer, targetTeam);

            return returnValues;
        }

        /// <summary>命令解決 対象指定許可</summary>
        /// <param name="cmdRes">コマンド予約</param>
        /// <param name="cmdResult">コマンド結果</param>
        /// <param name="myTeam">自チーム情報</param>
        /// <param name="myPlayer">自プレイヤー情報</param>
        /// <param name="targetTeam">相手チーム情報</param>
        /// <returns>コマンド結果</returns>
        protected virtual CommandResultBaseData TargetAllowExecution(CommandReservation cmdRes, CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Uses mCommandPosResData like the EnergyBomb methods. Collision is a sphere around
            // the first hit area and, unlike the box checks, is given targetTeam.
            CommandResultPositionData returnValues = mCommandPosResData;
            returnValues.Clear();

            // 攻撃対象と衝突判定を行っていく
            mCmdExeHitTeamList.Clear();
            EffectMixGive tmpGime = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId);
            TeamCtrl[] sphereRangeResult = CollisionSphereRange(myTeam, cmdRes.mHitAreaList[0].mPosition,
                cmdRes.mHitAreaList[0].mRange, targetTeam, false);

            if (sphereRangeResult != null) { mCmdExeHitTeamList.AddRange(sphereRangeResult); }

            //条敵が攻撃が当たる
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                //条敵が攻撃が当たるならダメージを計算する

                //基礎データ
                DamageParameters da = new DamageParameters();

                // ICEBRAKE and BOEN ids get the medium vector and stop. BOUEN_R, INFERNO_R and
                // both BREATH_R ids add the small factor. INFERNO_FT uses the front vector with
                // the small factor. The wind and dash ids use the front vector only.
                switch (cmdRes.CommandId)
                {
                    case ASBattleMasterData.CommandID.ATM_A1_21_ICEBRAKE:
                    case ASBattleMasterData.CommandID.ATM_A1_21_ICEBRAKE_R:
                    case ASBattleMasterData.CommandID.ATM_B1_24_BOEN:
                    case ASBattleMasterData.CommandID.ATM_B1_25_BOEN_R:
                    {
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    }

                    case ASBattleMasterData.CommandID.ATM_A1_33_BOUEN_R:
                    case ASBattleMasterData.CommandID.FBI_C1_31_INFERNO_R:
                    case ASBattleMasterData.CommandID.FBI_A1_4_BREATH_R:
                    case ASBattleMasterData.CommandID.HYR_A1_4_BREATH_R: 
                    {
                        da.damageFactor = CommonMethods.DAMAGE_FACTOR_SMALL;
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    }

                    case ASBattleMasterData.CommandID.FBI_C1_36_INFERNO_FT:
                    {
                        da.damageFactor = CommonMethods.DAMAGE_FACTOR_SMALL;
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    }

                    case ASBattleMasterData.CommandID.ATM_C1_31_WIND:
                    case ASBattleMasterData.CommandID.GAZELLE_C1_9_FEI:
                    case ASBattleMasterData.CommandID.GAZELLE_A2_32_EF_DASH_FT_R:
                    {
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_MEDIUM;
                        break;
                    }

                    case ASBattleMasterData.CommandID.GAZELLE_A2_43_EF_KAZEDOME_R:
                    case ASBattleMasterData.CommandID.GAZELLE_A2_42_EF_KAZEDOME_C:
                    case ASBattleMasterData.CommandID.ATM_X1_C1_8_ICEBRAKE_SLEEP_R:
                    {
                        // The KAZEDOME ids and ICEBRAKE_SLEEP_R set only damageBrake to 0.9 and
                        // keep every other default.
                        da.damageBrake = 0.9f;
                        break;
                    }

                    // GAZELLE_A2_50_EF_HAYABUSA_R:
                    // GAZELLE_A2_63_EF_UNEUNE_R:
                    case ASBattleMasterData.CommandID.GAZELLE_A2_50_EF_HAYABUSA_R:
                    case ASBattleMasterData.CommandID.GAZELLE_A2_63_EF_UNEUNE_R:
                    {
                        // HAYABUSA_R and UNEUNE_R use the explicit vector (0.052, -0.14, 0).
                        // UNEUNE_C below uses the same vector with the small factor.
                        da.damageVector = new Vector3(0.052, -0.14, 0);
                        break;
                    }

                    // GAZELLE_A2_64_EF_UNEUNE_C:
                    case ASBattleMasterData.CommandID.GAZELLE_A2_64_EF_UNEUNE_C:
                    {
                        da.damageFactor = CommonMethods.DAMAGE_FACTOR_SMALL;
                        da.damageVector = new Vector3(0.052, -0.14, 0);
                        break;
                    }

                    // YDM_A1_8_LAVA_R:
                    case ASBattleMasterData.CommandID.YDM_A1_8_LAVA_R:
                    {
                        // LAVA_R is the only case that sets damageType DIRECT, with baseDamage and
                        // damageFactor both 1 and the small vector and stop count.
                        da.damageType = DamageType.DIRECT;
                        da.baseDamage = 1f;
                        da.damageFactor = 1f;
                        da.damageVector = CommonMethods.DAMAGE_VECTOR_SMALL;
                        da.damageStopCount = CommonMethods.DAMAGE_STOP_SMALL;
                        break;
                    }
                    default:
                        break;
                }

                // Count is fixed before the loop, and each hit team gets its own result entry
                // keyed by its TeamId.
                int enemyTeamCount = mCmdExeHitTeamList.Count;
                for (int i = 0; i < enemyTeamCount; ++i)
                {
                    // 攻撃側：自チームUIDをキーにした結果情報取得
                    ResultTeamInfo TeamResultData = GetAndSetTeamInfo(returnValues, mCmdExeHitTeamList[i].TeamId);
                    // 効果を発生させたチームに効果を足す
                    EffectMixGive teamGime = GetEffectMixGive(tmpGime, myTeam, myPlayer, mCmdExeHitTeamList[i], cmdRes.CommandId);
                    // This call passes cmdRes.CommandId to GetEffectMixReceive, unlike the
                    // two-argument calls in the other attack methods, so here the receive mix can
                    // depend on the command.
                    EffectMixReceive teamGimeResult = GetEffectMixReceive(mCmdExeHitTeamList[i], myTeam, cmdRes.CommandId);

                    //効果を足す
                    teamGime = GetEffectMixGive(teamGime, myTeam, myPlayer);

                    //攻撃して成功した時、並びにダメージ処理
                    TeamResultData = DamageCalculation(myTeam, myPlayer, mCmdExeHitTeamList[i], da, teamGime, teamGimeResult, TeamResultData, returnValues);

                    // 状態を変更する
                    switch (cmdRes.CommandId)
                    {   // 氷割れ
                        // This status switch is separate from the damage switch. Ids such as
                        // ICEBREAK_MEL, ICED_MISSILE or ELECTRIC are not listed above and so use
                        // default damage parameters, while ATM_A1_21_ICEBRAKE_R appears in both.
                        case ASBattleMasterData.CommandID.ATM_C1_23_ICEBREAK_MEL:
                        case ASBattleMasterData.CommandID.ATM_C1_25_ICED_MISSILE:
                        case ASBattleMasterData.CommandID.ATM_A1_21_ICEBRAKE_R:
                        case ASBattleMasterData.CommandID.ATM_C1_56_PREPAREDED_MISSILE:
                        case ASBattleMasterData.CommandID.HYR_A1_22_FREEZE_R:
                            {
                                bool flagBurn = mCmdExeHitTeamList[i].mCommonEffectList.Exists(a => (int)a.mEffectId == 100012);
                                bool flagFikadan = mCmdExeHitTeamList[i].mCommonEffectList.Any(a => a.mEffectType == EffectType.FIKADAN);
                                // メルトされていないか
                                if (flagBurn == false || (flagBurn && flagFikadan == false))
                                {
                                    // 状態異常「氷割れ」の発生を対象にします。
                                    var setData = CreateIceCrackEffectData(mCmdExeHitTeamList[i]);
                                    if (setData.effectId != ASBattleMasterData.EffectID.INVALID)
                                    {
                                        SetAddEffectData(setData, TeamResultData);
                                    }
                                    // Bit value 16 marks the ice-crack attempt in the damage info
                                    // keyed by the attacker's team id. It is set even when the
                                    // effect was INVALID.
                                    TeamResultData.GetDamageInfo(myTeam.TeamId).effectBitArray |= 16UL;
                                }
                                break;

                            }
                        // 麻痺
                        case ASBattleMasterData.CommandID.ATM_A1_23_ELECTRIC:
                        case ASBattleMasterData.CommandID.GAZELLE_A2_24_SIBIRERU_R:
                        case ASBattleMasterData.CommandID.IVSA_X1_A2_21_FURIKABURI_GENMA_R:
                            {
                                bool flagBurn = mCmdExeHitTeamList[i].mCommonEffectList.Exists(a => (int)a.mEffectId == 100012);
                                bool flagFikadan = mCmdExeHitTeamList[i].mCommonEffectList.Any(a => a.mEffectType == EffectType.FIKADAN);
                                // Same check as the ice branch. Paralysis sets bit value 4 instead
                                // of 16.
                                if (flagBurn == false || (flagBurn && flagFikadan == false))    // メルトが付与されていなければ
                                {
                                    // 状態異常「しびれ」の発生を対象にします。
                                    var setData = CreateParalysisEffectData(mCmdExeHitTeamList[i]);
                                    if (setData.effectId != ASBattleMasterData.EffectID.INVALID)
                                    {
                                        SetAddEffectData(setData, TeamResultData);
                                    }
                                    TeamResultData.GetDamageInfo(myTeam.TeamId).effectBitArray |= 4UL;
                                }
                                break;
                            }
                        // 毒
                        case ASBattleMasterData.CommandID.FBI_C2_36_POISON_R:
                        case ASBattleMasterData.CommandID.HYR_C2_36_POISON_R:
                            {
                                /// 処理対象チームに状態異常「場合」メルトかなしくなかったら
                                bool flagBurn = mCmdExeHitTeamList[i].mCommonEffectList.Exists(a => (int)a.mEffectId == 100012);
                                bool flagFikadan = mCmdExeHitTeamList[i].mCommonEffectList.Any(a => a.mEffectType == EffectType.FIKADAN);
                                // メルトが付与されていないか
                                if (flagBurn == false || (flagBurn && flagFikadan == false))
                                {
                                    var poisonEffect = CreatePoisonEffectData(mCmdExeHitTeamList[i], myTeam, myPlayer);
                                    if (poisonEffect.effectId != ASBattleMasterData.EffectID.INVALID)
                                    {
                                        SetAddEffectData(poisonEffect, TeamResultData);
                                    }
                                    // Bit value 8 matches the poison bit used in
                                    // EnergyBombFExecution.
                                    TeamResultData.GetDamageInfo(myTeam.TeamId).effectBitArray |= 8UL;
                                }
                                break;
                            }
                        // カウンター増加===============================################
                        case ASBattleMasterData.CommandID.ATM_X1_B2_15_CURTAIN:
                            {
                                // ・速度増加
                                var effect = new EffectSetData()
                                {
                                    effectGroupId = ASBattleMasterData.EffectGroupID.ATM_X1_24_CURTAIN_ATTACK,
                                    targetTeamId = myTeam.TeamId,
                                    effectId = ASBattleMasterData.EffectID.ATM_X1_24_CURTAIN_ATTACK,
                                    passiveFlg = false,
                                    countdownMs = 3000,
                                    userId = 0,
                                    setTeamId = myTeam.TeamId,
                                    setUserId = myPlayer.UserId,
                                    param1 = 0.0004f,  // 「並びにパラメータ１を設定する」
                                };
                                // The curtain effect uses a fixed 3000 ms duration and param1
                                // 0.0004 set here rather than master data. targetTeamId and
                                // setTeamId are myTeam's id, while the effect goes into the hit
                                // team's entry.
                                SetAddEffectData(effect, TeamResultData);
                                break;
                            }
                        // 状態異常「目つぶし」
                        case ASBattleMasterData.CommandID.ENB_X1_C2_19_MEKURADAMA_R:
                            {
                                // ・処理対象チームに状態異常「目つぶし」を発生させます
                                var effect = new EffectSetData()
                                {
                                    effectGroupId = ASBattleMasterData.EffectGroupID.ATM_X1_25_BURN_EYE,
                                    targetTeamId = myTeam.TeamId,
                                    effectId = ASBattleMasterData.EffectID.ATM_X1_25_BURN_EYE,
                                    passiveFlg = false,
                                    countdownMs = 5000,
                                    userId = 0,
                                    setTeamId = myTeam.TeamId,
                                    setUserId = myPlayer.UserId,
                                    param1 = 0.0004f,  // 「並びにパラメータ１を設定する」
                                };
                                // Same field layout as the curtain case but with 5000 ms. No check
                                // on the hit team's current effects is made before adding it.
                                SetAddEffectData(effect, TeamResultData);
                                break;
                            }
                        // カウンター増加２===============================================
                        // 状態異常「ひっくり返し」:
                        case ASBattleMasterData.CommandID.GAZELLE_X1_A2_21_HIPPACKURI_R:
                            {
                                // ・処理対象チームに状態異常「ひっくり返し」を発生させます
                                var effect = new EffectSetData()
                                {
                                    effectGroupId = ASBattleMasterData.EffectGroupID.ATM_X1_26_HIPPA,
                                    targetTeamId = myTeam.TeamId,
                                    effectId = ASBattleMasterData.EffectID.ATM_X1_24_CURTAIN_ATTACK,
                                    passiveFlg = false,
                                    countdownMs = 3000,
                                    userId = 0,
                                    setTeamId = myTeam.TeamId,
                                    setUserId = myPlayer.UserId,
                                    param1 = 0.0004f,  // 「並びにパラメータ１を設定する」
                                };
                                // Fixed 3000 ms duration and param1 0.0004 as in the curtain case.
                                // It is added without any check on the hit team's current effects.
                                SetAddEffectData(effect, TeamResultData);
                                break;
                            }
                        // 行動不能
                        case ASBattleMasterData.CommandID.IVSA_A2_9_ABATERU_R:
                            {
                                // The created effect is added directly, with no check on the hit
                                // team's current effects and no effect bit.
                                var incapacitate = CreateIncapacitateEffectData(mCmdExeHitTeamList[i]);
                                SetAddEffectData(incapacitate, TeamResultData);
                                break;
                            }
                        // 練習かつ行動妨害
                        case ASBattleMasterData.CommandID.IVSA_A1_22_TOMODORI_R:
                            {
                                // Two records of the same TOMODORI group are read from master
                                // data. Each copies its group, id, passive flag and duration, and
                                // both are added to the hit team's entry in this order.
                                var effectData = ASBattleMasterData.MstEffectData.Instance.GetData(
                                    ASBattleMasterData.EffectGroupID.IVSA_X1_25_TOMODORI,
                                    ASBattleMasterData.EffectID.IVSA_X1_25_TOMODORI);

                                var efAdd = new EffectSetData()
                                {
                                    effectGroupId = effectData.EffectGroupId,
                                    effectId = effectData.EffectId,
                                    passiveFlg = effectData.PassiveFlg,
                                    countdownMs = effectData.EffectTime,
                                    setTeamId = myTeam.TeamId,
                                    setUserId = myPlayer.UserId,
                                };
                                SetAddEffectData(efAdd, TeamResultData);

                                 // 二つ目の練習 
                                var effectDataOld = ASBattleMasterData.MstEffectData.Instance.GetData(
                                    ASBattleMasterData.EffectGroupID.IVSA_X1_25_TOMODORI,
                                    ASBattleMasterData.EffectID.IVSA_OK_X1_A2_23_RENSYU);

                                // The second record uses the RENSYU effect id in the same group,
                                // and its fields are copied the same way as the first.
                                var efAddOld = new EffectSetData()
                                {
                                    effectGroupId = effectDataOld.EffectGroupId,
                                    effectId = effectDataOld.EffectId,
                                    passiveFlg = effectDataOld.PassiveFlg,
                                    countdownMs = effectDataOld.EffectTime,
                                    setTeamId = myTeam.TeamId,
                                    setUserId = myPlayer.UserId,
                                };
                                SetAddEffectData(efAddOld, TeamResultData);
                                break;
                            }
                    }
                }
            }

            //　命令実行で必要な処理：CommandReflectで実行する
            TargetAllowExecutionReflect(cmdRes, returnValues, myTeam, myPlayer, targetTeam);

            // TargetAllowExecutionReflect has run even when nothing was hit, in which case it
            // received the cleared result.
            return returnValues;
        }

        #endregion
    }
}
