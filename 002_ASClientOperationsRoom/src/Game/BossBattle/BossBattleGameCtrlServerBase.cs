/*
 * Runs a boss battle in which NPC teams fight player parties. It keeps one reusable boss team and
 * sorts each new team into the boss, NPC-pool or party-pool branch by its team id.
 * GetTargetTeamList pairs each side with the other. ReceiveDamageBoss routes every hit on the boss
 * through SetBossDamage, which subclasses override to change what a hit does. During play SetZLine
 * puts the boss on one depth line and every other playing team on the other, and GetZLinePosition
 * turns those lines into offsets.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Game.BossBattle
{
    /// <summary>
    /// BOSSバトルゲーム管理クラス.
    /// </summary>
    public class BossBattleGameCtrlServerBase : ASClientOperations.Room.Game.Base.GameCtrlServerBase
    {
        /**
         * ボスチームインスタンス
         * @private
         */
        private BossTeamCtrl mBossTeamInstance;

        /**
         * コンストラクタ
         */
        public BossBattleGameCtrlServerBase() { mBossTeamInstance = new BossTeamCtrl(); }

        /**
         * 初期化
         * @public
         */
        public override void Init()
        {
            // Resets the single boss team object before the base controller resets the rest;
            // SetCreateTeam reuses this same object for the boss.
            mBossTeamInstance.Init();
            base.Init();
        }

        /**
         * ターゲットチームリスト取得
         * @return {Array}
         */
        public sealed override List<TeamCtrl> GetTargetTeamList(TeamCtrl myTeam)
        {
            // Picks the opposing side: an NPC team gets every non-NPC team as a target, and a
            // non-NPC team gets every NPC team. Teams on its own side, itself included, are never
            // returned, and an empty team list gives an empty list, not null.
            bool isMyTeam;
            if (myTeam.IsNpc)
            {
                isMyTeam = true;
            }
            else
            {
                isMyTeam = false;
            }
            
            List<TeamCtrl> targetTeamList = new List<TeamCtrl>();
            foreach (TeamCtrl team in mTeamCtrlList)
            {
                if (isMyTeam && !team.IsNpc)
                {
                    targetTeamList.Add(team);
                }
                else if(!isMyTeam && team.IsNpc)
                {
                    targetTeamList.Add(team);
                }
            }
            return targetTeamList;
        }

        /// <summary>クエスト中のみ加速させる。ボスを瞬間移動させるコマンドのMissで加速させられないようにボス自身も加速 </summary>
        /// <param name='team'>加速させるチーム</param>
        protected sealed override bool IsAccel(TeamCtrl team)
        {
            // Only teams in PLAY_QUEST accelerate, plus a boss that has reached GOAL; every other
            // state returns false.
            bool ret = false;
            if (team.MyState == TeamState.PLAY_QUEST)
            {
                ret = true;
            }
            else if (team.IsBoss && team.MyState == TeamState.GOAL)
            {
                ret = true;
            }
            return ret;
        }

        /**
         * チーム生成
         * @private
         */
        protected sealed override bool SetCreateTeam(System.Object value, ulong teamId)
        {
            // A null value or a team id already in play both return false without touching any
            // list; the duplicate case also logs a warning.
            if (value == null) { return false; }

            // 既に存在チェック
            if (GetTeam(teamId) != null)
            {
                Log(LogLevel.WARN, "SetCreateTeam Error. already teamId [{0}]", teamId.ToString());
                return false;
            }

            // ボス
            if (teamId > 0 && teamId < NpcTeamCtrl.ENEMY_TEAM_ID_BASE)
            {
                // Ids above zero and below ENEMY_TEAM_ID_BASE all map to the one boss object,
                // which is reset and refilled from value. Id 0, and ids at or above
                // MAX_NPC_TEAM_NUM, fall through to the party branch.
                mBossTeamInstance.Init();
                if (mBossTeamInstance.Set(value))
                {
                    mSortXPosTeamList.Add(mBossTeamInstance);
                    mTeamCtrlList.Add(mBossTeamInstance);
                    AbilityProcess(ASClientOperations.Room.Game.Base.eTriggerType.START, mBossTeamInstance);
                    CallbackSetCreateTeam(mBossTeamInstance);
                    return true;
                }
                return false;
            }
            else if (teamId >= NpcTeamCtrl.ENEMY_TEAM_ID_BASE && teamId < GameCtrlBase.MAX_NPC_TEAM_NUM)
            // ボス取り巻き雑魚
            {
                // SearchAndSet returns the pool slot it filled from value, or a negative number on
                // failure. On success the team joins the position-sorted list and the team list,
                // gets its START abilities and is reported through CallbackSetCreateTeam, in the
                // same order as the other branches.
                ReuseObject[] refArray = mNpcTeamCtrlArray;
                int index = ReuseObject.SearchAndSet(refArray, value);
                if (index >= 0)
                {
                    mSortXPosTeamList.Add(mNpcTeamCtrlArray[index]);
                    mTeamCtrlList.Add(mNpcTeamCtrlArray[index]);
                    AbilityProcess(ASClientOperations.Room.Game.Base.eTriggerType.START, mNpcTeamCtrlArray[index]);
                    CallbackSetCreateTeam(mNpcTeamCtrlArray[index]);
                    return true;
                }
                return false;
            }
            else
            // 通常パーティー
            {
                // Every remaining id draws from the party pool the same way.
                ReuseObject[] refArray = mTeamCtrlArray;
                int index = ReuseObject.SearchAndSet(refArray, value);
                if (index >= 0)
                {
                    mSortXPosTeamList.Add(mTeamCtrlArray[index]);
                    mTeamCtrlList.Add(mTeamCtrlArray[index]);
                    AbilityProcess(ASClientOperations.Room.Game.Base.eTriggerType.START, mTeamCtrlArray[index]);
                    CallbackSetCreateTeam(mTeamCtrlArray[index]);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Applies a hit to the boss; for MOLE_RIDER the hit first changes its escape behaviour.
        /// </summary>
        protected sealed override void ReceiveDamageBoss(float damage, Vector3 damageVec, TeamCtrl receiveTeam,TeamCtrl giveTeam ,CommandID commandId = CommandID.NONE)
        {
            // The cast assumes receiveTeam is a BossTeamCtrl; any other team type makes it throw
            // InvalidCastException.
            BossTeamCtrl bossTeam = (BossTeamCtrl)receiveTeam;
            BossType type = bossTeam.BossType;
            if(type == BossType.MOLE_RIDER){
                //「はたき」で倒せるボス
                if(damage > 0){
                    // A positive hit on MOLE_RIDER has no knockback: the vector is zeroed, so the
                    // subtraction at the end leaves movement unchanged. The first member with
                    // UnitId 100 then starts MOLE_AUTO_ESCAPE before ClearDecisionPlan runs.
                    damageVec = Vector3.ZERO;
                    for(int i = 0; i < receiveTeam.mPlayerList.Count; i++){
                        if(receiveTeam.mPlayerList[i].UnitId == 100){//はたき
                            SetActivateCommand(receiveTeam, receiveTeam.mPlayerList[i], CommandID.MOLE_AUTO_ESCAPE,null);
                            ClearDecisionPlan();
                            break;
                        }
                    }
                }
                //技で倒せるボス
                if(commandId == CommandID.ENERGY_BOMB_F ||commandId == CommandID.ENERGY_BOMB_R){
                    // Either ENERGY_BOMB command removes the MOLE_ESCAPE effect group and marks
                    // this team's reserved MOLE_ESCAPE commands for cancellation; every matching
                    // reservation is marked, not just the first.
                    RemoveEffect(receiveTeam, EffectGroupID.MOLE_ESCAPE, 0, 0, eRemoveType.NATURE);
                    for(int i = 0; i < mCommandReservationList.Count; i++){
                        if(mCommandReservationList[i].TeamId == receiveTeam.TeamId
                           &&mCommandReservationList[i].CommandId == CommandID.MOLE_ESCAPE){
                            mCommandReservationList[i].SetRemoveCondition(RemoveCondition.CANCELLATION);
                        }
                    }
                }
            }
            // Damage is applied for every boss type, and the knockback is then subtracted from the
            // boss vehicle's movement.
            SetBossDamage(bossTeam, damage);
            bossTeam.mVehicle.mMoveVector -= damageVec;
        }

        protected sealed override bool IsReadyCommandException(TeamCtrl team, Player player, CommandState commandState)
        {
            // Returns false for every team, player and command state.
            bool ret = false;
            CommandID tempCommandId = commandState.CommandId;

            // 例外処理
            ret = false;
            return ret;
        }

        protected sealed override void SetZLine()
        {
            // Only teams in PLAY_QUEST are moved; teams in other states keep their current line.
            for (int i = 0; i < mTeamCtrlList.Count; ++i)
            {
                if (mTeamCtrlList[i].MyState == TeamState.PLAY_QUEST)
                {
                    if (mTeamCtrlList[i].TeamType == TeamType.BOSS)
                    {
                        mTeamCtrlList[i].mVehicle.mZlineId = ZLineId.Z_ZERO;
                    }
                    else
                    {
                        mTeamCtrlList[i].mVehicle.mZlineId = ZLineId.Z_MINUS;
                    }
                }
            }
        }

        protected sealed override double GetZLinePosition(ZLineId id)
        {
            double pos = 0.0d;
            // Any line id other than the two listed maps to 0.0.
            switch (id)
            {
                case ZLineId.Z_ZERO: { pos = 2.96; break; }
                case ZLineId.Z_MINUS: { pos = -2.96; break; }
            }
            return pos;
        }

        /**
         * 攻撃方向 その２
         * @public
         */
        protected sealed override float DefaultAttackDirection()
        {
            return 1f;
        }

        /// <summary>
        /// Hook run right after MOLE_AUTO_ESCAPE is activated; it does nothing here.
        /// </summary>
        protected virtual void ClearDecisionPlan(){}
        protected virtual void SetBossDamage(BossTeamCtrl bossTeam, float damage)
        {
            // The cast truncates toward zero, so a hit of 12.9 removes 12 HP; HP is not clamped at
            // zero here.
            bossTeam.mCurrentHP -= (int)damage;
        }
    }
}
