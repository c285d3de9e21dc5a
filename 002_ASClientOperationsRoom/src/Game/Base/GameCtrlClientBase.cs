/*
 * Runs the client side of the game's reservation handling: command reservations and command object
 * reservations are counted down, and once active each one is paired with a result entry in
 * mCommandResultList or mCommandObjectResultList by reservation index before anything runs.
 * Matched results go through CommandExecution and CommandObjectReservationExecution to the sealed
 * *Execution overrides below. Those overrides mostly copy a hit-area position into the result and
 * forward it to a *ExecutionReflect method, and every one returns null. Entries that must go are
 * collected during a scan and removed only after it, so list indices stay valid. Effect results
 * queued in mEffectResultList are applied either by trigger in AbilityProcess or all together in
 * EffectProcess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// クライアント用BaseGameCtrl
    /// </summary>
    public class GameCtrlClientBase : GameCtrlBase
    {
        #region フェーズ処理

        /// <summary>
        /// コマンド予約処理
        /// </summary>
        /// <param name="countMs">カウントする時間(ミリ秒)</param>
        protected sealed override void CommandReservationProcess(int countMs)
        {
            // 要素数チェック
            if (mCommandReservationList.Count <= 0)
            {
                // 何もせずに抜ける
                return;
            }

            // カウント前チェック
            int befCount = mCommandReservationList.Count;

            // カウントダウン
            for (int i = 0; i < befCount; i++)
            {
                // Repeating reservations (mRepeatCount above zero) advance faster while play is
                // slowed. With countMs 16 and mPlayRate 0.5 they count 32 ms, while one-shot
                // reservations count the plain 16. The int cast truncates, so 16 / 0.3 counts 53.
                if (0 < mCommandReservationList[i].mRepeatCount && mPlayRate < 1.0f)
                {
                    // スロー再生中の繰り返しコマンドは再生速度に合わせてカウント
                    mCommandReservationList[i].Countdown((int)(countMs / mPlayRate));
                }
                else
                {
                    // Non-repeating reservations count the raw tick, and so does every reservation
                    // at normal speed (mPlayRate of 1.0 or more).
                    mCommandReservationList[i].Countdown(countMs);
                }
            }

            // 処理削除条件セット
            for (int i = 0; i < befCount; i++)
            {
                // 削除条件が設定されているかをチェック
                if (RemoveCondition.NONE != mCommandReservationList[i].RemoveCon)
                {
                    // A reservation that is already flagged, for example with CANCELLATION, is not
                    // executed here. It is only logged, and the third pass collects it for
                    // removal.
                    Log(LogLevel.INFO, "[CommandReservationProcess]Remove Reservation Command. cmdResIndex[{0}], cmdId[{1}], con[{2}]", mCommandReservationList[i].CommandReservationIndex, mCommandReservationList[i].CommandId, mCommandReservationList[i].RemoveCon);
                }
                // 実行時間になったかをチェック
                else if (mCommandReservationList[i].IsActivate)
                {
                    // Stays null for reservations that need no result (IsLookResult false), and
                    // CommandExecution then receives null.
                    CommandResult cmdResult = null;

                    // 結果を取得
                    if (mCommandReservationList[i].IsLookResult)
                    {
                        // 結果を検索
                        int cmdResCount = mCommandResultList.Count;
                        // Linear search for the first result whose CommandReservationIndex equals
                        // this reservation's. Only that first match is used.
                        for (int j = 0; j < cmdResCount; j++)
                        {
                            if (mCommandResultList[j].CommandReservationIndex
                                == mCommandReservationList[i].CommandReservationIndex)
                            {
                                Log(LogLevel
                                        .INFO,
                                    "[CommandReservationProcess]Find Result Data. cmdResIndex[{0}], cmdId[{1}], teamId{2}], userId[{3}]",
                                    mCommandReservationList[i].CommandReservationIndex,
                                    mCommandReservationList[i].CommandId,
                                    mCommandReservationList[i].TeamId, mCommandReservationList[i].UserId);

                                cmdResult = mCommandResultList[j];
                                break;
                            }
                        }

                        // 結果が見つから無かったらコマンド実行処理に移行しない
                        if (cmdResult == null)
                        {
                            // With no result yet, the reservation keeps RemoveCon NONE. It is
                            // neither executed nor removed, and it is tried again on a later call
                            // once its result is in the list.
                            continue;
                        }
                    }

                    // チ-ムを検索
                    TeamCtrl myTeam = GetTeam(mCommandReservationList[i].TeamId);
                    // A missing team flags the reservation NOT_PLAY_TEAM in the else branch below,
                    // so the command is dropped rather than kept waiting.
                    if (myTeam != null)
                    {
                        // Commands run for a PLAY_QUEST team only when it is neither retired nor
                        // restarting. CLEAR, BATTLE_WIN and LEAVE teams run them whatever their
                        // retire or restart state. The parentheses keep the retire and restart
                        // checks bound to PLAY_QUEST alone.
                        if ((myTeam.MyState == TeamState.PLAY_QUEST && myTeam.IsRetire() == false && myTeam.IsRestart() == false)
                            || myTeam.MyState == TeamState.CLEAR
                            || myTeam.MyState == TeamState.BATTLE_WIN
                            || myTeam.MyState == TeamState.LEAVE)
                        {
                            // The repeat count is decremented before CommandExecution runs. The
                            // reservation is then flagged EXECUTION, so the third pass hands it to
                            // RemoveCommand.
                            Log(LogLevel.INFO, "[CommandReservationProcess]Execute. cmdIndex[{0}], cmdId[{1}], teamId[{2}], userId[{3}]", mCommandReservationList[i].CommandReservationIndex, mCommandReservationList[i].CommandId, mCommandReservationList[i].TeamId, mCommandReservationList[i].UserId);

                            // ユーザを検索
                            Player player = myTeam.GetPlayer(mCommandReservationList[i].UserId);

                            // 繰り返しカウント
                            mCommandReservationList[i].mRepeatCount--;

                            // コマンド実行
                            CommandExecution(mCommandReservationList[i], cmdResult, myTeam, player);

                            // 削除条件セット
                            mCommandReservationList[i].SetRemoveCondition(RemoveCondition.EXECUTION);
                        }
                        // コマンド実行不可
                        else
                        {
                            // The team exists but is in another state, or is retired or restarting
                            // during PLAY_QUEST. The command is dropped, not deferred, by flagging
                            // NOT_PLAY_TEAM.
                            Log(LogLevel.WARN, "[CommandReservationProcess]TeamState is not PlayQuest. cmdIndex[{0}], cmdId[{1}], teamId[{2}], userId[{3}]", mCommandReservationList[i].CommandReservationIndex, mCommandReservationList[i].CommandId, mCommandReservationList[i].TeamId, mCommandReservationList[i].UserId);

                            // 削除条件セット
                            mCommandReservationList[i].SetRemoveCondition(RemoveCondition.NOT_PLAY_TEAM);
                        }
                    }
                    // チームが無い
                    else
                    {
                        // Same outcome as the state mismatch: the reservation is flagged for
                        // removal instead of waiting for the team to appear.
                        Log(LogLevel.WARN, "[CommandReservationProcess]Team is null. cmdIndex[{0}], cmdId[{1}], teamId[{2}], userId[{3}]", mCommandReservationList[i].CommandReservationIndex, mCommandReservationList[i].CommandId, mCommandReservationList[i].TeamId, mCommandReservationList[i].UserId);

                        // 削除条件セット
                        mCommandReservationList[i].SetRemoveCondition(RemoveCondition.NOT_PLAY_TEAM);
                    }

                    // 結果を削除
                    if (cmdResult != null)
                    {
                        // A matched result is consumed whatever the team outcome. It is released,
                        // reset with Init and taken out of mCommandResultList, so no later
                        // reservation can match the same entry.
                        cmdResult.Release();
                        cmdResult.Init();
                        mCommandResultList.Remove(cmdResult);
                    }
                }
            }

            // コマンド予約を削除する条件になったら、コマンド予約削除処理へ移行
            List<CommandReservation> removeCommand = null;
            // The third pass gathers every flagged reservation, whether it was flagged in this
            // call or earlier, before any removal. Removing inside the index loop would shift
            // later entries, and befCount would then overrun the shortened list.
            for (int i = 0; i < befCount; i++)
            {
                if (RemoveCondition.NONE != mCommandReservationList[i].RemoveCon)
                {
                    // The list is allocated only when at least one entry needs removal, so a call
                    // that removes nothing creates no list.
                    if (null == removeCommand)
                    {
                        removeCommand = new List<CommandReservation>(12);
                    }

                    removeCommand.Add(mCommandReservationList[i]);

                    // Cancellations get a warning so they stand out in the log from normal
                    // executions.
                    if (mCommandReservationList[i].RemoveCon == RemoveCondition.CANCELLATION)
                    {
                        Log(LogLevel.WARN, "[CommandReservationProcess]Cancellation. cmdIndex[{0}], cmdId[{1}], teamId[{2}], userId[{3}]", mCommandReservationList[i].CommandReservationIndex, mCommandReservationList[i].CommandId, mCommandReservationList[i].TeamId, mCommandReservationList[i].UserId);
                    }
                }
            }

            // コマンド予約を削除
            if (null != removeCommand)
            {
                // RemoveCommand runs only after all three passes over the first befCount entries
                // are done.
                foreach (CommandReservation reservation in removeCommand)
                {
                    RemoveCommand(reservation);
                }
            }
        }

        /// <summary>
        /// コマンドオブジェクト予約処理
        /// </summary>
        /// <param name="countMs">カウントする時間(ミリ秒)</param>
        protected sealed override void CommandObjectReservationProcess(int countMs)
        {
            // カウント前チェック
            int befCount = mCommandObjectReservationList.Count;
            // With an empty list there is nothing to count down or activate.
            if (befCount <= 0)
            {
                return;
            }

            // Every reservation is counted down before any is checked, so one that activates on
            // this tick is processed in the same call.
            foreach (CommandObjectReservation cmdObjRsv in mCommandObjectReservationList)
            {
                cmdObjRsv.Countdown(countMs);
            }

            // ダメージ判定OFF処理移行チェック
            List<CommandObjectReservation> offCommandObjectReservation = null;

            // コマンドオブジェクト更新
            for (int i = 0; i < mCommandObjectReservationList.Count; i++)
            {
                // Unlike CommandReservationProcess, this loop reads Count on every iteration
                // instead of a saved count.
                CommandObjectReservation cmdObjResv = mCommandObjectReservationList[i];

                // 有効になる時間が来たかチェック
                if (cmdObjResv.IsActivate)
                {
                    // 作成したコマンドオブジェクトを検索
                    CommandObject cmdObj = GetCommandObject(cmdObjResv.CommandObjectIndex);
                    // If the command object for this reservation no longer exists, only a warning
                    // is logged, but the reservation is still queued for removal below.
                    if (cmdObj != null)
                    {
                        // 各コマンドオブジェクト処理を実行
                        int resultCount = mCommandObjectResultList.Count;

                        // Result entries are matched by CommandObjectReservationIndex, and the
                        // first match wins.
                        CommandObjectResult result = null;
                        // 結果をここに持っておく
                        for (int j = 0; j < resultCount; j++)
                        {
                            if (mCommandObjectResultList[j].CommandObjectReservationIndex
                                == cmdObjResv.CommandObjectReservationIndex)
                            {
                                result = mCommandObjectResultList[j];
                                // The result's Position is read, its X is reduced by
                                // mOffsetXTotal, and the value is written back to mPosition before
                                // execution. For example, X 120 with an mOffsetXTotal of 100
                                // becomes 20.
                                Vector3 pos = result.Position;
                                pos.X -= mOffsetXTotal;
                                result.mPosition = pos;
                                break;
                            }
                        }

                        // 結果が見つから無かったら処理に移行しない
                        if (null == result)
                        {
                            // Without a result the reservation is not added to the removal list,
                            // so it stays and is looked up again on a later call.
                            continue;
                        }

                        // チームを検索
                        TeamCtrl myTeam =
                            GetTeam(cmdObj.mSetTeamId); // ここなら行動を選択した時点で、セットされているはずである!
                        // The team comes from the command object's own mSetTeamId, not from the
                        // reservation's TeamId.
                        if (myTeam != null)
                        {
                            // && binds tighter than ||, so this reads as (PLAY_QUEST and not
                            // retired and not restarting) or CLEAR, and a CLEAR team executes even
                            // when retired. BATTLE_WIN and LEAVE, which plain commands accept, are
                            // not accepted here.
                            if (myTeam.MyState == TeamState.PLAY_QUEST && myTeam.IsRetire() == false && myTeam.IsRestart() == false || myTeam.MyState == TeamState.CLEAR)
                            {
                                // ユーザを検索
                                Player player = myTeam.GetPlayer(cmdObj.mSetUserId);

                                // コマンドオブジェクト予約処理
                                CommandObjectReservationExecution(cmdObj, cmdObjResv, result, myTeam, player);

                                // ダメージ処理後に削除する種類だった場合
                                if (cmdObj.Type == ASBattleMasterData.CommandObjectType.WAVE ||
                                    cmdObj.Type == ASBattleMasterData.CommandObjectType.OBJECT)
                                {
                                    // 削除フラグをセット
                                    cmdObj.mRemoveCon = RemoveCondition.EXECUTION;
                                }
                            }
                            else
                            {
                                // Only a warning is logged when the team's state doesn't allow
                                // execution. On the executing branch above, only WAVE and OBJECT
                                // objects get RemoveCon EXECUTION after their pass, and other
                                // types keep their current RemoveCon.
                                Log(LogLevel.WARN, "[CommandObjectReservationProcess]TeamState is not PlayQuest. cmdObjIndex[{0}], cmdObjId[{1}], teamId[{2}], userId[{3}]", cmdObj.CommandObjectIndex, cmdObj.CommandObjectId, cmdObj.mSetTeamId, cmdObj.mSetUserId);
                            }
                        }
                        else
                        {
                            // A missing team is likewise only logged, and the object itself is
                            // left untouched.
                            Log(LogLevel.WARN, "[CommandObjectReservationProcess]TeamState is null. cmdObjIndex[{0}], cmdObjId[{1}], teamId[{2}], userId[{3}]", cmdObj.CommandObjectIndex, cmdObj.CommandObjectId, cmdObj.mSetTeamId, cmdObj.mSetUserId);
                        }
                    }
                    else
                    {
                        // コマンドオブジェクトが無かった場合
                        Log(LogLevel.WARN, "[CommandObjectReservationProcess]CommandObject is null. cmdObjIndex[{0}], ActType[{1}], teamId[{2}]", cmdObjResv.CommandObjectIndex, cmdObjResv.ActivateType, cmdObjResv.TeamId);
                    }

                    // Every activated reservation reaches this point, whether it executed, its
                    // team was missing or unable to act, or its command object no longer exists.
                    // Each one is queued for removal, so none of them is retried.
                    if (offCommandObjectReservation == null)
                    {
                        offCommandObjectReservation = new List<CommandObjectReservation>();
                    }

                    offCommandObjectReservation.Add(cmdObjResv);
                }
            }

            // ダメージ判定OFF処理を実行
            if (offCommandObjectReservation != null)
            {
                for (int i = 0; i < offCommandObjectReservation.Count; i++)
                {
                    // Removal happens after the loop so that the index-based walk over
                    // mCommandObjectReservationList is not disturbed.
                    RemoveCommandObjectReservation(offCommandObjectReservation[i]);
                }
            }
        }

        /// <summary>
        /// 指定したコマンドオブジェクトを削除
        /// </summary>
        protected override void RemoveCommandObjectProcess()
        {
            // Drains mCommandObjectRemoveList. Each request is resolved to its command object and
            // the object is tagged with the requested RemoveCon. The actual removal happens after
            // the request list is cleared.
            List<CommandObject> removeCommandObjectList = null;

            foreach (CommandObjectRemove removeData in mCommandObjectRemoveList)
            {
                // 作成したコマンドオブジェクトを検索
                CommandObject cmdObj = GetCommandObject(removeData.CommandObjectIndex);
                // Requests naming an object that no longer exists are discarded without any
                // effect.
                if (cmdObj != null)
                {
                    // 削除リストにセット 派生クラスの処理で使用
                    cmdObj.mRemoveCon = removeData.RemoveCon;

                    // The list is created lazily, so a call with no matching objects allocates
                    // nothing.
                    if (removeCommandObjectList == null)
                    {
                        removeCommandObjectList = new List<CommandObject>();
                    }

                    removeCommandObjectList.Add(cmdObj);
                }

                // Every request is released and reset, whether or not its object was found.
                removeData.Release();
                removeData.Init();
            }

            // Cleared after the loop, because clearing inside the foreach would invalidate its
            // enumerator.
            mCommandObjectRemoveList.Clear();

            if (removeCommandObjectList != null)
            {
                for (int i = 0; i < removeCommandObjectList.Count; i++)
                {
                    // Objects are removed only after the request list is empty, and each one
                    // carries the RemoveCon copied onto it above.
                    RemoveCommandObject(removeCommandObjectList[i]);
                }
            }
        }

        #endregion

        #region コマンドオブジェクト

        /// <summary>
        /// ヒットする地面があった場合の処理
        /// </summary>
        /// <param name="cmdObj">コマンドオブジェクトID</param>
        protected sealed override void ActivateCommandObjectHitGround(CommandObject cmdObj)
        {
            // 地面にヒットしていたら非表示にして移動等の計算はしない
            if (cmdObj.mGroundHitFlg)
            {
                // Ground-hit objects are hidden, and otherwise nothing changes.
                HideCommandObject(cmdObj);
            }
        }

        /// <summary>
        /// ヒットしたチームがあった場合
        /// </summary>
        /// <param name="cmdObj">コマンドオブジェクトID</param>
        protected sealed override void ActivateCommandObjectHitTeam(CommandObject cmdObj)
        {
            // 地面にヒットしていたら非表示にして移動等の計算はしない
            if (cmdObj.mGroundHitFlg)
            {
                // A ground hit takes precedence: the object is hidden and the team-hit check is
                // skipped.
                HideCommandObject(cmdObj);
                return;
            }

            // Any team in mHitTeamList hides the object. With an empty list and no ground hit, the
            // object stays visible.
            if (cmdObj.mHitTeamList.Count > 0)
            {
                // ヒットしたチームがあれば非表示
                HideCommandObject(cmdObj);
            }
        }

        /// <summary>
        /// ダメージがあるコマンドオブジェクトのダメージ判定ON処理
        /// </summary>
        /// <param name="cmdObj">コマンドオブジェクト</param>
        protected sealed override void ActivateCommandObjectAreaDamage(CommandObject cmdObj, int countMs)
        {
            // Once any remove condition is set, such as EXECUTION after a WAVE or OBJECT pass, the
            // object is hidden. countMs is not used here.
            if (RemoveCondition.NONE != cmdObj.mRemoveCon)
            {
                HideCommandObject(cmdObj);
                return;
            }
        }

        /// <summary>
        /// エフェクトがあるコマンドオブジェクトのダメージ判定ON処理
        /// </summary>
        /// <param name="cmdObj">コマンドオブジェクト</param>
        protected sealed override void ActivateCommandObjectAreaEffect(CommandObject cmdObj)
        {
            // Same rule as the area-damage handler: any remove condition other than NONE hides the
            // object.
            if (RemoveCondition.NONE != cmdObj.mRemoveCon)
            {
                HideCommandObject(cmdObj);
                return;
            }
        }

        /// <summary>
        /// エフェクトがあるコマンドオブジェクトのダメージ判定ON処理(サーバ)
        /// </summary>
        /// <param name="cmdObj">コマンドオブジェクト</param>
        protected sealed override void ActivateCommandObjectAreaEffectServer(CommandObject cmdObj)
        {
            // The server-side area-effect variant is handled the same way.
            if (RemoveCondition.NONE != cmdObj.mRemoveCon)
            {
                HideCommandObject(cmdObj);
                return;
            }
        }
        #endregion

        /// <summary>
        /// 不足コマンド通知コールバック
        /// </summary>
        protected sealed override void CallbackMissingCommand(ulong teamId, ulong userId) { }

        #region コマンドリアクション

        /// <summary>
        /// コマンドによる処理速度変更
        /// </summary>
        /// <param name="commandId">コマンドID</param>
        protected sealed override void ChangeSlowPlay(CommandID commandId, uint slowEndRealTimeCountTotal = 0)
        {
            // スロー時間が設定されていたら
            if (MstCommandData.Instance.GetData(commandId).SlowTimeMs > 0)
            {
                // ミリ秒に設定
                mSlowPlayCountdownMs = (int)(slowEndRealTimeCountTotal - mRealTimeCountTotal) * 11;

                // クライアント再生速度をスローに設定
                mPlayRate = GameParameters.Instance.SlowRate;
                // mPlayRate now holds the slow rate, which CommandReservationProcess divides by to
                // count repeating commands faster. The countdown and rate change only when the
                // master data gives the command a positive SlowTimeMs, and otherwise both keep
                // their values.
                Log(LogLevel.FATAL, "slowCnt:{0}", mSlowPlayCountdownMs);
            }
        }
        #endregion

        #region コマンド実行

        /// <summary>
        /// 各コマンドの演算処理
        /// </summary>
        protected sealed override CommandResultBaseData NormalAttackExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // The as cast gives null when the result data is not a CommandResultCombo, and that
            // null is passed on to the reflect method.
            CommandResultCombo resultCombo = cmdResult.CommandResultData as CommandResultCombo;

            NormalAttackExecutionReflect(cmdRes, resultCombo, myTeam, myPlayer, targetTeam);

            // Returns null here and in every *Execution override below. The data applied comes
            // from the matched result, not from anything computed in this class.
            return null;
        }

        /// <summary>
        /// Shield, shield break, dash, brake and heal each forward the untyped result data to their
        /// own dedicated reflect method.
        /// </summary>
        protected sealed override CommandResultBaseData ShieldExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ShieldExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);

            return null;
        }

        protected sealed override CommandResultBaseData ShieldBreakExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            ShieldBreakExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);

            return null;
        }

        protected sealed override CommandResultBaseData DashExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            DashExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);

            return null;
        }

        protected sealed override CommandResultBaseData BrakeExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            BrakeExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);

            return null;
        }

        protected sealed override CommandResultBaseData HealExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            HealExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);

            return null;
        }

        /// <summary>
        /// Forwards to the shared CommonExecutionReflect, whereas MyOneDamageUp below has a
        /// dedicated reflect method.
        /// </summary>
        protected sealed override CommandResultBaseData MyTeamOneDamageUpExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);

            return null;
        }

        protected sealed override CommandResultBaseData MyOneDamageUpExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            MyOneDamageUpExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);

            return null;
        }

        /// <summary>
        /// Before reflecting, the first hit area's position replaces the result's cmdPosition. With
        /// no hit areas, the cmdPosition already in the result is kept.
        /// </summary>
        protected sealed override CommandResultBaseData EnergyBombFExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            if (cmdRes.mHitAreaList.Count > 0)
            {
                cmdResult.CommandResultData.cmdPosition = cmdRes.mHitAreaList[0].mPosition;
            }

            EnergyBombFExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        /// <summary>
        /// Uses EnergyBombFExecutionReflect, with the same first-hit-area position rule as the F
        /// variant.
        /// </summary>
        protected sealed override CommandResultBaseData EnergyBombRExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            if (cmdRes.mHitAreaList.Count > 0)
            {
                cmdResult.CommandResultData.cmdPosition = cmdRes.mHitAreaList[0].mPosition;
            }

            EnergyBombFExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        /// <summary>
        /// Copies the first hit area's position, then goes through TargetAllowExecutionReflect.
        /// </summary>
        protected sealed override CommandResultBaseData TargetAllowExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            if (cmdRes.mHitAreaList.Count > 0)
            {
                cmdResult.CommandResultData.cmdPosition = cmdRes.mHitAreaList[0].mPosition;
            }

            TargetAllowExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData ThrowObjectExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Starts at 0 and stays 0 for any command the switch does not map.
            CommandObjectID cmdObjId = 0;

            // Maps each throwing command to the command object it throws.
            switch (cmdRes.CommandId)
            {
                case CommandID.JAB:
                    cmdObjId = CommandObjectID.CANNONBALL;
                    break;

                case CommandID.AD_BANANA:
                    cmdObjId = CommandObjectID.BANANA;
                    break;

                case CommandID.WRATH_DARK_CROW:
                    cmdObjId = CommandObjectID.DARK_CROW;
                    break;

                case CommandID.DARK_STRIKE:
                    cmdObjId = CommandObjectID.DARK_STRIKE_UFO;
                    break;

                case CommandID.POISON_NEEDLES:
                    cmdObjId = CommandObjectID.POISON_NEEDLE;
                    break;

                default:
                    // An unmapped command is logged but does not stop the method, so the object is
                    // still built with id 0.
                    Log(LogLevel.WARN, "[ThrowObjectExecution]Not ExisistCommandId.{0}", cmdRes.CommandId);
                    break;
            }

            // Hit-area size comes from master data for the command's HitAreaType. The X of its
            // first element serves below as a margin kept inside the area's ends.
            Vector3[] hitAreaRange = GetHitAreaRange(MstCommandData.Instance.GetData(cmdRes.CommandId).HitAreaType);

            // ヒットエリアを取得
            List<CreateHitArea> hitAreaList = GetCreateHitArea(cmdRes.CommandId, hitAreaRange, cmdRes.mAddHitAreaX,
                MstCommandData.Instance.GetData(cmdRes.CommandId).CreateAreaType, myTeam, myPlayer, null, null);

            /* 妨害対象を取得 */
            ulong tId = 0;

            // ヒットしたらデータがあるので、チーム情報に設定する。
            {
                // The first receiving team in the result, if there is one, becomes the target.
                // Otherwise tId remains 0.
                if (cmdResult.CommandResultData.receiveTeamInfoList.Count > 0)
                {
                    tId = cmdResult.CommandResultData.receiveTeamInfoList[0].teamId;
                }
            }

            // 妨害対象のチームクラスを取得
            TeamCtrl tTeam = GetTeam(tId);

            // 射出対象のX座標とミサイルとの距離を算出
            Vector3 targetPosition = Vector3.ZERO;
            // distance is the X gap the throw covers and missileMoveZ is the Z motion per step.
            // Both stay 0 unless set below, so a throw with no target has no Z motion.
            double distance = 0;
            double missileMoveZ = 0;
            // Flight time in steps. The velocities below divide by it so that the object covers
            // each gap in that many steps.
            byte missileMoveFlightTime = 70;

            // The area bounds are the first hit area's centre plus or minus half its X range, so a
            // centre of 10 and a range of 6 give 7 to 13.
            double areaMinX = hitAreaList[0].position.X - (hitAreaList[0].range.X / 2);
            double areaMaxX = hitAreaList[0].position.X + (hitAreaList[0].range.X / 2);

            // The spawn position comes from the callback for this object id and the thrower.
            Vector3 commandObjPos = CallbackSetCommandObjectPosition(cmdObjId, myTeam, myPlayer, null);

            // 対象がいない場合は範囲の前方を目標にする
            if (tTeam == null)
            {
                // With no target, the throw aims at the near edge pulled in by the margin, at the
                // thrower's own Y and Z. With areaMinX 7, margin 1 and spawn X 5, the target X is
                // 8 and distance is 8.5 - 5 = 3.5.
                targetPosition.X = areaMinX + hitAreaRange[0].X;
                targetPosition.Y = myTeam.mVehicle.mPosition.Y;
                targetPosition.Z = myTeam.mVehicle.mPosition.Z;

                // オブジェクト位置を基準とした距離を設定
                distance = (targetPosition.X + 0.5) - commandObjPos.X;
            }
            else
            {
                // 範囲内にいる場合は座標をそのまま代入
                if (areaMinX + hitAreaRange[0].X <= tTeam.mVehicle.mPosition.X &&
                    tTeam.mVehicle.mPosition.X <= (areaMaxX - hitAreaRange[0].X))
                {
                    // A target inside [areaMinX + margin, areaMaxX - margin] is aimed at directly.
                    targetPosition = tTeam.mVehicle.mPosition;
                }
                // 存在範囲外の場合はX座標の上下を判定
                else
                {
                    // A target outside that range has its X clamped to the bound it passed, while
                    // Y and Z follow the target. With bounds of 8 to 12, a target at X 3 is aimed
                    // at 8 and one at 15 is aimed at 12.
                    if (areaMinX + hitAreaRange[0].X > tTeam.mVehicle.mPosition.X)
                    {
                        targetPosition.X = areaMinX + hitAreaRange[0].X;
                    }
                    else
                    {
                        targetPosition.X = areaMaxX - hitAreaRange[0].X;
                    }

                    targetPosition.Y = tTeam.mVehicle.mPosition.Y;
                    targetPosition.Z = tTeam.mVehicle.mPosition.Z;
                }

                // オブジェクト位置を基準とした距離を設定
                distance = (targetPosition.X + 0.5) - commandObjPos.X;
                // The Z gap is spread over the flight time, so the object reaches the target's Z
                // on arrival.
                missileMoveZ = (targetPosition.Z - commandObjPos.Z) / missileMoveFlightTime;
            }

            // 射出したキャラの移動速度にミサイルの移動速度を加算する
            double missileMoveX = myTeam.mVehicle.mMoveVector.X + (distance / missileMoveFlightTime);
            // X speed is the thrower's current X speed plus distance over flight time. Y speed
            // spreads the height gap over the flight and adds a fixed 0.2 of lift.
            double missileMoveY = ((targetPosition.Y - myTeam.mVehicle.mPosition.Y) / missileMoveFlightTime) + 0.2;

            // 基準速度を超えている分は減衰させて加算する
            double baseSpeed = GameParameters.Instance.VehicleMaxAccel * 1000d / (3600 * GameParameters.Instance.MoveVehicleSecounds) * GameParameters.Instance.MoveVehicleAttenuationRate;
            // When the thrower is faster than baseSpeed, the excess is damped before being
            // inherited. With baseSpeed 2 and a speed of 4, overSpeed is 2, overRate is 2 / (2 +
            // 20) ≈ 0.091 and addSpeed ≈ 0.18, so X speed becomes about 2.18 plus the distance
            // term instead of 4 plus it.
            if (myTeam.mVehicle.mMoveVector.X > baseSpeed)
            {
                double overSpeed = myTeam.mVehicle.mMoveVector.X - baseSpeed;
                double overRate = baseSpeed / (baseSpeed + overSpeed * 10d);
                double addSpeed = overSpeed * overRate;
                missileMoveX = baseSpeed + addSpeed + (distance / missileMoveFlightTime);
            }

            // 移動速度設定
            CommandObjectSetData cmdObjSetData = new CommandObjectSetData
            {
                commandObjectId = cmdObjId,
                commandObjectIndex = cmdRes.CommandReservationIndex,
                teamId = myTeam.TeamId,
                userId = myPlayer.UserId,
                targetTeamId = 0,
                massRate = 1.8f,
                position = commandObjPos,
                moveData = new MoveTargetParabola
                {
                    mArrvalTime = missileMoveFlightTime,
                    mInertia = distance,
                    mMoveVector = new Vector3(missileMoveX, missileMoveY, missileMoveZ)
                },
                commandObjData = new ExplosionData
                {
                    mDamage = 0,
                    mDamageVector = Vector3.ZERO,
                    mExplosionRange = 1.4f,
                    mMoveVectorAttenuationRate = ExplosionData.DEFAULT_MOVEVECTOR_ATTENUATION_RATE,
                }
            };

            // コマンドオブジェクト作成
            SetCommandObject(cmdObjSetData);

            // 共通コマンドオブジェクト処理を反映
            CommonCreateObjectExecutionReflect(cmdRes, null, myTeam, myPlayer, null);

            // The object is created with zero damage and a zero damage vector, with the
            // reservation index as its object index and targetTeamId 0. Only the common
            // create-object reflection follows, and it receives no result data.
            return null;
        }

        /// <summary>
        /// Cleave, remote-area attack and random shooting copy the first hit area's position, then
        /// use the common reflect.
        /// </summary>
        protected sealed override CommandResultBaseData CleaveExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            if (cmdRes.mHitAreaList.Count > 0)
            {
                cmdResult.CommandResultData.cmdPosition = cmdRes.mHitAreaList[0].mPosition;
            }

            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData RemoteAreaAttackExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            if (cmdRes.mHitAreaList.Count > 0)
            {
                cmdResult.CommandResultData.cmdPosition = cmdRes.mHitAreaList[0].mPosition;
            }
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData PiratesRandomShootingExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            if (cmdRes.mHitAreaList.Count > 0)
            {
                cmdResult.CommandResultData.cmdPosition = cmdRes.mHitAreaList[0].mPosition;
            }
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        /// <summary>
        /// Uses only the common reflect, with no position copying.
        /// </summary>
        protected sealed override CommandResultBaseData ChameleonInvisibleExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData ExorcistCommandCancellerExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // A direct cast, so result data of another type throws InvalidCastException instead of
            // passing null on as the as cast in NormalAttackExecution does.
            CommandResultCommandIds resultCommandIds = (CommandResultCommandIds)cmdResult.CommandResultData;

            ExorcistCommandCancellerExecutionReflect(cmdRes, resultCommandIds, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData BeasttimerBerserkExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData VikingIronWallExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData VikingIronBodyExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData KomainuImpactExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }
        
        protected sealed override CommandResultBaseData KomainuDamageCutExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        /// <summary>
        /// Gunman reload has its own reflect method.
        /// </summary>
        protected sealed override CommandResultBaseData GunmanReloadExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            GunmanReloadExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData OnmyojiRestraintExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData MinstrelTreasureMarchExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData MinstrelDrunkTangoExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData GolemMagmaCounterExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer,
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData AssassinDarknessHidingExecution(CommandReservation cmdRes, CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData WizardAttackboostExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam,
            Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        /// <summary>
        /// Copies the first hit area's position, then goes through the target-allow reflect, the
        /// same way as TargetAllowExecution.
        /// </summary>
        protected sealed override CommandResultBaseData RaizinThunderFistExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            if (cmdRes.mHitAreaList.Count > 0)
            {
                cmdResult.CommandResultData.cmdPosition = cmdRes.mHitAreaList[0].mPosition;
            }

            TargetAllowExecutionReflect(cmdRes, cmdResult.CommandResultData,
                myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData ShingenHinogotoshiExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData ShingenYamanogotoshiExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,targetTeam);
            return null;
        }

        /// <summary>
        /// Warp-type commands go through WarpExecutionReflect without position copying, and so do
        /// TenguSpiritedAway and StrategistMuchutenchi.
        /// </summary>
        protected sealed override CommandResultBaseData NinjaStealthyStepsExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            WarpExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData TenguSpiritedAwayExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            WarpExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,targetTeam);
            return null;
        }

        /// <summary>
        /// Lose-power has its own reflect method.
        /// </summary>
        protected sealed override CommandResultBaseData FortunetellerLosePowerExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam,
            Player myPlayer, TeamCtrl targetTeam)
        {
            FortunetellerLosePowerExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData FortunetellerScoopUpFateExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult, 
            TeamCtrl myTeam,
            Player myPlayer, 
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData,
                myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData DarkknightDarknessExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            // Darkness has its own reflect method, which receives the untyped result data.
            DarkknightDarknessExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData GladiatorChainHoldExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult, 
            TeamCtrl myTeam,
            Player myPlayer, 
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData BarrelrobotFireBoostExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam, Player myPlayer,
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData WarewolfHowlingExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData SindbadRobberyExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            // A direct cast to CommandResultCommandNumber, so any other data type throws.
            CommandResultCommandNumber resultCommandNumber = (CommandResultCommandNumber)cmdResult.CommandResultData;

            SindbadRobberyExecutionReflect(cmdRes, resultCommandNumber, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData GeneralHolyBladeChargeExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData GeneralShieldOfLightExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData MuscleGirlPowerOfKongouExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData PriestProtectionOfHolymotherExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            // Reuses PriestPrayExecutionReflect with the result cast to
            // CommandResultCommandNumber, and a different type throws.
            CommandResultCommandNumber resultCommandNumber = (CommandResultCommandNumber)cmdResult.CommandResultData;

            PriestPrayExecutionReflect(cmdRes, resultCommandNumber, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData MinotaurSwordBreakerExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData MinotaurUshionisObstinacyExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData MarionetteGirlManipulateExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData CannoneerBomberShotExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData BlacksmithSuperAnnealExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        /// <summary>
        /// Quick assault copies the first hit area's position like the area attacks, then uses the
        /// common reflect.
        /// </summary>
        protected sealed override CommandResultBaseData BirdmanQuickAssaultExecution(
            CommandReservation cmdRes, 
            CommandResult cmdResult,
            TeamCtrl myTeam, 
            Player myPlayer, 
            TeamCtrl targetTeam)
        {
            if (cmdRes.mHitAreaList.Count > 0)
            {
                cmdResult.CommandResultData.cmdPosition = cmdRes.mHitAreaList[0].mPosition;
            }

            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        /// <summary>
        /// Healing feather forwards to the common reflect with no position copying.
        /// </summary>
        protected sealed override CommandResultBaseData BirdmanHealingFeatherExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult, 
            TeamCtrl myTeam, 
            Player myPlayer, 
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }
        
        protected sealed override CommandResultBaseData StrategistMuchutenchiExecution(
            CommandReservation cmdRes, 
            CommandResult cmdResult, 
            TeamCtrl myTeam, 
            Player myPlayer, 
            TeamCtrl targetTeam)
        {
            WarpExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData StrategistBuryMudAttackExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData KungfuoldmanTypeOfThroughExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        /// <summary>
        /// Uses the target-allow reflect but, unlike TargetAllowExecution, leaves cmdPosition as
        /// received.
        /// </summary>
        protected sealed override CommandResultBaseData IndianBisonTackleExecution(
            CommandReservation cmdRes,
            CommandResult cmdResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            TargetAllowExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData OwlBreakGuardExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        /// <summary>
        /// Sword dance and sheep tackle, in both their first and repeat forms, share the
        /// target-allow reflect and keep the received cmdPosition.
        /// </summary>
        protected sealed override CommandResultBaseData AsuraSwordDanceExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            TargetAllowExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData AsuraSwordDanceRepeatExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            TargetAllowExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData ShepherdSheepTackleExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            TargetAllowExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData ShepherdSheepTackleRepeatExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            TargetAllowExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData AsuraShuraFaceExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData ShepherdMofumofuGuardExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData JokerReverseDamageVecExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData JokerRevolutionExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdRes, cmdResult.CommandResultData, myTeam, myPlayer, targetTeam);
            return null;
        }
        #endregion

        #region コマンドオブジェクト実行

        /// <summary>
        /// コマンドオブジェクトの演算処理
        /// </summary>
        /// <param name="cmdObj">使用したコマンド</param>
        /// <param name="cmdObjRes">使用する予定のコマンド</param>
        /// <param name="myTeam">自身のチーム</param>
        /// <param name="myPlayer">自身のプレイヤー</param>
        /// <param name="targetTeam">対象のチーム(nullの場合あり)</param>
        /// <returns>常にnull</returns>
        protected sealed override CommandResultBaseData BurningWaveExecution(
            CommandObject cmdObj,
            CommandObjectReservation cmdObjRes,
            CommandObjectResult cmdObjResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            // Passes the result's data, its Position and its mRotate to the command-object
            // overload of CommonExecutionReflect. The object executors below follow the same
            // pattern.
            CommonExecutionReflect(cmdObj, cmdObjRes, cmdObjResult.CommandObjectResultData, cmdObjResult.Position, cmdObjResult.mRotate, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData BombBreakExecution(
            CommandObject cmdObj,
            CommandObjectReservation cmdObjRes,
            CommandObjectResult cmdObjResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdObj, cmdObjRes, cmdObjResult.CommandObjectResultData, cmdObjResult.Position, cmdObjResult.mRotate, myTeam, myPlayer,
                targetTeam);
            return null;
        }

        /// <summary>
        /// ソング範囲
        /// </summary>
        /// <param name="cmdObj">コマンドオブジェクト</param>
        /// <param name="cmdObjRes">コマンドオブジェクト予約</param>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        /// <param name="targetTeam">対象チーム</param>
        /// <returns></returns>
        protected sealed override CommandResultBaseData SongAreaExecution(
            CommandObject cmdObj,
            CommandObjectReservation cmdObjRes,
            CommandObjectResult cmdObjResult,
            TeamCtrl myTeam,
            Player myPlayer,
            TeamCtrl targetTeam)
        {
            // Song areas are forwarded exactly like the other object executors.
            CommonExecutionReflect(cmdObj, cmdObjRes, cmdObjResult.CommandObjectResultData, cmdObjResult.Position, cmdObjResult.mRotate, myTeam, myPlayer, targetTeam);
            return null;
        }

        /// <summary>
        /// Dragon shout, freezing zone and windstorm use the same forwarding, with the result's
        /// position and rotation.
        /// </summary>
        protected sealed override CommandResultBaseData DragonShoutExecution(CommandObject cmdObj, CommandObjectReservation cmdObjRes, CommandObjectResult cmdObjResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdObj, cmdObjRes, cmdObjResult.CommandObjectResultData, cmdObjResult.Position, cmdObjResult.mRotate, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData ShieldFreezingZoneExecution(CommandObject cmdObj, CommandObjectReservation cmdObjRes, CommandObjectResult cmdObjResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdObj, cmdObjRes, cmdObjResult.CommandObjectResultData, cmdObjResult.Position, cmdObjResult.mRotate, myTeam, myPlayer, targetTeam);
            return null;
        }

        protected sealed override CommandResultBaseData WindstormExecution(CommandObject cmdObj, CommandObjectReservation cmdObjRes, CommandObjectResult cmdObjResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            CommonExecutionReflect(cmdObj, cmdObjRes, cmdObjResult.CommandObjectResultData, cmdObjResult.Position, cmdObjResult.mRotate, myTeam, myPlayer, targetTeam);
            return null;
        }
        #endregion

        #region アビリティ

        /// <summary>
        /// アビリティの処理
        /// </summary>
        protected sealed override void AbilityProcess(eTriggerType triggerType, TeamCtrl myTeam = null, CommandResultBaseData resultData = null, uint reservationIndex = 0)
        {
            // Set only for triggers that look up a queued effect. START and MONITORING run
            // directly and leave it null.
            Predicate<EffectResult> condition = null;

            switch (triggerType)
            {
                // コマンド、コマンドオブジェクト
                case eTriggerType.COMMAND_RESULT:
                case eTriggerType.COMMAND_OBJECT_RESULT:
                    // Command and command-object triggers select the effect queued for this exact
                    // reservation index.
                    condition = a => a.TrigerType == triggerType && a.ReservationIndex == reservationIndex;
                    break;

                // 死亡、宝箱
                case eTriggerType.RESTART:
                case eTriggerType.GET_TREASURE:
                    // Restart and treasure triggers select the first effect whose receiving teams
                    // include myTeam. myTeam must be non-null for these triggers, because the
                    // predicate reads its TeamId.
                    condition = a => a.TrigerType == triggerType && a.EffectResultData.receiveTeamInfoList.Exists(info => info.teamId == myTeam.TeamId);
                    break;

                // 距離
                case eTriggerType.DISTANCE:
                    // Distance triggers take the first queued DISTANCE effect, whatever its team
                    // or index.
                    condition = a => a.TrigerType == triggerType;
                    break;

                // Start abilities run immediately for the given team, and no queued effect is
                // consumed.
                case eTriggerType.START:
                    AbilityExecutionStart(myTeam);
                    break;
                case eTriggerType.MONITORING:
                    // Monitoring abilities also run immediately, with no team argument and no
                    // queued effect.
                    AbilityExecutionMonitoring();
                    break;
            }

            if (condition != null)
            {
                // FindIndex returns the first match or -1, so at most one effect is applied per
                // call. Further matches wait for later calls.
                int index = mEffectResultList.FindIndex(condition);
                if (0 <= index)
                {
                    EffectResult effectResult = mEffectResultList[index];

                    // The effect is applied first, then removed from the list, then released and
                    // reset.
                    EffectReflectionProcess(effectResult.EffectResultData);
                    mEffectResultList.RemoveAt(index);
                    effectResult.Release();
                    effectResult.Init();
                }
            }
        }

        /// <summary>
        /// 待機なしエフェクトの処理
        /// </summary>
        protected sealed override void EffectProcess()
        {
            // ToList takes a snapshot of the NO_WAIT entries first. Removing from
            // mEffectResultList while enumerating the lazy Where query would throw
            // InvalidOperationException.
            var noWaitEffectResult = mEffectResultList
            .Where(a => a.TrigerType == eTriggerType.NO_WAIT).ToList();

            // Every NO_WAIT effect is applied, removed, released and reset in list order. Effects
            // with other triggers are left for AbilityProcess.
            foreach (var noWait in noWaitEffectResult)
            {
                EffectReflectionProcess(noWait.EffectResultData);
                mEffectResultList.Remove(noWait);
                noWait.Release();
                noWait.Init();
            }
        }

        #endregion
    }
}
