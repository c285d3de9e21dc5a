/*
 * Handles geometry and command objects for the shared game controller. It tests overlap between
 * model objects by pairing capsule, sphere and rectangle shapes, and it takes command objects from
 * creation through hiding to removal. It also turns command master data into hit-area
 * descriptions. Hit-area work runs in two stages: GetCreateCommandHitAreaSetData picks the shape
 * and target team from the master HitAreaType, with sizes from GetHitAreaRange, and
 * GetCreateHitArea places boxes relative to the own team's vehicle and widens them. Team data
 * comes from mTeamCtrlList and GetTeam, and the hide and remove steps report to virtual callbacks
 * that derived controllers override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room.Event;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// ゲーム共通基底クラス
    /// </summary>
    public partial class GameCtrlBase : ReuseObject
    {
        /// <summary>
        /// フォーカスの移動をします。
        /// </summary>
        /// <param name="obj">座標変更をするオブジェクト.</param>
        /// <param name="moveData">移動情報</param>
        public void FocusMoveProcess(ModelObject obj, MoveFocus moveData)
        {
            // Only mTeamId is read from moveData; the focus follows that team's vehicle.
            TeamCtrl team;

            // The lookup and the null test share one expression. When no team matches the id, the
            // object's position is left exactly as it was.
            if ((team = GetTeam(moveData.mTeamId)) != null)
            {
                obj.mPosition = team.mVehicle.mPosition;
                // Only the vehicle's X and Y carry over and height is flattened, so a vehicle at
                // (12, 3, 5) puts the object at (12, 3, 0).
                obj.mPosition.Z = 0;
            }
        }

        /// <summary>
        /// 当たり判定の取得
        /// </summary>
        /// <param name="modelA">比較するモデル情報</param>
        /// <param name="modelB">比較されるモデル情報</param>
        /// <returns>true:当たっている、false:当たっていない</returns>
        private bool IsCollision(ModelObject modelA, ModelObject modelB)
        {
            // Stays false for shape pairs that have no branch below: sphere with rectangle,
            // rectangle with sphere or rectangle, and any other collision type.
            bool ret = false;

            // Dispatches on A's shape. Mixed pairs always pass the capsule first, so a sphere A
            // against a capsule B calls CollisionCapsuleSphere(B, A), and a rectangle A against a
            // capsule B calls CollisionCapsuleBox(B, A).
            switch (modelA.mCollisionType)
            {
                // Aがカプセル
                case CollisionType.CAPSULE:
                    // These are separate ifs rather than else-if, but B has a single collision
                    // type, so at most one test runs per call.
                    if (modelB.mCollisionType == CollisionType.CAPSULE)
                    {
                        ret = CollisionCapsuleCapsule(modelA, modelB);
                    }
                    if (modelB.mCollisionType == CollisionType.SPHERE)
                    {
                        ret = CollisionCapsuleSphere(modelA, modelB);
                    }
                    if (modelB.mCollisionType == CollisionType.RECTANGLE)
                    {
                        ret = CollisionCapsuleBox(modelA, modelB);
                    }
                    break;
                // Aが球
                case CollisionType.SPHERE:
                    if (modelB.mCollisionType == CollisionType.CAPSULE)
                    {
                        ret = CollisionCapsuleSphere(modelB, modelA);
                    }
                    if (modelB.mCollisionType == CollisionType.SPHERE)
                    {
                        ret = CollisionSphereSphere(modelA, modelB);
                    }
                    break;
                // Aが矩形
                case CollisionType.RECTANGLE:
                    if (modelB.mCollisionType == CollisionType.CAPSULE)
                    {
                        ret = CollisionCapsuleBox(modelB, modelA);
                    }
                    break;
            }

            return ret;
        }

        /// <summary>
        /// カプセルとカプセルの当たり判定.
        /// </summary>
        /// <param name="capsuleA">カプセルA</param>
        /// <param name="capsuleB">カプセルB</param>
        /// <returns>True:接触している　False:接触していない</returns>
        private bool CollisionCapsuleCapsule(ModelObject capsuleA, ModelObject capsuleB)
        {
            // The casts assume capsule models carry CollisionCapsuleModelData. Its front and rear
            // points are used below as the two ends of each capsule's core segment.
            var colA = (CollisionCapsuleModelData)capsuleA.mModelCollisionData;
            var colB = (CollisionCapsuleModelData)capsuleB.mModelCollisionData;

            // Each radius is half of the Y collision scale, so a Y scale of 3 gives a radius of
            // 1.5. The X and Z scales play no part in capsule thickness.
            double radiusA = (double)(capsuleA.mCollisionScale.Y / 2.0f);
            double radiusB = (double)(capsuleB.mCollisionScale.Y / 2.0f);

            // Quick rejection on X before the exact test. A is out of reach when A's front plus
            // its radius lies below both of B's padded ends, or when A's rear minus its radius
            // lies above both. For example, A front X 0 with radius 1 gives 1, and B front 5 and
            // rear 3 with radius 1 give 6 and 2. Since 1 < 6 and 1 < 2, the test returns false at
            // once.
            if ((colA.mFrontPoint.X + radiusA < colB.mFrontPoint.X + radiusB && colA.mFrontPoint.X + radiusA < colB.mRearPoint.X - radiusB) ||
                (colA.mRearPoint.X - radiusA > colB.mFrontPoint.X + radiusB && colA.mRearPoint.X - radiusA > colB.mRearPoint.X - radiusB))
            {
                return false;
            }

            // The same padded-interval rejection, applied on Y.
            if ((colA.mFrontPoint.Y + radiusA < colB.mFrontPoint.Y + radiusB && colA.mFrontPoint.Y + radiusA < colB.mRearPoint.Y - radiusB) ||
                (colA.mRearPoint.Y - radiusA > colB.mFrontPoint.Y + radiusB && colA.mRearPoint.Y - radiusA > colB.mRearPoint.Y - radiusB))
            {
                return false;
            }

            // The same rejection on Z. Only pairs that survive all three axes reach the segment
            // distance test.
            if ((colA.mFrontPoint.Z + radiusA < colB.mFrontPoint.Z + radiusB && colA.mFrontPoint.Z + radiusA < colB.mRearPoint.Z - radiusB) ||
                (colA.mRearPoint.Z - radiusA > colB.mFrontPoint.Z + radiusB && colA.mRearPoint.Z - radiusA > colB.mRearPoint.Z - radiusB))
            {
                return false;
            }

            // testA, testB, c1 and c2 receive the segment parameters and closest points from the
            // call, but only its return value is used.
            double testA, testB;
            Vector3 c1 = default(Vector3), c2 = default(Vector3);
            // The return value is compared with the square of the summed radii, so it serves as a
            // squared distance and no square root is needed. With radii 1 and 2, a returned value
            // of 9 or less counts as touching.
            if (Vector3.ClosestPtSegmentSegment(colA.mRearPoint, colA.mFrontPoint, colB.mRearPoint, colB.mFrontPoint,
                out testA, out testB, out c1, out c2)
                <= (radiusA + radiusB) * (radiusA + radiusB))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// カプセルと球の当たり判定.
        /// </summary>
        /// <param name="capsule">カプセル</param>
        /// <param name="sphere">球</param>
        /// <returns>True:接触している　False:接触していない</returns>
        private bool CollisionCapsuleSphere(ModelObject capsule, ModelObject sphere)
        {
            // The sphere is represented by its mPosition centre alone; no collision model data is
            // read for it.
            var colA = (CollisionCapsuleModelData)capsule.mModelCollisionData;
            var colB = sphere.mPosition;

            double radiusA = (double)(capsule.mCollisionScale.Y / 2.0f);
            double radiusB = (double)(sphere.mCollisionScale.Y / 2.0f);

            // Only X gets a quick rejection here, using the sphere centre padded by its radius on
            // both sides. Y and Z are settled only by the exact distance test below.
            if ((colA.mFrontPoint.X + radiusA < colB.X + radiusB && colA.mFrontPoint.X + radiusA < colB.X - radiusB) ||
                (colA.mRearPoint.X - radiusA > colB.X + radiusB && colA.mRearPoint.X - radiusA > colB.X - radiusB))
            {
                return false;
            }

            // Squared distance from the sphere centre to the capsule segment, taken front to rear,
            // against the squared radius sum. Radii 0.5 and 1.5 give a threshold of 4, so a centre
            // exactly 2 from the segment still counts as touching.
            if (Vector3.SqDistPointSegment(colA.mFrontPoint, colA.mRearPoint, colB) <= (radiusA + radiusB) * (radiusA + radiusB))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///  球と球の当たり判定.
        /// </summary>
        /// <param name="sphereA">球A</param>
        /// <param name="sphereB">球B</param>
        /// <returns>True:接触している　False:接触していない</returns>
        private bool CollisionSphereSphere(ModelObject sphereA, ModelObject sphereB)
        {
            // Both radii are half of the Y scale, matching the capsule tests, so a sphere's X and
            // Z scale never affect its size.
            double radiusA = (double)(sphereA.mCollisionScale.Y / 2.0f);
            double radiusB = (double)(sphereB.mCollisionScale.Y / 2.0f);

            // The difference vector is multiplied component-wise with itself, so squaredDiff holds the
            // squared differences per axis, and their sum below is the squared centre distance.
            // With centres 3 apart on X and radii 1 and 2, the sum is 9 against a threshold of 9,
            // which counts as touching.
            var squaredDiff = (sphereA.mPosition - sphereB.mPosition) * (sphereA.mPosition - sphereB.mPosition);

            // The comparison is inclusive, so spheres that exactly touch report a collision.
            if (squaredDiff.X + squaredDiff.Y + squaredDiff.Z <= (radiusA + radiusB) * (radiusA + radiusB))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// カプセルと矩形の当たり判定.
        /// </summary>
        /// <param name="cap">カプセル</param>
        /// <param name="box">矩形</param>
        /// <returns>true:接触、false:未接触</returns>
        private bool CollisionCapsuleBox(ModelObject cap, ModelObject box)
        {
            // The capsule is read from its mPosition and scale rather than from its segment
            // points. Its reach on Y and Z is half the Y scale.
            double height = (double)(cap.mCollisionScale.Y / 2.0f);
            // The X reach covers half the length plus the end radius. A capsule scaled X 6 and Y 2
            // reaches 4 along X and 1 on Y and Z.
            double radius = (double)((cap.mCollisionScale.X + cap.mCollisionScale.Y) / 2.0f);
            // Half extents of the box on each axis. A box scaled (4, 4, 4) reaches 2 from its
            // centre.
            Vector3 boxSize = (box.mCollisionScale / 2.0f);

            // Same padded-interval rejection as the capsule tests. With the capsule above at X 0
            // and the box at X 7, 0 + 4 = 4 is below both 9 and 5, so there is no contact.
            if ((cap.mPosition.X + radius < box.mPosition.X + boxSize.X && cap.mPosition.X + radius < box.mPosition.X - boxSize.X) ||
                (cap.mPosition.X - radius > box.mPosition.X + boxSize.X && cap.mPosition.X - radius > box.mPosition.X - boxSize.X))
            {
                return false;
            }

            // On Y and Z, the capsule's extent is its half height rather than its X reach.
            if ((cap.mPosition.Y + height < box.mPosition.Y + boxSize.Y && cap.mPosition.Y + height < box.mPosition.Y - boxSize.Y) ||
                (cap.mPosition.Y - height > box.mPosition.Y + boxSize.Y && cap.mPosition.Y - height > box.mPosition.Y - boxSize.Y))
            {
                return false;
            }

            if ((cap.mPosition.Z + height < box.mPosition.Z + boxSize.Z && cap.mPosition.Z + height < box.mPosition.Z - boxSize.Z) ||
                (cap.mPosition.Z - height > box.mPosition.Z + boxSize.Z && cap.mPosition.Z - height > box.mPosition.Z - boxSize.Z))
            {
                return false;
            }

            // Passing all three axis tests counts as contact. No finer shape test follows, so this
            // behaves like a box-against-box overlap.
            return true;
        }

        /// <summary>
        /// 指令オブジェクト生成
        /// </summary>
        /// <param name="cmdObjSetData">生成データ</param>
        /// <returns>到達物がすでに起動中かどうか</returns>
        protected bool SetCommandObjectForExucution(object cmdObjSetData)
        {
            // The parameter is typed object, and the explicit cast throws if anything but a
            // CommandObjectSetData is passed.
            CommandObjectSetData setData = (CommandObjectSetData)cmdObjSetData;

            TeamCtrl team = GetTeam(setData.teamId);

            // トロッコ大回り
            if (IsEffect(team, EffectID.PASSIVE_BONUS_LARGE_TOROKKO))
            {
                // The master size replaces whatever collisionScale the caller supplied, so the
                // widening below always starts from the master value and never stacks across
                // calls.
                MstCommandObjectInfo mst = MstCommandObjectData.Instance.GetData(setData.commandObjectId);
                setData.collisionScale = new Vector3(mst.CollisionScaleX, mst.CollisionScaleY, mst.CollisionScaleZ);
                // Only X grows by the vehicle length. A master X scale of 6 with a TOROKKO_SIZE.X
                // of 10 becomes 16, while Y and Z keep the master values.
                setData.collisionScale.X += CommonMethods.TOROKKO_SIZE.X;
            }

            // Without the passive effect, the set data passes through unchanged.
            return SetCommandObject(setData);
        }

        /// <summary>
        /// 指令オブジェクト破棄設定.
        /// </summary>
        /// <param name="eventCmdObjRem">イベント指令オブジェクト破棄データ</param>
        protected void SetCommandObjectRemove(EventCommandObjectRemove eventCmdObjRem)
        {
            // A negative result means no free slot was found in mCommandObjectRemoveArray.
            int ret = SearchAndSet(mCommandObjectRemoveArray, eventCmdObjRem); // 出力した値がそのまま使用中の情報の id にも繋がる
            if (0 <= ret)
            {
                // The array slot itself is queued, not the incoming event object, so the list
                // entries refer to storage owned by the fixed-size array.
                mCommandObjectRemoveList.Add(mCommandObjectRemoveArray[ret]);
            }
            else
            {
                // When the array is full, the removal request is logged and dropped; nothing is
                // queued.
                Log(LogLevel.ERROR, "CommandObjectBreak Array capacity over.");
            }
        }

        /// <summary>
        /// 指令オブジェクト非表示処理.
        /// </summary>
        /// <param name="cmdObj">指令オブジェクト</param>
        protected void HideCommandObject(CommandObject cmdObj)
        {
            // The flag makes hiding run once. Later calls return before any callback fires again.
            if (cmdObj.mHideFlg == true)
            {
                return;
            }

            // 非表示フラグを立てる
            cmdObj.mHideFlg = true;

            // モデルハンドルの指令当たり判定の破棄 (異常発生時でも処理を継続できるように)
            if (MstCommandObjectData.Instance.GetData(cmdObj.mId).HitAreaType != HitAreaType.NONE)
            {
                // Hit-area removal is skipped for command objects whose master HitAreaType is
                // NONE. The object is identified to the callback by mIndex.
                CallbackRemoveCommandObjectHitArea(cmdObj.mIndex);
            }

            // 指令オブジェクト非表示のコールバック
            CallbackHideCommandObject(cmdObj);
        }

        /// <summary>
        /// 指令オブジェクト非表示コールバック.
        /// </summary>
        /// <param name="cmdObj">指令オブジェクト</param>
        protected virtual void CallbackHideCommandObject(CommandObject cmdObj)
        {
            // The base implementation only logs. Derived controllers override it to react to the
            // hide, which happens after the flag is set and any hit area is released.
            Log(LogLevel.INFO, "[CallbackHideCommandObject]");
        }

        /// <summary>
        /// 指令オブジェクト脱離発声関数
        /// </summary>
        /// <param name="cmdObj">脱離する指令オブジェクト</param>
        protected void RemoveCommandObject(CommandObject cmdObj)
        {
            // エフェクト終了
            switch (cmdObj.mId)
            {
                // Each appear type has a matching effect group. The effect is removed from every
                // team, limited to the one set by this object's mSetUserId, so effects placed by
                // other users stay.
                case CommandObjectID.LAND_TYPE_MINE_APPEAR:
                    foreach (var team in mTeamCtrlList)
                    {
                        RemoveEffectWithSetUserId(team, EffectGroupID.LAND_TYPE_MINE_APPEAR, cmdObj.mSetUserId);
                    }
                    break;
                case CommandObjectID.CAREFUL_WATCH_APPEAR:
                    foreach (var team in mTeamCtrlList)
                    {
                        RemoveEffectWithSetUserId(team, EffectGroupID.CAREFUL_WATCH_APPEAR, cmdObj.mSetUserId);
                    }
                    break;
                case CommandObjectID.BALLOON_APPEAR:
                    foreach (var team in mTeamCtrlList)
                    {
                        RemoveEffectWithSetUserId(team, EffectGroupID.BALLOON_APPEAR, cmdObj.mSetUserId);
                    }
                    break;
                case CommandObjectID.THUNDER_APPEAR:
                    foreach (var team in mTeamCtrlList)
                    {
                        RemoveEffectWithSetUserId(team, EffectGroupID.THUNDER_APPEAR, cmdObj.mSetUserId);
                    }
                    // Other command object ids have no effect to end and go straight to hit-area
                    // cleanup.
                    break;
            }

            // 指令オブジェクトの当たり判定オブジェクト受け渡し：破棄 (異常発生時でも処理を継続できるように)
            if (MstCommandObjectData.Instance.GetData(cmdObj.mId).HitAreaType != HitAreaType.NONE)
            {
                // No hidden flag is checked here, so an object that was hidden earlier reaches
                // this removal callback a second time with the same mIndex.
                CallbackRemoveCommandObjectHitArea(cmdObj.mIndex);
            }

            // The removal callback runs before Release and Init, so it still sees the object's
            // fields and receives mRemoveCon before the object is reset.
            CallbackRemoveCommandObject(cmdObj, cmdObj.mRemoveCon);
            cmdObj.Release();
            cmdObj.Init();

            // The object is reset before it leaves mCommandObjectList.
            mCommandObjectList.Remove(cmdObj);
        }

        /// <summary>
        /// 指令オブジェクト破棄コールバック.
        /// </summary>
        /// <param name="cmdObj">指令オブジェクト</param>
        protected virtual void CallbackRemoveCommandObject(CommandObject cmdObj, RemoveCondition removeCon)
        {
        }

        /// <summary>
        /// コマンドオブジェクトヒットエリア作成
        /// </summary>
        /// <param name="index">指令オブジェクトインデックス</param>
        /// <param name="shape">形状</param>
        /// <param name="teamId">所持チームID</param>
        /// <param name="userId">セットユーザーID</param>
        protected virtual void CallbackCreateCommandObjectHitArea(uint index, HitShape shape, ulong teamId, ulong userId)
        {
        }

        /// <summary>
        /// コマンドオブジェクトヒットエリア更新
        /// </summary>
        /// <param name="index">指令オブジェクトインデックス</param>
        /// <param name="pos">座標</param>
        /// <param name="sca">スケール.</param>
        /// <param name="rot">回転値(X,Y,Z)</param>
        protected virtual void CallbackCommandObjectHitArea(uint index, Vector3 pos, Vector3 sca, Vector3 rot)
        {
        }

        /// <summary>
        /// Called from HideCommandObject and RemoveCommandObject with the command object's mIndex
        /// whenever its master HitAreaType is not NONE. The base version does nothing.
        /// </summary>
        protected virtual void CallbackRemoveCommandObjectHitArea(uint index)
        {
        }

        /// <summary>
        /// コマンドのヒットエリアの作成パラメータ確認
        /// </summary>
        /// <returns>ヒットエリア作成情報</returns>
        /// <param name="cmdId">指令ID</param>
        /// <param name="teamId">自チームID</param>
        /// <param name="userId">ユーザーID</param>
        /// <param name="targetTeamId">ターゲットチームID</param>
        public HitAreaSetData[] GetCreateCommandHitAreaSetData(CommandID cmdId, ulong teamId, ulong userId, ulong targetTeamId)
        {
            // コマンドマスタの取得
            var mst = MstCommandData.Instance.GetData(cmdId);

            // ヒットエリアの作成確認
            HitAreaType type = mst.HitAreaType;
            // Commands without a hit area produce null rather than an empty array, so callers have
            // to test for null.
            if (type == HitAreaType.NONE)
            {
                return null;
            }

            HitAreaSetData[] hitAreaArray = null;

            switch (type)
            {
                // All of these attack-family types share one axis-aligned box. Only the size
                // differs, and GetHitAreaRange picks it by type. Every type routed here has an
                // entry there, so index 0 is always present.
                case HitAreaType.ATTACK:
                case HitAreaType.PATAPATAPATA_1:
                case HitAreaType.PATAPATAPATA_2:
                case HitAreaType.PATAPATAPATA_4:
                case HitAreaType.KEROKERO_3:
                case HitAreaType.WAN_WAN_WAN_WAN_3:
                case HitAreaType.PATAPATAPATA_3:
                case HitAreaType.WAN_WAN_WAN_WAN_4:
                    HitAreaSetData attackHit = new HitAreaSetData
                    {
                        range = GetHitAreaRange(type)[0],
                        targetTeamId = targetTeamId,
                        shape = HitShape.BOX,
                    };
                    hitAreaArray = new HitAreaSetData[1];
                    hitAreaArray[0] = attackHit;
                    break;
                // Single sphere aimed at the caller-given target team.
                case HitAreaType.MY_TEAN_ONESIDE:
                    HitAreaSetData oneSideHit = new HitAreaSetData
                    {
                        range = GetHitAreaRange(type)[0],
                        targetTeamId = targetTeamId,
                        shape = HitShape.SPHERE,
                    };
                    hitAreaArray = new HitAreaSetData[1];
                    hitAreaArray[0] = oneSideHit;
                    break;
                // The target comes from the current treasure owner, and the targetTeamId parameter
                // is ignored for this type.
                case HitAreaType.MY_TEAN_TREASURE_OWNER:
                    HitAreaSetData treasureOwnerHit = new HitAreaSetData
                    {
                        range = GetHitAreaRange(type)[0],
                        targetTeamId = Treasure.mOwnerTeamId,
                        shape = HitShape.SPHERE,
                    };
                    hitAreaArray = new HitAreaSetData[1];
                    hitAreaArray[0] = treasureOwnerHit;
                    break;
                case HitAreaType.ONE_TARGET_SEARCH:
                    HitAreaSetData targetSearchHit = new HitAreaSetData
                    {
                        range = GetHitAreaRange(type)[0],
                        targetTeamId = targetTeamId,
                        shape = HitShape.SPHERE,
                    };
                    hitAreaArray = new HitAreaSetData[1];
                    hitAreaArray[0] = targetSearchHit;
                    break;
                // These types produce one sphere per playing team rather than a single entry;
                // building them is handed to CreateAllTeamHitAreaSetData.
                case HitAreaType.ALL_TEAM:
                case HitAreaType.ALL_TEAM_EXCEPT_MINE:
                    hitAreaArray = CreateAllTeamHitAreaSetData(type, teamId);
                    break;
                // Types not listed above fall through to null, the same as NONE.
                default:
                    // その他はヒットエリア無し
                    hitAreaArray = null;
                    break;
            }

            return hitAreaArray;
        }

        public HitAreaSetData[] CreateAllTeamHitAreaSetData(HitAreaType areaType, ulong myTeamId)
        {
            // Holds the own team's entry from the counting pass, so the array can place it first
            // once its size is known.
            HitAreaSetData setData = new HitAreaSetData();

            Vector3 range = GetHitAreaRange(areaType)[0];
            // isMe decides whether the own team gets an area. It is true for ALL_TEAM and stays
            // false for ALL_TEAM_EXCEPT_MINE and for any other type passed in.
            bool isMe = false;
            HitShape shape = HitShape.SPHERE;

            switch (areaType)
            {
                case HitAreaType.ALL_TEAM:
                    shape = HitShape.SPHERE;
                    isMe = true;
                    break;
                case HitAreaType.ALL_TEAM_EXCEPT_MINE:
                    shape = HitShape.SPHERE;
                    isMe = false;
                    break;
                default:
                    break;
            }

            // First pass sizes the array. Every team in PLAY_QUEST other than the own team adds
            // one. The own team adds one only when isMe is set, and its entry is kept in setData.
            var count = 0;
            for (int i = 0; i < mTeamCtrlList.Count; i++)
            {
                if (mTeamCtrlList[i].MyState == TeamState.PLAY_QUEST)
                {
                    // 自分か相手か
                    if (mTeamCtrlList[i].TeamId == myTeamId)
                    {
                        if (isMe)
                        {
                            setData = new HitAreaSetData
                            {
                                range = range,
                                shape = shape,
                                targetTeamId = mTeamCtrlList[i].TeamId,
                            };
                            count++;
                        }
                    }
                    else
                    {
                        count++;
                    }
                }
            }

            // Second stage fills the array. Teams 1, 2 and 3 all playing with own team 2 give [2,
            // 1, 3] for ALL_TEAM and [1, 3] for ALL_TEAM_EXCEPT_MINE.
            var hitAreaArray = new HitAreaSetData[count];
            var index = 0;

            if (isMe)
            {
                // The own entry goes to slot 0 only when the own team was found playing and its id
                // is not 0. The other teams then start at index 1.
                if (myTeamId != 0 && setData.targetTeamId == myTeamId)
                {
                    hitAreaArray[0] = setData;
                    index = 1;
                }
            }

            // Second pass appends the other playing teams in list order. When myTeamId is 0, every
            // playing team is appended here, including one whose entry the first pass counted as
            // its own.
            for (int i = 0; i < mTeamCtrlList.Count; i++)
            {
                if (mTeamCtrlList[i].MyState == TeamState.PLAY_QUEST)
                {
                    // 自分か相手か
                    if (myTeamId == 0 || mTeamCtrlList[i].TeamId != myTeamId)
                    {
                        var hit = new HitAreaSetData
                        {
                            range = range,
                            targetTeamId = mTeamCtrlList[i].TeamId,
                            shape = shape,
                        };
                        hitAreaArray[index] = hit;
                        index++;
                    }
                    else
                    {
                        // 自チーム
                    }
                }
            }

            return hitAreaArray;
        }

        /// <summary>
        /// コマンドのヒットエリアの作成パラメータ確認
        /// </summary>
        /// <returns>ヒットエリア作成情報</returns>
        /// <param name="cmdRes">指令予約情報</param>
        /// <param name="eventData">ヒットエリアイベント</param>
        public HitAreaSetData[] GetCreateCommandHitAreaSetData(CommandReservation cmdRes, List<EventHitArea> eventData)
        {
            // イベントがないものは作らない
            if (eventData == null || eventData.Count <= 0)
            {
                // No events means no hit area, whatever the master data says.
                return null;
            }

            // コマンドマスタの取得
            var mst = MstCommandData.Instance.GetData(cmdRes.CommandId);

            // ヒットエリアの作成確認
            HitAreaType type = mst.HitAreaType;
            if (type == HitAreaType.NONE)
            {
                return null;
            }

            // range is only used by the per-event branch; the single-area branches size themselves
            // directly.
            Vector3 range = Vector3.ZERO;
            HitAreaSetData[] hitAreaArray = null;

            switch (type)
            {
                case HitAreaType.ATTACK:
                case HitAreaType.PATAPATAPATA_1:
                case HitAreaType.PATAPATAPATA_2:
                case HitAreaType.PATAPATAPATA_4:
                case HitAreaType.KEROKERO_3:
                case HitAreaType.WAN_WAN_WAN_WAN_3:
                case HitAreaType.PATAPATAPATA_3:
                case HitAreaType.WAN_WAN_WAN_WAN_4:
                    // Single-area types take their target and group from the first event only.
                    // Further events in the list are not read by these branches.
                    HitAreaSetData attackHit = new HitAreaSetData
                    {
                        range = GetHitAreaRange(type)[0],
                        targetTeamId = eventData[0].targetTeamId,
                        shape = HitShape.BOX,
                        groupNumber = eventData[0].groupNumber,
                    };
                    hitAreaArray = new HitAreaSetData[1];
                    hitAreaArray[0] = attackHit;
                    break;
                case HitAreaType.MY_TEAN_ONESIDE:
                    HitAreaSetData oneSideHit = new HitAreaSetData
                    {
                        range = GetHitAreaRange(type)[0],
                        targetTeamId = eventData[0].targetTeamId,
                        shape = HitShape.SPHERE,
                        groupNumber = eventData[0].groupNumber,
                    };
                    hitAreaArray = new HitAreaSetData[1];
                    hitAreaArray[0] = oneSideHit;
                    break;
                case HitAreaType.MY_TEAN_TREASURE_OWNER:
                    // As in the other overload, the treasure owner decides the target. Only the
                    // group number comes from the event.
                    HitAreaSetData treasureOwnerHit = new HitAreaSetData
                    {
                        range = GetHitAreaRange(type)[0],
                        targetTeamId = Treasure.mOwnerTeamId,
                        shape = HitShape.SPHERE,
                        groupNumber = eventData[0].groupNumber,
                    };
                    hitAreaArray = new HitAreaSetData[1];
                    hitAreaArray[0] = treasureOwnerHit;
                    break;
                case HitAreaType.ONE_TARGET_SEARCH:
                    // The target comes from the reservation rather than the event.
                    HitAreaSetData targetSearchHit = new HitAreaSetData
                    {
                        range = GetHitAreaRange(type)[0],
                        targetTeamId = cmdRes.TargetTeamId,
                        shape = HitShape.SPHERE,
                        groupNumber = eventData[0].groupNumber,
                    };
                    hitAreaArray = new HitAreaSetData[1];
                    hitAreaArray[0] = targetSearchHit;
                    break;
                case HitAreaType.ALL_TEAM:
                case HitAreaType.ALL_TEAM_EXCEPT_MINE:
                    // イベントの数だけ範囲を作る
                    range = GetHitAreaRange(type)[0];
                    // One sphere per event, each carrying that event's group and target, so three
                    // events yield three areas of the same size.
                    hitAreaArray = new HitAreaSetData[eventData.Count];
                    for (int i = 0; i < eventData.Count; i++)
                    {
                        // Fields are written straight into the newly allocated array elements; no
                        // per-element constructor runs.
                        hitAreaArray[i].groupNumber = eventData[i].groupNumber;
                        hitAreaArray[i].range = range;
                        hitAreaArray[i].shape = HitShape.SPHERE;
                        hitAreaArray[i].targetTeamId = eventData[i].targetTeamId;
                    }
                    break;
            }

            // Hit-area types not listed in the switch leave the array null, because this switch
            // has no default branch.
            return hitAreaArray;
        }

        /// <summary>
        /// 当たり判定の幅・奥行き情報の取得
        /// </summary>
        /// <returns>当たり判定情報</returns>
        /// <param name="type">ヒットエリアタイプ</param>
        public Vector3[] GetHitAreaRange(HitAreaType type)
        {
            // Types not listed below, such as NONE, return null. The callers in this file only
            // index the result for listed types.
            Vector3[] range = null;
            switch (type)
            {
                case HitAreaType.ATTACK:
                    range = new Vector3[1];
                    // ATTACK uses the full ATTACK_RANGE box. Every other box type takes vehicle
                    // height for Y and ROAD_WIDTH for Z.
                    range[0] = new Vector3(CommonMethods.ATTACK_RANGE.X, CommonMethods.ATTACK_RANGE.Y, CommonMethods.ATTACK_RANGE.Z);
                    break;

                case HitAreaType.PATAPATAPATA_1:
                    range = new Vector3[1];
                    range[0] = new Vector3(CommonMethods.ATTACK_RANGE.X, CommonMethods.TOROKKO_SIZE.Y, CommonMethods.ROAD_WIDTH);
                    break;

                case HitAreaType.PATAPATAPATA_2:
                    range = new Vector3[1];
                    // With a TOROKKO_SIZE.X of 10 and a DIST_ATTACK_TOROKKO of 4, the X size here
                    // is 5 + 2 = 7. The same values give 12 for KEROKERO_3, 17 for PATAPATAPATA_3
                    // and 24 for PATAPATAPATA_4.
                    range[0] = new Vector3(
                        CommonMethods.TOROKKO_SIZE.X / 2 + CommonMethods.DIST_ATTACK_TOROKKO / 2,
                        CommonMethods.TOROKKO_SIZE.Y,
                        CommonMethods.ROAD_WIDTH);
                    break;

                case HitAreaType.KEROKERO_3:
                    range = new Vector3[1];
                    range[0] = new Vector3(
                        CommonMethods.TOROKKO_SIZE.X + CommonMethods.DIST_ATTACK_TOROKKO / 2,
                        CommonMethods.TOROKKO_SIZE.Y,
                        CommonMethods.ROAD_WIDTH);
                    break;

                case HitAreaType.PATAPATAPATA_3:
                    range = new Vector3[1];
                    range[0] = new Vector3(
                        CommonMethods.TOROKKO_SIZE.X * 1.5f + CommonMethods.DIST_ATTACK_TOROKKO / 2,
                        CommonMethods.TOROKKO_SIZE.Y,
                        CommonMethods.ROAD_WIDTH);
                    break;

                case HitAreaType.PATAPATAPATA_4:
                    range = new Vector3[1];
                    range[0] = new Vector3(CommonMethods.TOROKKO_SIZE.X * 2 + CommonMethods.DIST_ATTACK_TOROKKO, CommonMethods.TOROKKO_SIZE.Y, CommonMethods.ROAD_WIDTH);
                    break;

                case HitAreaType.WAN_WAN_WAN_WAN_3:
                    range = new Vector3[1];
                    // The same values give 30 + 4 = 34 here and 44 for WAN_WAN_WAN_WAN_4. The full
                    // gap is added, not half of it as in the shorter types.
                    range[0] = new Vector3(CommonMethods.TOROKKO_SIZE.X * 3 + CommonMethods.DIST_ATTACK_TOROKKO, CommonMethods.TOROKKO_SIZE.Y, CommonMethods.ROAD_WIDTH);
                    break;

                case HitAreaType.WAN_WAN_WAN_WAN_4:
                    range = new Vector3[1];
                    range[0] = new Vector3(CommonMethods.TOROKKO_SIZE.X * 4 + CommonMethods.DIST_ATTACK_TOROKKO, CommonMethods.TOROKKO_SIZE.Y, CommonMethods.ROAD_WIDTH);
                    break;

                case HitAreaType.MY_TEAN_ONESIDE:
                case HitAreaType.MY_TEAN_TREASURE_OWNER:
                case HitAreaType.ONE_TARGET_SEARCH:
                case HitAreaType.ALL_TEAM:
                case HitAreaType.ALL_TEAM_EXCEPT_MINE:
                    // Sphere-based types share one value, half the vehicle length on every axis. A
                    // TOROKKO_SIZE.X of 10 gives (5, 5, 5).
                    range = new Vector3[1];
                    range[0] = new Vector3(CommonMethods.TOROKKO_SIZE.X / 2, CommonMethods.TOROKKO_SIZE.X / 2, CommonMethods.TOROKKO_SIZE.X / 2);
                    break;
            }
            return range;
        }

        /// <summary>
        /// コマンド実行当たり判定領域作成
        /// </summary>
        /// <returns>当たり判定領域情報</returns>
        /// <param name="commandId">指令ID</param>
        /// <param name="range">当たり判定サイズ</param>
        /// <param name="addRange">従来ヒット位置加算数値</param>
        /// <param name="createType">ヒット判定作成タイプ</param>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        /// <param name="targetTeam">ターゲットチーム</param>
        /// <param name="createAreaList">当たり判定生成リスト</param>
        public List<CreateHitArea> GetCreateHitArea(CommandID commandId, Vector3[] range, float addRange, CreateAreaType createType, TeamCtrl myTeam, Player myPlayer, TeamCtrl targetTeam, List<CreateHitArea> createAreaList = null)
        {
            // A supplied list is appended to and returned. Otherwise a new list is made.
            if (createAreaList == null)
            {
                createAreaList = new List<CreateHitArea>();
            }

            // Each case adds at most one area. The SHORT_RANGE_YOURSIDE and MIDDLE_RANGE_YOURSIDE
            // types reuse the long and near-back-long builders. Several builders ignore range and
            // size the box themselves.
            switch (createType)
            {
                case CreateAreaType.YOUR_TEAM_ONESIDE:
                    createAreaList.Add(GetCreateTypeMyTeamOneSideRangeAdjust(myTeam, myPlayer,range[0]));
                    break;
                case CreateAreaType.MY_TEAM:
                    createAreaList.Add(GetCreateTypeMyTeamRangeAdjust(myTeam, myPlayer,range[0]));
                    break;
                case CreateAreaType.MY_TEAM_NEAR_FRONT:
                    createAreaList.Add(GetCreateTypeMyTeamNearFrontRangeAdjust(myTeam, myPlayer,range[0]));
                    break;
                case CreateAreaType.MY_TEAM_NEAR_BACK:
                    createAreaList.Add(GetCreateTypeMyTeamNearBackRangeAdjust(myTeam, myPlayer,range[0]));
                    break;
                case CreateAreaType.MY_TEAM_REMOTE_FRONT_LONG:
                    createAreaList.Add(GetCreateTypeMyTeamRemoteFrontLongRangeAdjust(myTeam, myPlayer,range[0]));
                    break;
                case CreateAreaType.MY_TEAM_REMOTE_BACK_LONG:
                    createAreaList.Add(GetCreateTypeMyTeamRemoteBackLongRangeAdjust(myTeam, myPlayer,range[0]));
                    break;
                case CreateAreaType.MY_TEAM_SHORT_RANGE:
                    createAreaList.Add(GetCreateTypeMyTeamShortRange(myTeam, myPlayer));
                    break;
                case CreateAreaType.MY_TEAM_MIDDLE_RANGE:
                    createAreaList.Add(GetCreateTypeMyTeamMiddleRange(myTeam, myPlayer));
                    break;
                case CreateAreaType.MY_TEAM_LONG_RANGE:
                case CreateAreaType.MY_TEAM_SHORT_RANGE_YOURSIDE:
                    createAreaList.Add(GetCreateTypeMyTeamLongRange(myTeam, myPlayer));
                    break;
                case CreateAreaType.MY_TEAM_SUPER_LONG_RANGE:
                    createAreaList.Add(GetCreateTypeMyTeamSuperLongRange(myTeam, myPlayer));
                    break;
                case CreateAreaType.MY_TEAM_NEAR_FRONT_LONG:
                    createAreaList.Add(GetCreateTypeMyTeamNearFrontLongRange(myTeam, myPlayer));
                    break;
                case CreateAreaType.MY_TEAM_NEAR_FRONT_SUPER_LONG:
                    createAreaList.Add(GetCreateTypeMyTeamNearFrontSuperLongRange(myTeam, myPlayer));
                    break;
                case CreateAreaType.MY_TEAM_NEAR_BACK_LONG:
                case CreateAreaType.MY_TEAM_MIDDLE_RANGE_YOURSIDE:
                    createAreaList.Add(GetCreateTypeMyTeamNearBackLongRange(myTeam, myPlayer));
                    break;
                case CreateAreaType.MY_TEAM_NEAR_BACK_SUPER_LONG:
                    createAreaList.Add(GetCreateTypeMyTeamNearBackSuperLongRange(myTeam, myPlayer));
                    break;
                case CreateAreaType.MY_TEAM_REMOTE_FRONT_LONG_ALL:
                    createAreaList.Add(GetCreateTypeMyTeamRemoteFrontLongRange(myTeam, myPlayer));
                    break;
                case CreateAreaType.MY_TEAM_REMOTE_BACK_LONG_ALL:
                    createAreaList.Add(GetCreateTypeMyTeamRemoteBackLongRange(myTeam, myPlayer));
                    break;
                // An unknown type adds nothing, but the widening loop below still runs over any
                // entries already in the list.
                default:
                    // 範囲タイプが存在していないのはサーバーのエラー、そのまま通しで進める 
                    break;
            }

            // 各ヒットエリアに拡張に伴う範囲をプラスする
            for (int i = 0; i < createAreaList.Count; i++)
            {
                CreateHitArea area = new CreateHitArea();
                area.position = createAreaList[i].position;
                // Only X grows. A range of (10, 3, 4) with addRange 2 becomes (12, 3, 4), and the
                // position is kept.
                area.range = new Vector3(createAreaList[i].range.X + addRange, createAreaList[i].range.Y, createAreaList[i].range.Z);

                // The entry is replaced with a freshly built area rather than edited in place.
                createAreaList[i] = area;
            }

            return createAreaList;
        }

        /// <summary>
        /// 生成位置 自チーム基準 片方制威力調整.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        /// <param name="range">当たり判定サイズ</param>
        private CreateHitArea GetCreateTypeMyTeamOneSideRangeAdjust(TeamCtrl myTeam, Player myPlayer, Vector3 range)
        {
            // A null team yields a default area with no position or range set by this method.
            // Every builder below follows the same rule.
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }


            // 位置設定
            ret.position = myTeam.mVehicle.mPosition + myTeam.mVehicle.mCollisionPosition;

            // 幅
            ret.range = new Vector3(
                    (CommonMethods.ATTACK_RANGE.X),
                (CommonMethods.ATTACK_RANGE.Y),
                (CommonMethods.ATTACK_RANGE.Z * 2 + CommonMethods.TOROKKO_SIZE.Z)
                );


            return ret;
        }

        /// <summary>
        /// 生成位置 自チーム基準 威力調整.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        /// <param name="range">当たり判定サイズ</param>
        private CreateHitArea GetCreateTypeMyTeamRangeAdjust(TeamCtrl myTeam, Player myPlayer, Vector3 range)
        {
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }

            // 位置設定
            ret.position = myTeam.mVehicle.mPosition + myTeam.mVehicle.mCollisionPosition;

            // 指令マスター：Zは0固定
            ret.position.Z = 0;

            // The caller-given range is used unchanged.
            ret.range = range;

            return ret;
        }

        /// <summary>
        /// 生成位置 自チーム前衛 威力調整.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        /// <param name="range">当たり判定サイズ</param>
        private CreateHitArea GetCreateTypeMyTeamNearFrontRangeAdjust(TeamCtrl myTeam, Player myPlayer, Vector3 range)
        {
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }

            // 位置設定
            ret.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;

            // 指令マスター：Zは0固定
            ret.position.Z = 0;

            // 位置調整
            ret.position.X += (myTeam.mVehicle.CollisionScale.X + myTeam.mVehicle.CollisionScale.Y) / 2 + range.X / 2;

            ret.range = range;

            return ret;
        }
        /// <summary>
        /// 生成位置 自チーム後衛 威力調整.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        /// <param name="range">当たり判定サイズ</param>
        private CreateHitArea GetCreateTypeMyTeamNearBackRangeAdjust(TeamCtrl myTeam, Player myPlayer, Vector3 range)
        {
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }

            // 位置設定
            ret.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;

            // 指令マスター：Zは0固定
            ret.position.Z = 0;

            // 位置調整
            ret.position.X -= (myTeam.mVehicle.CollisionScale.X + myTeam.mVehicle.CollisionScale.Y) / 2 + range.X / 2;

            ret.range = range;

            return ret;
        }

        /// <summary>
        ///  生成位置 自チーム近範囲.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        private CreateHitArea GetCreateTypeMyTeamShortRange(TeamCtrl myTeam, Player myPlayer)
        {
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }

            // 位置設定
            ret.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;

            // 指令マスター：Zは0固定
            ret.position.Z = 0;

            // A fixed box centred on the vehicle, two vehicle lengths plus the attack gap, the
            // same size as PATAPATAPATA_4. The range argument is not read.
            ret.range = new Vector3(CommonMethods.TOROKKO_SIZE.X * 2 + CommonMethods.DIST_ATTACK_TOROKKO, CommonMethods.TOROKKO_SIZE.Y, CommonMethods.ROAD_WIDTH);

            return ret;
        }

        /// <summary>
        ///  生成位置 自チーム中範囲.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        private CreateHitArea GetCreateTypeMyTeamMiddleRange(TeamCtrl myTeam, Player myPlayer)
        {
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }

            // 位置設定
            ret.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;

            // 指令マスター：Zは0固定
            ret.position.Z = 0;

            // Three vehicle lengths plus the gap in total. A TOROKKO_SIZE.X of 10 and a
            // DIST_ATTACK_TOROKKO of 4 give 34, matching WAN_WAN_WAN_WAN_3.
            ret.range = new Vector3(
                    CommonMethods.TOROKKO_SIZE.X + CommonMethods.TOROKKO_SIZE.X * 1 * 2 + CommonMethods.DIST_ATTACK_TOROKKO,
                    CommonMethods.TOROKKO_SIZE.Y,
                    CommonMethods.ROAD_WIDTH);


            return ret;
        }

        /// <summary>
        ///  生成位置 自チーム長範囲.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        private CreateHitArea GetCreateTypeMyTeamLongRange(TeamCtrl myTeam, Player myPlayer)
        {
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }

            // 位置設定
            ret.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;

            // 指令マスター：Zは0固定
            ret.position.Z = 0;

            // The vehicle length plus one and a half lengths on each side, plus the gap. The
            // example values give 10 + 30 + 4 = 44.
            ret.range = new Vector3(
                    CommonMethods.TOROKKO_SIZE.X + CommonMethods.TOROKKO_SIZE.X * 1.5f * 2 + CommonMethods.DIST_ATTACK_TOROKKO,
                    CommonMethods.TOROKKO_SIZE.Y,
                    CommonMethods.ROAD_WIDTH);


            return ret;
        }

        /// <summary>
        ///  生成位置 自チーム超長範囲.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        private CreateHitArea GetCreateTypeMyTeamSuperLongRange(TeamCtrl myTeam, Player myPlayer)
        {
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }

            // 位置設定
            ret.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;

            // 指令マスター：Zは0固定
            ret.position.Z = 0;

            // The vehicle length plus two lengths on each side, plus the gap. The example values
            // give 54, the widest of these centred boxes.
            ret.range = new Vector3(
                    CommonMethods.TOROKKO_SIZE.X + CommonMethods.TOROKKO_SIZE.X * 2 * 2 + CommonMethods.DIST_ATTACK_TOROKKO,
                    CommonMethods.TOROKKO_SIZE.Y,
                    CommonMethods.ROAD_WIDTH);


            return ret;
        }

        /// <summary>
        ///  生成位置 自チーム前長範囲.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        private CreateHitArea GetCreateTypeMyTeamNearFrontLongRange(TeamCtrl myTeam, Player myPlayer)
        {
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }

            // 位置設定
            ret.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;

            // 指令マスター：Zは0固定
            ret.position.Z = 0;

            // The range must be set before the shift below, because the offset reads ret.range.X.
            // The example values give 15 + 2 = 17.
            ret.range = new Vector3(
                CommonMethods.TOROKKO_SIZE.X * 1.5f + CommonMethods.DIST_ATTACK_TOROKKO / 2,
                CommonMethods.TOROKKO_SIZE.Y,
                CommonMethods.ROAD_WIDTH);

            // 位置調整
            ret.position.X += (myTeam.mVehicle.CollisionScale.X + myTeam.mVehicle.CollisionScale.Y) / 2 + ret.range.X / 2;

            return ret;
        }

        /// <summary>
        ///  生成位置 自チーム前超長範囲.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        private CreateHitArea GetCreateTypeMyTeamNearFrontSuperLongRange(TeamCtrl myTeam, Player myPlayer)
        {
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }

            // 位置設定
            ret.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;

            // 指令マスター：Zは0固定
            ret.position.Z = 0;

            // Same forward placement with a wider box of two vehicle lengths plus half the gap,
            // which is 22 with the example values.
            ret.range = new Vector3(
                CommonMethods.TOROKKO_SIZE.X * 2 + CommonMethods.DIST_ATTACK_TOROKKO / 2,
                CommonMethods.TOROKKO_SIZE.Y,
                CommonMethods.ROAD_WIDTH);

            // 位置調整
            ret.position.X += (myTeam.mVehicle.CollisionScale.X + myTeam.mVehicle.CollisionScale.Y) / 2 + ret.range.X / 2;

            return ret;
        }

        /// <summary>
        ///  生成位置 自チーム後長範囲.
        /// </summary>
        /// <returns>ヒット判定作成情報</returns>
        /// <param name="myTeam">自チーム</param>
        /// <param name="myPlayer">自プレイヤー</param>
        private CreateHitArea GetCreateTypeMyTeamNearBackLongRange(TeamCtrl myTeam, Player myPlayer)
        {
            CreateHitArea ret = new CreateHitArea();

            if (myTeam == null)
            {
                return ret;
            }

            // 位置設定
            ret.position = myTeam.mVehicle.Position + myTeam.mVehicle.mCollisionPosition;

            // 指令マスター：Zは0固定
            ret.position.Z = 0;

            // Same size as the near-front-long box, but the centre is shifted backward so the area
            // lies behind the vehicle.
            ret.range = new Vector3(
                CommonMethods.TOROKKO_SIZE.X * 1.5f + CommonMethods.DIST_ATTACK_TOROKKO / 2,
                CommonMethods.TOROKKO_SIZE.Y,
                CommonMethods.ROAD_WIDTH);

            // 位置調整
            ret.position.X -= (myTeam.mVehicle.CollisionScale.X + myTeam.mVehicle.CollisionScale.Y) / 2 + ret.range.X / 2;

            return ret;
        }
    }
}
