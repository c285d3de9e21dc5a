/*
 * Runs tournament rounds whose results arrive as events. Each tick TeamStateCtrl moves teams from
 * waiting through countdown into play and drops finished ones, and GoalJadgeProcess sends mob
 * teams away once only two sides remain. BattleWin applies an EventBattleWin either by marking the
 * goal in the dungeon or by rearming the treasure for the next challenger. SetCreateDungeon
 * rebuilds the field and hands its object data to a callback once, ReActionTrigger steers a team
 * toward a point past the goal, and SetCountdownTimer staggers countdowns by team number.
 */
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.NormalBattle;
using ASBattleMasterData;

namespace ASClientOperations.Room.Game.TournamentBattle
{
    /// <summary>
    /// 大会バトルゲーム管理共通クラス.
    /// </summary>
    public class TournamentBattleGameCtrlBase : ASClientOperations.Room.Game.NormalBattle.NormalBattleGameCtrlBase
    {
        public bool isMaintenance;

        /**
         * チーム状態制御
         * @private
         */
        protected sealed override void TeamStateCtrl()
        {
            // The first pass counts STANDBY and PLAY_QUEST teams before any change, so the checks
            // below use counts from the start of this tick even after teams move.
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
            foreach (TeamCtrl team in mTeamCtrlList)
            {
                switch (team.MyState)
                {
                    case TeamState.WAIT_START_QUEST:
                        if (MyState == GameCtrlState.IDLE)
                        {
                            // The team with id ENEMY_TEAM_ID_BASE + 1 skips STANDBY and starts its
                            // countdown at once; every other team waits in STANDBY.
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
                        // A countdown starts only when exactly two teams were standing by; with
                        // one or three, they all keep waiting.
                        if (MyState == GameCtrlState.IDLE && standbyCount == 2)
                        {
                            team.ChangeState(TeamState.COUNTDOWN);
                            SetCountdownTimer(team);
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
                        // A team waiting to rejoin goes back into play only when exactly two teams
                        // are playing. It is healed by half its max HP, truncated, so 1001 max HP
                        // gives 500.
                        if (MyState == GameCtrlState.IDLE && playTeamCount == 2)
                        {
                            team.ChangeState(TeamState.PLAY_QUEST);
                            int heal = (int)(team.mMaxHP * 0.5f);
                            team.AddHeal(heal, true);
                            CallbackRecoveryHpExecution(team, heal, eRecoveryType.BALLOON);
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
                        // Ended teams are collected here and removed after the loop, because
                        // removing from mTeamCtrlList inside the foreach would throw
                        // InvalidOperationException.
                        if (deleteTeamList == null) { deleteTeamList = new List<TeamCtrl>(); }
                        deleteTeamList.Add(team);
                        break;
                }
            }
            if (deleteTeamList != null)
            {
                for (int i = 0; i < deleteTeamList.Count; ++i)
                {
                    // Each removed team is released and reset before leaving both the sorted list
                    // and the team list.
                    deleteTeamList[i].Release();
                    deleteTeamList[i].Init();
                    mSortXPosTeamList.Remove(deleteTeamList[i]);
                    mTeamCtrlList.Remove(deleteTeamList[i]);
                }
            }
        }

        /**
         * バトル終了判定
         * @private
         */
        protected sealed override void GoalJadgeProcess()
        {
            // memberCnt counts teams still taking part: playing and not retired, leaving, won, or
            // waiting to rejoin. enemyCnt counts PLAYER teams among the first two kinds, and
            // winCnt counts PLAYER teams among the last two.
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
                // With no winner yet, one PLAYER team in play and exactly one other member, every
                // playing MOB team that does not own the treasure is set to LEAVE; the treasure
                // owner stays.
                if (memberCnt == 2 && enemyCnt == 1)
                {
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
                // After a PLAYER win with two members and one winner, the same rule sends away
                // playing MOB teams that do not own the treasure.
                if (memberCnt == 2 && winCnt == 1)
                {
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

        /**
         * バトル勝利
         * @private
         */
        protected sealed override void BattleWin(EventBattleWin eventBattleWin)
        {
            // The event's win count replaces the team's own count.
            TeamCtrl team = GetTeam(eventBattleWin.teamId);
            team.mWinCount = eventBattleWin.winCount;
            team.ChangeState(TeamState.BATTLE_WIN);
            ResetEffect(team);

            if (eventBattleWin.isGoal)
            {
                // A final win only tells the dungeon which goal piece and position to read.
                mDungeon.SetReadGoalIndex(eventBattleWin.goalReadIndex, eventBattleWin.goalPosX);
            }
            else
            {
                // Otherwise the treasure goes back to WAIT and the join counter restarts at 1,
                // which becomes the winner's team number.
                mTreasure.ChangeState(TreasureState.WAIT);
                mJoinTeamIncrementCounter = 1;
                team.SetTeamNumber(mJoinTeamIncrementCounter);
            }
            CallbackBattleWin(team, team.mWinCount, eventBattleWin.isGoal);
        }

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
                // Off the server the treasure type comes from the argument, and the treasure is
                // set even if the dungeon then fails.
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
                // The JSON strings are cleared only after the callback has received them, so they
                // are handed out once per dungeon.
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
            // Worked case with goal 100 and position 50: the target is 117, the distance of 67 is
            // clamped to 30 and scaled to 26.67793, so the team's goal becomes 76.67793. Distances
            // within ±30 are only scaled.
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

            // The per-second speed is split by MoveVehicleAttenuationRate: that share becomes the
            // initial move vector and the rest the base acceleration. With secStep 2 and rate 0.5,
            // both are about 6.67. A zero secStep gives an infinite or NaN speed, since double
            // division does not throw.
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
            // The countdown is TeamCountdownTimeMs, or 1 for team ENEMY_TEAM_ID_BASE + 1, shifted
            // by 100 for each step of team number away from 2. With 3000, team number 1 gets 2900
            // and team number 4 gets 3200.
            int second = GameParameters.Instance.TeamCountdownTimeMs;
            if (team.TeamId == NpcTeamCtrl.ENEMY_TEAM_ID_BASE + 1)
            {
                second = 1;
            }
            team.mCountdownTimeMs = second + (team.TeamNumber - 2) * 100;
        }

    }
}
