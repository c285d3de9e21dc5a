/*
 * Runs the room game simulation one frame at a time and manages the controller's pooled lifecycle:
 * Init resets pooled objects, Set configures the controller and enters WAIT, and Release frees the
 * children. Update turns the milliseconds a caller offers into zero, one or two fixed steps. In
 * live play it sizes a step from the vehicle move period and play rate and paces against
 * mDiffMoveCountTotal; in replay it uses the caller's value as the step length. Each IDLE step
 * drains the locked message queue, advances commands, vehicles and command objects, then shifts
 * the whole course left so coordinates stay near the origin. Team state changes and timing records
 * follow every step.
 */
namespace ASClientOperations.Room.Game.Base
{
    using ASBattleMasterData;
    using ASClientOperations.Room;
    using ASClientOperations.Room.Event;
    using ASClientOperations.Room.RequestEvent;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class GameCtrlBase : ReuseObject
    {
        /// <summary>
        /// Returns the pooled controller to a blank state. If ReuseState already reads INIT it
        /// returns at once, so base.Init runs only when a reset really happened. Each pooled array
        /// element is re-initialised and its matching active list emptied, so after this no object
        /// is both pooled and listed.
        /// </summary>
        public override void Init()
        {
            if (this.ReuseState == ReuseState.INIT)
            {
                return;
            }
            this.ChangeState(GameCtrlState.INIT);

            // Replay flag and log level return to defaults here; Set overwrites both from its
            // data.
            this.mIsReplay = false;
            this.mLogLevel = LogLevel.NONE;
            this.mDungeon.Init();
            this.mTreasure.Init();
            foreach (TeamCtrl team in this.mTeamCtrlArray)
            {
                team.Init();
            }
            foreach (NpcTeamCtrl npcTeam in this.mNpcTeamCtrlArray)
            {
                npcTeam.Init();
            }
            // The team and NPC arrays hold the pool; mTeamCtrlList only holds teams currently in
            // play, so it is cleared rather than rebuilt.
            this.mTeamCtrlList.Clear();
            foreach (CommandReservation reservation in this.mCommandReservationArray)
            {
                reservation.Init();
            }
            this.mCommandReservationList.Clear();
            foreach (CommandResult result in this.mCommandResultArray)
            {
                result.Init();
            }
            this.mCommandResultList.Clear();
            foreach (EffectResult effectResult in this.mEffectResultArray)
            {
                effectResult.Init();
            }
            this.mEffectResultList.Clear();
            foreach (CommandObject commandObject in this.mCommandObjectArray)
            {
                commandObject.Init();
            }
            this.mCommandObjectList.Clear();
            foreach (CommandObjectReservation commandObjectReservation in this.mCommandObjectReservationArray)
            {
                commandObjectReservation.Init();
            }
            this.mCommandObjectReservationList.Clear();
            foreach (CommandObjectResult commandObjectResult in this.mCommandObjectResultArray)
            {
                commandObjectResult.Init();
            }
            this.mCommandObjectResultList.Clear();
            // Queued operation messages from before the reset are discarded so none reaches the
            // new game.
            this.mOpGameMessageQueue.Clear();
            this.mSlowPlayCountdownMs = 0;
            // A play rate of 1 makes real and game milliseconds advance equally; ChangeSlowPlay
            // lowers it and CountdownSlowPlay restores it.
            this.mPlayRate = 1f;
            this.mOffsetXTotal = 0.0;
            this.mCommandReservationCount = 0;
            this.mCommandObjectReservationCount = 0;
            this.mLatencyMs = 0;
            this.mCarryOverMs = 0.0;
            this.mMoveCount = 0;
            this.mIntervalMs = 0;
            this.mMoveCountTotal = 0;
            this.mRealTimeCountTotal = 0;
            this.mDungeonAttr1 = 0f;
            this.mDungeonAttr2 = 0f;
            this.mDungeonAttr3 = 0f;
            this.mDungeonAttr4 = 0f;
            this.mDifficulty = eDIFFICULTY.NONE;
            this.mUpdateCountTotal = 0;
            this.mTimeLogRingToken = 0;
            // The time log ring is allocated anew on every reset with MAX_TIMELOG_STOCK entries
            // and the write token at 0, so the first entry after Init lands in slot 0.
            this.mTimeLogRingArray = new TimeLog[MAX_TIMELOG_STOCK];
            for (int i = 0; i < MAX_TIMELOG_STOCK; i++)
            {
                this.mTimeLogRingArray[i] = new TimeLog();
            }
            this.mDiffMoveCountTotal = 0;
            this.mBattlePoint = 0;
            this.mGoalTeamCnt = 0;
            this.mIsSyncAll = false;
            this.mStopLoadFlg = false;
            this.mKeepTeamBaseList.Clear();
            this.mSortXPosTeamList.Clear();
            this.mDispCreateAreaList.Clear();
            this.mDispHitAreaList.Clear();
            this.mExclEffectList.Clear();
            this.IsSetQuestCreated = false;
            this.mIsMaintenance = false;
            // base.Init runs last, after every member has been reset.
            base.Init();
        }

        /// <summary>
        /// Configures a freshly initialised controller from a GameCtrlSetData. Null input returns
        /// false without touching state, and any other type makes the cast throw. On success the
        /// controller ends in WAIT, where Update's per-state switch does nothing until the state is
        /// changed elsewhere.
        /// </summary>
        public override bool Set(object value = null)
        {
            if (value == null)
            {
                return false;
            }
            GameCtrlSetData setData = (GameCtrlSetData)value;
            this.mLogLevel = setData.logLevel;
            this.mIsReplay = setData.isReplay;
            // A replay resumes its frame counter at startFrameMoveCountTotal so mUpdateCountTotal
            // lines up with the recorded frames; live play counts from 0.
            if (this.mIsReplay)
            {
                this.mUpdateCountTotal = setData.startFrameMoveCountTotal;
            }
            else
            {
                this.mUpdateCountTotal = 0;
            }
            GameParametersSetData parametersSetData = new GameParametersSetData {
                debugFlg = setData.debugFlg,
                serverFlg = setData.serverFlg
            };
            // GameParameters is a shared singleton, so the debug and server flags set here apply
            // to every reader, including the server/client branches in MessageProcess.
            GameParameters.Instance.Set(parametersSetData);
            this.mOpGameMessageQueue.Clear();
            // mOldTime is the reference point for GetIntervalMsCarry; resetting it here makes the
            // first measured interval start at Set.
            this.mOldTime = DateTime.Now;
            this.ChangeState(GameCtrlState.WAIT);
            return base.Set(value);
        }

        /// <summary>
        /// Hands every pooled child object back through its own Release, then calls base.Release.
        /// The active lists are left as they are; Init is what clears them.
        /// </summary>
        public override void Release()
        {
            this.mDungeon.Release();
            this.mTreasure.Release();
            foreach (TeamCtrl team in this.mTeamCtrlArray)
            {
                team.Release();
            }
            foreach (NpcTeamCtrl npcTeam in this.mNpcTeamCtrlArray)
            {
                npcTeam.Release();
            }
            foreach (CommandReservation reservation in this.mCommandReservationArray)
            {
                reservation.Release();
            }
            foreach (CommandResult result in this.mCommandResultArray)
            {
                result.Release();
            }
            foreach (EffectResult effectResult in this.mEffectResultArray)
            {
                effectResult.Release();
            }
            foreach (CommandObject commandObject in this.mCommandObjectArray)
            {
                commandObject.Release();
            }
            foreach (CommandObjectReservation commandObjectReservation in this.mCommandObjectReservationArray)
            {
                commandObjectReservation.Release();
            }
            foreach (CommandObjectResult commandObjectResult in this.mCommandObjectResultArray)
            {
                commandObjectResult.Release();
            }
            base.Release();
        }

        /// <summary>
        /// Runs one frame. It asks GetUseGameCtrlTime how much simulation canUseMs allows, runs the
        /// loop body once or, when addLoopCnt is 1, twice, and returns the milliseconds the caller
        /// should count as used. A return of -1 means the budget was too small for a step and
        /// nothing ran; isStrongUpdate turns that case into a zero-length pass instead.
        /// </summary>
        public int Update(double canUseMs, bool isStrongUpdate)
        {
            // mUpdateWatch and mUpdateAllWatch are reset and started together and both stopped
            // after the first pass; their ticks feed frameCheck and maxCheck.
            this.mUpdateAllWatch.Reset();
            this.mUpdateWatch.Reset();
            this.mUpdateAllWatch.Start();
            this.mUpdateWatch.Start();
            GameCtrlTime time = this.GetUseGameCtrlTime(canUseMs, isStrongUpdate);
            // Only the live-play early return in GetUseGameCtrlTime sets notLoop, so this exits
            // before any counter or the time log changes.
            if (time.notLoop)
            {
                return time.returnIntervalMs;
            }
            // mMoveCount accumulates across passes, so it ends as the total moves of this call: 0,
            // 1 or 2.
            this.mMoveCount = 0;
            int loopCount = 0;
            do
            {
                // The loop runs while loopCount is at most addLoopCnt. With addLoopCnt 0 the body
                // runs once; with 1 it runs twice, and the second pass is logged at FATAL level.
                // Both passes reuse the same time values.
                loopCount++;
                if (loopCount >= 2)
                {
                    this.Log(LogLevel.FATAL, "Update2loop", new object[0]);
                }
                // countMs is game milliseconds for the step (interval times play rate) and is also
                // stored in mCountMs; intervalMs is real milliseconds.
                int moveCount = time.moveCount;
                this.mMoveCount += moveCount;
                int countMs = this.mCountMs = time.countMs;
                int intervalMs = time.intervalMs;
                switch (this.MyState)
                {
                    case GameCtrlState.WAIT:
                        break;

                    // The step order matters. Queued messages are applied before reservations are
                    // processed, and vehicles move before command objects react. OffsetAndMapload
                    // runs after movement because it reads each vehicle's Position minus
                    // OldPosition as this step's X travel, and goal judgement then sees shifted
                    // positions.
                    case GameCtrlState.IDLE:
                        this.SetTeamMonitoringAbility();
                        this.UpdateBaseAcc();
                        // Slow play counts down with countMsSlow, which equals countMs in both
                        // interval calculations below.
                        this.CountdownSlowPlay(time.countMsSlow);
                        this.UpdateTutorialMonitor();
                        this.MessageProcess();
                        this.CommandReservationProcess(countMs);
                        this.MoveVehicleProcess(moveCount, countMs);
                        this.CommandObjectProcess(moveCount, countMs);
                        this.OffsetAndMapload();
                        this.GoalJadgeProcess();
                        this.CountdownCommonEffectList(countMs);
                        this.UpdateDispCommandObjectHitArea();
                        break;

                    case GameCtrlState.END:
                        break;
                }
                // These run in every state, including WAIT and END, so team transitions and team
                // updates continue while the state switch does nothing.
                this.TeamStateCtrl();
                this.UpdateTeamList(intervalMs, countMs);
                this.mMoveCountTotal += moveCount;
                // mEventGameSync may still hold a sync that MessageProcess kept this frame, or may
                // be empty.
                this.AfterUpdateSync(this.mEventGameSync);
                this.mUpdateWatch.Stop();
                this.mUpdateAllWatch.Stop();
                // frameCheck holds the latest pass; its Ms-named fields receive
                // Stopwatch.ElapsedTicks values.
                this.frameCheck.gameCtrlMs = this.mUpdateWatch.ElapsedTicks;
                this.frameCheck.gameCtrlAllMs = this.mUpdateAllWatch.ElapsedTicks;
                this.frameCheck.moveCnt = moveCount;
                this.frameCheck.intervalMs = intervalMs;
                // maxCheck keeps four records, each a full snapshot of the pass that set a
                // maximum: slot 0 the longest update ticks, slot 1 the longest total ticks, slot 2
                // the largest move count and slot 3 the largest interval.
                if (this.mUpdateWatch.ElapsedTicks > this.maxCheck[0].gameCtrlMs)
                {
                    this.maxCheck[0].gameCtrlMs = this.mUpdateWatch.ElapsedTicks;
                    this.maxCheck[0].gameCtrlAllMs = this.mUpdateAllWatch.ElapsedTicks;
                    this.maxCheck[0].moveCnt = moveCount;
                    this.maxCheck[0].intervalMs = intervalMs;
                }
                if (this.mUpdateAllWatch.ElapsedTicks > this.maxCheck[1].gameCtrlAllMs)
                {
                    this.maxCheck[1].gameCtrlMs = this.mUpdateWatch.ElapsedTicks;
                    this.maxCheck[1].gameCtrlAllMs = this.mUpdateAllWatch.ElapsedTicks;
                    this.maxCheck[1].moveCnt = moveCount;
                    this.maxCheck[1].intervalMs = intervalMs;
                }
                if (moveCount > this.maxCheck[2].moveCnt)
                {
                    this.maxCheck[2].gameCtrlMs = this.mUpdateWatch.ElapsedTicks;
                    this.maxCheck[2].gameCtrlAllMs = this.mUpdateAllWatch.ElapsedTicks;
                    this.maxCheck[2].moveCnt = moveCount;
                    this.maxCheck[2].intervalMs = intervalMs;
                }
                if (intervalMs > this.maxCheck[3].intervalMs)
                {
                    this.maxCheck[3].gameCtrlMs = this.mUpdateWatch.ElapsedTicks;
                    this.maxCheck[3].gameCtrlAllMs = this.mUpdateAllWatch.ElapsedTicks;
                    this.maxCheck[3].moveCnt = moveCount;
                    this.maxCheck[3].intervalMs = intervalMs;
                }
                // mSecCountMs sums real interval milliseconds. Once it passes 0xbb8 (3000), all
                // four maximum records are cleared, so each holds the peak since the last clear.
                this.mSecCountMs += intervalMs;
                if (this.mSecCountMs > 0xbb8)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        this.maxCheck[i].Init();
                    }
                    this.mSecCountMs = 0;
                }
                // mUpdateCountTotal counts passes, so a doubled frame adds 2.
                this.mUpdateCountTotal++;
            }
            while (loopCount <= time.addLoopCnt);
            // One time log entry is written per whole 11 ms of the returned interval, using
            // integer division: 33 ms writes 3 entries and 10 ms writes none. Each entry snapshots
            // the counters, and the token wraps at MAX_TIMELOG_STOCK, overwriting the oldest
            // entry.
            if (time.returnIntervalMs > 0)
            {
                int timeLogCount = time.returnIntervalMs / 11;
                for (int j = 0; j < timeLogCount; j++)
                {
                    this.mRealTimeCountTotal++;
                    this.mTimeLogRingArray[this.mTimeLogRingToken].realTimeCountTotal = this.mRealTimeCountTotal;
                    this.mTimeLogRingArray[this.mTimeLogRingToken].moveCountTotal = (uint)this.mMoveCountTotal;
                    this.mTimeLogRingArray[this.mTimeLogRingToken].isAdjusting = time.isAdjusting;
                    this.mTimeLogRingArray[this.mTimeLogRingToken].diffMoveCountTotal = this.mDiffMoveCountTotal;
                    this.mTimeLogRingToken++;
                    if (this.mTimeLogRingToken >= MAX_TIMELOG_STOCK)
                    {
                        this.mTimeLogRingToken = 0;
                    }
                }
            }
            return time.returnIntervalMs;
        }

        /// <summary>
        /// Picks the step for this frame. Replay uses canUseMs directly as the step length. Live
        /// play sizes a step with GetUseIntervalMs and then paces against mDiffMoveCountTotal. A
        /// positive count makes some frames advance zero moves; a negative one makes some frames
        /// run two passes. Each adjustment moves the count one unit toward 0.
        /// </summary>
        protected virtual GameCtrlTime GetUseGameCtrlTime(double canUseMs, bool isStrongUpdate)
        {
            GameCtrlTime time;
            if (!this.mIsReplay)
            {
                time = this.GetUseIntervalMs(canUseMs);
                // A negative interval means canUseMs is smaller than one step. With isStrongUpdate
                // the frame still runs as a zero-length pass with no moves; otherwise notLoop
                // tells Update to return -1 at once.
                if (time.intervalMs < 0)
                {
                    if (isStrongUpdate)
                    {
                        time.intervalMs = 0;
                        time.moveCount = 0;
                        time.countMs = 0;
                        time.countMsSlow = 0;
                        time.returnIntervalMs = 0;
                        time.notLoop = false;
                        time.addLoopCnt = 0;
                        return time;
                    }
                    time.notLoop = true;
                    return time;
                }
                time.notLoop = false;
                // With no difference to work off, the wait counter is reset so a later difference
                // starts pacing from zero.
                if (this.mDiffMoveCountTotal == 0)
                {
                    this.mDiffRealTimeWaitCount = 0;
                    return time;
                }
                if (this.mDiffMoveCountTotal > 0)
                {
                    // For a positive difference, the number of normal frames between dropped ones
                    // shrinks as the difference grows. Outside slow play with a difference of 25,
                    // the limit is 5 − floor(2.5) = 3: three frames run normally, and the fourth
                    // advances nothing and lowers the difference to 24. From 40 upward the limit
                    // would fall below 2, so it is held at 2.
                    int waitCountLimit = this.IsSlowPlay ? 3 : 5;
                    waitCountLimit -= (int)Math.Floor((double)(this.mDiffMoveCountTotal / 10.0));
                    if (waitCountLimit < 2)
                    {
                        waitCountLimit = 2;
                    }
                    if (this.mDiffRealTimeWaitCount < waitCountLimit)
                    {
                        // isAdjusting is only copied into the time log; this frame still runs a
                        // normal step.
                        time.isAdjusting = true;
                        this.mDiffRealTimeWaitCount++;
                    }
                    else
                    {
                        this.mDiffRealTimeWaitCount = 0;
                        this.mDiffMoveCountTotal--;
                        // This frame's moves and game time are zeroed, but returnIntervalMs keeps
                        // the real interval, so the caller counts the time as used while the
                        // simulation stands still. The notLoop set here is reset at the end of the
                        // method, so Update still makes one pass.
                        time.intervalMs = 0;
                        time.moveCount = 0;
                        time.countMs = 0;
                        time.notLoop = true;
                        time.isAdjusting = true;
                    }
                }
                else
                {
                    // For a negative difference, the counter climbs from 0 to 15; on every 16th
                    // frame it resets, Update is asked for a second pass and the difference rises
                    // by one toward 0.
                    if (this.mDiffRealTimeWaitCount < 15)
                    {
                        this.mDiffRealTimeWaitCount++;
                    }
                    else
                    {
                        this.mDiffRealTimeWaitCount = 0;
                        time.addLoopCnt = 1;
                        this.mDiffMoveCountTotal += 1;
                    }
                }
            }
            else
            {
                // The replay interval is the caller's value cast to ushort, so fractional
                // milliseconds are dropped before it becomes the step length.
                time = this.GetUseIntervalMsReplay((ushort)canUseMs);
            }
            // Every path that reaches here runs the loop in Update; only the early returns above
            // can skip it.
            time.notLoop = false;
            return time;
        }

        /// <summary>
        /// Returns a one-move step whose real length is the move period divided by the play rate,
        /// or an interval of -1 when canUseMs cannot cover it. With a 16 ms period and a rate of
        /// 0.5, the step takes 32 real ms but countMs is 32 × 0.5 = 16. Slow play thus stretches
        /// real time while each step advances the same game time; both casts truncate toward zero.
        /// </summary>
        private GameCtrlTime GetUseIntervalMs(double canUseMs)
        {
            GameCtrlTime time;
            time = new GameCtrlTime();
            int moveMs = this.GetMovePerSecounds();
            time.intervalMs = (int)(moveMs / ((double)this.mPlayRate));
            if ((canUseMs - time.intervalMs) < 0.0)
            {
                time.intervalMs = -1;
                time.returnIntervalMs = -1;
                return time;
            }
            time.moveCount = 1;
            time.countMs = (int)(time.intervalMs * this.mPlayRate);
            time.countMsSlow = time.countMs;
            time.returnIntervalMs = time.intervalMs;
            time.isAdjusting = false;
            return time;
        }

        /// <summary>
        /// A positive interval gives exactly one move, with game time equal to the interval scaled
        /// by mPlayRate. An interval of 0 gives a pass with no move and no game time.
        /// </summary>
        private GameCtrlTime GetUseIntervalMsReplay(ushort useIntervalMs)
        {
            GameCtrlTime time;
            time = new GameCtrlTime();
            time.returnIntervalMs = time.intervalMs = useIntervalMs;
            if (time.intervalMs <= 0)
            {
                time.moveCount = 0;
                time.countMs = 0;
            }
            else
            {
                time.moveCount = 1;
                time.countMs = (int)(time.intervalMs * this.mPlayRate);
            }
            time.countMsSlow = time.countMs;
            return time;
        }

        /// <summary>
        /// Measures real milliseconds since the last call (DateTime ticks are 100 ns, hence the
        /// division by 10000) and adds any carry set through SetCarryOverMs. It then clears the
        /// carry and moves the reference time to now. In replay only the measured part is scaled by
        /// replayRate: 20 ms elapsed at rate 2 with a 3 ms carry gives 43. It also stores
        /// Environment.TickCount into mRandTickCnt.
        /// </summary>
        protected double GetIntervalMsCarry(float replayRate = 1f)
        {
            double intervalMs = 0.0;
            DateTime now = DateTime.Now;
            this.mRandTickCnt = Environment.TickCount;
            double elapsedMs = (now.Ticks - this.mOldTime.Ticks) / 10000.0;
            if (this.mIsReplay)
            {
                intervalMs = (elapsedMs * replayRate) + this.mCarryOverMs;
            }
            else
            {
                intervalMs = elapsedMs + this.mCarryOverMs;
            }
            this.mCarryOverMs = 0.0;
            this.mOldTime = now;
            return intervalMs;
        }

        /// <summary>
        /// The carry is added once to the next GetIntervalMsCarry result and then dropped; a second
        /// call before that replaces it rather than adding to it.
        /// </summary>
        public void SetCarryOverMs(double carryOverMs)
        {
            this.mCarryOverMs = carryOverMs;
        }

        /// <summary>
        /// Converts the MoveVehicleSecounds parameter into whole milliseconds per move as
        /// floor(1000 / value): 60 gives 16 and 30 gives 33.
        /// </summary>
        private int GetMovePerSecounds()
        {
            return (int)Math.Floor((double)((1.0 / GameParameters.Instance.MoveVehicleSecounds) * 1000.0));
        }

        /// <summary>
        /// IsSlowPlay is tested again after subtracting, so mPlayRate returns to 1 in the same call
        /// in which slow play ends. Nothing changes while slow play is not active.
        /// </summary>
        protected void CountdownSlowPlay(int countMs)
        {
            if (this.IsSlowPlay)
            {
                this.mSlowPlayCountdownMs -= countMs;
                if (!this.IsSlowPlay)
                {
                    this.mPlayRate = 1f;
                }
            }
        }

        /// <summary>
        /// Starts slow play when the command's master data has SlowTimeMs above 0. The countdown is
        /// set to that time and the rate to SlowRate, replacing any slow play already running. Any
        /// exception from the lookup is logged at WARN level and leaves the current rate unchanged.
        /// </summary>
        protected virtual void ChangeSlowPlay(ASBattleMasterData.CommandID commandId, uint slowEndRealTimeCountTotal = 0)
        {
            try
            {
                if (MstCommandData.Instance.GetData(commandId).SlowTimeMs > 0)
                {
                    this.mSlowPlayCountdownMs = MstCommandData.Instance.GetData(commandId).SlowTimeMs;
                    this.mPlayRate = GameParameters.Instance.SlowRate;
                }
            }
            catch (Exception exception)
            {
                this.Log(LogLevel.WARN, "[ChangeSlowPlay][{0}]", new object[] { exception.ToString() });
            }
        }

        /// <summary>
        /// Drains the whole operation queue under mutexQueue, so other threads enqueuing block
        /// until every pending message is handled in arrival order. The server acts on USE_COMMAND
        /// and USE_PHRASE, the client on the other codes, and CHANGE_PLAYMODE and
        /// CHANGE_TUTORIAL_STATE run on both. A message meant for the other side, or one that fails
        /// TryDeserialize, is dequeued and dropped.
        /// </summary>
        protected void MessageProcess()
        {
            // keepFlg tracks whether a decoded sync is being held. A SYNC sets it; a later decoded
            // command, result, effect or command-object message clears it and, through wasKept,
            // clears the held sync. A sync followed only by phrase, battle-win, join-wait,
            // playmode or tutorial messages survives.
            bool keepFlg = false;
            lock (this.mutexQueue)
            {
                while (this.mOpGameMessageQueue.Count > 0)
                {
                    bool wasKept = keepFlg;
                    OperationGameMessage message = this.mOpGameMessageQueue.Dequeue();
                    ulong uniqueUserId = message.UserId;
                    ulong teamId = message.TeamId;
                    switch (message.OpGameCode)
                    {
                        case OperationGameCode.SYNC:
                            if (!GameParameters.Instance.IsServer)
                            {
                                this.mEventGameSync.Clear();
                                if (this.mEventGameSync.TryDeserialize((byte[])message.Value))
                                {
                                    keepFlg = true;
                                    // If SyncBeforeUpdate rejects the sync its content is cleared,
                                    // but keepFlg stays true, so the emptied buffer still counts
                                    // as held.
                                    if (!this.SyncBeforeUpdate(this.mEventGameSync))
                                    {
                                        this.mEventGameSync.Clear();
                                    }
                                }
                            }
                            break;

                        case OperationGameCode.USE_COMMAND:
                            if (GameParameters.Instance.IsServer)
                            {
                                this.mCommandData.Clear();
                                if (this.mCommandData.TryDeserialize((byte[])message.Value))
                                {
                                    keepFlg = false;
                                    if (!this.UseCommand(this.mCommandData, uniqueUserId, teamId))
                                    {
                                        // A rejected command is reported back through
                                        // CallbackMissingCommand with the team and user ids before
                                        // the warning is logged.
                                        this.CallbackMissingCommand(teamId, uniqueUserId);
                                        this.Log(LogLevel.WARN, "[MessageProcess->USE_COMMAND]Failed Activate Command.", new object[0]);
                                    }
                                }
                            }
                            break;

                        case OperationGameCode.ACTIVATE_COMMAND:
                            if (!GameParameters.Instance.IsServer)
                            {
                                this.mCommandData.Clear();
                                if (this.mCommandData.TryDeserialize((byte[])message.Value))
                                {
                                    keepFlg = false;
                                    if (!this.ActivateCommand(this.mCommandData, uniqueUserId, teamId))
                                    {
                                        this.Log(LogLevel.WARN, "[MessageProcess->ACTIVATE_COMMAND]Failed Activate Command.", new object[0]);
                                    }
                                }
                            }
                            break;

                        case OperationGameCode.COMMAND_RESULT:
                            if (!GameParameters.Instance.IsServer)
                            {
                                this.mEventCmdRes.Clear();
                                if (this.mEventCmdRes.TryDeserialize((byte[])message.Value))
                                {
                                    keepFlg = false;
                                    this.SetCommandResult(this.mEventCmdRes);
                                }
                            }
                            break;

                        case OperationGameCode.EFFECT:
                            if (!GameParameters.Instance.IsServer)
                            {
                                this.mEventEffectResult.Clear();
                                if (this.mEventEffectResult.TryDeserialize((byte[])message.Value))
                                {
                                    keepFlg = false;
                                    this.SetEffectResult(this.mEventEffectResult);
                                }
                            }
                            break;

                        case OperationGameCode.USE_PHRASE:
                            if (GameParameters.Instance.IsServer)
                            {
                                this.mPhraseData.Clear();
                                if (this.mPhraseData.TryDeserialize((byte[])message.Value))
                                {
                                    this.SendPhrase(this.mPhraseData, uniqueUserId, teamId);
                                }
                            }
                            break;

                        case OperationGameCode.ACTIVATE_COMMAND_OBJECT:
                            if (!GameParameters.Instance.IsServer)
                            {
                                this.mEventCmdObjAct.Clear();
                                if (this.mEventCmdObjAct.TryDeserialize((byte[])message.Value))
                                {
                                    keepFlg = false;
                                    this.SetCommandObjectReservation(this.mEventCmdObjAct);
                                }
                            }
                            break;

                        case OperationGameCode.COMMAND_OBJECT_RESULT:
                            if (!GameParameters.Instance.IsServer)
                            {
                                this.mEventCmdObjRes.Clear();
                                if (this.mEventCmdObjRes.TryDeserialize((byte[])message.Value))
                                {
                                    keepFlg = false;
                                    // A missing command object is only logged; the result is still
                                    // passed to SetCommandObjectResult.
                                    if (this.GetCommandObject(this.mEventCmdObjRes.commandObjectIndex) == null)
                                    {
                                        this.Log(LogLevel.WARN, "[MessageProcess]CommandObject is null.", new object[0]);
                                    }
                                    this.SetCommandObjectResult(this.mEventCmdObjRes);
                                }
                            }
                            break;

                        case OperationGameCode.COMMAND_OBJECT_REMOVE:
                            if (!GameParameters.Instance.IsServer)
                            {
                                this.mEventCmdObjRem.Clear();
                                if (this.mEventCmdObjRem.TryDeserialize((byte[])message.Value))
                                {
                                    keepFlg = false;
                                    this.SetCommandObjectRemove(this.mEventCmdObjRem);
                                }
                            }
                            break;

                        case OperationGameCode.BATTLE_WIN:
                            if (!GameParameters.Instance.IsServer)
                            {
                                this.mEventBattleWin.Clear();
                                if (this.mEventBattleWin.TryDeserialize((byte[])message.Value))
                                {
                                    this.BattleWin(this.mEventBattleWin);
                                }
                            }
                            break;

                        case OperationGameCode.JOIN_WAIT:
                            if (!GameParameters.Instance.IsServer)
                            {
                                this.mEventJoinWait.Clear();
                                if (this.mEventJoinWait.TryDeserialize((byte[])message.Value))
                                {
                                    // Only the first team with a matching TeamId is changed. Its
                                    // reservations are removed before its state is set to the
                                    // received one, and then CallbackChangeJoinWait runs. With no
                                    // match, every team stays as it was.
                                    foreach (TeamCtrl team in this.mTeamCtrlList)
                                    {
                                        if (team.TeamId == this.mEventJoinWait.teamId)
                                        {
                                            this.RemoveReservation(team, true);
                                            team.ChangeState(this.mEventJoinWait.state);
                                            this.CallbackChangeJoinWait();
                                            break;
                                        }
                                    }
                                }
                            }
                            break;

                        case OperationGameCode.CHANGE_PLAYMODE:
                            this.mChangePlaymode.Clear();
                            if (this.mChangePlaymode.TryDeserialize((byte[])message.Value))
                            {
                                this.SetChangePlaymode(teamId, uniqueUserId, this.mChangePlaymode);
                            }
                            break;

                        case OperationGameCode.CHANGE_TUTORIAL_STATE:
                            this.ReceiveChangeTutorialState(message.Value);
                            break;
                    }
                    if (wasKept && !keepFlg)
                    {
                        this.mEventGameSync.Clear();
                    }
                }
            }
            // When no sync is held at the end, AfterUpdateSync is called here with the cleared or
            // empty buffer. A held sync is seen only by the call Update makes after the step.
            if (!keepFlg)
            {
                this.AfterUpdateSync(this.mEventGameSync);
            }
        }

        /// <summary>
        /// Empty here; called once per IDLE step, after slow play is counted down.
        /// </summary>
        protected virtual void UpdateTutorialMonitor()
        {
        }

        /// <summary>
        /// Empty here; MessageProcess passes it the raw value of a CHANGE_TUTORIAL_STATE message on
        /// both server and client.
        /// </summary>
        protected virtual void ReceiveChangeTutorialState(object data)
        {
        }

        /// <summary>
        /// Applies a playmode change to every player of the team whose UniqueUserId matches and
        /// returns true if any of them accepted it; refusals are logged at INFO. An unknown team id
        /// logs a warning and returns false.
        /// </summary>
        protected bool SetChangePlaymode(ulong teamId, ulong uniqueUserId, SendChangePlaymode data)
        {
            TeamCtrl team = this.GetTeam(teamId);
            bool isChanged = false;
            if (team != null)
            {
                for (int i = 0; i < team.mPlayerList.Count; i++)
                {
                    if (team.mPlayerList[i].UniqueUserId == uniqueUserId)
                    {
                        if (team.mPlayerList[i].TryChangePlaymode((Playmode)data.playmode))
                        {
                            isChanged = true;
                        }
                        else
                        {
                            this.Log(LogLevel.INFO, "[SetChangePlaymode]Not Change Playmode.uniqueId:{0}, changeMode:{1}", new object[] { team.mPlayerList[i].UniqueUserId, (Playmode)data.playmode });
                        }
                    }
                }
                return isChanged;
            }
            this.Log(LogLevel.WARN, "[SetChangePlaymode]Not Team.", new object[0]);
            return isChanged;
        }

        /// <summary>
        /// Empty here; MessageProcess calls it with a decoded BATTLE_WIN message on the client.
        /// </summary>
        protected virtual void BattleWin(EventBattleWin eventBattleWin)
        {
        }

        /// <summary>
        /// Empty here; called after a JOIN_WAIT message has changed a team's state.
        /// </summary>
        protected virtual void CallbackChangeJoinWait()
        {
        }

        protected virtual void CallbackBattleWin(TeamCtrl team, byte winCount, bool isGoal)
        {
        }

        /// <summary>
        /// Empty here; called each IDLE step after the course shift.
        /// </summary>
        protected virtual void GoalJadgeProcess()
        {
        }

        /// <summary>
        /// Keeps the course near the origin. The smallest forward X move of any counted team this
        /// step is applied as a shift to teams, command objects and the dungeon, and mOffsetXTotal
        /// sums every shift, so absolute X is local X plus that total. It also sets the retire
        /// line, removes command objects the shift puts out of range and passes the counted teams'
        /// absolute X range to the dungeon loaders.
        /// </summary>
        protected void OffsetAndMapload()
        {
            // The smallest forward X step among active teams becomes the map shift. It starts at
            // 1000 as a sentinel, and hasActiveTeam records that at least one active team was seen.
            double offsetX = 1000.0;
            double minTeamPosX = 1000000.0;
            double maxTeamPosX = 0.0;
            bool hasActiveTeam = false;
            foreach (TeamCtrl ctrl in this.mTeamCtrlList)
            {
                // The counted states are PLAY_QUEST, BATTLE_WIN, LEAVE, JOIN_WAIT, GOAL, CLEAR and
                // RESTARTING. Only teams in these states set the shift and the X range. Deltas of
                // 0.4 and 0.25 give a shift of 0.25.
                if (((((ctrl.MyState == TeamState.PLAY_QUEST) || (ctrl.MyState == TeamState.BATTLE_WIN)) || ((ctrl.MyState == TeamState.LEAVE) || (ctrl.MyState == TeamState.JOIN_WAIT))) || (ctrl.MyState == TeamState.GOAL)) || ((ctrl.MyState == TeamState.CLEAR) || (ctrl.MyState == TeamState.RESTARTING)))
                {
                    if (offsetX > (ctrl.Vehicle.Position.X - ctrl.Vehicle.OldPosition.X))
                    {
                        offsetX = ctrl.Vehicle.Position.X - ctrl.Vehicle.OldPosition.X;
                        hasActiveTeam = true;
                    }
                }
                // The same state set, negated: teams outside it are left out of the minimum and
                // maximum X.
                if ((((ctrl.MyState != TeamState.PLAY_QUEST) && (ctrl.MyState != TeamState.BATTLE_WIN)) && ((ctrl.MyState != TeamState.LEAVE) && (ctrl.MyState != TeamState.JOIN_WAIT))) && (ctrl.MyState != TeamState.GOAL) && ((ctrl.MyState != TeamState.CLEAR) && (ctrl.MyState != TeamState.RESTARTING)))
                {
                    continue;
                }
                if (ctrl.Vehicle.Position.X > maxTeamPosX)
                {
                    maxTeamPosX = ctrl.Vehicle.Position.X;
                }
                if (ctrl.Vehicle.Position.X < minTeamPosX)
                {
                    minTeamPosX = ctrl.Vehicle.Position.X;
                }
            }
            // With no counted team, or only teams that moved 1000 or more, the sentinel remains
            // and becomes a shift of 0. A counted team moving backwards would give a negative
            // shift, which is clamped to 0, so the shift is never negative.
            if (offsetX >= 1000.0)
            {
                offsetX = 0.0;
            }
            if (offsetX < 0.0)
            {
                offsetX = 0.0;
            }
            // The dungeon's X extent runs from the first part's MinXVertex to the last part's
            // MaxXVertex; with no parts both stay 0 and an error is logged.
            int count = this.mDungeon.mDungeonPartsList.Count;
            double dungeonMinX = 0.0;
            double dungeonMaxX = 0.0;
            if (count > 0)
            {
                dungeonMinX = this.mDungeon.mDungeonPartsList[0].MinXVertex.X;
                dungeonMaxX = this.mDungeon.mDungeonPartsList[count - 1].MaxXVertex.X;
            }
            else
            {
                this.Log(LogLevel.ERROR, "Error!! No DungeonParts Data.", new object[0]);
            }
            double leaveToRetirePosX = 0.0;
            // The retire line sits six CommonMethods.TOROKKO_SIZE.X lengths behind the last team
            // in mSortXPosTeamList whose state is PLAY_QUEST, BATTLE_WIN or JOIN_WAIT. With no
            // such team it stays 0. It is passed to every team's Offset.
            if (this.mSortXPosTeamList.Where<TeamCtrl>(a => ((a.MyState == TeamState.PLAY_QUEST) || (a.MyState == TeamState.BATTLE_WIN)) || (a.MyState == TeamState.JOIN_WAIT)).Count<TeamCtrl>() > 0)
            {
                TeamCtrl rearTeam = this.mSortXPosTeamList.Where<TeamCtrl>(a => ((a.MyState == TeamState.PLAY_QUEST) || (a.MyState == TeamState.BATTLE_WIN)) || (a.MyState == TeamState.JOIN_WAIT)).Last<TeamCtrl>();
                if (rearTeam != null)
                {
                    leaveToRetirePosX = rearTeam.mVehicle.mPosition.X - (CommonMethods.TOROKKO_SIZE.X * 6.0);
                }
            }
            foreach (TeamCtrl team in this.mTeamCtrlList)
            {
                // The dungeon bounds are moved into this step's shifted frame by subtracting the
                // total shift including offsetX: with dungeonMinX 0, mOffsetXTotal 100 and offsetX
                // 0.25, the lower bound is −100.25.
                team.Offset(offsetX, dungeonMinX - (this.mOffsetXTotal + offsetX), dungeonMaxX - (this.mOffsetXTotal + offsetX), leaveToRetirePosX);
            }
            // Objects flagged for removal are collected first and removed after the loop, so
            // mCommandObjectList is not changed while it is being enumerated.
            List<CommandObject> removeObjectList = null;
            foreach (CommandObject commandObject in this.mCommandObjectList)
            {
                bool removeFlg = false;
                commandObject.Offset(offsetX, dungeonMinX - (this.mOffsetXTotal + offsetX), dungeonMaxX - (this.mOffsetXTotal + offsetX), out removeFlg);
                if (removeFlg)
                {
                    if (removeObjectList == null)
                    {
                        removeObjectList = new List<CommandObject>();
                    }
                    removeObjectList.Add(commandObject);
                }
            }
            if (removeObjectList != null)
            {
                // For each removed object, its pending reservations (matched by CommandObjectIndex
                // against mIndex) are gathered and removed first, so none is left pointing at the
                // object. The object is then marked BREAK and removed.
                for (int i = 0; i < removeObjectList.Count; i++)
                {
                    List<CommandObjectReservation> removeReservationList = null;
                    for (int k = 0; k < this.mCommandObjectReservationList.Count; k++)
                    {
                        if (this.mCommandObjectReservationList[k].CommandObjectIndex == removeObjectList[i].mIndex)
                        {
                            if (removeReservationList == null)
                            {
                                removeReservationList = new List<CommandObjectReservation>();
                            }
                            removeReservationList.Add(this.mCommandObjectReservationList[k]);
                        }
                    }
                    if (removeReservationList != null)
                    {
                        for (int m = 0; m < removeReservationList.Count; m++)
                        {
                            this.RemoveCommandObjectReservation(removeReservationList[m]);
                        }
                    }
                    removeObjectList[i].mRemoveCon = RemoveCondition.BREAK;
                    this.RemoveCommandObject(removeObjectList[i]);
                }
            }
            // Subtracting offsetX here and adding mOffsetXTotal + offsetX below cancel out, so the
            // dungeon receives each team's X as read above plus the total before this step. A
            // minimum of 12 with a total of 100 and a shift of 0.25 becomes 11.75 + 100.25 = 112.
            // Nothing loads while mStopLoadFlg is set or when no team set the shift.
            maxTeamPosX -= offsetX;
            minTeamPosX -= offsetX;
            if (!this.mStopLoadFlg && hasActiveTeam)
            {
                this.mDungeon.Offset(minTeamPosX + this.mOffsetXTotal + offsetX, maxTeamPosX + this.mOffsetXTotal + offsetX);
                this.LoadingDungeonGimmick(minTeamPosX + this.mOffsetXTotal + offsetX, maxTeamPosX + this.mOffsetXTotal + offsetX);
            }
            // The total is updated last, after every use of the old total above.
            this.mOffsetXTotal += offsetX;
        }

        /// <summary>
        /// Advances team states that wait on the game. While the game is IDLE, a team waiting to
        /// start begins its countdown, and a team waiting to join is placed and set to PLAY_QUEST.
        /// Ended MOB teams are collected during the loop and afterwards released, re-initialised
        /// and removed from both team lists, so the lists do not change during the foreach. Ended
        /// teams of other types stay listed.
        /// </summary>
        protected virtual void TeamStateCtrl()
        {
            List<TeamCtrl> endedMobTeamList = null;
            foreach (TeamCtrl ctrl in this.mTeamCtrlList)
            {
                switch (ctrl.MyState)
                {
                    case TeamState.WAIT_START_QUEST:
                        if (this.MyState == GameCtrlState.IDLE)
                        {
                            ctrl.ChangeState(TeamState.COUNTDOWN);
                            this.SetCountdownTimer(ctrl);
                        }
                        break;

                    case TeamState.WAIT_JOIN_QUEST:
                        if (this.MyState == GameCtrlState.IDLE)
                        {
                            this.SetPlayQuestData(ctrl);
                            ctrl.ChangeState(TeamState.PLAY_QUEST);
                        }
                        break;

                    case TeamState.END:
                        // The team's accumulated log text is written at TRACE level together with
                        // the current total shift.
                        if (ctrl.mLog != string.Empty)
                        {
                            this.Log(LogLevel.TRACE, "[TeamLog #{0}]{1},offset[{2}]", new object[] { ctrl.TeamId.ToString(), ctrl.mLog, this.OffsetXTotal });
                        }
                        if (ctrl.TeamType == TeamType.MOB)
                        {
                            if (endedMobTeamList == null)
                            {
                                endedMobTeamList = new List<TeamCtrl>();
                            }
                            endedMobTeamList.Add(ctrl);
                        }
                        break;
                }
            }
            if (endedMobTeamList != null)
            {
                for (int i = 0; i < endedMobTeamList.Count; i++)
                {
                    endedMobTeamList[i].Release();
                    endedMobTeamList[i].Init();
                    this.mSortXPosTeamList.Remove(endedMobTeamList[i]);
                    this.mTeamCtrlList.Remove(endedMobTeamList[i]);
                }
            }
        }

        /// <summary>
        /// Every team gets TeamCountdownTimeMs, except the one whose id is
        /// NpcTeamCtrl.ENEMY_TEAM_ID_BASE + 1, which gets 1 ms.
        /// </summary>
        protected virtual void SetCountdownTimer(TeamCtrl team)
        {
            int countdownTimeMs = GameParameters.Instance.TeamCountdownTimeMs;
            if (team.TeamId == (NpcTeamCtrl.ENEMY_TEAM_ID_BASE + 1))
            {
                countdownTimeMs = 1;
            }
            team.mCountdownTimeMs = countdownTimeMs;
        }

        /// <summary>
        /// Places a joining team. An even TeamNumber goes to Z_MINUS at Z −0.2, an odd one to
        /// Z_PLUS at 0.2. If any team is in PLAY_QUEST, BATTLE_WIN or JOIN_WAIT, the newcomer
        /// starts 17.6 behind the one with the lowest X and 5.0 above the ground. Otherwise it
        /// starts at the dungeon's StartPosition, 0.1 above the ground.
        /// </summary>
        protected void SetPlayQuestData(TeamCtrl team)
        {
            Vector3 position = Vector3.ZERO;
            ZLineId zlineId = ZLineId.Z_ZERO;
            if ((team.TeamNumber % 2) == 0)
            {
                zlineId = ZLineId.Z_MINUS;
                position.Z = -0.2;
            }
            else
            {
                zlineId = ZLineId.Z_PLUS;
                position.Z = 0.2;
            }
            // If SortTeamPositionX returns null, X and Y stay 0 and only Z and the Z line are set.
            List<TeamCtrl> sortedTeamList = this.SortTeamPositionX();
            if (sortedTeamList != null)
            {
                TeamCtrl rearTeam = null;
                double minPosX = 1000000.0;
                bool hasPlayingTeam = false;
                for (int i = 0; i < sortedTeamList.Count; i++)
                {
                    if (((sortedTeamList[i].MyState == TeamState.PLAY_QUEST) || (sortedTeamList[i].MyState == TeamState.BATTLE_WIN)) || (sortedTeamList[i].MyState == TeamState.JOIN_WAIT))
                    {
                        if (!hasPlayingTeam)
                        {
                            hasPlayingTeam = true;
                        }
                        if (sortedTeamList[i].mVehicle.mPosition.X < minPosX)
                        {
                            minPosX = sortedTeamList[i].mVehicle.mPosition.X;
                            rearTeam = sortedTeamList[i];
                        }
                    }
                }
                if (rearTeam != null)
                {
                    position.X = rearTeam.mVehicle.mPosition.X - 17.6;
                    position.Y = 99.0;
                    Vector2 outVertex = Vector2.ZERO;
                    Vector2 outNormalVector = Vector2.ZERO;
                    // Y is first set to 99.0 as the probe height; the return value of
                    // GetBelongTerrainVertex is then used as the ground height that the offset is
                    // added to.
                    position.Y = this.GetBelongTerrainVertex(position, out outVertex, out outNormalVector) + 5.0;
                }
                else
                {
                    position.X = this.mDungeon.StartPosition;
                    position.Y = 99.0;
                    Vector2 vertex = Vector2.ZERO;
                    Vector2 normalVector = Vector2.ZERO;
                    position.Y = this.GetBelongTerrainVertex(position, out vertex, out normalVector) + 0.1;
                }
            }
            team.mVehicle.mPosition = position;
            team.mVehicle.mMoveVector.X = GameParameters.Instance.VehicleFirstAccel;
            team.mVehicle.mZlineId = zlineId;
            team.mVehicle.mBaseAccel = GameParameters.Instance.VehicleBaseAccel;
            team.mVehicle.mMaxAccel = GameParameters.Instance.VehicleMaxAccel;
            // The fluctuating acceleration starts equal to the base acceleration, while the first
            // forward speed comes from VehicleFirstAccel.
            team.mVehicle.mFluctAccelPower = team.mVehicle.mBaseAccel;
            this.Log(LogLevel.INFO, "[SetPlayQuestData]teamId[{0}], BaseAccel[{1}], MaxAccel[{2}]", new object[] { team.TeamId, team.mVehicle.mBaseAccel, team.mVehicle.mMaxAccel });
        }

        /// <summary>
        /// Restores a team for a restart. It clears all its effects, heals it to mMaxHP with the
        /// BALLOON recovery type and then fires RESTART abilities, so those abilities see the
        /// healed, effect-free team.
        /// </summary>
        private void SetReturnPlayQuest(TeamCtrl team)
        {
            this.RemoveEffectAll(team);
            this.RecoveryHpExecution(team, team.mMaxHP, eRecoveryType.BALLOON);
            this.AbilityProcess(eTriggerType.RESTART, team, null, 0);
        }
    }
}
