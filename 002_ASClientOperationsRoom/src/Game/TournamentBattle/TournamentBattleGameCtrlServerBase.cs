/*
 * Runs tournament rounds and decides wins itself. Team states advance as in the event-driven
 * tournament controller, but this one also reports battle start and team removal through
 * delegates. It awards the win when a lone PLAYER team is left in play. The winner gets a win and
 * the treasure type, then either ends at the goal or waits for the next challenger, and the result
 * goes out through delegateBattleEndNotify and CallbackSendBattleWin. Dungeon creation, goal
 * steering and countdown timing follow the same rules as there, and GeneralHolyBladeDamageCalc
 * derives damage from max HP and member levels.
 */
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game.NormalBattle;
using ASBattleMasterData;
using System.Linq;
using System;

namespace ASClientOperations.Room.Game.TournamentBattle
{
    /// <summary>
    /// 大会バトルゲーム管理共通クラス.
    /// </summary>
    public class TournamentBattleGameCtrlServerBase : ASClientOperations.Room.Game.NormalBattle.NormalBattleGameCtrlServerBase
    {
        /**
         * チーム状態制御
         * @private
         */
        protected sealed override void TeamStateCtrl()
        {
            // STANDBY and PLAY_QUEST teams are counted before any change, so every check below
            // uses the counts from the start of this tick.
            List<TeamCtrl> deleteTeamList = null;
            int standbyCount = 0;
            int playTeamCount = 0;
            foreach (TeamCtrl team in mTeamCtrlList)
            {
                switch (team.MyState)
                {
                    case TeamState.STANDBY:
                        standbyCount++;
                        break;

                    case TeamState.PLAY_QUEST:
                        playTeamCount++;
                        break;
                }
            }
            // Set when any team enters countdown from STANDBY or returns to play from JOIN_WAIT,
            // so the start notice fires once per tick however many teams changed.
            bool IsBattleStartNortify = false;
            foreach (TeamCtrl team in mTeamCtrlList)
            {
                switch (team.MyState)
                {
                    case TeamState.WAIT_START_QUEST:
                        if (MyState == GameCtrlState.IDLE)
                        {
                            // Team ENEMY_TEAM_ID_BASE + 1 goes straight to its countdown; every
                            // other team waits in STANDBY.
                            if (team.TeamId == NpcTeamCtrl.ENEMY_TEAM_ID_BASE + 1)
                            {
                                team.ChangeState(TeamState.COUNTDOWN);
                                SetCountdownTimer(team);
                            }
                            else
                            {
                                team.ChangeState(TeamState.STANDBY);
                            }
                        }
                        break;

                    case TeamState.STANDBY:
                        // Countdown starts only when exactly two teams were standing by at the
                        // start of the tick.
                        if (MyState == GameCtrlState.IDLE && standbyCount == 2)
                        {
                            team.ChangeState(TeamState.COUNTDOWN);
                            SetCountdownTimer(team);
                            IsBattleStartNortify = true;
                        }
                        break;

                    case TeamState.WAIT_JOIN_QUEST:
                        if (MyState == GameCtrlState.IDLE)
                        {
                            // クエスト参加
                            SetPlayQuestData(team);
                            team.ChangeState(TeamState.PLAY_QUEST);
                        }
                        break;

                    case TeamState.JOIN_WAIT:
                        // Rejoining needs exactly two teams in play; the heal is half max HP,
                        // truncated, so 1001 gives 500.
                        if (MyState == GameCtrlState.IDLE && playTeamCount == 2)
                        {
                            team.ChangeState(TeamState.PLAY_QUEST);
                            int heal = (int)(team.mMaxHP * 0.5f);
                            team.AddHeal(heal, true);
                            CallbackRecoveryHpExecution(team, heal, eRecoveryType.BALLOON);
                            IsBattleStartNortify = true;
                        }
                        break;

                    case TeamState.END:
                        if (team.mLog != string.Empty)
                        {
                            Log(LogLevel.INFOMATION, "[TeamLog #{0}]{1},offset[{2}]",
                                team.TeamId.ToString(),
                                team.mLog,
                                OffsetXTotal);
                        }
                        // Ended teams are removed after the loop, because changing mTeamCtrlList
                        // inside the foreach would throw InvalidOperationException.
                        if (deleteTeamList == null) { deleteTeamList = new List<TeamCtrl>(); }
                        deleteTeamList.Add(team);
                        break;
                }
            }
            if (deleteTeamList != null)
            {
                for (int i = 0; i < deleteTeamList.Count; ++i)
                {
                    // Removal is reported with the team id before Release and Init reset the team.
                    delegateRemoveTeamCtrlNortify(deleteTeamList[i].TeamId);
                    deleteTeamList[i].Release();
                    deleteTeamList[i].Init();
                    mSortXPosTeamList.Remove(deleteTeamList[i]);
                    mTeamCtrlList.Remove(deleteTeamList[i]);
                }
            }
            // The start notice goes out after removals, at most once per tick.
            if(IsBattleStartNortify){
                delegateBattleStartNortify();
            }
        }

        /**
         * バトル終了判定
         * @private
         */
        protected sealed override void GoalJadgeProcess()
        {
            // memberCnt counts playing non-retired, leaving, winning and rejoining teams. enemyCnt
            // counts PLAYER teams that are playing or leaving, and winCnt counts PLAYER teams that
            // have won or are rejoining.
            int memberCnt = 0;
            int enemyCnt = 0;
            int winCnt = 0;
            foreach (TeamCtrl team in mTeamCtrlList)
            {
                if ((team.MyState == TeamState.PLAY_QUEST && !team.IsRetire()) || team.MyState == TeamState.LEAVE)
                {
                    memberCnt++;
                    if (team.TeamType == TeamType.PLAYER)
                    {
                        enemyCnt++;
                    }
                }
                else if (team.MyState == TeamState.BATTLE_WIN || team.MyState == TeamState.JOIN_WAIT)
                {
                    memberCnt++;
                    if (team.TeamType == TeamType.PLAYER)
                    {
                        winCnt++;
                    }
                }
            }
            if (winCnt == 0)
            {
                // With no winner and a single member that is a PLAYER team, that team wins if it
                // is still playing. Its win count goes up, the treasure type is added to its
                // rewards, it moves to BATTLE_WIN and its effects are reset.
                if (memberCnt == 1 && enemyCnt == 1)
                {
                    foreach (TeamCtrl team in mTeamCtrlList)
                    {
                        if (team.MyState == TeamState.PLAY_QUEST && team.TeamType == TeamType.PLAYER)
                        {
                            team.mWinCount++;
                            byte reward = (byte)mTreasure.TreasureType;
                            team.mGetTreasureList.Add(reward);
                            team.ChangeState(TeamState.BATTLE_WIN);
                            ResetEffect(team);

                            bool isGoal = false;
                            // The round ends at the goal when the win count reaches mMaxWinCount
                            // or mIsMaintenance is set; with a maximum of 3, the third win ends
                            // it. Otherwise the treasure is rearmed and the winner becomes team
                            // number 1.
                            if(team.mWinCount >= team.mMaxWinCount || mIsMaintenance){
                                isGoal = true;
                                mDungeon.SetReadGoalIndex(-1,-1f);
                            }else{
                                mTreasure.ChangeState(TreasureState.WAIT);
                                mJoinTeamIncrementCounter = 1;
                                team.SetTeamNumber(mJoinTeamIncrementCounter);
                            }
                            // On the goal path, the goal index and position passed on are read
                            // after SetReadGoalIndex(-1, -1f) has run.
                            delegateBattleEndNotify(isGoal,team);
                            CallbackSendBattleWin(team.TeamId, team.mWinCount, isGoal, mDungeon.mGoalPartsReadIndex, mDungeon.mGoalPosX);
                        }
                    }
                }
                else if (memberCnt == 2 && enemyCnt == 1)
                {
                    // With two members and one PLAYER team in play, playing MOB teams that do not
                    // own the treasure are set to LEAVE.
                    foreach (TeamCtrl team in mTeamCtrlList)
                    {
                        if (team.MyState == TeamState.PLAY_QUEST && team.TeamType == TeamType.MOB && mTreasure.mOwnerTeamId != team.TeamId)
                        {
                            team.ChangeState(TeamState.LEAVE);
                        }
                    }
                }
            }
            else
            {
                if (memberCnt == 2 && winCnt == 1)
                {
                    // After a PLAYER win with two members and one winner, non-owner MOB teams in
                    // play are likewise set to LEAVE.
                    foreach (TeamCtrl team in mTeamCtrlList)
                    {
                        if (team.MyState == TeamState.PLAY_QUEST && team.TeamType == TeamType.MOB)
                        {
                            //敵がプレイヤーの獲得の宝箱を挑戦してくる
                            if (mTreasure.mOwnerTeamId != team.TeamId)
                            {
                                team.ChangeState(TeamState.LEAVE);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook that receives each awarded win with the dungeon's goal index and position.
        /// </summary>
        protected virtual void CallbackSendBattleWin(ulong teamId, byte winCount, bool isGoal, int goalReadIndex, float goalPosX) { }

        /**
         * バトルフィールド生成
         * @private
         */
        protected sealed override bool SetCreateDungeon(System.Object value = null, byte treasureType = 0)
        {
            // A null value returns false before the treasure or dungeon is touched.
            if (value == null) { return false; }

            // 宝箱の種類は起動時に得ている
            if (!GameParameters.Instance.IsServer)
            {
                // Off the server the treasure type comes from the argument, and it is set even if
                // the dungeon then fails.
                TreasureSetData treasureSetData = new TreasureSetData();
                treasureSetData.type = treasureType;
                mTreasure.Set(treasureSetData);
            }

            mDungeon.Init();    // ここでInitしないとリプレイ再生前に作られた動的生成物が残る
            if (mDungeon.Set(value))
            {
                // Goal markers start unset, at -1 and false, until a goal is read.
                mDungeon.mGoalPosX = -1;
                mDungeon.mGoalPartsReadIndex = -1;
                mDungeon.mReadGoalFlag = false;
                CallbackSetCreateDungeon(mDungeon, mDungeon.mFrontObjectJsonString, 
                    mDungeon.mBackObjectJsonString, mDungeon.mBackGroundObjectJsonString);

                // The JSON strings are cleared only after the callback has received them.
                mDungeon.mFrontObjectJsonString = null;
                mDungeon.mBackObjectJsonString = null;
                mDungeon.mBackGroundObjectJsonString = null;
                return true;
            }
            else
            {
                // On failure the dungeon's debug text is logged at FATAL level.
                Log(LogLevel.FATAL, mDungeon.DebugString.ToString());
                return false;
            }
        }

        protected override float GeneralHolyBladeDamageCalc(TeamCtrl myTeam)
        {
            // Each member adds 600 × (Level × 0.05 + 0.5), so level 10 adds 600; two such members
            // with 3500 max HP give (2000 − 1200) × 2.5 = 2000. An empty member list gives max HP
            // / 1.75 × 2.5, and the result turns negative once the level sum passes max HP / 1.75.
            float sumLevel = (float)myTeam.mPlayerList.Select(player => 600 * (player.Level * 0.05f + 0.5f)).Sum();

            return (myTeam.mMaxHP / 1.75f - sumLevel) * 2.5f;
        }

        /**
         * 移動パターン再設定(主人公)
         * @private
         */
        protected override void ReActionTrigger(TeamCtrl team)
        {
            double secStep = GameParameters.Instance.MoveVehicleSecounds * 1.0d;
            double moveDistance;
            double DistanceTotal = 0.0d;
            double newAccel;
            double GoalPosition;

            double base_dist = 30d;
            // The target lies 17 past the goal and the distance is clamped to ±30, then scaled;
            // goal 100 and position 50 give a new goal of 76.67793.
            double nowPosX = team.mVehicle.mPosition.X + mOffsetXTotal;
            GoalPosition = Dungeon.GoalPosition + 17d;

            DistanceTotal = GoalPosition - nowPosX;
            if (DistanceTotal > base_dist)
            {
                DistanceTotal = base_dist;
            }
            else if (DistanceTotal < -base_dist)
            {
                DistanceTotal = -base_dist;
            }
            DistanceTotal *= 0.888931d;
            GoalPosition = nowPosX + DistanceTotal;

            // The share MoveVehicleAttenuationRate of the per-second speed becomes the move vector
            // and the rest the base acceleration; a zero secStep gives an infinite or NaN speed.
            moveDistance = DistanceTotal / secStep;
            newAccel = moveDistance * (1.0d - GameParameters.Instance.MoveVehicleAttenuationRate);
            team.mVehicle.mMoveVector.X = moveDistance * GameParameters.Instance.MoveVehicleAttenuationRate;
            team.mVehicle.mBaseAccel = newAccel;
            team.mVehicle.mMyGoalPosition = GoalPosition;
        }

        /**
         * カウントダウンタイマー設定
         * @private
         */
        protected override void SetCountdownTimer(TeamCtrl team)
        {
            // Team number 2 gets the plain base time, and each step away from 2 adds or removes
            // 100; team ENEMY_TEAM_ID_BASE + 1 starts from 1 instead.
            int second = GameParameters.Instance.TeamCountdownTimeMs;
            if (team.TeamId == NpcTeamCtrl.ENEMY_TEAM_ID_BASE + 1)
            {
                second = 1;
            }
            team.mCountdownTimeMs = second + (team.TeamNumber - 2) * 100;
        }
    }
}
