using System;
using System.Collections.Generic;
using System.Linq;

using ASBattleMasterData;


namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// ゲーム制御基底クラス
    /// </summary>
    public partial class GameCtrlBase : ReuseObject
    {
        #region private

        /// <summary>
        /// コンボの星エフェクト処理
        /// </summary>
        /// <param name="myTeam">タスク実行主体</param>
        /// <param name="player">プレイヤー</param>
        /// <param name="resultData">コンボ結果</param>
        private void ComboStarEffectProcess(TeamCtrl myTeam, Player player, CommandResultCombo resultData)
        {
            //コンボの星エフェクト量

            float MAX_EFFECT_VALUE = 0.5f;
            float ADD_EFFECT_VALUE = 0.25f;

            if (myTeam == null || player == null)
            {
                return;
            }

            bool reset = false;

            int attackteam = 0;

            //攻撃チーム数を取得
            if (resultData.receiveTeamInfoList == null)
            {
                reset = true;
            }
            else if (resultData.receiveTeamInfoList.Count > 0 )
            {
                for (int i = 0; i < resultData.receiveTeamInfoList.Count; i++)
                {
                    if ((resultData.receiveTeamInfoList[i].GetDamageInfoAll().effectBitArray & 1ul) == 1ul)
                    {
                        attackteam++;
                    }
                }

                if (attackteam >= resultData.receiveTeamInfoList.Count)
                {
                    reset = true;
                }
            }
            else
            {
                reset = true;
            }

            if (reset)
            {
                for (int i = 0, max = myTeam.mCommonEffectList.Count; i < max; i++)
                {
                    if (myTeam.mCommonEffectList[i].mEffectGroupId == EffectGroupID.COMBO_STAR && myTeam.mCommonEffectList[i].mUserId == player.UserId)
                    {
                        myTeam.mCommonEffectList[i].mParam1 = 0;
                        myTeam.mCommonEffectList[i].mParam2 = 0;
                    }
                }

                return;
            }


            for (int i = 0, max = myTeam.mCommonEffectList.Count; i < max; i++)
            {
                if (myTeam.mCommonEffectList[i].mEffectGroupId == EffectGroupID.COMBO_STAR && myTeam.mCommonEffectList[i].mUserId == player.UserId)
                {
                    if (myTeam.mCommonEffectList[i].mParam1 + ADD_EFFECT_VALUE >= MAX_EFFECT_VALUE)//エフェクト量が最大
                    {
                        myTeam.mCommonEffectList[i].mParam1 = MAX_EFFECT_VALUE;
                    }
                    else
                    {
                        myTeam.mCommonEffectList[i].mParam1 += ADD_EFFECT_VALUE; //エフェクト量増加
                    }

                    resultData.combo = (byte)(myTeam.mCommonEffectList[i].mParam2);

                    myTeam.mCommonEffectList[i].mParam2 += 1; //星の数増加
                }
            }
        }

        #endregion
        #region Move

        /// <summary>
        /// 移動処理
        /// </summary>
        /// <param name="moveCount">移動カウント</param>
        /// <param name="countMs">カウントミリ秒</param>
        protected void MoveVehicleProcess(int moveCount, int countMs)
        {
            const double defenceCapsuleAdjust = 0.23;

            SetZLine();

            List<TeamCtrl> sortedTeamList = SortTeamPositionX();

            List<TeamCtrl> registTeamList = new List<TeamCtrl>();

            TeamCtrl treasureTeam = GetTeam(Treasure.OwnerTeamId);


            foreach (TeamCtrl team in sortedTeamList)
            {
                team.mVehicle.mReflectFrameFlg = false;
                Vehicle vehicle = team.mVehicle;

                if (team.MyState == TeamState.PLAY_QUEST || team.MyState == TeamState.BATTLE_WIN || team.MyState == TeamState.LEAVE || team.MyState == TeamState.JOIN_WAIT
                    || team.MyState == TeamState.RETIRE || team.MyState == TeamState.RESTARTING || team.MyState == TeamState.CLEAR || team.MyState == TeamState.GOAL)
                {
                    if (team.mVehicle.MoveType != MoveType.VEHICLE &&
                        team.MyState != TeamState.PLAY_QUEST &&
                        team.MyState != TeamState.BATTLE_WIN &&
                        team.MyState != TeamState.LEAVE &&
                        team.MyState != TeamState.JOIN_WAIT)
                    {
                        //ビークル
                        ChangeMoveType(team, MoveType.VEHICLE);
                    }
                    vehicle.mOldPosition.X = vehicle.mPosition.X;
                    vehicle.mOldPosition.Y = vehicle.mPosition.Y;
                    vehicle.mOldPosition.Z = vehicle.mPosition.Z;

                    //ここから移動
                    for (int times = 0; times < moveCount; times++)
                    {
                        TeamCtrl targetTeam = GetMoveTargetTeam(team, treasureTeam);
                        EffectMixMove effectMixMove = GetEffectMixMove(team);
                        double zLineMovePower = GetZLineMovePower(team);

                        if (team.mRetireMoveStopFlg == false)
                        {

                            switch (team.mVehicle.mMoveType)
                            {
                                case MoveType.VEHICLE:
                                    VehicleMove(team, targetTeam, effectMixMove, zLineMovePower);
                                    break;
                                case MoveType.IMPACT_MOVE:
                                    MoleHomingMove(team, effectMixMove, zLineMovePower);
                                    break;
                            }
                        }

                        CountdownMoveEffectList(team, countMs / moveCount);

                        //過去位置を記録
                        team.Vehicle.mOldPositionRingArray[team.Vehicle.mOldPositionRingToken].mMoveCount = mMoveCountTotal + (times + 1);
                        team.Vehicle.mOldPositionRingArray[team.Vehicle.mOldPositionRingToken].mPosition.X = team.Vehicle.Position.X + OffsetXTotal;
                        team.Vehicle.mOldPositionRingArray[team.Vehicle.mOldPositionRingToken].mPosition.Y = team.Vehicle.Position.Y;
                        team.Vehicle.mOldPositionRingArray[team.Vehicle.mOldPositionRingToken].mPosition.Z = team.Vehicle.Position.Z;
                        ++team.Vehicle.mOldPositionRingToken;
                        if (team.Vehicle.mOldPositionRingToken >= Vehicle.MAX_OLD_POSITION_STOCK)
                        {
                            team.Vehicle.mOldPositionRingToken = 0;
                        }
                    }

                    //回転角設定
                    SetRotate(vehicle);

                    vehicle.SetCollisionData();

                    foreach (TeamCtrl registTeam in registTeamList)
                    {
                        double p1Raduis = vehicle.mCollisionScale.Y / 2.0 + defenceCapsuleAdjust;
                        double p2Raduis = registTeam.Vehicle.CollisionScale.Y / 2.0 + defenceCapsuleAdjust;


                        if (((CollisionCapsuleModelData)vehicle.mModelCollisionData).mFrontPoint.X + p1Raduis < ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mFrontPoint.X + p2Raduis &&
                            ((CollisionCapsuleModelData)vehicle.mModelCollisionData).mFrontPoint.X + p1Raduis < ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mRearPoint.X - p2Raduis)
                        {
                            continue;
                        }

                        if (((CollisionCapsuleModelData)vehicle.mModelCollisionData).mFrontPoint.Y + p1Raduis < ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mFrontPoint.Y + p2Raduis &&
                            ((CollisionCapsuleModelData)vehicle.mModelCollisionData).mFrontPoint.Y + p1Raduis < ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mRearPoint.Y - p2Raduis)
                        {
                            continue;
                        }

                        if (((CollisionCapsuleModelData)vehicle.mModelCollisionData).mFrontPoint.Z + p1Raduis < ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mFrontPoint.Z + p2Raduis &&
                            ((CollisionCapsuleModelData)vehicle.mModelCollisionData).mFrontPoint.Z + p1Raduis < ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mRearPoint.Z - p2Raduis)
                        {
                            continue;
                        }

                        if (((CollisionCapsuleModelData)vehicle.mModelCollisionData).mRearPoint.X - p1Raduis > ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mFrontPoint.X + p2Raduis &&
                            ((CollisionCapsuleModelData)vehicle.mModelCollisionData).mRearPoint.X - p1Raduis > ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mRearPoint.X - p2Raduis)
                        {
                            continue;
                        }

                        if (((CollisionCapsuleModelData)vehicle.mModelCollisionData).mRearPoint.Y - p1Raduis > ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mFrontPoint.Y + p2Raduis &&
                            ((CollisionCapsuleModelData)vehicle.mModelCollisionData).mRearPoint.Y - p1Raduis > ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mRearPoint.Y - p2Raduis)
                        {
                            continue;
                        }

                        if (((CollisionCapsuleModelData)vehicle.mModelCollisionData).mRearPoint.Z - p1Raduis > ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mFrontPoint.Z + p2Raduis &&
                            ((CollisionCapsuleModelData)vehicle.mModelCollisionData).mRearPoint.Z - p1Raduis > ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mRearPoint.Z - p2Raduis)
                        {
                            continue;
                        }

                        double s, t;
                        Vector3 c1;
                        Vector3 c2;
                        double dist = Vector3.ClosestPtSegmentSegment(
                            ((CollisionCapsuleModelData)vehicle.mModelCollisionData).mRearPoint,
                            ((CollisionCapsuleModelData)vehicle.mModelCollisionData).mFrontPoint,
                            ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mRearPoint,
                            ((CollisionCapsuleModelData)registTeam.mVehicle.mModelCollisionData).mFrontPoint,
                            out s, out t,
                            out c1, out c2);

                        double NON_Z_MOVE_MERGIN = 1.48;

                        if (dist < (p1Raduis + p2Raduis) * (p1Raduis + p2Raduis))
                        {
                            double nowDist = p1Raduis + p2Raduis - Math.Sqrt(dist);
                            nowDist = nowDist / 2; //お互い離れるのでそれぞれ半分移動する

#if true
                            if (treasureTeam != null && vehicle.mPosition.Z > treasureTeam.Vehicle.Position.Z)
                            {
                                if (vehicle.mPosition.Z > registTeam.Vehicle.Position.Z)
                                {
                                    //Zプラスのチームが自分、Zマイナスが相手なら
                                    double disMyPlus = nowDist;
                                    double disEnemyPlus = nowDist;

                                    //移動先がZラインを超える際の処理
                                    if (vehicle.mPosition.Z + nowDist > GetZLinePosition(ZLineId.Z_PLUS) + NON_Z_MOVE_MERGIN)
                                    {
                                        disMyPlus = GetZLinePosition(ZLineId.Z_PLUS) + NON_Z_MOVE_MERGIN - vehicle.mPosition.Z;
                                        disEnemyPlus = nowDist + (nowDist - disMyPlus);
                                    }

                                    vehicle.CollisionMove(new Vector3(0, 0, disMyPlus));
                                    registTeam.Vehicle.CollisionMove(new Vector3(0, 0, -disEnemyPlus));
                                }
                                else
                                {
                                    //Zプラスのチームが相手、Zマイナスが自分なら
                                    double disPlus = nowDist;
                                    double disMinus = nowDist;

                                    //移動先がZラインを超える際の処理
                                    if (registTeam.mVehicle.mPosition.Z + nowDist > GetZLinePosition(ZLineId.Z_PLUS) + NON_Z_MOVE_MERGIN)
                                    {
                                        disPlus = GetZLinePosition(ZLineId.Z_PLUS) + NON_Z_MOVE_MERGIN - registTeam.mVehicle.mPosition.Z;
                                        disMinus = nowDist + (nowDist - disPlus);
                                    }

                                    registTeam.Vehicle.CollisionMove(new Vector3(0, 0, disPlus));
                                    vehicle.CollisionMove(new Vector3(0, 0, -disMinus));
                                }
                            }
                            else
                            {
                                if (vehicle.mPosition.Z >= registTeam.Vehicle.Position.Z)
                                {
                                    //Zプラスのチームが自分、Zマイナスが相手なら
                                    double disMinus = -nowDist;
                                    double disPlus = nowDist;

                                    //移動先がZラインを超える際の処理
                                    if (registTeam.Vehicle.mPosition.Z - nowDist < GetZLinePosition(ZLineId.Z_MINUS) - NON_Z_MOVE_MERGIN)
                                    {
                                        disMinus = GetZLinePosition(ZLineId.Z_MINUS) - NON_Z_MOVE_MERGIN - registTeam.Vehicle.mPosition.Z;
                                        disPlus = nowDist + (nowDist + disMinus);
                                    }

                                    registTeam.Vehicle.CollisionMove(new Vector3(0, 0, disMinus));
                                    vehicle.CollisionMove(new Vector3(0, 0, disPlus));
                                }
                                else
                                {
                                    //Zプラスのチームが相手、Zマイナスが自分
                                    double disMinus = -nowDist;
                                    double disPlus = nowDist;

                                    //移動先がZラインを超える際の処理
                                    if (vehicle.mPosition.Z - nowDist < GetZLinePosition(ZLineId.Z_MINUS) - NON_Z_MOVE_MERGIN)
                                    {
                                        disMinus = GetZLinePosition(ZLineId.Z_MINUS) - NON_Z_MOVE_MERGIN - vehicle.mPosition.Z;
                                        disPlus = nowDist + (nowDist + disMinus);
                                    }
                                    vehicle.CollisionMove(new Vector3(0, 0, disMinus));
                                    registTeam.Vehicle.CollisionMove(new Vector3(0, 0, disPlus));
                                }
                            }
#endif
                        }
                    }
                    //影位置設定
                    SetShadow(vehicle);


                    //-------------------------------
                    //コマンドヒットエリアとの当たり判定
                    //-------------------------------
                    for (int i = 0; i < mCommandObjectList.Count; i++)
                    {
                        CheckCollisionTeamCommandObject(team, mCommandObjectList[i]);
                    }

                    registTeamList.Add(team);
                }
            }
        }

        /// <summary>
        /// 回転角設定
        /// </summary>
        private void SetRotate(Vehicle vehicle)
        {
            if (vehicle.mAttitudeFixFlg)
            {
                return;
            }

            double x = 0;
            double y = 0;
            double rotate = 0;

            if (vehicle.mGroundHitFlg)
            {
                Vector2 v1, v2;
                GetBelongTerrainVertex(vehicle.Position, out v1, out v2);
                if (v1 == Vector2.ZERO || v2 == Vector2.ZERO)
                {
                    x = 0;
                    y = 0;
                }
                else
                {
                    rotate = 0;

                    Vector2 rayNor = v2 - v1;

                    x = rayNor.X;
                    y = rayNor.Y;
                }
            }
            else
            {
                x = vehicle.mMoveVector.X;
                y = vehicle.mMoveVector.Y;
            }


            if (x < 0)
            {
                rotate = Math.Atan2(y, -x);
                vehicle.mRotate.Z = -rotate;
            }
            else
            {
                rotate = Math.Atan2(y, x);
                vehicle.mRotate.Z = rotate;
            }
        }

        /// <summary>
        /// 影位置設定
        /// </summary>
        private void SetShadow(Vehicle vehicle)
        {
            Vector2 v1, v2;
            double shadowY = GetBelongTerrainVertex(vehicle.Position, out v1, out v2);
            if (v1 == Vector2.ZERO || v2 == Vector2.ZERO)
            {
                vehicle.mShadowPosition = Vector3.ZERO;
                vehicle.mShadowRotate = 0;
            }
            else
            {
                vehicle.mShadowPosition = vehicle.Position;
                vehicle.mShadowPosition.Y = shadowY;
                double z = 0;

                Vector2 rayNor = v2 - v1;

                double x = rayNor.X;
                double y = rayNor.Y;

                if (x < 0)
                {
                    z = Math.Atan2(y, -x);
                    vehicle.mShadowRotate = -z;
                }
                else
                {
                    z = Math.Atan2(y, x);
                    vehicle.mShadowRotate = z;
                }
            }
        }

        /// <summary>
        /// 移動先のチームを取得する
        /// </summary>
        private TeamCtrl GetMoveTargetTeam(TeamCtrl team, TeamCtrl treasureTeam)
        {
            TeamCtrl targetTeam = treasureTeam;

            if (treasureTeam == null)
            {
                return null;
            }

            //自分が所持者の範囲なら移動しない
            else if (team.TeamId == treasureTeam.TeamId)
            {
                return targetTeam;
            }

            //敵 VS 宝　の場合
            else if (team.TeamType == TeamType.MOB &&
                     treasureTeam.TeamType == TeamType.MOB)
            {
                targetTeam = GetTreasureTeamNearestPlayerTeam(treasureTeam);

                if (targetTeam != null)
                {
                    //敵の横移動中の目標をプレイヤーチームにする

                    //プレイヤーが宝を持っているチームより右にいる場合
                    if (team.mVehicle.mPosition.X > treasureTeam.mVehicle.mPosition.X)
                    {
                        //自分が最も近いプレイヤーより右にいて、かつ最も近いプレイヤーが宝持ちより右にいる場合
                        if (team.mVehicle.mPosition.X > targetTeam.mVehicle.mPosition.X &&
                            targetTeam.mVehicle.mPosition.X > treasureTeam.mVehicle.mPosition.X)
                        {
                            // 宝持ちを追う
                            targetTeam = treasureTeam;
                        }
                    }
                    //プレイヤーが宝を持っているチームより左にいる場合
                    else
                    {
                        //自分が最も近いプレイヤーより左にいて、かつ最も近いプレイヤーが宝持ちより左にいる場合
                        if (team.mVehicle.mPosition.X < targetTeam.mVehicle.mPosition.X &&
                            targetTeam.mVehicle.mPosition.X < treasureTeam.mVehicle.mPosition.X)
                        {
                            // 宝持ちを追う
                            targetTeam = treasureTeam;
                        }
                    }
                }
                else
                {
                    //存在しなければ通常通り宝持ちを追う
                    targetTeam = treasureTeam;
                }
            }

            return targetTeam;
        }

        /// <summary>
        /// 補間移動制御
        /// </summary>
        private Vector2 InterpolationProcess(TeamCtrl team)
        {
            double interpolationValue = 0; //補間値

            if (team.MyState == TeamState.PLAY_QUEST || //クエスト
                team.MyState == TeamState.BATTLE_WIN || //戦闘勝利
                team.MyState == TeamState.LEAVE ||      //退出
                team.MyState == TeamState.JOIN_WAIT)    //入場待機
            {
                if (team.mVehicle.mSyncDiffVector.X != 0)
                {
                    interpolationValue = team.mVehicle.mSyncDiffVector.X * GameParameters.Instance.SyncDiffRate;
                    team.mVehicle.mSyncDiffVector.X *= 1 - GameParameters.Instance.SyncDiffRate;
                }
            }

            return team.mVehicle.mNorAccelVector * interpolationValue;
        }

        /// <summary>
        /// 影位置設定
        /// </summary>
        private void SetShadow(TeamCtrl team, Vector2 v1, Vector2 v2)
        {
            Vehicle vehicle = team.mVehicle;
            Vector2 rayNor = v2 - v1;

            if (vehicle.mGroundHitFlg)
            {
                //リセット　移動によっても影位置は初期化する
                vehicle.mAttitudeFixFlg = false;


                vehicle.mShadowPosition.X = vehicle.mPosition.X;
                vehicle.mShadowPosition.Y = vehicle.mPosition.Y;
                vehicle.mShadowPosition.Z = vehicle.mPosition.Z;

                double mvX = vehicle.mMoveVector.X;
                double mvY = vehicle.mMoveVector.Y;
                double z = 0;

                if (mvX < 0)
                {
                    z = Math.Atan2(mvY, -mvX);
                    vehicle.mShadowRotate = -z;
                }
                else
                {
                    z = Math.Atan2(mvY, mvX);
                    vehicle.mShadowRotate = z;
                }
            }
            else
            {
                if (v1 == Vector2.ZERO || v2 == Vector2.ZERO)
                {
                    vehicle.mShadowPosition = Vector3.ZERO;
                    vehicle.mShadowRotate = 0;
                }
                else
                {
                    vehicle.mShadowPosition.X = vehicle.mPosition.X;
                    vehicle.mShadowPosition.Z = vehicle.mPosition.Z;
                    vehicle.mShadowPosition.Y = (rayNor.Y / rayNor.X) * (vehicle.mPosition.X - v1.X) + v1.Y;

                    double x = rayNor.X;
                    double y = rayNor.Y;
                    double z = 0;

                    if (x < 0)
                    {
                        z = Math.Atan2(y, -x);
                        vehicle.mShadowRotate = -z;
                    }
                    else
                    {
                        z = Math.Atan2(y, x);
                        vehicle.mShadowRotate = z;
                    }
                }
            }
        }

        /// <summary>
        /// 移動タイプ変更
        /// </summary>
        /// <param name="team">チーム</param>
        /// <param name="type">変更後の移動タイプ</param>
        /// <param name="moveData">移動データ</param>
        private void ChangeMoveType(TeamCtrl team, MoveType type, VehicleMoveBase moveData = null)
        {
            if (team.mVehicle.mMoveType == type)
            {
                return;
            }

            //変更前の移動タイプの後始末
            if (team.mVehicle.mMoveType == MoveType.IMPACT_MOVE)
            {
                CallbackRemoveCommandHitArea(((ImpactMove)team.mVehicle.mMoveData).mCommandReservationIndex, 1);
            }

            switch (type)
            {
                case MoveType.VEHICLE:
                    team.mVehicle.mAttitudeFixFlg = false;
                    team.mVehicle.ClearOldPositionList();
                    break;
                case MoveType.IMPACT_MOVE:
                    team.mVehicle.mAttitudeFixFlg = true;
                    break;
            }

            team.mVehicle.mMoveType = type;
            team.mVehicle.mMoveData = moveData;
        }

        #endregion
        #region コールバック

        /// <summary>
        /// コールバック　ビークル着陸
        /// ゲームクラス用
        /// </summary>
        public virtual void CallbackLandingVehicle(TeamCtrl team)
        {
            //何もしない 　ゲームで継承すること
        }

        #endregion

        /// <summary>
        /// 地形衝突計算
        /// </summary>
        /// <param name="a_p1">移動前座標</param>
        /// <param name="a_p2">移動後座標</param>
        /// <param name="isOldGroundHit">地形衝突フラグ</param>
        /// <param name="isGroundHit">地形衝突先格納先</param>
        /// <param name="nor_AccVector">地形の法線方向加速度</param>
        /// <param name="isReflect">地形反射フラグ</param>
        /// <param name="moveRefVector">地形反射移動量格納先</param>
        /// <param name="fluctAcc">横揺れ加速度</param>
        /// <returns>移動Vector3</returns>
        public Vector3 TerrainCollisionCal(Vector3 a_p1, Vector3 a_p2, bool isOldGroundHit, out bool isGroundHit, out Vector2 nor_AccVector, out bool isReflect, out Vector2 moveRefVector, double fluctAcc = 0, TeamState state = TeamState.INIT)
        {
            Vector2 p1 = new Vector2(a_p1);
            Vector2 p2 = new Vector2(a_p2);
            isReflect = false;
            isGroundHit = false;
            moveRefVector = Vector2.ZERO;
            nor_AccVector = Vector2.ZERO;
            int dungeonPartsLoopCount = 0;
            int dungeonPartsRegistCount = -1;
            int op = p1.X < p2.X ? 1 : -1;
            bool v = false;

            if (op == -1)
            {
                dungeonPartsRegistCount = mDungeon.mDungeonPartsList.Count;
            }

            while (dungeonPartsLoopCount < mDungeon.mDungeonPartsList.Count)
            {
                if (v)
                {
                    // 地形に衝突して移動方向が変わったら
                    // 所属地形パーツ探査終了
                    break;
                }

                //逆方向戻り防止
                int oldOp = op;
                op = p1.X < p2.X ? 1 : -1;

                if (oldOp != op)
                {
                    v = true;
                    dungeonPartsLoopCount--;
                }
                else
                {
                    //正常
                    dungeonPartsLoopCount++;
                }

                dungeonPartsRegistCount += op;
                if (dungeonPartsRegistCount < 0 || dungeonPartsRegistCount >= mDungeon.mDungeonPartsList.Count)
                {
                    // 地形パーツ範囲外なら探査終了
                    break;
                }
                DungeonParts dungeonParts = mDungeon.mDungeonPartsList[dungeonPartsRegistCount];
                Vector2 minXVertex = new Vector2(dungeonParts.MinXVertex.X - mOffsetXTotal, dungeonParts.MinXVertex.Y);
                Vector2 maxXVertex = new Vector2(dungeonParts.MaxXVertex.X - mOffsetXTotal, dungeonParts.MaxXVertex.Y);
                if ((p1.X > maxXVertex.X && p2.X > maxXVertex.X) ||
                    (p1.X < minXVertex.X && p2.X < minXVertex.X))
                {
                    continue;
                }

                int rayLoopCount = 0;
                int rayRegistCount = -1;
                int roundLoop = op;
                // 地形部品の中に、線分と地形部品直線が接しているものがあるか？
                // あったらロープ内に入ったと判定
                bool w = false;

                if (op == -1)
                {
                    // マイナス方向の場合、上で設定された地形パーツ直線数がマイナス値で登録される
                    rayRegistCount = dungeonParts.heightMap.Length;
                }
                while (rayLoopCount < dungeonParts.heightMap.Length - 1)
                {
                    if (w)
                    {
                        // 地形に衝突して移動方向が変わったら地形部品直線格納終了
                        break;
                    }

                    //逆方向時登録削除
                    int oldRoundLoop = roundLoop;
                    roundLoop = p1.X < p2.X ? 1 : -1;

                    if (oldRoundLoop != roundLoop)
                    {
                        w = true;
                        rayLoopCount--;
                    }
                    else
                    {
                        rayLoopCount++;
                    }

                    rayRegistCount += roundLoop;

                    if ((rayRegistCount < 0) || (rayRegistCount + roundLoop < 0) ||
                        (rayRegistCount >= dungeonParts.heightMap.Length) || (rayRegistCount + roundLoop >= dungeonParts.heightMap.Length))
                    {
                        // 地形直線が格納されている配列範囲外の場合は次の地形パーツへ
                        break;
                    }

                    Vector2 q1 = new Vector2(dungeonParts.heightMap[rayRegistCount].X - mOffsetXTotal, dungeonParts.heightMap[rayRegistCount].Y);
                    Vector2 q2 = new Vector2(dungeonParts.heightMap[rayRegistCount + roundLoop].X - mOffsetXTotal, dungeonParts.heightMap[rayRegistCount + roundLoop].Y);

                    if ((System.Math.Sign((p1 - p2).X)) == (System.Math.Sign((q1 - q2).X)))
                    {
                        if (roundLoop == 1)
                        {
                            if ((p1.X > q2.X && p2.X > q2.X) || (p1.X < q1.X && p2.X < q1.X))
                            {
                                continue;
                            }
                        }
                        else if ((p1.X < q2.X && p2.X < q2.X) || (p1.X > q1.X && p2.X > q1.X))
                        {
                            continue;
                        }
                    }

                    double crossT = -1;
                    Vector2 crossPoint;
                    bool isCollision = false;

                    if (Vector2.CrossSegmentSegment(q1, q2, p1, p2, out crossT, out crossPoint))
                    {
                        //線分が交差する場合
                        if (crossT != 1)
                        {
                            //地形衝突とする　線分が丁度端点で交わった場合も衝突
                            isCollision = true;
                        }
                    }
                    else
                    {
                        //線分が交わらない場合
                        Vector2 p1q1 = new Vector2(p2.X - q1.X, p2.Y - q1.Y);
                        Vector2 q1q2 = new Vector2(q2.X - q1.X, q2.Y - q1.Y);
                        double mul = p1q1.X / q1q2.X;
                        double interpolateValue = q1q2.Y * mul;

                        //点p2と直線(q1,q2)との距離
                        double distToLine = p1q1.Y - interpolateValue;
                        double nonAirHeightRange = GameParameters.Instance.NonAirHeightRange;

                        //浮いている地点を地形と衝突したとすると、地形に埋まって飛び出すようなバグが起きる為、衝突と認識する距離は設けておく
                        if (distToLine < nonAirHeightRange && distToLine >= 0)
                        {
                            //地形との距離が規定値内なら地形と衝突したとする
                            isCollision = true;
                        }
                    }

                    if (isCollision)
                    {
                        //衝突した

                        isGroundHit = true;

                        Vector2 p1q2 = new Vector2(p2.X - q1.X, p2.Y - q1.Y);
                        Vector2 q1q2 = new Vector2(q2.X - q1.X, q2.Y - q1.Y);

                        if ((System.Math.Sign((p1 - p2).X)) == (System.Math.Sign((q1 - q2).X)))
                        {
                            //逆方向だったら
                            double lineLenght = Math.Sqrt((q1q2.X * q1q2.X) + (q1q2.Y * q1q2.Y));

                            Vector2 unitVector = new Vector2();
                            unitVector.X = q1q2.X / lineLenght;
                            unitVector.Y = q1q2.Y / lineLenght;

                            if (!isOldGroundHit)
                            {
                                //地形反射する場合も作る
                                // 地形に衝突すると解釈された地形衝突ベクトル
                                Vector2 moveDir = new Vector2(p2.X - p1.X, p2.Y - p1.Y);
                                // 地形直線に対する法線ベクトル
                                var normalVector = new Vector2(-q1q2.Y, q1q2.X);
                                normalVector /= Math.Sqrt(normalVector.X * normalVector.X + normalVector.Y * normalVector.Y);

                                // 反射ベクトル
                                Vector2 dotVector = moveDir + normalVector * (2 * (-moveDir.X * normalVector.X + -moveDir.Y * normalVector.Y));
                                dotVector /= Math.Sqrt(dotVector.X * dotVector.X + dotVector.Y * dotVector.Y);

                                switch (state)
                                {
                                    // 反発停止動作
                                    case TeamState.PLAY_QUEST:
                                    case TeamState.BATTLE_WIN:
                                    case TeamState.LEAVE:
                                    case TeamState.JOIN_WAIT:
                                        if (moveDir.X * moveDir.X + moveDir.Y * moveDir.Y > 0.03)
                                        {
                                            
                                            //地形反射移動量格納
                                            moveRefVector = dotVector * (Math.Sqrt(moveDir.X * moveDir.X + moveDir.Y * moveDir.Y) * GameParameters.Instance.BoundAttenuationRate);
                                            moveRefVector = moveRefVector + unitVector * (Math.Sqrt(moveDir.X * moveDir.X + moveDir.Y * moveDir.Y) * 0.4);      // 上に跳ね上がる量
                                        }
                                        else
                                        {
                                            //地形反射移動量格納
                                            moveRefVector = unitVector * Math.Sqrt(moveDir.X * moveDir.X + moveDir.Y * moveDir.Y);
                                        }
                                        break;
                                }

                                isReflect = true;
                            }

                            //斜面のマイナス方向なら加速量には、マイナス値が入ってしまっているので、その時は、＋の増加量
                            nor_AccVector.X = roundLoop * unitVector.X;
                            nor_AccVector.Y = roundLoop * unitVector.Y;

                            // 地形衝突点算出
                            if (crossPoint != Vector2.ZERO)
                            {
                                Vector2 C;
                                double r = ((p1q2.X * q1q2.X) + (p1q2.Y * q1q2.Y)) / ((q1q2.X * q1q2.X) + (q1q2.Y * q1q2.Y));

                                //何故か丸め誤差で計算がおかしくなる為丸めておく
                                r = Math.Round(r, 7);

                                C.X = q1.X + q1q2.X * r;
                                C.Y = q1.Y + q1q2.Y * r;

                                //反発計算で先に進んでた時の方向チェック
                                int sign = (p1.X < C.X) ? 1 : -1;

                                //反発計算時にとんでもない方向に反発された場合はq1に戻す
                                bool isErr = false;
                                if (roundLoop == sign)
                                {
                                    if (sign == 1)
                                    {
                                        if (C.X < q1.X)
                                        {
                                            isErr = true;
                                        }
                                    }
                                    else if (C.X > q1.X)
                                    {
                                        isErr = true;
                                    }
                                }

                                if (isErr)
                                {
                                    p2.X = q1.X;
                                    p2.Y = q1.Y + 0.000001;
                                }
                                else
                                {
                                    p2.X = C.X;
                                    p2.Y = C.Y + 0.000001;
                                }
                            }
                        }
                        else
                        {
                            //順方向だったら
                            //地形に垂直な加速位置情報
                            double t = p1q2.X * q1q2.Y - q1q2.X * p1q2.Y;

                            if (roundLoop == 1)
                            {
                                //プラスの時
                                if (t >= 0)
                                {
                                    if (crossPoint == Vector2.ZERO)
                                    {
                                        Log(LogLevel.WARN, "MoveSystemError1");
                                    }
                                    else
                                    {
                                        Vector2 moveDir = new Vector2(p2.X - p1.X, p2.Y - p1.Y);
                                        Vector2 moveDirUnit = moveDir.Normalize() * 0.000001;
                                        p2 = new Vector2(crossPoint - moveDirUnit);
                                    }
                                }
                            }
                            else if (t <= 0)
                            {
                                if (crossPoint == Vector2.ZERO)
                                {
                                    Log(LogLevel.WARN, "MoveSystemError2");
                                }
                                else
                                {
                                    Vector2 moveDir = new Vector2(p2.X - p1.X, p2.Y - p1.Y);
                                    Vector2 moveDirUnit = moveDir.Normalize() * 0.000001;
                                    p2 = new Vector2(crossPoint - moveDirUnit);
                                }
                            }

                            //噛み補正（水平）
                            nor_AccVector = new Vector2(1, 0);
                        }
                    }
                    else
                    {
                        nor_AccVector = new Vector2(1, 0);
                    }
                }
            }

            return new Vector3(p2, a_p2.Z); //到達地点を返す
        }

        /// <summary>
        /// 地形直線格納関数
        /// </summary>
        /// <param name="pos1">p1</param>
        /// <param name="pos2">p2</param>
        /// <param name="heightMap">直線格納配列</param>
        /// <param name="reverseFlg">格納位置設定値</param>
        /// <param name="crossPoint">交点格納先</param>
        /// <param name="vertex1">地形直線先格納配列p1</param>
        /// <param name="vertex2">地形直線先格納配列p2</param>
        /// <param name="debug">デバック変数</param>
        /// <returns>地形直線が見つかったか</returns>
        public bool GetNearestCrossTerrain(Vector3 pos1, Vector3 pos2, Vector2[] heightMap, bool reverseFlg, out Vector2 crossPoint, out Vector2 vertex1, out Vector2 vertex2, int debug)
        {

            Vector2 p1 = new Vector2(pos1);
            Vector2 p2 = new Vector2(pos2);
            crossPoint = Vector2.ZERO;
            vertex1 = Vector2.ZERO;
            vertex2 = Vector2.ZERO;
            double minDistToLine = 999999.9;
            double minCrossDistSq = 999999.9;
            bool isCrossed = false;
            bool retFlg = false;

            for (int i = heightMap.Length, j = 0; j < (i - 1); j++)
            {
                // いずれ直線格納数が変動する可能性が使用して毎度計算してる
                Vector2 q1;
                Vector2 q2;
                Vector2 cpoint = Vector2.ZERO;

                if (reverseFlg)
                {
                    q1.X = heightMap[i - 1 - j].X;
                    q1.Y = heightMap[i - 1 - j].Y;
                    q2.X = heightMap[i - 2 - j].X;
                    q2.Y = heightMap[i - 2 - j].Y;
                }
                else
                {
                    q1.X = heightMap[j].X;
                    q1.Y = heightMap[j].Y;
                    q2.X = heightMap[j + 1].X;
                    q2.Y = heightMap[j + 1].Y;
                }
                q1.X -= mOffsetXTotal;
                q2.X -= mOffsetXTotal;
                if ((p1.X - p2.X < 0 && q1.X - q2.X < 0) ||
                    (p1.X - p2.X >= 0 && q1.X - q2.X >= 0))
                {
                    if (reverseFlg)
                    {
                        if (p1.X < q2.X && p2.X < q2.X ||
                            p1.X > q1.X && p2.X > q1.X)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (p1.X > q2.X && p2.X > q2.X ||
                            p1.X < q1.X && p2.X < q1.X)
                        {
                            continue;
                        }
                    }
                }
                double t = -1;
                bool isHit = false;

                if ((p1 == q1) || (p2 == q1))
                {
                    // 直線の終点以下のとき
                    if (new Vector2(q2 - q1).Normalize() == new Vector2(p2 - p1).Normalize())
                    {
                        // リターン
                        break;
                    }
                    t = 0;
                    cpoint = q1;
                    isHit = true;
                }
                else if (Vector2.CrossSegmentSegment(q1, q2, p1, p2, out t, out cpoint))
                {
                    isHit = true;
                }

                if (isHit)
                {
                    // 1は終点で交わってる場合なので、終点は取らない
                    if (t != 1)
                    {
                        double crossDistSq = (cpoint.X - p1.X) * (cpoint.X - p1.X) +
                                   (cpoint.Y - p1.Y) * (cpoint.Y - p1.Y);
                        if (crossDistSq < minCrossDistSq)
                        {
                            minCrossDistSq = crossDistSq;
                            vertex1 = q1;
                            vertex2 = q2;
                            crossPoint = cpoint;
                            isCrossed = true;
                            retFlg = true;
                        }
                    }
                }
                else
                {
                    Vector2 q1p2 = new Vector2(p2.X - q1.X, p2.Y - q1.Y);
                    Vector2 q1q2 = new Vector2(q2.X - q1.X, q2.Y - q1.Y);
                    double mul = q1p2.X / q1q2.X;
                    double interpolateValue = q1q2.Y * mul;

                    //点p2と直線(q1,q2)との距離
                    double distToLine = q1p2.Y - interpolateValue;

                    //点pと直線(q1,q2)間の距離が最も短い線分を探す
                    if (!isCrossed && distToLine < GameParameters.Instance.NonAirHeightRange && distToLine >= 0 && distToLine < minDistToLine)
                    {
                        //挟まれた地形と同様の扱いで探する時はこっちにしない
                        minDistToLine = distToLine;
                        vertex1 = q1;
                        vertex2 = q2;
                        isCrossed = false;
                        retFlg = true;
                    }
                }
            }

            return retFlg;
        }

        /// <summary>
        /// 所属地形頂点座標を取得する
        /// </summary>
        /// <param name="pos3d">座標</param>
        /// <param name="vertex1">所属地形頂点1格納先</param>
        /// <param name="vertex2">所属地形頂点2格納先</param>
        /// <returns>地形の高さ</returns>
        public double GetBelongTerrainVertex(Vector3 pos3d, out Vector2 vertex1, out Vector2 vertex2)
        {
            vertex1 = Vector2.ZERO;
            vertex2 = Vector2.ZERO;
            Vector2 retVertex1 = Vector2.ZERO;
            Vector2 retVertex2 = Vector2.ZERO;
            Vector2 belongVertex1 = Vector2.ZERO;
            Vector2 belongVertex2 = Vector2.ZERO;

            Vector2 pos = new Vector2(pos3d.X, pos3d.Y);

            DungeonParts dungeonParts;
            Vector2 minXVertex = new Vector2();
            Vector2 maxXVertex = new Vector2();
            int length = mDungeon.mDungeonPartsList.Count;

            double distanceMaxY = 99999999.999;
            double distanceMinY = -99999999.999;

            for (int i = 0; i < length; i++)
            {
                //高速化
                dungeonParts = mDungeon.mDungeonPartsList[i];
                minXVertex = dungeonParts.MinXVertex;
                maxXVertex = dungeonParts.MaxXVertex;
                minXVertex.X -= mOffsetXTotal;
                maxXVertex.X -= mOffsetXTotal;

                if (pos.X > maxXVertex.X ||
                    pos.X < minXVertex.X)
                {
                    continue;
                }

                Vector2 dv1 = new Vector2();
                Vector2 dv2 = new Vector2();
                int rLength = dungeonParts.heightMap.Length;

                for (int j = 0; j < (rLength - 1); j++)
                {
                    dv1 = dungeonParts.heightMap[j];
                    dv2 = dungeonParts.heightMap[j + 1];
                    dv1.X -= mOffsetXTotal;
                    dv2.X -= mOffsetXTotal;

                    if (pos.X > dv2.X ||
                        pos.X < dv1.X)
                    {
                        continue;
                    }

                    // Yは適当でいい
                    Vector2 LineP1 = new Vector2(pos.X, -99);
                    double crossT = 0;
                    Vector2 CrossPointMaxY;

                    //所属地形部品探索（Ｙ最大）
                    if (Vector2.CrossSegmentSegment(dv1, dv2, pos, LineP1, out crossT, out CrossPointMaxY))
                    {
                        double distance = (CrossPointMaxY.X - pos.X) * (CrossPointMaxY.X - pos.X) + (CrossPointMaxY.Y - pos.Y) * (CrossPointMaxY.Y - pos.Y);

                        if (distance < distanceMaxY)
                        {
                            retVertex1 = dv1;
                            retVertex2 = dv2;
                            distanceMaxY = distance;
                        }
                    }

                    //所属地形部品探索（Ｙ最小）
                    Vector2 LineP2 = new Vector2(pos.X, 99);
                    double crossT2 = 0;
                    Vector2 CrossPointMinY;
                    if (Vector2.CrossSegmentSegment(dv1, dv2, pos, LineP2, out crossT2, out CrossPointMinY))
                    {
                        double distanceMin = (CrossPointMinY.X - pos.X) * (CrossPointMinY.X - pos.X) + (CrossPointMinY.Y - pos.Y) * (CrossPointMinY.Y - pos.Y);

                        if (distanceMin > distanceMinY)
                        {
                            belongVertex1 = dv1;
                            belongVertex2 = dv2;
                            distanceMinY = distanceMin;
                        }
                    }
                }
            }

            if (retVertex1 != Vector2.ZERO && retVertex2 != Vector2.ZERO)
            {
                vertex1 = retVertex1;
                vertex2 = retVertex2;
                Vector2 belongParts = retVertex2 - retVertex1;
                if (belongParts.Y == 0)
                {
                    return retVertex1.Y;
                }

                //ジャンプで噛まない様にY方向に少し上げる
                return (belongParts.Y / belongParts.X) * (pos.X - retVertex1.X) + retVertex1.Y + 0.000001;
            }
            else if (belongVertex1 != Vector2.ZERO && belongVertex2 != Vector2.ZERO)
            {
                vertex1 = belongVertex1;
                vertex2 = belongVertex2;

                Vector2 belongParts = belongVertex2 - belongVertex1;

                if (belongParts.Y == 0)
                {
                    return belongVertex1.Y;
                }

                //ジャンプで噛まない様にY方向に少し上げる
                return (belongParts.Y / belongParts.X) * (pos.X - belongVertex1.X) + belongVertex1.Y + 0.000001;
            }
            else
            {
                return pos.Y + 0.000001;
            }
        }

        /// <summary>
        /// 所属範囲外にチームが存在するか判定する
        /// </summary>
        private Vector3 CheckOutsideArea(TeamCtrl team, Vector3 p1, Vector3 p2, bool groundHitFlg)
        {
            Vector3 ret = p2;

            if (team.MyState == TeamState.PLAY_QUEST ||
            team.MyState == TeamState.BATTLE_WIN ||
            team.MyState == TeamState.LEAVE ||
            team.MyState == TeamState.JOIN_WAIT ||
            team.MyState == TeamState.RESTARTING ||
            team.MyState == TeamState.GOAL)
            {
                if (p2.X < mDungeon.mDungeonPartsList[0].MinXVertex.X + 0.5 - mOffsetXTotal)
                {
                    // ダンジョン開始位置より左に来たら移動拒否
                    Log(LogLevel.DEBUG, "OutSide Area.teamId[{0}]", team.TeamId);
                    ret.X = p1.X;
                    // 接地中はY座標もとどめとく
                    if (groundHitFlg)
                    {
                        ret.Y = p1.Y;
                    }
                }

                if (p2.X > mDungeon.mDungeonPartsList[mDungeon.mDungeonPartsList.Count - 3].MaxXVertex.X - 0.5 - mOffsetXTotal)
                {
                    // ダンジョン終了位置より右に来たら移動拒否

                    Log(LogLevel.DEBUG, "OutSide Area.teamId[{0}]", team.TeamId);
                    ret.X = p1.X;

                    // 接地中はY座標もとどめとく
                    if (groundHitFlg)
                    {
                        ret.Y = p1.Y;
                    }
                }
            }

            return ret;
        }
    }
}
