/*
 * Runs one group of character commands on the game controller and routes command-object results
 * back into the game. Most command methods follow the same steps. They clear the reused result
 * buffer and the shared hit list mCmdExeHitTeamList, collect the affected teams, write damage or
 * effects into each team's entry through GetAndSetTeamInfo, call a reflect step and return the
 * buffer. The buffers and the hit list are fields that every call reuses, so a returned result
 * stays valid only until the next command clears it. Self-buff commands skip collision and add one
 * master-data effect to the caster's own team. Command objects spawned here come back through
 * CommandObjectReservationExecution, which dispatches on the object ID and, on the server, sends
 * the result onward.
 */
namespace ASClientOperations.Room.Game.Base
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.ServiceModel;
    using ASBattleMasterData;

    /// <summary>
    /// GameCtrlの抽象クラスです。
    /// </summary>
    public partial class GameCtrlBase : ReuseObject
    {
        /// <summary>
        /// 水鬼が行う瞬間移動の基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData StrategistMuchutenchiExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Reuses the shared team-position buffer instead of allocating one. The caller
            // receives this same instance, so the next warp execution overwrites what it holds.
            CommandResultTeamPos res = mCommandResTeamPosData;
            res.Clear();
            mCmdExeHitTeamList.Clear();
            // The candidates are every other team whose vehicle X is smaller than the caster's,
            // meaning behind it, that is neither restarting nor retired. Team state is not checked
            // here, unlike AsuraShuraFaceExecution, which also requires PLAY_QUEST.
            mCmdExeHitTeamList.AddRange(mTeamCtrlList.Where((a) => { return a.mVehicle.mPosition.X < myTeam.mVehicle.mPosition.X
                    && a.TeamId != myTeam.TeamId && !a.IsRestart() && !a.IsRetire(); }));
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                // Teams not touching an edge are taken in ascending X order, so the rearmost gets
                // index 0 and the smallest offset. With vehicle width w and three such teams, the
                // offsets are 2w, 4w and 6w from rear to front.
                foreach (var teamPos in mCmdExeHitTeamList
                    .Where((a) => { return !a.mVehicle.mEdgeCollision; })
                    .OrderBy((a) => { return a.mVehicle.mPosition.X; })
                    .Select((a, i) => { return new { team = a, i }; }))
                {
                    // Takes the slot of the preallocated array whose index equals the list's
                    // current count, so both loops together fill slots 0, 1, 2 and onward in
                    // order. The array must be at least as long as the candidate count, or the
                    // indexing throws.
                    ResultTeamPos resultPos = res.receiveTeamDiffPosArray[res.receiveTeamDiffPosList.Count];
                    resultPos.teamId = teamPos.team.TeamId;
                    // Y and Z are kept from the team's current position. Only X is replaced, and
                    // it holds a relative offset rather than an absolute coordinate.
                    resultPos.diffPos = teamPos.team.mVehicle.mPosition;
                    resultPos.diffPos.X = CommonMethods.TOROKKO_SIZE.X * 2 * (teamPos.i + 1);
                    res.receiveTeamDiffPosList.Add(resultPos);
                }
                // Edge-colliding teams are ordered front to back and get negative offsets instead.
                // With width w, the frontmost of two gets -2w and the next gets -4w. Their indices
                // restart at 0 and do not depend on the first loop.
                foreach (var teamPos in mCmdExeHitTeamList
                    .Where((a) => { return a.mVehicle.mEdgeCollision; })
                    .OrderByDescending((a) => { return a.mVehicle.mPosition.X; })
                    .Select((a, i) => { return new { team = a, i }; }))
                {
                    ResultTeamPos resultPos = res.receiveTeamDiffPosArray[res.receiveTeamDiffPosList.Count];
                    resultPos.teamId = teamPos.team.TeamId;
                    resultPos.diffPos = teamPos.team.mVehicle.mPosition;
                    resultPos.diffPos.X = -(CommonMethods.TOROKKO_SIZE.X * 2 * (teamPos.i + 1));
                    res.receiveTeamDiffPosList.Add(resultPos);
                }
            }
            // Applies the offsets through the warp-specific reflect step rather than
            // CommonExecutionReflect. It runs even when no team qualified, in which case the
            // offset list is empty.
            WarpExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 泥埋め攻撃の基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData StrategistBuryMudAttackExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Collects each distinct opponent inside any of the reservation's hit spheres, then
            // gives each one the mud effect exactly once.
            CommandResultBaseData res = mCommandResData;
            res.Clear();
            mCmdExeHitTeamList.Clear();
            GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE);
            for (int i = 0; i < cmdRes.mHitAreaList.Count; i++)
            {
                // The final flag is false here, while the damage commands below pass true to the
                // same collision call.
                TeamCtrl[] hitTeams = CollisionSphereRange(myTeam, cmdRes.mHitAreaList[i].mPosition, cmdRes.mHitAreaList[i].mRange, targetTeam, false);
                if (hitTeams != null)
                {
                    for (int j = 0; j < hitTeams.Length; j++)
                    {
                        // A team inside two overlapping spheres appears in both results. The
                        // Contains check keeps only its first occurrence, so it gets one effect
                        // entry, not two.
                        if (!mCmdExeHitTeamList.Contains(hitTeams[j]))
                        {
                            mCmdExeHitTeamList.Add(hitTeams[j]);
                        }
                    }
                }
            }
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                foreach (TeamCtrl targetTeamTmp in mCmdExeHitTeamList)
                {
                    ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, targetTeamTmp.TeamId);

                    var effectMstData = MstEffectData.Instance.GetData(EffectGroupID.STRATEGIST_BURY_MUD_EFFECT, EffectID.STRATEGIST_BURY_MUD_EFFECT);
                    // Master data supplies the group, ID, passive flag and duration. The caster's
                    // team and user are recorded as the setter, and param1 is a fixed 0.3 for
                    // every hit team.
                    EffectSetData effectSetData = new EffectSetData()
                    {
                        effectGroupId = effectMstData.EffectGroupId,
                        effectId = effectMstData.EffectId,
                        passiveFlg = effectMstData.PassiveFlg,
                        countdownMs = effectMstData.EffectTime,
                        setTeamId = myTeam.TeamId,
                        setUserId = myPlayer.UserId,
                        param1 = 0.3f
                    };
                    // Adds the effect to the hit team's entry inside res, which GetAndSetTeamInfo
                    // returned for that team ID.
                    SetAddEffectData(effectSetData, resultInfo);
                }
            }
            // Reflects even when nothing was hit, so the command still completes with an empty
            // result.
            CommonExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 爺継続型の基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData KungfuoldmanTypeOfThroughExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Self-only buff: there is no collision and no hit list. One effect goes into the
            // caster's own team entry.
            CommandResultBaseData res = mCommandResData;
            res.Clear();

            var effectMstData = MstEffectData.Instance.GetData(EffectGroupID.KUNGFUOLDMAN_TYPEOF_THROUGH_EFFECT_2, EffectID.KUNGFUOLDMAN_TYPEOF_THROUGH_EFFECT_2);
            // Group and ID come straight from the constants. Duration and passive flag still come
            // from the master record fetched just above, so that lookup must return data.
            var effectSetData = new EffectSetData()
            {
                effectGroupId = EffectGroupID.KUNGFUOLDMAN_TYPEOF_THROUGH_EFFECT_2,
                effectId = EffectID.KUNGFUOLDMAN_TYPEOF_THROUGH_EFFECT_2,
                countdownMs = effectMstData.EffectTime,
                passiveFlg = effectMstData.PassiveFlg,
                setTeamId = myTeam.TeamId,
                setUserId = myPlayer.UserId
            };
            ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, myTeam.TeamId);
            SetAddEffectData(effectSetData, resultInfo);

            CommonExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 爺狂風突きの処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected CommandResultBaseData KungfuoldmanGaleThrustExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Not virtual. The gale thrust reuses the targeted-attack execution with identical
            // arguments, so any change to TargetAllowExecution changes this command too.
            return TargetAllowExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
        }

        /// <summary>
        /// 印鷹投げの処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected CommandResultBaseData IndianEagleThrowExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // The eagle throw likewise has no logic of its own and behaves exactly like
            // CleaveExecution.
            return CleaveExecution(cmdRes, cmdResult, myTeam, myPlayer, targetTeam);
        }

        /// <summary>
        /// 印猪タックルの基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData IndianBisonTackleExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Damage attack: teams from all hit areas are gathered without duplicates, and each
            // takes one DamageCalculation with a medium knock-back vector.
            CommandResultBaseData res = mCommandResData;
            res.Clear();
            mCmdExeHitTeamList.Clear();
            // The caster-side give modifiers are computed once for the whole command, then refined
            // per target inside the loop below.
            EffectMixGive given = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE);
            for (int i = 0; i < cmdRes.mHitAreaList.Count; i++)
            {
                TeamCtrl[] hitTeams = CollisionSphereRange(myTeam, cmdRes.mHitAreaList[i].mPosition, cmdRes.mHitAreaList[i].mRange, targetTeam, true);
                if (hitTeams != null)
                {
                    for (int j = 0; j < hitTeams.Length; j++)
                    {
                        if (!mCmdExeHitTeamList.Contains(hitTeams[j]))
                        {
                            mCmdExeHitTeamList.Add(hitTeams[j]);
                        }
                    }
                }
            }
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                // One parameter set is shared by every target. Only damageVector is set, and the
                // remaining fields keep the defaults of a new DamageParameters.
                DamageParameters damageParams = new DamageParameters()
                {
                    damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM
                };
                foreach (TeamCtrl targetTeamTmp in mCmdExeHitTeamList)
                {
                    ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, targetTeamTmp.TeamId);
                    // The give data is built in steps: start from the per-command base, adjust it
                    // for this target, read the target's receive side, then adjust the give again
                    // from the caster alone. The receive lookup passes CommandID.NONE, not this
                    // command's ID.
                    EffectMixGive giveParams = GetEffectMixGive(given, myTeam, myPlayer, targetTeamTmp, cmdRes.CommandId, CommandObjectID.NONE);
                    EffectMixReceive receive = GetEffectMixReceive(targetTeamTmp, myTeam, CommandID.NONE);
                    giveParams = GetEffectMixGive(giveParams, myTeam, myPlayer);
                    resultInfo = DamageCalculation(myTeam, myPlayer, targetTeamTmp, damageParams, giveParams, receive, resultInfo, res);
                }
            }
            // Ends with TargetAllowExecutionReflect, the same reflect step the targeted attacks
            // use, instead of CommonExecutionReflect.
            TargetAllowExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 梟嵐撃の基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData OwlWindstormExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Spawns a command object instead of resolving hits now. The object comes back later
            // through CommandObjectReservationExecution, which maps COMMAND_OWL_WINDSTORM_MOVE_OBJ
            // to WindstormExecution. The reservation index links the object to this command, the
            // caster is its own target, and massRate is a fixed 1.8.
            CommandObjectSetData cmdObjData = new CommandObjectSetData()
            {
                commandObjectId = CommandObjectID.COMMAND_OWL_WINDSTORM_MOVE_OBJ,
                commandObjectIndex = cmdRes.CommandReservationIndex,
                teamId = myTeam.TeamId,
                userId = myPlayer.UserId,
                targetTeamId = myTeam.TeamId,
                massRate = 1.8f,
                position = myTeam.mVehicle.mPosition
            };
            // Movement is a MoveFocus keyed to the caster's team ID with zero offset.
            MoveBaseData moveData = new MoveFocus()
            {
                mOffset = Vector3.ZERO,
                mTeamId = myTeam.TeamId,
            };
            cmdObjData.moveData = moveData;
            SetCommandObjectForExucution(cmdObjData);
            // Both the result and the target passed to the reflect step are null, and the method
            // itself returns null, so its callers must accept a null result.
            CommonExecutionReflect(cmdRes, null, myTeam, myPlayer, null);

            return null;
        }

        /// <summary>
        /// 梟渾身の一撃のエフェクト発動処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData OwlBreakGuardExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Same self-buff pattern as the other single-effect commands, using the third
            // break-guard effect.
            CommandResultBaseData res = mCommandResData;
            res.Clear();

            var effectMstData = MstEffectData.Instance.GetData(EffectGroupID.OWL_BREAK_GUARD_EFFECT_3, EffectID.OWL_BREAK_GUARD_EFFECT_3);
            EffectSetData effectSetData = new EffectSetData()
            {
                effectGroupId = EffectGroupID.OWL_BREAK_GUARD_EFFECT_3,
                effectId = EffectID.OWL_BREAK_GUARD_EFFECT_3,
                countdownMs = effectMstData.EffectTime,
                passiveFlg = effectMstData.PassiveFlg,
                setTeamId = myTeam.TeamId,
                setUserId = myPlayer.UserId
            };
            ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, myTeam.TeamId);
            SetAddEffectData(effectSetData, resultInfo);

            CommonExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 阿修羅剣舞の基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData AsuraSwordDanceExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Same gather-and-damage flow as the bison tackle, but with half of
            // DAMAGE_FACTOR_SMALL plus the small vector and the small stop count.
            CommandResultBaseData res = mCommandResData;
            res.Clear();
            mCmdExeHitTeamList.Clear();
            EffectMixGive given = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE);
            for (int i = 0; i < cmdRes.mHitAreaList.Count; i++)
            {
                TeamCtrl[] hitTeams = CollisionSphereRange(myTeam, cmdRes.mHitAreaList[i].mPosition, cmdRes.mHitAreaList[i].mRange, targetTeam, true);
                if (hitTeams != null)
                {
                    for (int j = 0; j < hitTeams.Length; j++)
                    {
                        if (!mCmdExeHitTeamList.Contains(hitTeams[j]))
                        {
                            mCmdExeHitTeamList.Add(hitTeams[j]);
                        }
                    }
                }
            }
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                DamageParameters damageParams = new DamageParameters()
                {
                    damageFactor = CommonMethods.DAMAGE_FACTOR_SMALL / 2,
                    damageVector = CommonMethods.DAMAGE_VECTOR_SMALL,
                    damageStopCount = CommonMethods.DAMAGE_STOP_SMALL
                };
                foreach (TeamCtrl targetTeamTmp in mCmdExeHitTeamList)
                {
                    ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, targetTeamTmp.TeamId);
                    EffectMixGive giveParams = GetEffectMixGive(given, myTeam, myPlayer, targetTeamTmp, cmdRes.CommandId, CommandObjectID.NONE);
                    EffectMixReceive receive = GetEffectMixReceive(targetTeamTmp, myTeam, CommandID.NONE);
                    giveParams = GetEffectMixGive(giveParams, myTeam, myPlayer);
                    resultInfo = DamageCalculation(myTeam, myPlayer, targetTeamTmp, damageParams, giveParams, receive, resultInfo, res);
                }
            }

            // Schedules the follow-up sword dance with a count of 3 whether or not anything was
            // hit. AsuraSwordDanceRepeatExecution passes cmdRes.mRepeatCount at this point
            // instead.
            SetActivateCommand(myTeam, myPlayer, CommandID.ASSURA_SWORD_DANCE_OPTIONALLY, targetTeam, 3, 0f, 0f, 0f);

            TargetAllowExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 阿修羅剣舞の基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData AsuraSwordDanceRepeatExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Hit collection and damage match AsuraSwordDanceExecution exactly; only the follow-up
            // scheduling differs.
            CommandResultBaseData res = mCommandResData;
            res.Clear();
            mCmdExeHitTeamList.Clear();
            EffectMixGive given = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE);
            for (int i = 0; i < cmdRes.mHitAreaList.Count; i++)
            {
                TeamCtrl[] hitTeams = CollisionSphereRange(myTeam, cmdRes.mHitAreaList[i].mPosition, cmdRes.mHitAreaList[i].mRange, targetTeam, true);
                if (hitTeams != null)
                {
                    for (int j = 0; j < hitTeams.Length; j++)
                    {
                        if (!mCmdExeHitTeamList.Contains(hitTeams[j]))
                        {
                            mCmdExeHitTeamList.Add(hitTeams[j]);
                        }
                    }
                }
            }
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                DamageParameters damageParams = new DamageParameters()
                {
                    damageFactor = CommonMethods.DAMAGE_FACTOR_SMALL / 2,
                    damageVector = CommonMethods.DAMAGE_VECTOR_SMALL,
                    damageStopCount = CommonMethods.DAMAGE_STOP_SMALL
                };
                foreach (TeamCtrl targetTeamTmp in mCmdExeHitTeamList)
                {
                    ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, targetTeamTmp.TeamId);
                    EffectMixGive giveParams = GetEffectMixGive(given, myTeam, myPlayer, targetTeamTmp, cmdRes.CommandId, CommandObjectID.NONE);
                    EffectMixReceive receive = GetEffectMixReceive(targetTeamTmp, myTeam, CommandID.NONE);
                    giveParams = GetEffectMixGive(giveParams, myTeam, myPlayer);
                    resultInfo = DamageCalculation(myTeam, myPlayer, targetTeamTmp, damageParams, giveParams, receive, resultInfo, res);
                }
            }

            // With a repeat count of 0, this method schedules nothing further. Any other count is
            // passed on unchanged, so a reservation holding 2 schedules
            // ASSURA_SWORD_DANCE_OPTIONALLY with 2.
            if (cmdRes.mRepeatCount > 0)
            {
                SetActivateCommand(myTeam, myPlayer, CommandID.ASSURA_SWORD_DANCE_OPTIONALLY, targetTeam, cmdRes.mRepeatCount, 0f, 0f, 0f);
            }

            TargetAllowExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 牧野羊タックルの基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData ShepherdSheepTackleExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Same gather-and-damage flow as the other tackles, except that the knock-back vector
            // depends on cmdRes.Param1.
            CommandResultBaseData res = mCommandResData;
            res.Clear();
            mCmdExeHitTeamList.Clear();
            EffectMixGive given = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE);
            for (int i = 0; i < cmdRes.mHitAreaList.Count; i++)
            {
                TeamCtrl[] hitTeams = CollisionSphereRange(myTeam, cmdRes.mHitAreaList[i].mPosition, cmdRes.mHitAreaList[i].mRange, targetTeam, true);
                if (hitTeams != null)
                {
                    for (int j = 0; j < hitTeams.Length; j++)
                    {
                        if (!mCmdExeHitTeamList.Contains(hitTeams[j]))
                        {
                            mCmdExeHitTeamList.Add(hitTeams[j]);
                        }
                    }
                }
            }
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                foreach (TeamCtrl targetTeamTmp in mCmdExeHitTeamList)
                {
                    // A new parameter set is built per target, although its contents depend only
                    // on Param1. A value of 1 gives the forward medium vector and -1 gives the
                    // plain medium vector. Any other value leaves the default vector of a fresh
                    // DamageParameters.
                    DamageParameters damageParams = new DamageParameters();
                    if (cmdRes.Param1 == 1)
                    {
                        damageParams.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                    }
                    else if (cmdRes.Param1 == -1)
                    {
                        damageParams.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                    }
                    ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, targetTeamTmp.TeamId);
                    EffectMixGive giveParams = GetEffectMixGive(given, myTeam, myPlayer, targetTeamTmp, cmdRes.CommandId, CommandObjectID.NONE);
                    EffectMixReceive receive = GetEffectMixReceive(targetTeamTmp, myTeam, CommandID.NONE);
                    giveParams = GetEffectMixGive(giveParams, myTeam, myPlayer);
                    resultInfo = DamageCalculation(myTeam, myPlayer, targetTeamTmp, damageParams, giveParams, receive, resultInfo, res);
                }
            }

            // Unlike the sword dance, the follow-up is scheduled with a null target team. The
            // count is a fixed 3 and is scheduled even when nothing was hit.
            SetActivateCommand(myTeam, myPlayer, CommandID.SHEPHERD_SHEEP_TACKLE_OPTIONALLY, null, 3, 0f, 0f, 0f);

            TargetAllowExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 牧野羊タックルの基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData ShepherdSheepTackleRepeatExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Same hit and damage handling as ShepherdSheepTackleExecution, including the Param1
            // choice of vector.
            CommandResultBaseData res = mCommandResData;
            res.Clear();
            mCmdExeHitTeamList.Clear();
            EffectMixGive given = GetEffectMixGive(myTeam, myPlayer, cmdRes.CommandId, CommandObjectID.NONE);
            for (int i = 0; i < cmdRes.mHitAreaList.Count; i++)
            {
                TeamCtrl[] hitTeams = CollisionSphereRange(myTeam, cmdRes.mHitAreaList[i].mPosition, cmdRes.mHitAreaList[i].mRange, targetTeam, true);
                if (hitTeams != null)
                {
                    for (int j = 0; j < hitTeams.Length; j++)
                    {
                        if (!mCmdExeHitTeamList.Contains(hitTeams[j]))
                        {
                            mCmdExeHitTeamList.Add(hitTeams[j]);
                        }
                    }
                }
            }
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                foreach (TeamCtrl targetTeamTmp in mCmdExeHitTeamList)
                {
                    DamageParameters damageParams = new DamageParameters();
                    if (cmdRes.Param1 == 1)
                    {
                        damageParams.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM_FRONT;
                    }
                    else if (cmdRes.Param1 == -1)
                    {
                        damageParams.damageVector = CommonMethods.DAMAGE_VECTOR_MEDIUM;
                    }
                    ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, targetTeamTmp.TeamId);
                    EffectMixGive giveParams = GetEffectMixGive(given, myTeam, myPlayer, targetTeamTmp, cmdRes.CommandId, CommandObjectID.NONE);
                    EffectMixReceive receive = GetEffectMixReceive(targetTeamTmp, myTeam, CommandID.NONE);
                    giveParams = GetEffectMixGive(giveParams, myTeam, myPlayer);
                    resultInfo = DamageCalculation(myTeam, myPlayer, targetTeamTmp, damageParams, giveParams, receive, resultInfo, res);
                }
            }

            // A repeat count of 0 stops the chain here. Otherwise the reservation's count is
            // passed on unchanged with a null target.
            if (cmdRes.mRepeatCount > 0)
            {
                SetActivateCommand(myTeam, myPlayer, CommandID.SHEPHERD_SHEEP_TACKLE_OPTIONALLY, null, cmdRes.mRepeatCount, 0f, 0f, 0f);
            }

            TargetAllowExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 牧野羊タックルの基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData ShepherdSheepTackleRepeatDelayExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Does no hit detection or damage. It only reschedules the delayed tackle with a count
            // one higher than the reservation's own.
            CommandResultBaseData res = mCommandResData;
            res.Clear();
            // Works on a byte copy, so cmdRes is not changed. An mRepeatCount of 2 becomes 3,
            // while 255 wraps to 0 and the check below skips the activation. Every other value
            // passes that check.
            byte repeatCount = cmdRes.mRepeatCount;
            repeatCount++;
            if (repeatCount > 0)
            {
                SetActivateCommand(myTeam, myPlayer, CommandID.SHEPHERD_SHEEP_TACKLE_DELAY_OPTIONALLY, null, repeatCount, 0f, 0f, 0f);
            }

            // The result is still reflected, and returned, even though this command adds no
            // entries to it.
            CommonExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);

            return res;
        }

        /// <summary>
        /// 羊阿修羅面の基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData AsuraShuraFaceExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Targets every other team behind the caster, chosen by position alone. No hit area or
            // range is involved.
            CommandResultBaseData res = mCommandResData;
            res.Clear();
            mCmdExeHitTeamList.Clear();
            // Besides lying behind the caster, a team must be in PLAY_QUEST state and neither
            // restarting nor retired.
            mCmdExeHitTeamList.AddRange(mTeamCtrlList.Where((a) => { return a.mVehicle.mPosition.X < myTeam.mVehicle.mPosition.X
                                                                        && a.TeamId != myTeam.TeamId && a.MyState == TeamState.PLAY_QUEST
                                                                        && !a.IsRestart() && !a.IsRetire(); }));
            if (mCmdExeHitTeamList != null && mCmdExeHitTeamList.Count > 0)
            {
                foreach (TeamCtrl targetTeamTmp in mCmdExeHitTeamList)
                {
                    ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, targetTeamTmp.TeamId);

                    // Every selected team gets the same effect, with param1 fixed at 5.0 and the
                    // caster's team and user recorded as the setter.
                    var effectMstData = MstEffectData.Instance.GetData(EffectGroupID.MAKINO_BLACK_SWEATER, EffectID.MAKINO_BLACK_SWEATER);
                    EffectSetData effectSetData = new EffectSetData()
                    {
                        effectGroupId = EffectGroupID.MAKINO_BLACK_SWEATER,
                        effectId = EffectID.MAKINO_BLACK_SWEATER,
                        countdownMs = effectMstData.EffectTime,
                        passiveFlg = effectMstData.PassiveFlg,
                        setTeamId = myTeam.TeamId,
                        setUserId = myPlayer.UserId,
                        param1 = 5.0f
                    };
                    SetAddEffectData(effectSetData, resultInfo);
                }
            }

            CommonExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 羊もふもふ結界の発動エフェクトの基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData ShepherdMofumofuGuardExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Self-buff: one master-data effect goes into the caster's own team entry, with no
            // collision.
            CommandResultBaseData res = mCommandResData;
            res.Clear();

            var effectMstData = MstEffectData.Instance.GetData(EffectGroupID.MOFUMOFU_STAND_UP_2, EffectID.MOFUMOFU_STAND_UP_2);
            EffectSetData effectSetData = new EffectSetData()
            {
                effectGroupId = EffectGroupID.MOFUMOFU_STAND_UP_2,
                effectId = EffectID.MOFUMOFU_STAND_UP_2,
                countdownMs = effectMstData.EffectTime,
                passiveFlg = effectMstData.PassiveFlg,
                setTeamId = myTeam.TeamId,
                setUserId = myPlayer.UserId
            };
            ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, myTeam.TeamId);
            SetAddEffectData(effectSetData, resultInfo);

            CommonExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 道化師反転の基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData JokerReverseDamageVecExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Self-buff with the second reverse effect, added only to the caster's team entry.
            CommandResultBaseData res = mCommandResData;
            res.Clear();

            var effectMstData = MstEffectData.Instance.GetData(EffectGroupID.JOKER_REVERSE_2, EffectID.JOKER_REVERSE_2);
            EffectSetData effectSetData = new EffectSetData()
            {
                effectGroupId = EffectGroupID.JOKER_REVERSE_2,
                effectId = EffectID.JOKER_REVERSE_2,
                countdownMs = effectMstData.EffectTime,
                passiveFlg = effectMstData.PassiveFlg,
                setTeamId = myTeam.TeamId,
                setUserId = myPlayer.UserId
            };
            ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, myTeam.TeamId);
            SetAddEffectData(effectSetData, resultInfo);

            CommonExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 道化師大回転の基礎処理です。
        /// </summary>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="cmdResult">コマンド結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <returns>実行結果情報</returns>
        protected virtual CommandResultBaseData JokerRevolutionExecution(CommandReservation cmdRes, CommandResult cmdResult, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Self-buff with the second triumph effect, added only to the caster's team entry.
            CommandResultBaseData res = mCommandResData;
            res.Clear();

            var effectMstData = MstEffectData.Instance.GetData(EffectGroupID.JOKER_TRIUMPH_2, EffectID.JOKER_TRIUMPH_2);
            EffectSetData effectSetData = new EffectSetData()
            {
                effectGroupId = EffectGroupID.JOKER_TRIUMPH_2,
                effectId = EffectID.JOKER_TRIUMPH_2,
                countdownMs = effectMstData.EffectTime,
                passiveFlg = effectMstData.PassiveFlg,
                setTeamId = myTeam.TeamId,
                setUserId = myPlayer.UserId
            };
            ResultTeamInfo resultInfo = GetAndSetTeamInfo(res, myTeam.TeamId);
            SetAddEffectData(effectSetData, resultInfo);

            CommonExecutionReflect(cmdRes, res, myTeam, myPlayer, targetTeam);
            return res;
        }

        /// <summary>
        /// 比較対象のポジションまで何ミリ秒で追いつくかの処理です。
        /// </summary>
        /// <param name="targetTeam">比較対象チーム</param>
        /// <param name="effectTeam">効果対象チーム</param>
        /// <param name="diff">比較誤差</param>
        /// <param name="pace">加速量</param>
        /// <param name="availableDirection">稼働できる方向</param>
        /// <returns>稼働時間</returns>
        private int GetTimeToCatchUp(TeamCtrl targetTeam, TeamCtrl effectTeam, double diff, float pace, AvailableCatchUpDirection availableDirection = AvailableCatchUpDirection.NONE)
        {
            int res = 0;
            // Signed gap along X: positive when the target is ahead of the affected team, negative
            // when it is behind.
            double dist = targetTeam.mVehicle.mPosition.X - effectTeam.mVehicle.mPosition.X;
            if (dist > 0)
            {
                // Stops short of the target by (1 - diff) vehicle lengths. With width 10 and diff
                // 0.2, a gap of 30 becomes 22. A gap of 5 becomes -3, which fails the loop
                // condition and yields 0.
                dist -= CommonMethods.TOROKKO_SIZE.X * (1 - diff);
            }
            else if (dist < 0)
            {
                // When the target is behind, the gap is reduced from the other side and pace is
                // negated. A positive pace becomes a backward pace. A negative pace becomes
                // positive, then matches neither loop case and yields 0.
                dist += CommonMethods.TOROKKO_SIZE.X * (1 - diff);
                pace = -pace;
            }
            else
            {
                // Equal X means the teams are already level, so no time is needed.
                return 0;
            }

            // Starts from the affected vehicle's current X movement.
            double speed = effectTeam.mVehicle.mMoveVector.X;
            // Per-tick gain from the maximum acceleration plus pace, scaled by
            // 1000/(3600*MoveVehicleSecounds) and by the share not lost to attenuation. decel
            // applies the same scaling to the plain maximum multiplied by the attenuation rate.
            double accel = (GameParameters.Instance.VehicleMaxAccel + pace) * 1000 / (3600 * GameParameters.Instance.MoveVehicleSecounds) * (1 - GameParameters.Instance.MoveVehicleAttenuationRate);
            double decel = GameParameters.Instance.VehicleMaxAccel * 1000 / (3600 * GameParameters.Instance.MoveVehicleSecounds) * GameParameters.Instance.MoveVehicleAttenuationRate;
            // Milliseconds per simulated tick, using integer division: a value of 30 gives 33, so
            // results are multiples of that.
            int time = 1000 / GameParameters.Instance.MoveVehicleSecounds;

            // Advances only while the matching flag is set in availableDirection. ADVANCING needs
            // pace > 0 with the gap still ahead, and BACKWARD needs pace < 0 with the gap still
            // behind. With the default NONE, neither case holds and the result is 0.
            while ((((availableDirection & AvailableCatchUpDirection.ADVANCING) != 0) && (pace > 0) && (dist > 0)) || (((availableDirection & AvailableCatchUpDirection.BACKWARD) != 0) && (pace < 0) && (dist < 0)))
            {
                // Each tick adds accel, damps the speed by the attenuation rate, closes the gap by
                // speed minus decel and counts one tick of time.
                speed = (speed + accel) * GameParameters.Instance.MoveVehicleAttenuationRate;
                dist -= speed - decel;
                res += time;
            }
            return res;
        }

        /// <summary>
        /// 共通の実行反映処理です。(コマンドオブジェクト使用)
        /// </summary>
        /// <param name="cmdObj">実行したコマンドオブジェクト情報</param>
        /// <param name="cmdRes">コマンド予約情報</param>
        /// <param name="resultData">実行結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        /// <param name="targetTeam">ターゲットチーム情報</param>
        /// <param name="pos">コマンドオブジェクト実行座標</param>
        /// <param name="rot">コマンドオブジェクト実行ロテーション</param>
        protected void CommonExecutionReflect(CommandObject cmdObj, CommandObjectReservation cmdRes, CommandResultBaseData resultData, Vector3 pos, Vector3 rot, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam)
        {
            // Reflection runs before the log line and the callback, so the callback follows the
            // applied result.
            ExecutionReflectionProcess(myTeam, myPlayer, resultData, null, cmdRes, null);
            Log(LogLevel.INFO, "[CommonExecutionReflect]cmdObjIndex[{0}], id[{1}], cmdObjResIndex[{2}]", cmdObj.mIndex, cmdObj.mId, cmdRes.CommandObjectReservationIndex);
            // The callback receives the object's ID, the reservation's index and activation type,
            // and the position and rotation passed into this method.
            CallbackCommandObjectExecution(cmdObj.mId, cmdRes.CommandObjectReservationIndex, cmdRes.ActivateType, pos, rot, myTeam, myPlayer, resultData);
        }

        /// <summary>
        /// コマンドの予約情報の定期処理を行います。
        /// </summary>
        protected virtual void CommandObjectReservationProcess(int countMs)
        {
        }

        /// <summary>
        /// コマンドの予約情報の実行反映処理です。
        /// </summary>
        /// <param name="cmdObj">実行したコマンドオブジェクト情報</param>
        /// <param name="cmdObjRes">コマンド予約情報</param>
        /// <param name="cmdObjResult">実行結果情報</param>
        /// <param name="myTeam">自分のチーム情報</param>
        /// <param name="myPlayer">自分のプレイヤー情報</param>
        protected void CommandObjectReservationExecution(CommandObject cmdObj, CommandObjectReservation cmdObjRes, CommandObjectResult cmdObjResult, TeamCtrl myTeam, Player myPlayer)
        {
            // The target comes from the object's own stored target team ID, not from the
            // reservation.
            TeamCtrl targetTeam = GetTeam(cmdObj.mTargetTeamId);
            CommandResultBaseData res = null;
            switch (cmdObj.CommandObjectId)
            {
                // All seven sheep-tackle bomb variants share one execution method.
                case CommandObjectID.SHEPHERD_SHEEP_TACKLE_BOMB:
                case CommandObjectID.SHEPHERD_SHEEP_TACKLE_BOMB_2:
                case CommandObjectID.SHEPHERD_SHEEP_TACKLE_BOMB_3:
                case CommandObjectID.SHEPHERD_SHEEP_TACKLE_BOMB_4:
                case CommandObjectID.SHEPHERD_SHEEP_TACKLE_BOMB_5:
                case CommandObjectID.SHEPHERD_SHEEP_TACKLE_BOMB_6:
                case CommandObjectID.SHEPHERD_SHEEP_TACKLE_BOMB_7:
                    res = BombBreakExecution(cmdObj, cmdObjRes, cmdObjResult, myTeam, myPlayer, targetTeam);
                    break;
                case CommandObjectID.LAVA_FIELD_FIRE_WAVE_ACTION_AREA:
                    res = BurningWaveExecution(cmdObj, cmdObjRes, cmdObjResult, myTeam, myPlayer, targetTeam);
                    break;
                case CommandObjectID.IMINIDO_SCAREDSHOW_ACTION:
                    res = SongAreaExecution(cmdObj, cmdObjRes, cmdObjResult, myTeam, myPlayer, targetTeam);
                    break;
                case CommandObjectID.DRACONEW_ROAR_ACTION:
                    res = DragonShoutExecution(cmdObj, cmdObjRes, cmdObjResult, myTeam, myPlayer, targetTeam);
                    break;
                case CommandObjectID.MAGICAL_STONE_HEDGE_ICE_FIELD_ACTION_AREA:
                    res = ShieldFreezingZoneExecution(cmdObj, cmdObjRes, cmdObjResult, myTeam, myPlayer, targetTeam);
                    break;
                case CommandObjectID.COMMAND_OWL_WINDSTORM_MOVE_OBJ:
                    res = WindstormExecution(cmdObj, cmdObjRes, cmdObjResult, myTeam, myPlayer, targetTeam);
                    break;
                // An unknown object ID is logged as FATAL, not thrown. res stays null, and on the
                // server the send below still runs with that null result.
                default:
                    Log(LogLevel.FATAL, "[CommandObjectReservationExecution]Exec Methods is none.");
                    break;
            }
            // Only the server forwards the result. On a client, execution ends after the dispatch.
            if (GameParameters.Instance.IsServer)
            {
                Vector3 position = cmdObj.Position;
                // The X that is sent is the object's position plus mOffsetXTotal. Y, Z and the
                // rotation go out as they are.
                position.X += mOffsetXTotal;
                CallbackSendCommandObjectResult(cmdObj, cmdObjRes.CommandObjectReservationIndex, position, cmdObj.Rotate, res);
            }
        }

        /// <summary>
        /// 全てのクライアントへの配信。
        /// </summary>
        /// <param name="cmdObj">実行したコマンドオブジェクト情報</param>
        /// <param name="commandObjectReservationIndex">コマンドオブジェクト予約のインデックス番号</param>
        /// <param name="position">座標</param>
        /// <param name="rotate">回転</param>
        /// <param name="cmdObjResult">結果情報</param>
        protected virtual void CallbackSendCommandObjectResult(CommandObject cmdObj, uint commandObjectReservationIndex, Vector3 position, Vector3 rotate, CommandResultBaseData cmdObjResult)
        {
        }

        /// <summary>
        /// コマンドオブジェクト予約の設定です。
        /// GameCtrlBase内にコマンドオブジェクト予約オブジェクトを追加。
        /// </summary>
        /// <param name="cmdObjResSetData">設定データ</param>
        /// <returns>成否</returns>
        protected bool SetCommandObjectReservation(CommandObjectReservationSetData cmdObjResSetData)
        {
            // カウントを進めてインデックス番号として設定する。
            mCommandObjectReservationCount++;
            // The value after the increment becomes the index, so each call gets an index one
            // higher than the previous call.
            cmdObjResSetData.commandObjectReservationIndex = mCommandObjectReservationCount;
            // Casting to object makes overload resolution pick the object-parameter overload.
            // Without the cast, the call would bind to this method again and recurse endlessly.
            return SetCommandObjectReservation((object)cmdObjResSetData);
        }
    }
}
