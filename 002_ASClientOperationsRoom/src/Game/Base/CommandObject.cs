/*
 * Holds the state of a reusable command object: its index, master-data ID and type, wait and break
 * counters, owning team and user, movement, and the transform and collision vectors inherited from
 * ModelObject. Init resets every field for reuse. Set then fills the fields from one of two
 * sources. A CommandObjectSetData is used for local creation, and any all-zero vector in it falls
 * back to master-data values. An EventCommandObjectSync is received state and is copied as is.
 * Both paths finish by taking the collision type from master data and calling the base Set. During
 * play, Offset shifts the object along X and reports when it leaves the loaded range.
 * GetEventCommandObjectSync packs the state into a sync event that Set can read back.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Event;
using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// コマンドオブジェクトクラス
    /// </summary>
    public class CommandObject : ModelObject
    {
        /// <summary>
        /// mIndex identifies this object instance, while mId is the key used for every master-data
        /// lookup in Set.
        /// </summary>
        public uint mIndex;
        public CommandObjectID mId;
        public CommandObjectType mType;
        public ActivateBaseData mActiveData;
        /// <summary>
        /// Both counters start from the master WaitCount and BreakCount on local creation. On
        /// receipt they are taken from the sync event, so a synced object keeps its current counts
        /// instead of restarting.
        /// </summary>
        public short mWaitCounter;
        public short mBreakCounter;
        public MoveType mMoveType;
        public MoveBaseData mMoveData;
        /// <summary>
        /// The constructor creates this list once, and Init only clears it, so the same list
        /// instance survives reuse. Set never fills it.
        /// </summary>
        public List<TeamCtrl> mHitTeamList;
        public ulong mSetTeamId;
        public ulong mSetUserId;
        public ulong mTargetTeamId;
        public RemoveCondition mRemoveCon;
        // オブジェクト個別情報
        public Object mCommandObjectData;
        // エリア情報が無い場合、セットしない
        public bool mHideFlg;

        #region プロパティ
        public uint CommandObjectIndex { get { return mIndex; } }
        public CommandObjectID CommandObjectId { get { return mId; } }
        public CommandObjectType Type { get { return mType; } }
        public short WaitCounter { get { return mWaitCounter; } }
        public short BreakCounter { get { return mBreakCounter; } }
        public MoveType MoveType { get { return mMoveType; } }
        public ulong TeamId { get { return mSetTeamId; } }
        public ulong UserId { get { return mSetUserId; } }
        public ulong TargetTeamId { get { return mTargetTeamId; } }
        public RemoveCondition RemoveCon { get { return mRemoveCon; } }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommandObject()
        {
            this.mHitTeamList = new List<TeamCtrl>();
            this.mActiveData = null;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            // Init returns early when the object is already in the INIT reuse state. The field
            // reset and base.Init then run only once per reuse cycle.
            if (this.ReuseState == ReuseState.INIT) return;

            this.mIndex = 0;
            this.mId = CommandObjectID.NONE;
            this.mType = CommandObjectType.NONE;
            this.mWaitCounter = 0;
            this.mBreakCounter = 0;
            this.mHitTeamList.Clear();
            this.mMoveData = null;
            this.mMoveType = Base.MoveType.NONE; //移動なし
            this.mActiveData = null;
            this.mSetTeamId = 0;
            this.mSetUserId = 0;
            this.mTargetTeamId = 0;
            this.mRemoveCon = RemoveCondition.NONE;
            this.mHideFlg = false;
            this.mCommandObjectData = null;

            // 継承先を呼ぶ
            base.Init();
        }

        /// <summary>
        /// セット
        /// </summary>
        /// <param name="value">セットするデータ</param>
        public override bool Set(object value = null)
        {
            // Null input returns false without changing any field or calling base.Set.
            if (value == null) return false;

            // The types are compared exactly, so a subclass of either data type matches neither
            // branch. In that case only the collision type is refreshed and base.Set runs with the
            // old field values.
            if (value.GetType() == typeof(CommandObjectSetData))
            {
                CommandObjectSetData data = (CommandObjectSetData)value;

                this.mId = data.commandObjectId;
                // The master record is used without a check, so the ID must exist in
                // MstCommandObjectData.
                MstCommandObjectInfo CommandObjectInfoData = MstCommandObjectData.Instance.GetData(this.mId);
                this.mIndex = data.commandObjectIndex;
                this.mType = CommandObjectInfoData.Type;
                this.mActiveData = data.activateData;
                this.mWaitCounter = CommandObjectInfoData.WaitCount;
                this.mBreakCounter = CommandObjectInfoData.BreakCount;
                this.mMoveType = (MoveType)CommandObjectInfoData.MoveType;
                this.mSetTeamId = data.teamId;
                this.mSetUserId = data.userId;
                this.mTargetTeamId = data.targetTeamId;
                // Position has no fallback, so a zero position is taken literally.
                this.mPosition = data.position;
                // スケール値が0だった場合、データ登録値を参照する
                if (Vector3.ZERO == data.scale)
                {
                    // Only an exact all-zero vector counts as "not given", and then all three
                    // components come from master data. A scale of (0,0,0) therefore cannot be
                    // requested, while (0,1,0) is kept unchanged. The same rule applies to rotate,
                    // collision position, collision scale and collision rotate below.
                    this.mScale.X = MstCommandObjectData.Instance.GetData(this.mId).ScaleX;
                    this.mScale.Y = MstCommandObjectData.Instance.GetData(this.mId).ScaleY;
                    this.mScale.Z = MstCommandObjectData.Instance.GetData(this.mId).ScaleZ;
                }
                else
                {
                    this.mScale = data.scale;
                }
                // 回転値が0だった場合、データ登録値を参照する
                if (Vector3.ZERO == data.rotate)
                {
                    this.mRotate.X = MstCommandObjectData.Instance.GetData(this.mId).RotateX;
                    this.mRotate.Y = MstCommandObjectData.Instance.GetData(this.mId).RotateY;
                    this.mRotate.Z = MstCommandObjectData.Instance.GetData(this.mId).RotateZ;
                }
                else
                {
                    this.mRotate = data.rotate;
                }
                // 当たり判定位置が0だった場合、データ登録値を参照する
                if (Vector3.ZERO == data.collisionPosition)
                {
                    this.mCollisionPosition.X = MstCommandObjectData.Instance.GetData(this.mId).CollisionOffsetX;
                    this.mCollisionPosition.Y = MstCommandObjectData.Instance.GetData(this.mId).CollisionOffsetY;
                    this.mCollisionPosition.Z = MstCommandObjectData.Instance.GetData(this.mId).CollisionOffsetZ;
                }
                else
                {
                    this.mCollisionPosition = data.collisionPosition;
                }
                // 当たり判定スケールが0だった場合、データ登録値を参照する
                if (Vector3.ZERO == data.collisionScale)
                {
                    this.mCollisionScale.X = MstCommandObjectData.Instance.GetData(this.mId).CollisionScaleX;
                    this.mCollisionScale.Y = MstCommandObjectData.Instance.GetData(this.mId).CollisionScaleY;
                    this.mCollisionScale.Z = MstCommandObjectData.Instance.GetData(this.mId).CollisionScaleZ;
                }
                else
                {
                    this.mCollisionScale = data.collisionScale;
                }
                // 当たり判定回転値が0だった場合、データ登録値を参照する
                if (Vector3.ZERO == data.collisionRotate)
                {
                    this.mCollisionRotate.X = MstCommandObjectData.Instance.GetData(this.mId).CollisionRotateX;
                    this.mCollisionRotate.Y = MstCommandObjectData.Instance.GetData(this.mId).CollisionRotateY;
                    this.mCollisionRotate.Z = MstCommandObjectData.Instance.GetData(this.mId).CollisionRotateZ;
                }
                else
                {
                    this.mCollisionRotate = data.collisionRotate;
                }
                this.mMassRate = data.massRate;
                this.mMoveData = data.moveData;
                this.mCommandObjectData = data.commandObjData;
            }
            else if (value.GetType() == typeof(EventCommandObjectSync))
            {
                // The sync branch copies every vector and both counters straight from the event,
                // with no master-data fallback, so zero values stay zero. Only the type and move
                // type are rebuilt from master data.
                EventCommandObjectSync data = (EventCommandObjectSync)value;

                this.mId = data.commandObjectId;
                MstCommandObjectInfo CommandObjectInfoData = MstCommandObjectData.Instance.GetData(this.mId);
                this.mIndex = data.commandObjectIndex;
                this.mType = CommandObjectInfoData.Type;
                this.mWaitCounter = data.waitCount;
                this.mBreakCounter = data.breakCount;
                this.mMoveType = (MoveType)CommandObjectInfoData.MoveType;
                this.mSetTeamId = data.teamId;
                this.mSetUserId = data.userId;
                this.mTargetTeamId = data.targetTeamId;
                this.mPosition = data.position;
                this.mScale = data.scale;
                this.mRotate = data.rotate;
                this.mCollisionPosition = data.collPosition;
                this.mCollisionScale = data.collScale;
                this.mCollisionRotate = data.collRotate;
                this.mMassRate = data.massRate;
                this.mMoveData = data.moveData;
                this.mCommandObjectData = data.commandObjectData;
            }
            // This runs after either branch, so the collision type always follows mId's master
            // record, even for an object restored from a sync event.
            this.mCollisionType = (CollisionType)MstCommandObjectData.Instance.GetData(this.mId).CollisionType;

            // 継承先を呼ぶ
            return base.Set(value);
        }

        /// <summary>
        /// 解放
        /// </summary>
        public override void Release()
        {
            // 継承先を呼ぶ
            base.Release();
        }
        
        #region コマンドオブジェクト操作に関するメソッド、プロパティ
        /// <summary>
        /// オフセット実行
        /// </summary>
        /// <param name="offsetX">相対オフセットX</param>
        /// <param name="loadBackPosX">ロードバック座標X</param>
        /// <param name="loadFrontPosX">ロードフロント座標X</param>
        /// <param name="removeFlg">除去フラグ</param>
        public void Offset(double offsetX, double loadBackPosX, double loadFrontPosX, out bool removeFlg)
        {
            // X座標移動
            this.mPosition.X -= offsetX;

            // 座標系のみ移動処理
            this.MoveCollisionData(new Vector3(-offsetX, 0, 0));

            // By this point the position has been shifted by -offsetX, and MoveCollisionData has
            // received the same delta so the collision data moves with it. Removal is flagged when
            // X falls outside loadBackPosX..loadFrontPosX or Y falls outside the game's lower and
            // upper borders. Values exactly on a boundary are kept. For example, with X=10 and
            // back=0, offsetX=4 leaves X=6, but offsetX=12 gives X=-2 and sets the flag. Offset
            // only reports this; removing the object is left to the caller.
            removeFlg = false;
            // ロード先座標 または Y座標無効エリアだったら除去
            if (this.Position.X < loadBackPosX ||
                this.Position.X > loadFrontPosX ||
                this.Position.Y < GameParameters.Instance.OutsideAreaBorderLineDown ||
                this.Position.Y > GameParameters.Instance.OutsideAreaBorderLineUp)
            {
                removeFlg = true;
            }
        }
        #endregion

        /// <summary>
        /// EventCommandObjectSync取得
        /// </summary>
        /// <returns>EventCommandObjectSync</returns>
        public EventCommandObjectSync GetEventCommandObjectSync()
        {
            // This builds a fresh event on every call. Move type, hide flag and hit team list are
            // not carried, so a receiver rebuilds type and move type from master data.
            EventCommandObjectSync Data = new EventCommandObjectSync();
            Data.commandObjectIndex = this.mIndex;
            Data.commandObjectId = this.mId;
            Data.position = this.mPosition;
            Data.scale = this.mScale;
            Data.rotate = this.mRotate;
            Data.collPosition = this.mCollisionPosition;
            Data.collScale = this.mCollisionScale;
            Data.collRotate = this.mCollisionRotate;
            Data.teamId = this.mSetTeamId;
            Data.userId = this.mSetUserId;
            Data.targetTeamId = this.mTargetTeamId;
            // The current counters are sent, and Set's sync branch writes them back directly, so a
            // round trip keeps the countdown progress.
            Data.waitCount = this.mWaitCounter;
            Data.breakCount = this.mBreakCounter;
            Data.commandObjectData = this.mCommandObjectData;
            Data.moveData = this.mMoveData;
            Data.massRate = this.mMassRate;

            return Data;
        }
    }
}
