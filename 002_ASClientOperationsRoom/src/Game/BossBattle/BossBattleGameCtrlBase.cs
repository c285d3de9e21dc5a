/*
 * Boss-battle rules layered on the client game controller. NPC teams and player teams target each
 * other. New team ids are routed to a single reusable boss team, the NPC pool or the player pool.
 * Boss damage passes through per-boss handling before HP and knockback are applied. The class also
 * fixes the Z lines, the acceleration rule and the attack direction for this mode, and it offers
 * ClearDecisionPlan and SetBossDamage as virtual hooks.
 */
using System.Collections.Generic;

using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Game.BossBattle
{
    /// <summary>
    /// ボスバトル基本クラス(継承抽象クラス)
    /// このクラス以下に、サーバ、クライアントのクラスが作られる
    /// </summary>
    public class BossBattleGameCtrlBase : GameCtrlClientBase
    {
        // ボス用チーム情報クラスインスタンス
        private BossTeamCtrl mBossTeamInstance;

        public BossBattleGameCtrlBase()
        {
            // ボス用チーム情報クラスインスタンス
            mBossTeamInstance = new BossTeamCtrl();
        }

        public override void Init()
        {
            // ボス用チーム情報クラスインスタンス
            mBossTeamInstance.Init();

            base.Init();
        }

        //==================================================
        // 新規ルール
        //==================================================
        public sealed override List<TeamCtrl> GetTargetTeamList(TeamCtrl myTeam)
        {

            // Teams are split only by IsNpc, so a team is never its own target and teams on the
            // same side never target each other.
            bool myTeamFlg;//false:プレイヤーチーム　true:敵チーム

            //自分がモンスターならtrue
            if (myTeam.IsNpc == true)
            {
                //敵リスト
                myTeamFlg = true;
            }
            else
            {
                //自分がプレイヤーならfalse
                myTeamFlg = false;
            }

            List<TeamCtrl> targetTeamList = new List<TeamCtrl>();

            // For example, with players A and B and NPC boss C, A gets [C] and C gets [A, B], in
            // mTeamCtrlList order.
            foreach (TeamCtrl targetTeam in mTeamCtrlList)
            {

                //相手がプレイヤーなら
                if (myTeamFlg == true && targetTeam.IsNpc == false)
                {
                    //相手がプレイヤーのチームリスト
                    targetTeamList.Add(targetTeam);
                }
                //相手がモンスターなら
                else if (myTeamFlg == false && targetTeam.IsNpc == true)
                {
                    //相手がモンスターのチームリスト
                    targetTeamList.Add(targetTeam);
                }
            }
            return targetTeamList;
        }


        //========================
        // 加速判定 処理
        //========================
        protected sealed override bool IsAccel(TeamCtrl team)
        {
            //戻り値格納用
            bool isAccel = false;

            //スピードアップ状態
            if (team.MyState == TeamState.PLAY_QUEST)
            {
                // Any team in PLAY_QUEST accelerates; in GOAL only a boss team does, and every
                // other state returns false.
                isAccel = true;
            }
            //スピードアップ状態
            else if (team.IsBoss == true && team.MyState == TeamState.GOAL) isAccel = true;

            return isAccel;
        }

        protected sealed override bool SetCreateTeam(object value, ulong teamId)
        {

            if (value == null)
            {
                return false; // nullなら何もしない
            }

            //すでにそのチームIDで生成済みならエラーログをだして何もしない
            if (GetTeam(teamId) != null)
            {
                // A duplicate id is logged and rejected, leaving the existing team untouched.
                Log(LogLevel.WARN, "SetCreateTeam Error. already teamId [{0}]", teamId);
                return false;
            }

            // Ids from 1 up to ENEMY_TEAM_ID_BASE go to the boss instance, ids from
            // ENEMY_TEAM_ID_BASE up to MAX_NPC_TEAM_NUM go to the NPC pool, and everything else,
            // including 0, becomes a player team.
            if (teamId > 0 && teamId < NpcTeamCtrl.ENEMY_TEAM_ID_BASE)
            {
                // ボスの場合は専用チームクラスを使用する
                mBossTeamInstance.Init();

                // There is one boss object; it is re-initialised just above, before Set fills it
                // from value.
                if (mBossTeamInstance.Set(value) == true)
                {
                    //Zライン座標は別途計算
                    mSortXPosTeamList.Add(mBossTeamInstance);	// 描画順用リスト
                    mTeamCtrlList.Add(mBossTeamInstance);		// プレイヤー情報として追加
                    // Once the team is added to both lists, START abilities run before the
                    // creation callback; the NPC and player branches follow the same order.
                    AbilityProcess(eTriggerType.START, mBossTeamInstance, null);
                    CallbackSetCreateTeam(mBossTeamInstance);   //コールバック

                    return true;
                }

                return false;
            }
            else if (teamId >= NpcTeamCtrl.ENEMY_TEAM_ID_BASE && teamId < MAX_NPC_TEAM_NUM)
            {
                // モンスターの場合はNPC用に確保した領域にセットして終了
                int index = NpcTeamCtrl.SearchAndSet(mNpcTeamCtrlArray, value);
                // A negative index means the NPC pool had no free slot or Set failed; nothing is
                // registered in that case.
                if (index >= 0)
                {
                    //Zライン座標は別途計算
                    mSortXPosTeamList.Add(mNpcTeamCtrlArray[index]);	// 描画順用リスト
                    mTeamCtrlList.Add(mNpcTeamCtrlArray[index]);		// プレイヤー情報として追加
                    AbilityProcess(eTriggerType.START, mNpcTeamCtrlArray[index], null);
                    CallbackSetCreateTeam(mNpcTeamCtrlArray[index]);   //コールバック

                    return true;
                }

                return false;
            }
            else // 他はプレイヤーチーム情報として登録
            {
                // The player array is passed as ReuseObject[] so that the same pooled search can
                // be used.
                ReuseObject[] array = mTeamCtrlArray;
                int index = NpcTeamCtrl.SearchAndSet(array, value);
                if (index >= 0)
                {
                    mSortXPosTeamList.Add(mTeamCtrlArray[index]);	// 描画順用リスト
                    mTeamCtrlList.Add(mTeamCtrlArray[index]);		// プレイヤー情報として追加
                    AbilityProcess(eTriggerType.START, mTeamCtrlArray[index], null);
                    CallbackSetCreateTeam(mTeamCtrlArray[index]);   //コールバック

                    return true;
                }

                return false;
            }
        }

        #region " HP や ATKに関する計算や、Sortなどの新規処理 "
        // ボスがダメージを受ける
        protected sealed override void ReceiveDamageBoss(float damage, Vector3 damageVec, TeamCtrl receiveTeam, TeamCtrl giveTeam, CommandID commandId = 0)
        {
            // The cast assumes receiveTeam is a BossTeamCtrl.
            BossTeamCtrl bossTeam = (BossTeamCtrl)receiveTeam;
            BossType type = bossTeam.BossType;
            switch (type)
            {
                case BossType.MOLE_RIDER:

                    // For the mole boss, any positive damage cancels the knockback. For the first
                    // member with unit id 100, it also triggers the keep-dig command and calls
                    // ClearDecisionPlan.
                    if (damage > 0)
                    {
                        //ダメージを受けたら押し戻しをかけず、掘り継続コマンドを発動する
                        damageVec = Vector3.ZERO;
                        for (int i = 0; i < receiveTeam.mPlayerList.Count; i++)
                        {
                            if (receiveTeam.mPlayerList[i].UnitId != 100)
                            {
                                continue;
                            }
                            SetActivateCommand(receiveTeam, receiveTeam.mPlayerList[i], CommandID.MOLE_RIDER_RAGE_KEEPUP_DIG, null, 0);
                            ClearDecisionPlan();
                            break;
                        }
                    }
                    //モグラにアマテラスかヨモツコトワリを当てた時はモグラの突進状態を外す
                    if ((commandId == CommandID.ULTIMATE_WEAPON_ATTRIBUTE) || (commandId == CommandID.ULTIMATE_WEAPON_DAMAGE))
                    {
                        // These two command ids strip the dig skill effect and mark every reserved
                        // dig command of this team for cancellation.
                        RemoveEffect(receiveTeam, EffectGroupID.MOLERIDER_RAGE_DIG_SKILL, 0, 0, eRemoveType.NATURE);
                        for (int i = 0; i < mCommandReservationList.Count; i++)
                        {
                            if (mCommandReservationList[i].TeamId != receiveTeam.TeamId || mCommandReservationList[i].CommandId != CommandID.MOLE_RIDER_RAGE_DIG)
                            {
                                continue;
                            }
                            mCommandReservationList[i].SetRemoveCondition(RemoveCondition.CANCELLATION);
                        }
                    }
                    break;
            }
            // Damage is applied for every boss type. For example, 12.7 damage lowers HP by 12
            // through the int cast in SetBossDamage. damageVec, possibly zeroed above, is then
            // subtracted from the vehicle's move vector.
            SetBossDamage(bossTeam, damage);
            bossTeam.mVehicle.mMoveVector -= damageVec;
        }

        #region " コマンドエラーチェック処理を追加 "

        // コマンド実行できる状態かチェック(エラーチェック)
        protected sealed override bool IsReadyCommandException(TeamCtrl team, Player player, CommandState commandState)
        {
            // 戻り値格納用
            bool isError = false;
            CommandID comid = commandState.CommandId;
            isError = false;

            // Always false, so this mode adds no command restriction.
            return isError;
        }
        #endregion
        #endregion
        #region " Zラインの扱いを追加 "
        // Zライン座標の決定処理
        // クエスト中のボスはZ_ZERO、それ以外のチームはZ_MINUSに配置する
        protected sealed override void SetZLine()
        {
            for (int i = 0; i < mTeamCtrlList.Count; i++)
            {
                // Teams not in PLAY_QUEST keep their current Z line.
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

        // Zラインによる座標の取得
        protected sealed override double GetZLinePosition(ZLineId id)
        {
            // Any id not listed maps to 0.
            double result = 0;
            switch (id)
            {
                case ZLineId.Z_ZERO:
                    result = 2.96;
                    break;
                case ZLineId.Z_MINUS:
                    result = -2.96;
                    break;
            }
            return result;
        }
        #endregion
        #region " 攻撃方向 "
        // 攻撃ベクトルの初期値
        // 方向1.0は右方向に攻撃する(このベクトルは右方向なのでプラスで加算)、方向-1.0は左方向に攻撃する(このベクトルは右方向なのでかけることでマイナスにする)
        protected sealed override float DefaultAttackDirection()
        {
            return 1.0f;
        }
        #endregion


        protected virtual void ClearDecisionPlan()
        {
            // Does nothing here; it is called from the mole-rider damage branch so that subclasses
            // can react.
            return;
        }

        protected virtual void SetBossDamage(BossTeamCtrl bossTeam, float damage)
        {
            // The float damage is truncated toward zero before subtracting, so 0.9 damage removes
            // nothing.
            bossTeam.mCurrentHP -= (int)damage;
        }

    }
}
