/*
 * Server-side counterpart of the normal-battle controller, built on GameCtrlServerBase with the
 * same sealed pass-through overrides and goal loop reset. Its acceleration rule differs in GOAL: a
 * team keeps accelerating until its X position plus OffsetXTotal reaches a point past the goal,
 * and that point is set by the team's boss-goal event count.
 */
using System.Collections.Generic;

using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Game.NormalBattle
{
    /// <summary>
    /// ノーマルバトル基本クラス(サーバ用)
    /// </summary>
    public class NormalBattleGameCtrlServerBase : GameCtrlServerBase
    {
        //==================================================
        // 新規ルール
        //==================================================
        public sealed override List<TeamCtrl> GetTargetTeamList(TeamCtrl myTeam)
        {
            return base.GetTargetTeamList(myTeam);
        }


        //========================
        // 加速判定 処理
        //========================
        protected sealed override bool IsAccel(TeamCtrl team)
        {
            //スピードアップ状態 or 勝利処理中 or 逃走中 or 参加待ち ならば加速
            if (team.MyState == TeamState.PLAY_QUEST ||
                team.MyState == TeamState.BATTLE_WIN ||
                team.MyState == TeamState.LEAVE ||
                team.MyState == TeamState.JOIN_WAIT)
            {
                return true;
            }
            //ゴール時はゴール位置からの距離で加速を判定
            else if (team.MyState == TeamState.GOAL)
            {
                // 子ボスゴールカウントイベントでゴールした場合は、イベントカウントによって加速処理を行う。
                switch (team.ActionCountArray[(int)ActionId.EVENT_BOSS_GOAL_COUNT])
                {
                    // Count 1 stops acceleration at goal + 11, count 2 at goal + 7, and any other
                    // count at goal + 3. For example, with goal 100, OffsetXTotal 0 and count 2, a
                    // team at X 106 accelerates and a team at X 107 does not.
                    case 1: // 4キャラ分ずらした位置より手前なら加速
                        if (team.Vehicle.Position.X + OffsetXTotal >= Dungeon.GoalPosition + 11)
                        {
                            return false;
                        }
                        break;
                    case 2: // 3キャラ分ずらした位置より手前なら加速
                        if (team.Vehicle.Position.X + OffsetXTotal >= Dungeon.GoalPosition + 7)
                        {
                            return false;
                        }
                        break;
                    default: // 1キャラ分ずらした位置より手前なら加速
                        if (team.Vehicle.Position.X + OffsetXTotal >= Dungeon.GoalPosition + 3)
                        {
                            return false;
                        }
                        break;
                }
                // Reached only when the position is still short of the threshold for the team's
                // count.
                return true;
            }
            return false;
        }

        protected sealed override bool SetCreateTeam(object value, ulong teamId)
        {
            return base.SetCreateTeam(value, teamId);
        }

        protected sealed override void SetZLine()
        {
            base.SetZLine();
        }

        protected sealed override void ReceiveDamageBoss(float damage, Vector3 damageVec, TeamCtrl receiveTeam, TeamCtrl giveTeam, CommandID commandId = 0)
        {
            // The command id is forced to 0 here, as in the client version.
            base.ReceiveDamageBoss(damage, damageVec, receiveTeam, giveTeam, 0);
        }


        protected sealed override double GetZLinePosition(ZLineId id)
        {
            return base.GetZLinePosition(id);
        }

        protected sealed override bool IsReadyCommandException(TeamCtrl team, Player player, CommandState commandState)
        {
            return base.IsReadyCommandException(team, player, commandState);
        }

        protected sealed override float DefaultAttackDirection()
        {
            return base.DefaultAttackDirection();
        }

        protected override void GoalJadgeProcess()
        {
            // ループするパーツで待機中であれば、ループして、ゴールインデックスをリセットする。(ループ中は部屋序盤もしくは現在位置よりも手前にボス設置なし)
            if (mDungeon.IsLoopNextParts() == true)
            {
                // When no looping part is waiting the goal check does nothing, and the base goal
                // check is not called.
                mDungeon.SetReadGoalIndex(-1, -1.0f);
            }
        }
    }
}
