/*
 * Holds the state of one game-control instance for a room battle and turns each executed command's
 * result into changes on teams and players. The two Execution methods clear a shared, reused
 * result object, find the hit teams and fill one entry per team through GetAndSetTeamInfo, then
 * pass that object to the matching ExecutionReflect handler. A handler first removes or adds
 * effects, bumps action counters and checks abilities, then usually calls
 * ExecutionReflectionProcess, and it ends with CallbackCommandExecution so the notification sees
 * the finished state. Some handlers skip ExecutionReflectionProcess and only change cooldowns,
 * reservations or effects before the callback. Several Mole handlers just forward to the general
 * attack, shield and dash handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
    /*-------------------------------------------------*/
    /* ゲーム制御基本クラス
     */
    /*-------------------------------------------------*/
    public partial class GameCtrlBase : ReuseObject
    {
        #region 変数

        /// <summary>
        /// Current phase of this controller; it is private, so subclasses cannot read or change it
        /// directly.
        /// </summary>
        private GameCtrlState mState;

        protected LogLevel mLogLevel;               //!< 1.ログ出力レベル

        protected bool mIsReplay;                   //!< 2.リプレイフラグ
        protected Dungeon mDungeon;                 //!< 3.ダンジョン情報
        protected Treasure mTreasure;               //!< 4.宝箱情報
        public eDIFFICULTY mDifficulty;             //!< 5.難易度

        protected TeamCtrl mMaxDamageTeam;
        protected TeamCtrl mLargestShieldTeam;
        protected TeamCtrl[] mTeamCtrlArray;        //!< 生成禁止:Json対応
        protected NpcTeamCtrl[] mNpcTeamCtrlArray;  //!< 生成禁止:Json対応
        protected List<TeamCtrl> mTeamCtrlList;
        protected List<TeamCtrl> mExitTeamCtrlList;
        protected CommandReservation[] mCommandReservationArray;       //!< 生成禁止:Json対応
        protected List<CommandReservation> mCommandReservationList;
        protected CommandResult[] mCommandResultArray;                 //!< 生成禁止:Json対応
        protected List<CommandResult> mCommandResultList;
        protected EffectResult[] mEffectResultArray;                   //!< 生成禁止:Json対応
        protected List<EffectResult> mEffectResultList;
        protected CommandObject[] mCommandObjectArray;                 //!< 生成禁止:Json対応
        protected List<CommandObject> mCommandObjectList;
        protected CommandObjectReservation[] mCommandObjectReservationArray; //!< 生成禁止:Json対応
        protected List<CommandObjectReservation> mCommandObjectReservationList;
        protected CommandObjectResult[] mCommandObjectResultArray;     //!< 生成禁止:Json対応
        protected List<CommandObjectResult> mCommandObjectResultList;
        protected CommandObjectRemove[] mCommandObjectRemoveArray;     //!< 生成禁止:Json対応
        protected List<CommandObjectRemove> mCommandObjectRemoveList;

        protected Queue<OperationGameMessage> mOpGameMessageQueue;
        protected List<Event.EventTeamBase> mKeepTeamBaseList;
        protected List<Event.EventJoinNewTeam> mKeepJoinNewTeamList;

        /// <summary>
        /// Scratch list of teams hit by the command now running. NormalAttackExecution clears and
        /// refills it on every call, so its contents are valid only during that call.
        /// </summary>
        protected List<TeamCtrl> mCmdExeHitTeamList;

        protected List<TeamCtrl> mSortXPosTeamList;

        protected List<CreateHitArea> mDispCreateAreaList;

        protected List<DispHitArea> mDispHitAreaList;

        public ProcessChecker frameCheck;
        protected int mSecCountMs;

        /// <summary>
        /// Private flag, so only code in GameCtrlBase itself can read or change it.
        /// </summary>
        private bool mIsSyncAll;

        protected bool mStopLoadFlg;

        protected DateTime mOldTime;
        protected double mCarryOverMs;
        protected int mMoveCount;
        protected int mIntervalMs;
        protected int mCountMs;
        protected uint mUpdateCountTotal;
        protected int mMoveCountTotal;
        protected uint mRealTimeCountTotal;
        protected TimeLog[] mTimeLogRingArray;
        protected int mTimeLogRingToken;
        protected int mDiffMoveCountTotal;
        protected int mDiffRealTimeWaitCount;
        protected int mRandTickCnt;
        protected int mGoalTeamCnt;

        protected float mDungeonAttr1;
        protected float mDungeonAttr2;
        protected float mDungeonAttr3;
        protected float mDungeonAttr4;

        protected int mSlowPlayCountdownMs;
        protected float mPlayRate;                   //!< 再生レート(Unity:Time.timeScale相当)
        protected int mBattlePoint;             //!< リプレイ時バトルポイント数
        protected int mLatencyMs;               //!< 遅延時間(ミリ秒)

        public byte mJoinTeamIncrementCounter;

        public byte mMaxTeamCount;              //!< チーム人数
        public byte mMaxPlayerTeamCount;

        public uint mNpcCount;

        public bool mIsMaintenance;            //!< true:メンテ

        #region gameCtrl切り替え時に一時的に保存する

        protected double mOffsetXTotal;              //!< 前部屋へのオフセットX座標
        protected uint mCommandReservationCount;

        protected uint mCommandObjectReservationCount;

        #endregion
       
        #endregion

        #region プロパティ



        #endregion

        #region デリゲート・イベント

        public DelegateBattleEndNotify delegateBattleEndNotify;

        public DelegateBattleStartNortify delegateBattleStartNortify;

        public DelegateRemoveTeamCtrlNortify delegateRemoveTeamCtrlNortify;

        #endregion

        #region サブクラス

        #region フレーム管理クラス

        #endregion

        #endregion

        #region 処理

        #region 他クラスから

        #endregion

        #region 試合進行

        #region 例外処理

        #endregion

        #region パラメータ計算処理

        #endregion

        #region 評価処理

        #endregion

        #region EXP計算処理

        #endregion

        #endregion

        #region コマンド実行

        #region ユーティリティ

        #endregion

        #region 実行エントリ

        /// <summary>
        /// Default handler: applies the result through ExecutionReflectionProcess and then raises
        /// the execution callback with the reservation's wait counter. The target team argument is
        /// accepted only to match the other handler signatures.
        /// </summary>
        protected void CommonExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Unlike CommonExecutionReflect, this only raises the callback and never calls
        /// ExecutionReflectionProcess, so it changes no team state itself.
        /// </summary>
        protected void CommonCreateObjectExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Normal attack handler. The steps run in this order: drop the attacker's stealth-type
        /// effects and the two per-player groups, apply the result, run the group 300007 combo,
        /// count hits and check abilities, run the monitoring abilities, then notify.
        /// MoleAttackExecutionReflect reuses it.
        /// </summary>
        protected void NormalAttackExecutionReflect(CommandReservation cmdRes, CommandResultCombo resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            //隠密解除
            Func<EffectData, bool> removeStealth = effect =>
            {
                // Matches any of the three listed effect IDs in the attacking team's common effect
                // list.
                return (effect.mEffectId == (ASBattleMasterData.EffectID)100028) ||       // 自然隠密強
                       (effect.mEffectId == (ASBattleMasterData.EffectID)100030) ||       // 自然透明強
                       (effect.mEffectId == (ASBattleMasterData.EffectID)100036);         // 自然揺動
            };
            // The matches are copied into their own list first, so the loop below walks that copy
            // and not the live effect list that RemoveEffect works on.
            List<EffectData> removeList = myTeam.mCommonEffectList.Where(removeStealth).ToList();
            foreach (EffectData ed in removeList)
            {
                RemoveEffect(myTeam, ed, eRemoveType.NATURE);
            }

            //ポイント回収毎に体力回復減衰
            RemoveEffect(myTeam, EffectGroupID.COMMON_EFFECT_GROUP_500001, myPlayer.UserId, 0, eRemoveType.NATURE);

            //ポイント回収毎に移動速度増減衰
            RemoveEffect(myTeam, EffectGroupID.COMMON_EFFECT_GROUP_500002, myPlayer.UserId, 0, eRemoveType.NATURE);

            // Runs only after the stealth and per-player group effects are gone, so the result is
            // applied to the team without them.
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            //スターボムソードの効果
            if (IsEffectGroup(myTeam, EffectGroupID.COMMON_EFFECT_GROUP_300007, myPlayer))
            {
                // Runs only when the attacking team has effect group 300007 for this player, and
                // only after the result has been applied.
                ComboStarEffectProcess(myTeam, myPlayer, resultData);
            }

            //カウント系アビリティ
            if ((resultData != null) && (resultData.receiveTeamInfoList != null))
            {
                //自チーム以外のヒットがあるか
                bool isOtherTeamHit = false;
                // Sets the flag when any entry belongs to a team other than the attacker. An entry
                // for the attacker's own team, such as one added by NormalAttackExecution for
                // reflected damage or healing, does not count. The loop does not stop at the first
                // match, but the result is the same.
                for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
                {
                    if (resultData.receiveTeamInfoList[i].teamId != myTeam.TeamId)
                    {
                        // Once set, the flag stays true for the rest of the loop.
                        isOtherTeamHit = true;
                    }
                }

                if (isOtherTeamHit)
                {
                    // These four ability checks run once per attack for the attacking player,
                    // however many other teams were hit.
                    CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)23, myTeam, myPlayer.UserId, 0);     // 突撃者
                    CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)24, myTeam, myPlayer.UserId, 0);     // 守護者
                    CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)25, myTeam, myPlayer.UserId, 0);     // 誓いの心
                    CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)26, myTeam, myPlayer.UserId, 0);     // 宝箱の牙
                    for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
                    {
                        if (resultData.receiveTeamInfoList[i].teamId != myTeam.TeamId)
                        {
                            // Each team other than the attacker is handled on its own: one counter
                            // goes up per team, and the two receiver abilities below are checked
                            // per team.
                            TeamCtrl recvTeam = GetTeam(resultData.receiveTeamInfoList[i].teamId);

                            // If the summed damage info for this team has the SHIELD bit, the
                            // receiving team's successful-shield counter goes up by 1. Otherwise
                            // the attacker's successful-attack counter goes up by 1.
                            if ((resultData.receiveTeamInfoList[i].GetDamageInfoAll().effectBitArray & (ulong)EffectBitFlg.SHIELD) > 0)
                            {
                                //ガード成功
                                ActionCounter(recvTeam, ActionId.SUCCESS_SHIELD_COUNT, 1);
                            }
                            else
                            {
                                //反撃の盾専用効果
                                if ((resultData.receiveTeamInfoList[i].GetDamageInfoAll().effectBitArray & (ulong)EffectBitFlg.MISS) == 0)
                                {
                                    // Group 101002 is removed from the receiver only when the hit
                                    // was neither shielded nor flagged MISS.
                                    RemoveEffect(recvTeam, ASBattleMasterData.EffectGroupID.COMMON_EFFECT_GROUP_101002, 0, 0, eRemoveType.NATURE);
                                }

                                //ダメージ
                                ActionCounter(myTeam, ActionId.SUCCESS_ATTACK_COUNT, 1);
                            }

                            //被弾者側
                            CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)36, recvTeam, 0, 0);     // 強撃
                            // Abilities 36 and 37 are checked for every other team hit, whether or
                            // not it shielded. They are checked with user id 0 because the
                            // receiving side has no single acting player here.
                            CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)37, recvTeam, 0, 0);     // 強襲
                        }
                    }
                }
            }

            //監視系アビリティ処理
            AbilityProcess(eTriggerType.MONITORING, null, null, 0);

            // Runs after the monitoring-trigger ability pass, which is called with no team or
            // player, so the callback sees the effects that pass may have set.
            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Applies the result and then notifies. ShieldExecution and MoleShieldExecutionReflect
        /// both end here.
        /// </summary>
        protected void ShieldExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// receiveTeamInfoList must not be null here, because its Count is read at once. hitCount
        /// starts at the number of entries and drops by one for each entry flagged BREAK_GUARD.
        /// </summary>
        protected void ShieldBreakExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            //盾割り成功判定
            int hitCount = resultData.receiveTeamInfoList.Count;
            for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
            {
                // An entry flagged BREAK_GUARD is subtracted and skipped, so that team keeps its
                // SHIELD effects.
                if ((resultData.receiveTeamInfoList[i].GetDamageInfoAll().effectBitArray & (ulong)EffectBitFlg.BREAK_GUARD) > 0)
                {
                    hitCount--;
                    continue;
                }

                // 盾がある場合は解除
                TeamCtrl team = GetTeam(resultData.receiveTeamInfoList[i].teamId);
                // Every entry that is not flagged loses its SHIELD-type effects. This happens
                // before ExecutionReflectionProcess, so the result is applied to an unshielded
                // team.
                RemoveEffectType(team, EffectType.SHIELD, 0, false, eRemoveType.NATURE);
            }

            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            // Example: with 3 entries and one flagged BREAK_GUARD, hitCount is 2. The counter then
            // goes up by 2 and the abilities are checked once. With every entry flagged, nothing
            // is counted or checked.
            if (hitCount > 0)
            {
                ActionCounter(myTeam, ActionId.SUCCESS_SHIELD_BREAK_COUNT, hitCount);

                CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)27, myTeam, myPlayer.UserId, 0);     // 無敵盾崩し
                CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)28, myTeam, myPlayer.UserId, 0);     // 不屈の盾崩し
                // Unlike the two checks above, ability 39 also gets the reservation's command
                // number.
                CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)39, myTeam, myPlayer.UserId, cmdRes.CommandNumber); // 二重構え
            }

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Dash handler, also used by the three Mole escape and dash handlers. Ability 12 is
        /// checked only when a player is present, before the result is applied.
        /// </summary>
        protected void DashExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            if (myPlayer != null)
            {
                CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)12, myTeam, myPlayer.UserId, 0);
            }

            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Same shape as the dash handler, with ability 13 checked for the player before the result
        /// is applied.
        /// </summary>
        protected void BrakeExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            if (myPlayer != null)
            {
                CheckAbilityAndSetEffect((ASBattleMasterData.AbilityID)13, myTeam, myPlayer.UserId, 0);     // 強制不屈(終盤)
            }

            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Plain apply-then-notify handler with no extra effect handling; the next few handlers
        /// follow the same pattern.
        /// </summary>
        protected void HealExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        protected void MyTeamOneDamageUpExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        protected void MyOneDamageUpExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        protected void EnergyBombFExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        protected void EnergyBombRExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        protected void TargetAllowExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Teleports every team listed in the position result. resultData must really be a
        /// CommandResultTeamPos, or the cast throws InvalidCastException.
        /// </summary>
        protected void WarpExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommandResultTeamPos res = (CommandResultTeamPos)resultData;

            foreach (ResultTeamPos rtp in res.receiveTeamDiffPosList)
            {
                // Team ids with no matching team are skipped.
                TeamCtrl team = GetTeam(rtp.teamId);
                if (team != null)
                {
                    //座標更新
                    team.mVehicle.mPosition = myTeam.mVehicle.mPosition;
                    team.mVehicle.mPosition.X += rtp.diffPos.X;
                    team.mVehicle.mPosition.Z = rtp.diffPos.Z;

                    //補正値を消さないと伸びる
                    team.mVehicle.mSyncDiffVector = Vector3.ZERO;

                    //移動履歴のクリア
                    for (int i = 0; i < Vehicle.MAX_OLD_POSITION_STOCK; i++)
                    {
                        team.mVehicle.mOldPositionRingArray[i].mMoveCount = 0;
                        team.mVehicle.mOldPositionRingArray[i].mPosition = Vector3.ZERO;
                    }
                    team.mVehicle.mOldPositionRingToken = 0;

                    Vector2 vertex0, vertex1;
                    // Height is taken from the terrain under the new X/Z. The two edge vertices
                    // are also returned, but they are discarded here.
                    double y = GetBelongTerrainVertex(team.mVehicle.mPosition, out vertex0, out vertex1);
                    team.mVehicle.mPosition.Y = y;
                }
            }

            // Runs after all the listed teams have been moved, so the result is applied at the new
            // positions.
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Force-removes all ACTION-type effects from the caster's own team. It then only notifies
        /// and does not call ExecutionReflectionProcess.
        /// </summary>
        protected void ElfAilmentCureExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            //行動不能解除
            RemoveEffectType(myTeam, ASBattleMasterData.EffectType.ACTION, 0, false, eRemoveType.FORCE);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Cancels every reservation whose index is in commandResIndexArray and strips SHIELD
        /// effects from every receiving team that is found. Each part is skipped when its array or
        /// list is null. The callback still runs when resultData is null.
        /// </summary>
        protected void ExorcistCommandCancellerExecutionReflect(CommandReservation cmdRes, CommandResultCommandIds resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            if (resultData != null)
            {
                if (resultData.commandResIndexArray != null)
                {
                    for (int i = 0; i < resultData.commandResIndexArray.Length; i++)
                    {
                        for (int j = 0; j < mCommandReservationList.Count; j++)
                        {
                            // There is no break after a match, so every reservation carrying that
                            // index is marked for CANCELLATION.
                            if (mCommandReservationList[j].CommandReservationIndex == resultData.commandResIndexArray[i])
                            {
                                mCommandReservationList[j].SetRemoveCondition(RemoveCondition.CANCELLATION);
                            }
                        }
                    }
                }

                if (resultData.receiveTeamInfoList != null)
                {
                    //盾割れアニメ対象の盾解除
                    for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
                    {
                        TeamCtrl team = GetTeam(resultData.receiveTeamInfoList[i].teamId);
                        if (team != null)
                        {
                            RemoveEffectType(team, ASBattleMasterData.EffectType.SHIELD, 0, false, eRemoveType.NATURE);
                        }
                    }
                }
            }

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Clears the cooldown of each command of the casting player except the reload command, and
        /// raises a reset notification for each one. myPlayer must not be null here.
        /// </summary>
        protected void GunmanReloadExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            //自分以外の技のクールタイム消去
            for (int i = 0; i < myPlayer.CommandStateArray.Count; i++)
            {
                if (myPlayer.CommandStateArray[i].CommandId != CommandID.GUNMAN_RELOAD)
                {
                    myPlayer.CommandStateArray[i].mReuseCounterMs = 0;

                    CallbackResetCoolTime(myTeam, myPlayer, myPlayer.CommandStateArray[i].CommandNumber);
                }
            }

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Force-removes ATK_STATUS effects from each receiving team before the result is applied.
        /// Unlike DarkknightDarknessExecutionReflect, this does not skip the caster's own team.
        /// </summary>
        protected void FortunetellerLosePowerExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            //効果ターゲットのアイコンエフェクト解除
            for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
            {
                ResultTeamInfo resTeam = resultData.receiveTeamInfoList[i];
                TeamCtrl team = GetTeam(resTeam.teamId);

                RemoveEffectType(team, EffectType.ATK_STATUS, 0, false, eRemoveType.FORCE);
            }

            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Force-removes attack-status, heal-status and ACTION effects from each receiving team
        /// other than the caster's own. This happens before the result is applied.
        /// </summary>
        protected void DarkknightDarknessExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            //対象の攻撃DOWNと回復DOWN解除
            for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
            {
                ResultTeamInfo resTeam = resultData.receiveTeamInfoList[i];

                if (resTeam.teamId != myTeam.TeamId)    //自チーム排除
                {
                    TeamCtrl team = GetTeam(resTeam.teamId);

                    RemoveEffectType(team, EffectType.ATK_STATUS, 0, false, eRemoveType.FORCE);
                    RemoveEffectType(team, EffectType.HEAL_STATUS, 0, false, eRemoveType.FORCE);

                    //貫通の影の解除対象
                    RemoveEffectType(team, EffectType.ACTION, 0, false, eRemoveType.FORCE);
                }
            }

            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// In each receiving team, finds the player whose UserId equals resultData.userId and calls
        /// UseCommand(-1) on that player's first command whose number matches
        /// resultData.commandNumber. Nothing is applied when commandNumber is 0.
        /// ExecutionReflectionProcess is not called.
        /// </summary>
        protected void SindbadRobberyExecutionReflect(CommandReservation cmdRes, CommandResultCommandNumber resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            //対象の対象技の再発動フラグ立てる
            for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
            {
                ResultTeamInfo resTeam = resultData.receiveTeamInfoList[i];
                TeamCtrl team = GetTeam(resTeam.teamId);

                for (int j = 0; j < team.mPlayerList.Count; j++)
                {
                    Player player = team.mPlayerList[j];

                    if (player.UserId == resultData.userId)
                    {
                        for (int k = 0; k < player.CommandStateArray.Count; k++)
                        {
                            CommandState command = player.CommandStateArray[k];

                            //技ナンバー1だと処理飛ばすから、絶対ダメ
                            if ((resultData.commandNumber != 0) && (command.CommandNumber == resultData.commandNumber))
                            {
                                //対象の技のストック
                                command.UseCommand(-1);
                                // Only the first matching command of that player is changed.
                                break;
                            }
                        }
                    }
                }
            }

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Uses the same search as SindbadRobberyExecutionReflect, but it zeroes the matched
        /// command's cooldown. The reset notification names the target team and player, not the
        /// caster.
        /// </summary>
        protected void PriestPrayExecutionReflect(CommandReservation cmdRes, CommandResultCommandNumber resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            //対象の対象技の再発動フラグ立てる
            for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
            {
                ResultTeamInfo resTeam = resultData.receiveTeamInfoList[i];
                TeamCtrl team = GetTeam(resTeam.teamId);

                for (int j = 0; j < team.mPlayerList.Count; j++)
                {
                    Player player = team.mPlayerList[j];

                    if (player.UserId == resultData.userId)
                    {
                        for (int k = 0; k < player.CommandStateArray.Count; k++)
                        {
                            CommandState command = player.CommandStateArray[k];

                            //技ナンバー1だと処理飛ばすから、絶対ダメ
                            if ((resultData.commandNumber != 0) && (command.CommandNumber == resultData.commandNumber))
                            {
                                //対象の技のクールタイム快癒
                                command.mReuseCounterMs = 0;
                                // Raised per reset command so the cooldown change is reported for
                                // the player who owns it.
                                CallbackResetCoolTime(team, player, command.CommandNumber);

                                break;
                            }
                        }
                    }
                }
            }

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        /// <summary>
        /// Force-removes HEAL_STATUS effects from the caster's own team, then only notifies.
        /// </summary>
        protected void AlchemistDebuffCureExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            RemoveEffectType(myTeam, EffectType.HEAL_STATUS, 0, false, eRemoveType.FORCE);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }



        #region もぐらモンスター

        protected void MoleAttackExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // The result is cast to CommandResultCombo, so the producer must supply that type, or
            // the cast throws InvalidCastException.
            NormalAttackExecutionReflect(cmdRes, (CommandResultCombo)resultData, myTeam, myPlayer, targetTeam);
        }

        protected void MoleShieldExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ShieldExecutionReflect(cmdRes, resultData, myTeam, myPlayer, targetTeam);
        }

        protected void MoleEscapeExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            DashExecutionReflect(cmdRes, resultData, myTeam, myPlayer, targetTeam);
        }

        protected void MoleAutoEscapeExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            DashExecutionReflect(cmdRes, resultData, myTeam, myPlayer, targetTeam);
        }

        protected void MoleDashExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            DashExecutionReflect(cmdRes, resultData, myTeam, myPlayer, targetTeam);
        }

        protected void MoleImpactExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        protected void MoleImpact2ExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            //衝撃が遅れて飛んでくる演出
            RemoveEffectType(myTeam, ASBattleMasterData.EffectType.BACKGROUND, 0, false, eRemoveType.NATURE);
            // Both the BACKGROUND-type effects and group 100002 are removed from the Mole's own
            // team before the result is applied.
            RemoveEffect(myTeam, ASBattleMasterData.EffectGroupID.MONSTER_EFFECT_GROUP_100002, 0, 0, eRemoveType.NATURE);

            ExecutionReflectionProcess(myTeam, myPlayer, resultData, cmdRes, null, null);

            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }

        protected void MoleBombExecutionReflect(CommandReservation cmdRes, CommandResultBaseData resultData, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Notifies only. The bomb result is not passed through ExecutionReflectionProcess
            // here.
            CallbackCommandExecution(cmdRes.CommandId, myTeam, myPlayer, resultData, cmdRes.mWaitTimeCounter);
        }
        #endregion

        #region 初回送信以外　ここから
        /// <summary>
        /// Returns the existing entry for teamId. If there is none, takes an empty instance from
        /// the result object, stamps it with teamId and appends it, so repeated calls for one team
        /// give the same entry. Returns null when the result object hands out no instance.
        /// </summary>
        private ResultTeamInfo GetAndSetTeamInfo(CommandResultBaseData resultData, ulong teamId)
        {
            for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
            {
                if (resultData.receiveTeamInfoList[i].teamId == teamId)
                {
                    return resultData.receiveTeamInfoList[i];
                }
            }

            ResultTeamInfo resTeamInfo = resultData.GetEmptyHitTeamInstance(teamId);
            if (resTeamInfo != null)
            {
                resTeamInfo.teamId = teamId;
                resultData.receiveTeamInfoList.Add(resTeamInfo);
                return resTeamInfo;
            }

            return null;
        }

        /// <summary>
        /// Effect-result overload of the same find-or-append lookup, working on
        /// EffectResultTeamInfo entries.
        /// </summary>
        private EffectResultTeamInfo GetAndSetTeamInfo(EffectResultBaseData resultData, ulong teamId)
        {
            for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
            {
                if (resultData.receiveTeamInfoList[i].teamId == teamId)
                {
                    return resultData.receiveTeamInfoList[i];
                }
            }

            EffectResultTeamInfo resTeamInfo = resultData.GetEmptyHitTeamInstance(teamId);
            if (resTeamInfo != null)
            {
                resTeamInfo.teamId = teamId;
                resultData.receiveTeamInfoList.Add(resTeamInfo);
                return resTeamInfo;
            }

            return null;
        }

        /// <summary>
        /// Same lookup, but a fresh instance is neither stamped with teamId nor added to the list.
        /// A later call for the same team therefore finds nothing already stored.
        /// </summary>
        private ResultTeamInfo GetTeamInfo(CommandResultBaseData resultData, ulong teamId)
        {
            for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
            {
                if (resultData.receiveTeamInfoList[i].teamId == teamId)
                {
                    return resultData.receiveTeamInfoList[i];
                }
            }

            ResultTeamInfo resTeamInfo = resultData.GetEmptyHitTeamInstance(teamId);
            if (resTeamInfo != null)
            {
                return resTeamInfo;
            }

            return null;
        }

        /// <summary>
        /// Works on the shared combo result object, which is cleared on entry. The returned object
        /// stays valid only until the next normal attack. Only the first entry of mHitAreaList is
        /// tested, so it must not be empty.
        /// </summary>
        protected virtual CommandResultBaseData NormalAttackExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommandResultCombo resultData = mCommandResComboData;

            resultData.Clear();

            mCmdExeHitTeamList.Clear();

            //技の効果値
            EffectMixGive mixEffect = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId, 0);

            //当たり判定
            TeamCtrl[] teams = CollisionBoxShortRange(myTeam, cmdRes.mHitAreaList[0].mPosition, cmdRes.mHitAreaList[0].mRange, cmdRes.mAddHitAreaX, false);
            if (teams != null)
            {
                mCmdExeHitTeamList.AddRange(teams);
            }

            //当たっていたらダメージ処理
            if ((mCmdExeHitTeamList != null) && (mCmdExeHitTeamList.Count > 0))
            {
                // One set of large damage parameters is built per attack and shared by every hit
                // team.
                DamageParameters dp = new DamageParameters()
                {
                    damageType = DamageType.NORMAL_ATTACK,
                    damageFactor = CommonMethods.DAMAGE_FACTOR_LARGE,
                    damageVector = CommonMethods.DAMAGE_VECTOR_LARGE,
                    damageStopCount = CommonMethods.DAMAGE_STOP_LARGE
                };

                foreach (TeamCtrl hitTeam in mCmdExeHitTeamList)
                {
                    // For each target, the base mix is adjusted against that team, the
                    // receive-side mix is taken from the target against the attacker, and the give
                    // mix is adjusted once more for the attacker and player.
                    EffectMixGive tempMixEffect = GetEffectMixGive(mixEffect, myTeam, myPlayer, hitTeam, cmdRes.CommandId, 0);
                    EffectMixReceive mixReceiveEffect = GetEffectMixReceive(hitTeam, myTeam, cmdRes.CommandId);

                    tempMixEffect = GetEffectMixGive(tempMixEffect, myTeam, myPlayer);

                    // The target's entry is created before DamageCalculation, so the damage is
                    // written into an entry that is already in the result list.
                    ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(resultData, hitTeam.TeamId);

                    DamageCalculation(myTeam, myPlayer, hitTeam, dp, tempMixEffect, mixReceiveEffect, resTeamInfo, resultData);

                    //棘鎧
                    foreach (Player player in hitTeam.mPlayerList)
                    {
                        // Thorn armor: each player in the hit team who has ability 1000512
                        // reflects 10% of the damage dealt to the hit team onto the attacker's
                        // entry. For example 250 gives 25, truncated. With several such players
                        // the value is overwritten each time, not added up.
                        if (player != null && player.IsAbility((ASBattleMasterData.AbilityID)1000512))
                        {
                            // This adds an entry for the attacker's own team to the result.
                            // NormalAttackExecutionReflect excludes that entry when it checks for
                            // hits on other teams.
                            ResultTeamInfo resTeamInfoSelf = GetAndSetTeamInfo(resultData, myTeam.TeamId);
                            //相手をダメージを取得
                            ResultDamageInfo resDamageInfoTarget = resTeamInfoSelf.GetDamageInfo(hitTeam.TeamId, false);
                            //自分のダメージを取得
                            ResultDamageInfo resDamageInfoSelf = resTeamInfo.GetDamageInfo(myTeam.TeamId, false);
                            //相手のダメージ参照して、ダメージを10％で決定
                            resDamageInfoTarget.damage = (int)(resDamageInfoSelf.damage * 0.1f);
                        }
                    }
                }

                //砂塵武装
                if (myPlayer != null && myPlayer.IsAbility((ASBattleMasterData.AbilityID)1000508))
                {
                    // Adds 10% of every damage value in every entry, the attacker's own entry
                    // included, truncating each share separately. Example: damages 250 and 99 give
                    // 25 + 9 = 34.
                    short healAmount = 0;

                    foreach (ResultTeamInfo resultTeam in resultData.receiveTeamInfoList)
                    {
                        foreach (ResultDamageInfo resultDamage in resultTeam.damageInfoList)
                        {
                            healAmount += (short)(resultDamage.damage * 0.1f);
                        }
                    }

                    ResultTeamInfo resTeamInfoSelf = GetAndSetTeamInfo(resultData, myTeam.TeamId);
                    ResultDamageInfo heal = resTeamInfoSelf.GetDamageInfo(myTeam.TeamId, false);
                    // Overwrites the heal on the attacker's self entry with the summed amount
                    // instead of adding to it.
                    heal.heal = healAmount;
                }

            }


            // The reflect step runs even when nothing was hit. In that case it still removes
            // stealth effects and notifies.
            NormalAttackExecutionReflect(cmdRes, resultData, myTeam, myPlayer, targetTeam);

            return resultData;
        }

        /// <summary>
        /// Works on the shared base result object, which is cleared on entry. Adds one effect entry
        /// to the caster's own team and then hands off to ShieldExecutionReflect. myPlayer must not
        /// be null.
        /// </summary>
        protected virtual CommandResultBaseData ShieldExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommandResultBaseData resultData = mCommandResData;

            resultData.Clear();

            ResultTeamInfo resTeamInfo = GetAndSetTeamInfo(resultData, myTeam.TeamId);

            //エフェクト付与
            EffectSetData effectSetData = new EffectSetData();
            effectSetData.effectGroupId = ASBattleMasterData.EffectGroupID.CHARACTER_EFFECT_GROUP_200001;
            effectSetData.effectId = ASBattleMasterData.EffectID.CHARACTER_EFFECT_100001;
            effectSetData.userId = myPlayer.UserId;
            effectSetData.setTeamId = myTeam.TeamId;
            effectSetData.setUserId = myPlayer.UserId;
            // The effect's duration comes from the master data record for this group and effect,
            // so a missing record fails here.
            effectSetData.countdownMs = ASBattleMasterData.MstEffectData.Instance.GetData(ASBattleMasterData.EffectGroupID.CHARACTER_EFFECT_GROUP_200001, ASBattleMasterData.EffectID.CHARACTER_EFFECT_100001).EffectTime;
            effectSetData.passiveFlg = false;
            effectSetData.param1 = 0.8f;
            effectSetData.param2 = 0.9f;

            // Attaches the effect setup to the caster's own entry. param1 0.8 and param2 0.9 are
            // fixed values for this shield.
            SetAddEffectData(effectSetData, resTeamInfo);

            ShieldExecutionReflect(cmdRes, resultData, myTeam, myPlayer, targetTeam);

            return resultData;
        }
        #endregion

        #endregion

        #endregion

        #endregion
    }
}
