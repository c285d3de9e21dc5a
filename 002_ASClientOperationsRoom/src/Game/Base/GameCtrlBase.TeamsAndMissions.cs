/*
 * Runs the per-update goal sequence for every team, keeps each team's action counters and turns
 * them into mission results, and applies the state changes (create, retire, restart, goal, join,
 * clear) that a room makes to teams by id. UpdateTeamList is the per-update entry point: it
 * updates each TeamCtrl, runs CheckMissionComplete on it, and moves goal teams through NONE, STOP,
 * WAIT, REACTION, STOP2 and END. ReActionTrigger sets the re-acceleration target that the REACTION
 * stage waits for. Counters live in each team's mActionCountArray and are written here only
 * through ActionCounter, which raises mActFlg so the next mission check runs. The transition
 * wrappers share ResetTeamData, which removes a team's non-ability effects and every pending
 * command, reservation and placed object tied to it, and virtual Callback methods let derived
 * classes react after each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// ゲームクラス基底
    /// </summary>
    public partial class GameCtrlBase : ReuseObject
    {
        #region 基本処理群

        /// <summary>チームコントローラーリスト更新
        /// </summary>
        /// <param name="intervalMs">前回計測からの経過時間(ミリ秒)</param>
        /// <param name="countMs">TickCount</param>
        protected void UpdateTeamList(int intervalMs, int countMs)
        {
            // These are per-update tallies of goal teams in STOP, goal teams in STOP2 and retired
            // teams. They are compared only after the loop, so a team that enters STOP during this
            // pass is counted from the next update on.
            int goalProgStop = 0;
            int retireCount = 0;
            int goalProgStop2 = 0;
            // The count is read once and reused by the group checks below. Those checks treat
            // every listed team, whatever its state, as one that must reach the stage unless it is
            // retired.
            int listCount = mTeamCtrlList.Count;
            for (int i = 0; i < listCount; ++i)
            {
                // Mission checks run right after the team update, so actions counted during this
                // update are evaluated in the same update.
                mTeamCtrlList[i].Update(this.MyState, intervalMs, countMs, mPlayRate);
                // CheckMissionComplete returns at once unless ActionCounter has raised the team's
                // mActFlg since the last check, so updates with no counted action cost little
                // here.
                CheckMissionComplete(mTeamCtrlList[i]);

                // The team log is flushed and cleared here so each message is written only once.
                if (mTeamCtrlList[i].mLog != string.Empty)
                {
                    Log(LogLevel.DEBUG, "[TeamLog #{0}]{1},offset[{2}]"
                        , mTeamCtrlList[i].TeamId.ToString(), mTeamCtrlList[i].mLog, this.OffsetXTotal);
                    mTeamCtrlList[i].mLog = string.Empty;
                }
                //リタイアチーム到着した場合
                if (mTeamCtrlList[i].MyState == TeamState.RETIRE)
                {
                    // CallbackRetireMoveStop runs only on the updates where RetireStopMoveTrigger
                    // returns true for a retired team.
                    if (mTeamCtrlList[i].RetireStopMoveTrigger())
                    {
                        CallbackRetireMoveStop(mTeamCtrlList[i]);
                    }
                }
                if (mTeamCtrlList[i].MyState == TeamState.GOAL)
                {
                    if (mTeamCtrlList[i].mGoalProgress == GoalProgressState.NONE)
                    {
                        // 停止いたらSTOP状態へ
                        if (mTeamCtrlList[i].mVehicle.mMoveVector.X < GameParameters.Instance.RetireStopLine)
                        {
                            // A goal team stays in NONE until the X of its move vector drops below
                            // RetireStopLine. Entering STOP then zeroes that vector in
                            // ChangeGoalProgressTeam.
                            ChangeGoalProgressTeam(mTeamCtrlList[i], GoalProgressState.STOP);
                        }
                    }
                    else if (mTeamCtrlList[i].mGoalProgress == GoalProgressState.STOP)
                    {
                        // STOP teams only add to the tally here. The move to WAIT happens for all
                        // goal teams together after the loop.
                        ++goalProgStop;
                    }
                    else if (mTeamCtrlList[i].mGoalProgress == GoalProgressState.WAIT)
                    {
                        // countMs is the TickCount argument, not intervalMs, so the wait decreases
                        // by that value each update.
                        mTeamCtrlList[i].mGoalWaitCountMs -= countMs;
                        // A wait of zero or less moves the team to REACTION, and
                        // ChangeGoalProgressTeam then calls ReActionTrigger. This includes the
                        // zero that first and second place receive on entering WAIT.
                        if (mTeamCtrlList[i].mGoalWaitCountMs <= 0)
                        {
                            ChangeGoalProgressTeam(mTeamCtrlList[i], GoalProgressState.REACTION);
                        }
                    }
                    else if (mTeamCtrlList[i].mGoalProgress == GoalProgressState.REACTION)
                    {
                        // A positive mBaseAccel means the team is moving forward, so it stops once
                        // it passes mMyGoalPosition. Otherwise it is moving backward and stops
                        // once it falls below it. Positions are compared in absolute terms by
                        // adding mOffsetXTotal.
                        if (mTeamCtrlList[i].mVehicle.mBaseAccel > 0)
                        {
                            // Example: with mOffsetXTotal 100, mPosition.X 21 and mMyGoalPosition
                            // 120.5, the absolute position 121 is past the target, so the team
                            // enters STOP2.
                            if (mTeamCtrlList[i].mVehicle.mPosition.X + mOffsetXTotal > mTeamCtrlList[i].mVehicle.mMyGoalPosition)
                            {
                                ChangeGoalProgressTeam(mTeamCtrlList[i], GoalProgressState.STOP2);
                            }
                        }
                        else
                        {
                            if (mTeamCtrlList[i].mVehicle.mPosition.X + mOffsetXTotal < mTeamCtrlList[i].mVehicle.mMyGoalPosition)
                            {
                                ChangeGoalProgressTeam(mTeamCtrlList[i], GoalProgressState.STOP2);
                            }
                        }
                    }
                    else if (mTeamCtrlList[i].mGoalProgress == GoalProgressState.STOP2)
                    {
                        // STOP2 teams only add to the tally used by the END check after the loop.
                        ++goalProgStop2;
                    }
                }
                // Retired teams are counted separately so they never hold up the group goal
                // progression.
                if (mTeamCtrlList[i].MyState == TeamState.RETIRE)
                {
                    ++retireCount;
                }
            }
            // みんなストップしたら
            if (goalProgStop == (listCount - retireCount))
            {
                // Every non-retired team must be in STOP at the same time. One team still in NONE
                // or WAIT, or in a state other than GOAL or RETIRE, keeps the tally short.
                // Example: four teams with one retired need goalProgStop to equal 3.
                for (int i = 0; i < listCount; ++i)
                {
                    if (mTeamCtrlList[i].MyState == TeamState.GOAL)
                    {
                        // Only GOAL teams are moved. The tally above guarantees that each of them
                        // was counted in STOP on this pass.
                        ChangeGoalProgressTeam(mTeamCtrlList[i], GoalProgressState.WAIT);
                    }
                }
            }
            // みんなストップしたら
            if (goalProgStop2 == (listCount - retireCount))
            {
                // The same rule applies to STOP2: once every non-retired team has passed its
                // reaction target, all goal teams move to END together.
                for (int i = 0; i < listCount; ++i)
                {
                    if (mTeamCtrlList[i].MyState == TeamState.GOAL)
                    {
                        ChangeGoalProgressTeam(mTeamCtrlList[i], GoalProgressState.END);
                    }
                }
                // After the move to END no team is counted in STOP2 any more, so with at least one
                // non-retired team this callback fires on a single update. With no teams, or only
                // retired ones, both tallies equal the zero target and it fires on every update.
                CallbackAllTeamGoalComplete();
            }
        }
        //------------------------------------------------------------------------------------------
        /// <summary>
        /// ゴール進行状態管理
        /// </summary>
        /// <param name="team"></param>
        /// <param name="state"></param>
        private void ChangeGoalProgressTeam(TeamCtrl team, GoalProgressState state)
        {
            // Each target state applies its side effect first, and mGoalProgress is assigned only
            // afterward. So the STOP2 log line still prints the previous state, while
            // CallbackChangeGoalProgressTeam sees the new one.
            if (state == GoalProgressState.STOP)
            {
                // Zeroing the move vector holds the vehicle still while the group waits for every
                // other team to stop.
                team.mVehicle.mMoveVector = Vector3.ZERO;
            }
            else if (state == GoalProgressState.WAIT)
            {
                // First and second place get a zero wait and react on the next update. Other ranks
                // keep whatever mGoalWaitCountMs already holds.
                if (team.ActionCountArray[(int)ActionId.GOAL_RANKING] == 1)
                {
                    team.mGoalWaitCountMs = 0;
                }
                if (team.ActionCountArray[(int)ActionId.GOAL_RANKING] == 2)
                {
                    team.mGoalWaitCountMs = 0;
                }
            }
            else if (state == GoalProgressState.REACTION)
            {
                // ReActionTrigger sets mBaseAccel and mMyGoalPosition, which the REACTION branch
                // of UpdateTeamList reads on later updates.
                ReActionTrigger(team);
            }
            else if (state == GoalProgressState.STOP2)
            {
                // A fixed attenuation rate lets the vehicle slow down after reaching its reaction
                // target.
                team.mVehicle.mMoveAttenuationRate = 0.92;
                Log(LogLevel.INFO, "id[{0}] state[{1}] #3", team.TeamId, team.mGoalProgress);
            }
            team.mGoalProgress = state;
            // The callback runs for every transition, including END and NONE, which have no side
            // effect of their own.
            CallbackChangeGoalProgressTeam(team, state);
        }
        //------------------------------------------------------------------------------------------
        /// <summary>
        /// 再加速計算
        /// </summary>
        /// <param name="team"></param>
        protected virtual void ReActionTrigger(TeamCtrl team)
        {
            // The product is a double whatever numeric type MoveVehicleSecounds has, so acc below
            // is computed in floating point.
            double inter = GameParameters.Instance.MoveVehicleSecounds * 1.0;
            // This is the absolute X of the vehicle, the same sum that UpdateTeamList compares
            // with mMyGoalPosition.
            double current = team.mVehicle.mPosition.X + mOffsetXTotal;
            double rangeStop = 30;
            double goal;
            switch (team.ActionCountArray[(int)ActionId.GOAL_RANKING])
            {
                // Finishing rank sets the target offset past the dungeon goal: first place goes 22
                // past it, second 17, and every other rank, including 0, goes 12.
                case 1:
                    goal = this.Dungeon.GoalPosition + 22.0;
                    break;
                case 2:
                    goal = this.Dungeon.GoalPosition + 17.0;
                    break;
                default:
                    goal = this.Dungeon.GoalPosition + 12.0;
                    break;
            }
            // Clamp the distance left to the target to plus or minus rangeStop (30). A team far
            // behind or ahead then re-accelerates over at most 30 units instead of jumping.
            double range = goal - current;
            if (range > rangeStop) range = rangeStop;
            if (range < -1 * rangeStop) range = -1 * rangeStop;
            // Scale the clamped distance down before turning it into a speed, so the set goal
            // lands slightly short of the raw target. Example: a raw range of 50 clamps to 30 and
            // becomes about 26.67.
            range *= 0.888931;
            // The stored goal is the current position plus the scaled range, not the rank target
            // itself. Example: with GoalPosition 100, first place and current 110, the target is
            // 122, the range of 12 scales to about 10.67, and mMyGoalPosition becomes about
            // 120.67.
            goal = current + range;
            // Spread the distance over MoveVehicleSecounds. The attenuation-rate share becomes the
            // starting move vector and the remainder becomes mBaseAccel. The sign of mBaseAccel
            // follows range, and the REACTION check in UpdateTeamList uses that sign to pick its
            // direction.
            double acc = range / inter;
            // Example: if MoveVehicleSecounds were 2 and MoveVehicleAttenuationRate 0.9, a range
            // of 10 gives acc 5, a starting move vector X of 4.5 and an mBaseAccel of 0.5.
            double DecelVector = acc * (1.0 - GameParameters.Instance.MoveVehicleAttenuationRate);
            team.mVehicle.mMoveVector.X = acc * GameParameters.Instance.MoveVehicleAttenuationRate;
            team.mVehicle.mBaseAccel = DecelVector;
            // UpdateTeamList compares the position plus mOffsetXTotal against this value to leave
            // REACTION.
            team.mVehicle.mMyGoalPosition = goal;
        }

        /// <summary>
        /// This hook is empty here. ChangeGoalProgressTeam calls it after mGoalProgress already
        /// holds the new state.
        /// </summary>
        protected virtual void CallbackChangeGoalProgressTeam(TeamCtrl team, GoalProgressState state)
        { }
        protected virtual void CallbackAllTeamGoalComplete()
        {
            // By default this only logs. UpdateTeamList calls it right after moving every goal
            // team to END.
            Log(LogLevel.INFO, "[CallbackAllTeamGoalComplete]");
        }
        //------------------------------------------------------------------------------------------
        /// <summary>コマンド・エフェクト関係の更新
        /// </summary>
        protected void UpdateCommandObjectList()
        {
        }

        /// <summary> X座標の大きいものから順で返す </summary>
        public List<TeamCtrl> SortTeamPositionX()
        {
            // Sorting is skipped when one pass over adjacent pairs finds the list already in
            // descending X order. With fewer than two teams that pass does not run and the list is
            // returned as is.
            int listCount = mSortXPosTeamList.Count;
            bool sortNGFlg = false;
            for (int i = 0; i < listCount - 1; ++i)
            {
                if (mSortXPosTeamList[i].mVehicle.mPosition.X < mSortXPosTeamList[i + 1].mVehicle.mPosition.X)
                {
                    sortNGFlg = true;
                    break;
                }
            }
            if (sortNGFlg)
            {
                mSortXPosTeamList.Sort((a, b) =>
                    {
                        // The X difference is truncated to int, so teams less than 1 apart compare
                        // as equal and may stay in either order.
                        return (int)(b.mVehicle.mPosition.X - a.mVehicle.mPosition.X);
                    }
                );
            }
            // The list itself is returned and re-sorted in place on later calls, so every caller
            // shares this one ordering rather than getting a copy.
            return mSortXPosTeamList;
        }

        /// <summary> ゲームの状態の更新 </summary>
        public void ChangeState(GameCtrlState gameState)
        {
            mState = gameState;
            // Entering IDLE resets the reference time used to measure elapsed time.
            if (gameState == GameCtrlState.IDLE)
            {
                mOldTime = DateTime.Now;
            }
        }

        /// <summary>ダンジョンギミック配置</summary>
        /// <param name="readMinPosX">読込終端位置(最小値)</param>
        /// <param name="readMaxPosX">読込終端位置(最大値)</param>
        public void LoadingDungeonGimmick(double readMinPosX, double readMaxPosX)
        {
            // ギミックの配置
            CommandObjectSetData[] gimmicks = mDungeon.ReadGimmick(readMinPosX, readMaxPosX);
            // ReadGimmick may return null, and then nothing is placed.
            if (gimmicks != null)
            {
                foreach (CommandObjectSetData data in gimmicks)
                {
                    // Gimmicks whose commandObjectIndex is already in mCommandObjectList are
                    // skipped, so reading overlapping ranges never places the same object twice.
                    if (GetCommandObject(data.commandObjectIndex) == null)
                    {
                        //サーバーからクライアントに送信
                        SetCommandObject(data);
                    }
                }
            }
        }

        /// <summary>古いダンジョンギミック削除</summary>
        /// <param name="readPosX">読込終端位置</param>
        public void RemoveDungeonGimmick(double readPosX)
        {
            // Only ReadGimmick's effect on mDungeon matters here. Its returned array is discarded,
            // and this method places or removes no command objects itself.
            mDungeon.ReadGimmick(0, readPosX);
        }

        /// <summary> ダンジョン情報(初回) </summary>
        protected void LoadingDungeonData(ushort frontNumber = 10,
                                          ushort rearNumber = 0)
        {
            // Both set numbers start from rearNumber and advance by one together when frontNumber
            // exceeds FirstReadDungeonPartsCount. The last number and the read index then start
            // from the resulting rear number.
            mDungeon.mDungeonSetFrontNumber = rearNumber;
            mDungeon.mDungeonSetRearNumber = rearNumber;
            if (frontNumber > Dungeon.FirstReadDungeonPartsCount)
            {
                ++mDungeon.mDungeonSetFrontNumber;
                ++mDungeon.mDungeonSetRearNumber;
            }
            mDungeon.mDungeonNumberLast = mDungeon.mDungeonSetRearNumber;
            mDungeon.mDungeonPartsReadIndex = mDungeon.mDungeonSetRearNumber;
            // A negative mGoalPartsReadIndex means no goal part is configured. Otherwise, reaching
            // that index switches reading to the goal part list.
            if (mDungeon.mGoalPartsReadIndex > -1)
            {
                // Once the starting part number has reached the goal index, reading starts from
                // the goal part list instead of the normal one.
                if (mDungeon.mDungeonNumberLast >= mDungeon.mGoalPartsReadIndex)
                {
                    mDungeon.mReadGoalFlag = true;
                }
            }
            if (mDungeon.mReadGoalFlag)
            {
                // The read index wraps by the count of the active list. An empty list would make
                // this a division by zero.
                mDungeon.mDungeonPartsReadIndex = (ushort)(mDungeon.mDungeonPartsReadIndex %
                                                    mDungeon.mJsonDungeonGoalPartsStringList.Count);
            }
            else
            {
                // Example: a read index of 7 with 5 normal parts wraps to 2.
                mDungeon.mDungeonPartsReadIndex = (ushort)(mDungeon.mDungeonPartsReadIndex %
                                                    mDungeon.mJsonDungeonPartsStringList.Count);
            }

            // Normally FirstReadDungeonPartsCount parts are read, and a larger frontNumber reads
            // from the rear number up to it. For example, if FirstReadDungeonPartsCount were 5,
            // frontNumber 12 with rearNumber 0 gives set numbers of 1 and a read count of 11.
            int readDunCount = Dungeon.FirstReadDungeonPartsCount;
            if (frontNumber > Dungeon.FirstReadDungeonPartsCount)
            {
                readDunCount = frontNumber - mDungeon.mDungeonSetRearNumber;
            }
            mDungeon.ReadDungeonParts(readDunCount);

            // ギミックの読み込み
            double readMinPosX = mDungeon.mDungeonPartsList.First().MinXVertex.X;
            // First and Last throw on an empty sequence, so ReadDungeonParts must have filled
            // mDungeonPartsList. The gimmick window runs from the smallest X of the first part to
            // the largest X of the last part.
            double readMaxPosX = mDungeon.mDungeonPartsList.Last().MaxXVertex.X;
            // Gimmicks are placed only on the server.
            if (GameParameters.Instance.IsServer)
            {
                LoadingDungeonGimmick(readMinPosX, readMaxPosX);
            }
        }

        //------------------------------------------------------------------------------------------
        // アクション集計
        private void ActionCounter(TeamCtrl team, ActionId actId, int param)
        {
            // ActionCounter is the only writer of mActionCountArray in this file. A null team is
            // ignored without any log.
            if (team == null)
            {
                return;
            }
            // actFlg stays true for every id except a MAX_GIVE_DAMAGE value that does not beat the
            // stored one. Ids outside the switch therefore still raise mActFlg without changing
            // any counter.
            bool actFlg = true;
            byte actIndex = (byte)actId;
            Log(LogLevel.INFO, "[ActionCounter]TODO: teamId[{0}],actId[{1}], param[{2}]", team.TeamId, actId, param);
            switch (actId)
            {
                case ActionId.ATTACK_COUNT:
                case ActionId.SUCCESS_ATTACK_COUNT:
                case ActionId.SHIELD_COUNT:
                case ActionId.SUCCESS_SHIELD_COUNT:
                case ActionId.SHIELD_BREAK_COUNT:
                case ActionId.SUCCESS_SHIELD_BREAK_COUNT:
                case ActionId.GIVE_DAMAGE_COUNT:
                case ActionId.RECEIVE_DAMAGE_COUNT:
                case ActionId.UNIQUE_COMMAND_COUNT:
                case ActionId.GIMMICK_CORRESPONDENCE:
                case ActionId.RETIRE_COUNT:
                case ActionId.DEFEATED_ENEMY_COUNT:
                case ActionId.TREASURE_DEPRIVED_COUNT:
                case ActionId.TREASURE_GET_COUNT:
                case ActionId.DAMAGE_CUT_COUNT:
                    // These are running totals: param is added, so a negative param lowers the
                    // count.
                    team.mActionCountArray[actIndex] += param;
                    break;
                case ActionId.MAX_GIVE_DAMAGE:
                    // Example: with 40 stored, a param of 35 leaves 40 and does not raise mActFlg,
                    // while a param of 55 stores 55 and raises it.
                    if (param > team.mActionCountArray[actIndex])
                    {
                        team.mActionCountArray[actIndex] = param;
                    }
                    else
                    {
                        actFlg = false;
                    }
                    break;
                case ActionId.GOAL_RANKING:
                case ActionId.TREASURE_GOAL:
                    // The 0 check is what makes GOAL_RANKING and TREASURE_GOAL write-once.
                    // GoalTeam relies on this: a TREASURE_GOAL of -1 marks a goal without treasure
                    // and still blocks later writes.
                    if (team.mActionCountArray[actIndex] == 0)
                    {
                        team.mActionCountArray[actIndex] = param;
                    }
                    else
                    {
                        // The first value is kept and the later param is dropped after the
                        // warning, but mActFlg is still raised.
                        Log(LogLevel.WARN, "[ActionCounter]Code that must not be reached.");
                    }
                    break;
            }
            if (actFlg)
            {
                // mActFlg is the flag that CheckMissionComplete reads and clears, so a mission
                // check runs only after some counter may have changed.
                team.mActFlg = true;
            }
        }

        //------------------------------------------------------------------------------------------
        // アクション集計チェック
        protected void CheckMissionComplete(TeamCtrl team, bool lastFlg = false)
        {
            if (team == null)
            {
                return;
            }
            // Missions of NPC teams are never checked here.
            if (team.IsNpc)
            {
                return;
            }
            if (team.mActFlg == false)
            {
                return;
            }
            // The flag is cleared before evaluating, so each batch of counter changes is examined
            // once. Later ActionCounter calls raise it again.
            team.mActFlg = false;

            int playerListCount = team.mPlayerList.Count;
            for (int j = 0; j < playerListCount; ++j)
            {
                // Only MAIN players have their missions checked. Every MAIN player in the team is
                // judged against the same team-wide mActionCountArray.
                if (team.mPlayerList[j].PlayerType == PlayerType.MAIN)
                {
                    int misListCount = team.mPlayerList[j].mMissionList.Count;
                    for (int k = 0; k < misListCount; ++k)
                    {
                        // Missions already in another state are skipped, so once a result is set
                        // it is kept.
                        if (team.mPlayerList[j].mMissionList[k].State == MissionState.NOT_ACHIEVED)
                        {
                            MissionState achievement = CheckMissionKind(team, team.mPlayerList[j].mMissionList[k].Kind,
                                team.mPlayerList[j].mMissionList[k].Count, lastFlg);
                            // CheckMissionKind returns only ACHIEVEMENT or NOT_ACHIEVED, so this
                            // branch always marks the mission as achieved.
                            if (achievement != MissionState.NOT_ACHIEVED)
                            {
                                team.mPlayerList[j].mMissionList[k].ChangeMissionState(achievement);

                                Log(LogLevel.INFO, "[CheckMissionComplete]TODO: {0}",
                                   team.mPlayerList[j].mMissionList[k].Kind.ToString());
                            }
                        }
                    }
                }
            }
        }

        //------------------------------------------------------------------------------------------
        // 一般ミッションチェック処理
        private MissionState CheckMissionKind(TeamCtrl team, MissionKind mission, int count, bool lastFlg)
        {
            // The result stays NOT_ACHIEVED unless a case below proves otherwise. Unknown kinds,
            // and goal kinds checked without lastFlg, fall through unchanged.
            MissionState MisState = MissionState.NOT_ACHIEVED;
            switch (mission)
            {
                case MissionKind.ATTACK_OR_MORE:
                    // Threshold missions compare a running total with count using >=. Example: a
                    // count of 5 is met once ATTACK_COUNT reaches 5.
                    if (team.mActionCountArray[(int)ActionId.ATTACK_COUNT] >= count)
                    {
                        MisState = MissionState.ACHIEVEMENT;
                    }
                    break;
                case MissionKind.SUCCESS_ATTACK_AND_MORE:
                    if (team.mActionCountArray[(int)ActionId.SUCCESS_ATTACK_COUNT] >= count)
                    {
                        MisState = MissionState.ACHIEVEMENT;
                    }
                    break;
                case MissionKind.SHIELD_AND_MORE:
                    if (team.mActionCountArray[(int)ActionId.SHIELD_COUNT] >= count)
                    {
                        MisState = MissionState.ACHIEVEMENT;
                    }
                    break;
                case MissionKind.SUCCESS_SHIELD_AND_MORE:
                    if (team.mActionCountArray[(int)ActionId.SUCCESS_SHIELD_COUNT] >= count)
                    {
                        MisState = MissionState.ACHIEVEMENT;
                    }
                    break;
                case MissionKind.SHIELD_BREAK_AND_MORE:
                    if (team.mActionCountArray[(int)ActionId.SHIELD_BREAK_COUNT] >= count)
                    {
                        MisState = MissionState.ACHIEVEMENT;
                    }
                    break;
                case MissionKind.SUCCESS_SHIELD_BREAK_AND_MORE:
                    if (team.mActionCountArray[(int)ActionId.SUCCESS_SHIELD_BREAK_COUNT] >= count)
                    {
                        MisState = MissionState.ACHIEVEMENT;
                    }
                    break;
                case MissionKind.GIVE_DAMAGE_AND_MORE:
                    if (team.mActionCountArray[(int)ActionId.GIVE_DAMAGE_COUNT] >= count)
                    {
                        MisState = MissionState.ACHIEVEMENT;
                    }
                    break;
                case MissionKind.UNIQUE_COMMAND_AND_MORE:
                    if (team.mActionCountArray[(int)ActionId.UNIQUE_COMMAND_COUNT] >= count)
                    {
                        MisState = MissionState.ACHIEVEMENT;
                    }
                    break;
                case MissionKind.GIMMICK_CORRESPONDENCE_AND_MORE:
                    if (team.mActionCountArray[(int)ActionId.GIMMICK_CORRESPONDENCE] >= count)
                    {
                        MisState = MissionState.ACHIEVEMENT;
                    }
                    break;
                case MissionKind.ENEMY_RETIRE_AND_MORE:
                    // ENEMY_RETIRE_AND_MORE reads DEFEATED_ENEMY_COUNT, not RETIRE_COUNT.
                    if (team.mActionCountArray[(int)ActionId.DEFEATED_ENEMY_COUNT] >= count)
                    {
                        MisState = MissionState.ACHIEVEMENT;
                    }
                    break;
                default:
                    break;
            }
            // Goal-condition missions are judged only on the final check that GoalTeam requests,
            // just after it has written GOAL_RANKING and TREASURE_GOAL.
            if (lastFlg)
            {
                switch (mission)
                {
                    case MissionKind.FIRST_GOAL:
                        if (team.mActionCountArray[(int)ActionId.GOAL_RANKING] == 1)
                        {
                            MisState = MissionState.ACHIEVEMENT;
                        }
                        break;
                    case MissionKind.TREASURE_GOAL:
                        // A TREASURE_GOAL of -1, meaning a goal without treasure, fails this check
                        // because it needs a value above 0.
                        if (team.mActionCountArray[(int)ActionId.TREASURE_GOAL] > 0)
                        {
                            MisState = MissionState.ACHIEVEMENT;
                        }
                        break;
                    case MissionKind.RECEIVE_DAMAGE_AND_LESS_GOAL:
                        // Here count is an upper bound: RECEIVE_DAMAGE_COUNT may not exceed it,
                        // and the team must also have a goal rank. Example: count 3 with
                        // RECEIVE_DAMAGE_COUNT 3 and rank 2 is achieved.
                        if (team.mActionCountArray[(int)ActionId.RECEIVE_DAMAGE_COUNT] <= count
                            && team.mActionCountArray[(int)ActionId.GOAL_RANKING] > 0)
                        {
                            MisState = MissionState.ACHIEVEMENT;
                        }
                        break;
                    case MissionKind.REMAINING_HP_AND_MORE_GORL:
                        // count is a percentage of max HP. Example: with count 50 and mMaxHP 200,
                        // at least 100 HP is needed.
                        if (team.mCurrentHP >= team.mMaxHP * (count / 100.0)
                            && team.mActionCountArray[(int)ActionId.GOAL_RANKING] > 0)
                        {
                           MisState = MissionState.ACHIEVEMENT;
                        }
                        break;
                    case MissionKind.RETIRE_AND_LESS_GORL:
                        // RETIRE_COUNT is raised by both RetireTeam and ToRestartingTeam, so each
                        // restart counts against this limit. Example: a count of 0 requires that
                        // the team never retired or restarted.
                        if (team.mActionCountArray[(int)ActionId.RETIRE_COUNT] <= count
                            && team.mActionCountArray[(int)ActionId.GOAL_RANKING] > 0)
                        {
                           MisState = MissionState.ACHIEVEMENT;
                        }
                        break;
                    case MissionKind.TREASURE_AND_FIRST_GORL:
                        // The treasure at goal and first place are both required.
                        if (team.mActionCountArray[(int)ActionId.TREASURE_GOAL] > 0
                            && team.mActionCountArray[(int)ActionId.GOAL_RANKING] == 1)
                        {
                           MisState = MissionState.ACHIEVEMENT;
                        }
                        break;
                    case MissionKind.ATTACK_AND_LESS_AND_TREASURE_GORL:
                        // Three conditions must hold together: at most count attacks, the treasure
                        // held at goal, and a goal rank.
                        if (team.mActionCountArray[(int)ActionId.ATTACK_COUNT] <= count
                            && team.mActionCountArray[(int)ActionId.TREASURE_GOAL] > 0
                            && team.mActionCountArray[(int)ActionId.GOAL_RANKING] > 0)
                        {
                           MisState = MissionState.ACHIEVEMENT;
                        }
                        break;
                    case MissionKind.NEVER_DEPRIVED_TREASURE_GORL:
                        // Example: a count of 0 allows no TREASURE_DEPRIVED_COUNT at all.
                        if (team.mActionCountArray[(int)ActionId.TREASURE_DEPRIVED_COUNT] <= count
                            && team.mActionCountArray[(int)ActionId.TREASURE_GOAL] > 0
                            && team.mActionCountArray[(int)ActionId.GOAL_RANKING] > 0)
                        {
                           MisState = MissionState.ACHIEVEMENT;
                        }
                        break;
                    default:
                        break;
                }
            }
            return MisState;
        }

        /// <summary> ミッションチェック（特殊） </summary>
        /// <param name="lastFlg">最終チェックフラグ</param>
        protected void CheckSpecialMission(bool lastFlg)
        {
            // The MVP team is fetched once, and a null result fails every MVP condition below.
            TeamCtrl mvpTeam = GetMvpTeam();
            foreach (TeamCtrl team in mTeamCtrlList)
            {
                if (team.IsNpc)
                {
                    continue;
                }
                //MVP取得チェック
                //MVPのみチェック
                foreach (Player player in team.mPlayerList)
                {
                    if (player.PlayerType == PlayerType.MAIN)
                    {
                        foreach (Mission mission in player.mMissionList)
                        {
                            if (mission.State == MissionState.NOT_ACHIEVED)
                            {
                                // Nothing changes unless lastFlg is set. Unlike
                                // CheckMissionComplete, this method does not depend on mActFlg, so
                                // it runs even if no counter changed.
                                if (lastFlg)
                                {
                                    switch (mission.Kind)
                                    {
                                        case MissionKind.GET_MVP:
                                            // Teams are matched by TeamId, so every MAIN player of
                                            // the MVP team achieves GET_MVP.
                                            if (mvpTeam != null && mvpTeam.TeamId == team.TeamId)
                                            {
                                                mission.ChangeMissionState(MissionState.ACHIEVEMENT);
                                            }
                                            break;
                                        case MissionKind.TREASURE_AND_MVP_GORL:
                                            if (team.mActionCountArray[(int)ActionId.TREASURE_GOAL] > 0
                                                && mvpTeam != null && mvpTeam.TeamId == team.TeamId)
                                            {
                                                mission.ChangeMissionState(MissionState.ACHIEVEMENT);
                                            }
                                            break;
                                        case MissionKind.MVP_AND_FIRST_GORL:
                                            if (team.mActionCountArray[(int)ActionId.GOAL_RANKING] == 1
                                                && mvpTeam != null && mvpTeam.TeamId == team.TeamId)
                                            {
                                                mission.ChangeMissionState(MissionState.ACHIEVEMENT);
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
        }

        //------------------------------------------------------------------------------------------
        /// <summary> MVPチーム取得 </summary>
        public TeamCtrl GetMvpTeam()
        {
            // The MVP is whatever team mMaxDamageTeam holds, which may be null.
            return mMaxDamageTeam;
        }

        //------------------------------------------------------------------------------------------
        /// <summary>
        /// チーム取得
        /// </summary>
        /// <param name="teamId">チームID</param>
        /// <returns>チームコントローラー</returns>
        public TeamCtrl GetTeam(ulong teamId)
        {
            // This is a linear search that returns the first team with the id, or null when there
            // is none.
            int listCount = mTeamCtrlList.Count;
            for (int i = 0; i < listCount; ++i)
            {
                if (mTeamCtrlList[i].TeamId == teamId)
                {
                    return mTeamCtrlList[i];
                }
            }
            return null;
        }

        /// <summary>対戦チームの取得</summary>
        public TeamCtrl[] GetUserTeamList()
        {
            // A new array is built on each call in mTeamCtrlList order, so changing it does not
            // affect the team list.
            var teamList = new List<TeamCtrl>();
            foreach (var team in mTeamCtrlList)
            {
                if (!team.IsNpc)
                {
                    teamList.Add(team);
                }
            }
            return teamList.ToArray();
        }

        /// <summary>NPCチームの取得</summary>
        public TeamCtrl[] GetNpcTeamList()
        {
            // This works like GetUserTeamList, but keeps only the IsNpc teams.
            var teamList = new List<TeamCtrl>();
            foreach (var team in mTeamCtrlList)
            {
                if (team.IsNpc)
                {
                    teamList.Add(team);
                }
            }
            return teamList.ToArray();
        }

        /// <summary>コマンドが使用できるかどうか</summary>
        /// <param name="commandState">コマンド情報</param>
        /// <param name="isAllReadyJudgFlg">全てのコマンドが埋まっているかフラグ</param>
        /// <returns>0:正常 -1:コマンド準備未完了 -2:全てのコマンドが埋まっていない
        /// -3:麻痺呪文状態 -4:補充できない状態 -10:使用不可</returns>
        public int IsReadyCommand(TeamCtrl team, Player player, CommandState commandState, bool isAllReadyJudgFlg = false)
        {
            // サーバー側にあるパッシブ駆動処理
            if (IsReadyCommandException(team, player, commandState))
            {
                // An exception granted by the derived class wins over every check below, even when
                // IsUse is false.
                return 0;
            }
            else if (commandState.IsUse == false)
            {
                // The remaining checks run in order and the first failure decides the code: -10,
                // then -2 (only when isAllReadyJudgFlg is set), -1, either -4 case, and -3 last.
                return -10;
            }
            else if (isAllReadyJudgFlg && player.IsAllCommandReady == false)
            {
                return -2;
            }
            else if (commandState.IsReady == false)
            {
                return -1;
            }
            else if (commandState.CommandId == CommandID.COMMAND_ID_4_0 &&
                IsEffect(team, EffectID.AllPlayerHithpMaxGame))
            {
                // COMMAND_ID_4_0のみ対応　最大HPならコマンド補充されない
                return -4;
            }
            else if (commandState.CommandId == CommandID.COMMAND_ID_5_0_2_DOING &&
                IsEffect(team, EffectID.DecideHighlandDeath))
            {
                // COMMAND_ID_5_0_2_DOINGのみ対応 ハイランド死亡ならコマンド補充されない
                return -4;
            }

            //通常はこれで
            if (GetParalysisCommand(team, player) == commandState.CommandNumber)
            {
                // Only the one command number that GetParalysisCommand picks for this player is
                // blocked.
                return -3;
            }
            return 0;
        }
        //------------------------------------------------------------------------------------------
        /// <summary> 麻痺呪文対象コマンド番号取得 </summary>
        public byte GetParalysisCommand(TeamCtrl team, Player player)
        {
            // Only the first EnemyCureCommand effect in the list is read. With none, 0 is
            // returned.
            for (int i = 0; i < team.mCommonEffectList.Count; i++)
            {
                if (team.mCommonEffectList[i].mEffectId == EffectID.EnemyCureCommand)
                {
                    // Param1's bytes are read back as a 32-bit unsigned value that holds one byte
                    // per player: player No 1 uses bits 0 to 7, No 2 bits 8 to 15, and so on.
                    uint param = BitConverter.ToUInt32(BitConverter.GetBytes(team.mCommonEffectList[i].Param1), 0);
                    uint mask = 0xffu << (byte)((player.No - 1) * 8);
                    // Example: param 0x00030201 with player No 2 gives mask 0x0000FF00, and
                    // shifting the masked value right by 8 returns 2.
                    return (byte)((param & mask) >> (player.No - 1) * 8);
                }
            }
            return 0;
        }

        /// <summary> 使用できるコマンドの例外処理 </summary>
        protected virtual bool IsReadyCommandException(TeamCtrl team, Player player, CommandState commandState) { return false; }

        /// <summary> 設置オブジェクトの取得 </summary>
        public CommandObject GetCommandObject(uint commandObjectIndex)
        {
            //存在のチェック
            foreach (CommandObject c in mCommandObjectList)
            {
                // This is a linear search by mIndex that returns null when no placed object has
                // that index. LoadingDungeonGimmick relies on the null to skip duplicates.
                if (c.mIndex == commandObjectIndex)
                {
                    return c;
                }
            }
            return null;
        }
        //------------------------------------------------------------------------------------------
        /// <summary>
        /// データの受け取り
        /// </summary>
        /// <param name="message"></param>
        public void SetMessage(OperationGameMessage message)
        {
            lock (mutexQueue)
            {
                // Messages are only queued here. Any code that drains mOpGameMessageQueue has to
                // take mutexQueue as well for the lock to protect the queue.
                mOpGameMessageQueue.Enqueue(message);
            }
        }
        #endregion

        #region コールバックセット処理群

        /// <summary>ラップ：TeamのCreate</summary>
        /// <param name="value">TransfarData型</param>
        /// <param name="teamId">チームID</param>
        protected virtual bool SetCreateTeam(object value, ulong teamId)
        {
            if (value == null)
            {
                // A null value creates nothing and logs nothing, while a duplicate id is rejected
                // with a warning.
                return false;
            }
            if (GetTeam(teamId) != null)
            {
                Log(LogLevel.WARN, "SetCreateTeam Error. already teamId [{0}]", teamId);
                return false;
            }
            int index;
            // Ids strictly between 0 and MAX_NPC_TEAM_NUM go to the NPC pool; 0 and every larger
            // id go to the player pool. Example: if MAX_NPC_TEAM_NUM were 10, id 3 is an NPC team,
            // while id 0 or 10 is not.
            if (teamId > 0 && teamId < MAX_NPC_TEAM_NUM)
            {
                index = SearchAndSet(mNpcTeamCtrlArray, value);
                // A negative index means SearchAndSet placed nothing, and the method then falls
                // through to return false.
                if (index >= 0)
                {
                    // The team joins both lists before the callback and the START ability run, so
                    // GetTeam and the per-update loop can already find it.
                    mSortXPosTeamList.Add(mNpcTeamCtrlArray[index]);
                    mTeamCtrlList.Add(mNpcTeamCtrlArray[index]);
                    CallbackSetCreateTeam(mNpcTeamCtrlArray[index]);
                    AbilityProcess(eTriggerType.START, mNpcTeamCtrlArray[index]);
                    return true;
                }
            }
            else
            {
                index = SearchAndSet(mTeamCtrlArray, value);
                if (index >= 0)
                {
                    mSortXPosTeamList.Add(mTeamCtrlArray[index]);
                    mTeamCtrlList.Add(mTeamCtrlArray[index]);
                    CallbackSetCreateTeam(mTeamCtrlArray[index]);
                    AbilityProcess(eTriggerType.START, mTeamCtrlArray[index]);
                    return true;
                }
            }
            return false;
        }
        /// <summary>コールバック：Teamのセット完了時</summary>
        /// <param name="team">TeamControllerを返す</param>
        protected virtual void CallbackSetCreateTeam(TeamCtrl team) { }

        /// <summary>ラップ：Dungeonのセット</summary>
        /// <param name="value">TransfarData型</param>
        protected virtual bool SetCreateDungeon(object value = null, byte treasureType = 0)
        {
            if (value == null)
            {
                return false;
            }

            // 動作中の端末のみ初期化
            if (!GameParameters.Instance.IsServer)
            {
                // Only a non-server instance sets up the treasure type here.
                TreasureSetData data = new TreasureSetData();
                data.type = treasureType;
                mTreasure.Set(data);
            }
            mDungeon.Init();
            // When Set fails, the dungeon's DebugString is logged at FATAL and false is returned
            // with no callback.
            if (mDungeon.Set(value))
            {
                CallbackSetCreateDungeon(mDungeon
                    , mDungeon.mFrontObjectJsonString, mDungeon.mBackObjectJsonString, mDungeon.mBackGroundObjectJsonString);
                // The JSON strings are released after the callback, so only
                // CallbackSetCreateDungeon sees them.
                mDungeon.mFrontObjectJsonString = null;
                mDungeon.mBackObjectJsonString = null;
                mDungeon.mBackGroundObjectJsonString = null;
                return true;
            }
            else
            {
                Log(LogLevel.FATAL, mDungeon.DebugString.ToString());
            }
            return false;
        }
        /// <summary>コールバック：Dungeonのセット完了時</summary>
        /// <param name="dungeon">DungeonControllerを返す</param>
        protected virtual void CallbackSetCreateDungeon
            (Dungeon dungeon, string frontObjectJsonString, string backObjectJsonString, string backGroundObjectJsonString) { }

        //------------------------------------------------------------------------------
        /// <summary>ラップ：RetireTeam</summary>
        /// <param name="teamId">チームId</param>
        protected void RetireTeam(ulong teamId)
        {
            // An unknown id is logged as an error, and nothing changes.
            TeamCtrl team = GetTeam(teamId);
            if (team == null)
            {
                Log(LogLevel.ERROR, "[RetireTeam]Team is Null. teamId:{0}", teamId);
                return;
            }
            // ステート変更
            team.ChangeState(TeamState.RETIRE);
            // アクション集計
            ActionCounter(team, ActionId.RETIRE_COUNT, 1);

            // Only BOSS teams have their attenuation rate changed on retiring.
            if (team.TeamType == TeamType.BOSS)
            {
                // 減速率を緩くする
                team.mVehicle.mMoveAttenuationRate = 0.95;
            }

            // 行動不能にする
            ResetTeamData(team);

            //各種エフェクトの消去
            RemoveEffectAll(team);

            // The steps run in a fixed order: state change, RETIRE_COUNT, boss attenuation,
            // ResetTeamData, then RemoveEffectAll. The callback therefore runs only after every
            // cleanup step.
            CallbackRetireTeam(team);
        }
        /// <summary>コールバック：Retireへ移行時</summary>
        /// <param name="team">TeamControllerを返す</param>
        protected virtual void CallbackRetireTeam(TeamCtrl team) { }

        //------------------------------------------------------------------------------

        /// <summary>ラップ：ToRestartingTeam</summary>
        /// <param name="teamId">チームId</param>
        protected void ToRestartingTeam(ulong teamId)
        {
            TeamCtrl team = GetTeam(teamId);
            if (team == null)
            {
                Log(LogLevel.ERROR, "[RestartTeam]Team is Null. teamId:{0}", teamId);
                return;
            }
            // A restart is counted in RETIRE_COUNT just like a retire. Unlike RetireTeam, this
            // does not call RemoveEffectAll, so only the effects that ResetTeamData removes are
            // cleared.
            team.ChangeState(TeamState.RESTARTING);
            // アクション集計
            ActionCounter(team, ActionId.RETIRE_COUNT, 1);
            // 行動不能にする
            ResetTeamData(team);
            CallbackToRestartingTeam(team);
        }
        protected virtual void CallbackToRestartingTeam(TeamCtrl team)
        {
            Log(LogLevel.INFO, "[CallbackToRestartingTeam]teamId[{0}]", team.TeamId);
        }

        //------------------------------------------------------------------------------

        /// <summary>ラップ：FromRestartingTeam</summary>
        /// <param name="teamId">チームId</param>
        protected void FromRestartingTeam(ulong teamId)
        {
            TeamCtrl team = GetTeam(teamId);
            if (team == null)
            {
                Log(LogLevel.ERROR, "[RestartTeam]Team is Null. teamId:{0}", teamId);
                return;
            }
            // ステート変更
            SetReturnPlayQuest(team);
            // SetReturnPlayQuest runs while the team is still RESTARTING, before its state changes
            // back to PLAY_QUEST.
            team.ChangeState(TeamState.PLAY_QUEST);
            CallbackFromRestartingTeam(team);
        }
        protected virtual void CallbackFromRestartingTeam(TeamCtrl team)
        {
            Log(LogLevel.INFO, "[CallbackFromRestartingTeam]teamId[{0}]", team.TeamId);
        }

        //------------------------------------------------------------------------------

        /// <summary>ラップ：GoalTeam</summary>
        /// <param name="teamId">チームId</param>
        protected void GoalTeam(ulong teamId, int rank = 0)
        {
            TeamCtrl team = GetTeam(teamId);
            // An unknown id is ignored without any log.
            if (team != null)
            {
                // ステート変更
                team.ChangeState(TeamState.GOAL);
                // mGoalTeamCnt counts every call that finds a team, including calls with an
                // explicit rank and repeat calls for the same team. It is also the rank passed to
                // CallbackGoalTeam. Example: the third team to reach the goal with rank 0 stores
                // GOAL_RANKING 3.
                mGoalTeamCnt++;
                // アクション集計
                if (rank <= 0)
                {
                    ActionCounter(team, ActionId.GOAL_RANKING, mGoalTeamCnt);
                }
                else
                {
                    ActionCounter(team, ActionId.GOAL_RANKING, rank);
                }
                // Every goal team writes TREASURE_GOAL: 1 for the owner, -1 otherwise. Missions
                // test for a value above 0.
                if (team.TeamId == mTreasure.mOwnerTeamId)
                {
                    ActionCounter(team, ActionId.TREASURE_GOAL, 1);
                }
                else
                {
                    ActionCounter(team, ActionId.TREASURE_GOAL, -1);
                }
                // 行動不能にする
                ResetTeamData(team);
                // ResetTeamData runs first so the final mission check sees the team after the
                // reset. lastFlg enables the goal-condition missions.
                CheckMissionComplete(team, true);
                CallbackGoalTeam(team, mGoalTeamCnt);
            }
        }
        /// <summary>コールバック：Goalへ移行時</summary>
        protected virtual void CallbackGoalTeam(TeamCtrl team, int rank) { }

        //------------------------------------------------------------------------------

        /// <summary>ラップ：JoinWaitTeam</summary>
        /// <param name="teamId">チームId</param>
        protected void JoinWaitTeam(ulong teamId)
        {
            TeamCtrl team = GetTeam(teamId);
            if (team != null)
            {
                // ステート変更
                team.ChangeState(TeamState.JOIN_WAIT);
                // Only the state and the callback change here; no counters or cleanup are touched.
                CallbackJoinWaitTeam(team);
            }
        }
        /// <summary>コールバック：Joinへ移行時</summary>
        /// <param name="team"></param>
        protected virtual void CallbackJoinWaitTeam(TeamCtrl team) { }

        //------------------------------------------------------------------------------

        /// <summary>ラップ：ClearTeam</summary>
        /// <param name="teamId">チームId</param>
        protected void ClearTeam(ulong teamId)
        {
            // Unlike the other wrappers, ClearTeam raises no callback, and it ignores an unknown
            // id without a log.
            TeamCtrl team = GetTeam(teamId);
            if (team != null)
            {
                // ステート変更
                team.ChangeState(TeamState.CLEAR);
                // 減速率を緩くする
                if (team.TeamType == TeamType.PLAYER)
                {
                    // Example: a move vector X of 0.2 is cut to 0.121605 and given rate 0.9999,
                    // while an X of 0 or less gets rate 0.975. Non-PLAYER teams keep their speed
                    // and rate but still go through ResetTeamData.
                    if (team.mVehicle.mMoveVector.X > 0.0)
                    {
                        // A forward clear speed is capped at the initial-speed limit and then
                        // coasts with almost no decay. A stopped or reversing team slows faster.
                        if (team.mVehicle.mMoveVector.X > 0.121605)
                        {
                            //初速限界
                            team.mVehicle.mMoveVector.X = 0.121605;
                        }
                        team.mVehicle.mMoveAttenuationRate = 0.9999;
                    }
                    else
                    {
                        team.mVehicle.mMoveAttenuationRate = 0.975;
                    }
                }
                // 行動不能にする
                ResetTeamData(team);
            }
        }

        /// <summary>蘇生用データリセット</summary>
        /// <param name="team">チームコントローラー</param>
        protected void ResetTeamData(TeamCtrl team)
        {
            // Only effects with AbilityNumber 0 are handled, so effects granted by abilities
            // survive the reset. Three kinds are removed: RESIST effects together with the common
            // effects in their group, TRANSFORMATION effects, and SummonerDevilSummonDraining
            // links.
            int endLoop = team.mEffectArray.Length;
            for (int i = 0; i < endLoop; ++i)
            {
                EffectData effect = team.mEffectArray[i];
                if (effect.EffectId != EffectID.NONE && effect.AbilityNumber == 0)
                {
                    // Each effect's kind is looked up in MstEffectData. The RESIST branch takes
                    // precedence over the type and id checks below.
                    if (MstEffectData.Instance.GetData(effect.EffectGroupId, effect.EffectId).EffectKind == EffectKind.RESIST)
                    {
                        // Iterates over a copy because RemoveEffect may alter mCommonEffectList
                        // during the loop.
                        List<EffectData> commonEffectList = new List<EffectData>(team.mCommonEffectList);
                        for (int j = 0; j < commonEffectList.Count; j++)
                        {
                            // Every common effect that shares the RESIST effect's group is
                            // removed, whatever its own kind or AbilityNumber.
                            if (commonEffectList[j].EffectGroupId == effect.EffectGroupId)
                            {
                                RemoveEffect(team, commonEffectList[j], eRemoveType.NATURE);
                            }
                        }
                        // The RESIST effect itself is removed after the members of its group.
                        RemoveEffect(team, effect, eRemoveType.NATURE);
                    }
                    else if (effect.EffectType == EffectType.TRANSFORMATION)
                    {
                        RemoveEffect(team, effect, eRemoveType.NATURE);
                    }
                    else if (effect.EffectId == EffectID.SummonerDevilSummonDraining)
                    {
                        // The draining link is removed from the target team as well as from this
                        // team. The target team must still exist, because a null result would
                        // throw here.
                        TeamCtrl targetTeam = GetTeam(effect.mTargetTeamId);
                        List<EffectData> commonEffectList = new List<EffectData>(targetTeam.mCommonEffectList);
                        for (int j = 0; j < commonEffectList.Count; j++)
                        {
                            EffectData removeEffect = commonEffectList[j];
                            if (removeEffect.EffectId == EffectID.SummonerDevilSummonDraining &&
                                removeEffect.mTargetTeamId == team.TeamId)
                            {
                                // Only draining effects on the target that point back at this team
                                // are removed, so links the target holds to other teams remain.
                                RemoveEffect(targetTeam, removeEffect, eRemoveType.NATURE);
                            }
                        }
                        RemoveEffect(team, effect, eRemoveType.NATURE);
                    }
                }
            }

            //リタイアチームからのコマンドオブジェクト群（設定はあるけど発動してないもの）の発動取り消し
            if (mCommandReservationList.Count > 0)
            {
                // Snapshots are taken because the remove calls modify the lists being scanned.
                CommandReservation[] tmpComRes = mCommandReservationList.ToArray();
                // Each reservation from this team is marked NOT_PLAY_TEAM before it is passed to
                // RemoveCommand.
                for (int i = 0; i < tmpComRes.Length; ++i)
                {
                    if (tmpComRes[i].TeamId == team.TeamId)
                    {
                        tmpComRes[i].SetRemoveCondition(RemoveCondition.NOT_PLAY_TEAM);
                        RemoveCommand(tmpComRes[i]);
                    }
                }
            }
            if (mCommandObjectReservationList.Count > 0)
            {
                CommandObjectReservation[] tmpComObjRes = mCommandObjectReservationList.ToArray();
                for (int i = 0; i < tmpComObjRes.Length; ++i)
                {
                    // Pending placements whose object no longer exists are left in the reservation
                    // list.
                    CommandObject commandObject = GetCommandObject(tmpComObjRes[i].CommandObjectIndex);
                    if (commandObject != null &&
                        commandObject.mSetTeamId == team.TeamId)
                    {
                        RemoveCommandObjectReservation(tmpComObjRes[i]);
                    }
                }
            }
            //リタイアチームが設置したコマンドオブジェクトの削除
            if (mCommandObjectList.Count > 0)
            {
                // Objects that the team already placed are removed with mRemoveCon set to
                // NOT_PLAY_TEAM, after their pending reservations were handled above.
                CommandObject[] tmpComObj = mCommandObjectList.ToArray();
                for (int i = 0; i < tmpComObj.Length; ++i)
                {
                    if (tmpComObj[i].mSetTeamId == team.TeamId)
                    {
                        tmpComObj[i].mRemoveCon = RemoveCondition.NOT_PLAY_TEAM;
                        RemoveCommandObject(tmpComObj[i]);
                    }
                }
            }
        }
        /// <summary>蘇生用エフェクトリセット</summary>
        protected void ResetEffect(TeamCtrl team)
        {
            // This is the same effect loop as the first part of ResetTeamData, without the
            // command, reservation and object cleanup, so anything the team placed stays in play.
            int endLoop = team.mEffectArray.Length;
            for (int i = 0; i < endLoop; ++i)
            {
                EffectData effect = team.mEffectArray[i];
                if (effect.EffectId != EffectID.NONE && effect.AbilityNumber == 0)
                {
                    if (MstEffectData.Instance.GetData(effect.EffectGroupId, effect.EffectId).EffectKind == EffectKind.RESIST)
                    {
                        List<EffectData> commonEffectList = new List<EffectData>(team.mCommonEffectList);
                        for (int j = 0; j < commonEffectList.Count; j++)
                        {
                            if (commonEffectList[j].EffectGroupId == effect.EffectGroupId)
                            {
                                RemoveEffect(team, commonEffectList[j], eRemoveType.NATURE);
                            }
                        }
                        RemoveEffect(team, effect, eRemoveType.NATURE);
                    }
                    else if (effect.EffectType == EffectType.TRANSFORMATION)
                    {
                        RemoveEffect(team, effect, eRemoveType.NATURE);
                    }
                    else if (effect.EffectId == EffectID.SummonerDevilSummonDraining)
                    {
                        TeamCtrl targetTeam = GetTeam(effect.mTargetTeamId);
                        List<EffectData> commonEffectList = new List<EffectData>(targetTeam.mCommonEffectList);
                        for (int j = 0; j < commonEffectList.Count; j++)
                        {
                            EffectData removeEffect = commonEffectList[j];
                            if (removeEffect.EffectId == EffectID.SummonerDevilSummonDraining &&
                                removeEffect.mTargetTeamId == team.TeamId)
                            {
                                RemoveEffect(targetTeam, removeEffect, eRemoveType.NATURE);
                            }
                        }
                        RemoveEffect(team, effect, eRemoveType.NATURE);
                    }
                }
            }
        }
        #endregion
    }
}
