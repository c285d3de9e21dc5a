/*
 * Keeps a per-process table of command-object settings. Each entry is an immutable
 * MstCommandObjectInfo holding display scale and rotation, collision type, offset, scale and
 * rotation, two timing counts, a move type, three flags and a hit-area shape. The single shared
 * MstCommandObjectData.Instance owns a dictionary keyed by uint. Set clears it and refills it with
 * entries written out in the code, and GetData casts a CommandObjectID to uint and looks it up.
 * Set has to run before GetData, because until then the dictionary is empty and every lookup falls
 * back to a default MstCommandObjectInfo.
 */
using System;
using System.Collections.Generic;

namespace ASBattleMasterData
{
    /// <summary>
    /// オブジェクトのスケールや回転を管理するクラス
    /// </summary>
    public struct MstCommandObjectInfo
    {

        #region メンバ変数
        /// <summary>
        /// コマンドオブジェクトのID
        /// </summary>
        private readonly CommandObjectID mCommandObjectId;

        /// <summary>
        /// 種類
        /// </summary>
        private readonly CommandObjectType mType;
        /// <summary>
        /// Xスケール
        /// </summary>
        private readonly float mScaleX;
        /// <summary>
        /// Yスケール
        /// </summary>
        private readonly float mScaleY;
        /// <summary>
        /// Zスケール
        /// </summary>
        private readonly float mScaleZ;
        /// <summary>
        /// Xの回転
        /// </summary>
        private readonly float mRotateX;
        /// <summary>
        /// Yの回転
        /// </summary>
        private readonly float mRotateY;
        /// <summary>
        /// Zの回転
        /// </summary>
        private readonly float mRotateZ;

        /// <summary>
        /// 衝突判定の種類
        /// </summary>
        private readonly byte mCollisionType;
        /// <summary>
        /// 衝突判定のオフセットX
        /// </summary>
        private readonly float mCollisionOffsetX;
        /// <summary>
        /// 衝突判定のオフセットY
        /// </summary>
        private readonly float mCollisionOffsetY;
        /// <summary>
        /// 衝突判定のオフセットZ
        /// </summary>
        private readonly float mCollisionOffsetZ;
        /// <summary>
        /// 衝突判定のスケールX
        /// </summary>
        private readonly float mCollisionScaleX;
        /// <summary>
        /// 衝突判定のスケールY
        /// </summary>
        private readonly float mCollisionScaleY;
        /// <summary>
        /// 衝突判定のスケールZ
        /// </summary>
        private readonly float mCollisionScaleZ;
        /// <summary>
        /// 衝突判定の回転X
        /// </summary>
        private readonly float mCollisionRotateX;
        /// <summary>
        /// 衝突判定の回転Y
        /// </summary>
        private readonly float mCollisionRotateY;
        /// <summary>
        /// 衝突判定の回転Z
        /// </summary>
        private readonly float mCollisionRotateZ;

        /// <summary>
        /// 破壊されるまで何秒待つか
        /// </summary>
        private readonly short mWaitCount;
		/// <summary>
		/// 破壊されるまで何秒待つか
		/// </summary>
		private readonly short mBreakCount;
        /// <summary>
        /// オブジェクトの移動方法
        /// </summary>
        private readonly ushort mMoveType;
        /// <summary>
        /// キャラクタにぶつかった場合、消去フラグ
        /// </summary>
        private readonly bool mLookResultBreakFlg;
        /// <summary>
        /// 結果を見る
        /// </summary>
        private readonly bool mLookResultHitTeamFlg;

        /// <summary>
        /// This is returned by IsShadow. The key 0 and key 10 entries set it false, and every other
        /// table entry sets it true.
        /// </summary>
        private readonly bool mIsShadow;

        /// <summary>
        /// ヒットする当たり判定の形状
        /// </summary>
        private readonly HitAreaType mHitAreaType;

        #endregion

        #region プロパティ

        public CommandObjectType Type
        {
            get { return this.mType; }
        }

        public float ScaleX
        {
            get { return this.mScaleX; }
        }

        public float ScaleY
        {
            get { return this.mScaleY; }
        }

        public float ScaleZ
        {
            get { return this.mScaleZ; }
        }

        public float RotateX
        {
            get { return this.mRotateX; }
        }

        public float RotateY
        {
            get { return this.mRotateY; }
        }

        public float RotateZ
        {
            get { return this.mRotateZ; }
        }

        /// <summary>
        /// This is a raw byte code. The table uses 1, 2 and 4, and this struct gives those values
        /// no names.
        /// </summary>
        public byte CollisionType
        {
            get { return this.mCollisionType; }
        }

        public float CollisionOffsetX
        {
            get { return this.mCollisionOffsetX; }
        }

        public float CollisionOffsetY
        {
            get { return this.mCollisionOffsetY; }
        }

        public float CollisionOffsetZ
        {
            get { return this.mCollisionOffsetZ; }
        }

        public float CollisionScaleX
        {
            get { return this.mCollisionScaleX; }
        }

        public float CollisionScaleY
        {
            get { return this.mCollisionScaleY; }
        }

        public float CollisionScaleZ
        {
            get { return this.mCollisionScaleZ; }
        }

        public float CollisionRotateX
        {
            get { return this.mCollisionRotateX; }
        }

        public float CollisionRotateY
        {
            get { return this.mCollisionRotateY; }
        }

        public float CollisionRotateZ
        {
            get { return this.mCollisionRotateZ; }
        }

        public short WaitCount
        {
            get { return this.mWaitCount; }
        }

		public short BreakCount
		{
			get { return this.mBreakCount; }
		}

        /// <summary>
        /// The table uses 0, 13 and 14 here, and the value is passed through unchanged.
        /// </summary>
        public ushort MoveType
        {
            get { return this.mMoveType; }
        }

        public bool LookResultBreakFlg
        {
            get { return this.mLookResultBreakFlg; }
        }

        public bool LookResultHitTeamFlg
        {
            get { return this.mLookResultHitTeamFlg; }
        }

        public bool IsShadow
        {
            get { return this.mIsShadow; }
        }

        public HitAreaType HitAreaType
        {
            get { return this.mHitAreaType; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Copies each argument into its field unchanged, except the wait count. It does no
        /// validation, so any scale, rotation or count comes out of the getters as given.
        /// </summary>
        public MstCommandObjectInfo(
             CommandObjectID id
            , CommandObjectType type
            , float scaX
            , float scaY
            , float scaZ
            , float rotX
            , float rotY
            , float rotZ
            , byte colType
            , float colOffX
            , float colOffY
            , float colOffZ
            , float colScaX
            , float colScaY
            , float colScaZ
            , float colRotX
            , float colRotY
            , float colRotZ
            , short waitCount
            , short breakCount
            , ushort moveType
            , bool lookResultBreakFlg
            , bool lookResultHitTeamFlg
            , bool isShadow
            , HitAreaType hitType
            )
        {
            this.mCommandObjectId = id;
            this.mType = type;
            this.mScaleX = scaX;
            this.mScaleY = scaY;
            this.mScaleZ = scaZ;
            this.mRotateX = rotX;
            this.mRotateY = rotY;
            this.mRotateZ = rotZ;
            this.mCollisionType = colType;
            this.mCollisionOffsetX = colOffX;
            this.mCollisionOffsetY = colOffY;
            this.mCollisionOffsetZ = colOffZ;
            this.mCollisionScaleX = colScaX;
            this.mCollisionScaleY = colScaY;
            this.mCollisionScaleZ = colScaZ;
            this.mCollisionRotateX = colRotX;
            this.mCollisionRotateY = colRotY;
            this.mCollisionRotateZ = colRotZ;
            // The stored count is one more than the argument, so every table entry passes 0 and
            // WaitCount reads 1. The addition is done in int and cast back to short, so an
            // argument of 32767 wraps to -32768 in an unchecked context.
            this.mWaitCount = (short)(waitCount+1);
			// Unlike WaitCount, BreakCount is stored without adjustment.
			this.mBreakCount = breakCount;
            this.mMoveType = moveType;
            this.mLookResultBreakFlg = lookResultBreakFlg;
            this.mLookResultHitTeamFlg = lookResultHitTeamFlg;
            this.mIsShadow = isShadow;
            this.mHitAreaType = hitType;
        }
        #endregion
    }




    /// <summary>
    /// マスタデータ管理クラス
    /// </summary>
    public class MstCommandObjectData
    {
        #region メンバ変数

        /// <summary>
        /// インスタンス
        /// </summary>
        public static MstCommandObjectData Instance = new MstCommandObjectData();

        /// <summary>
        /// The key is the numeric value of a CommandObjectID, and the value is the settings struct.
        /// Because it is a struct, reading it through the indexer returns a copy.
        /// </summary>
        private Dictionary<uint, MstCommandObjectInfo> mMstCommandObjectInfoList = new Dictionary<uint, MstCommandObjectInfo>();

        #endregion

        /// <summary>
        /// The constructor is private, so Instance is the only object of this type and all callers
        /// share its dictionary.
        /// </summary>
        private MstCommandObjectData() { }

        #region メンバ関数

        /// <summary>
        /// 設定処理
        /// </summary>
        /// <param name="jsonData">json文字列</param>
        /// <returns>成否</returns>
        public bool Set(string jsonData)
        {
            // Clearing first makes Set repeatable. Dictionary.Add throws ArgumentException on a
            // key that is already present, so a second call would otherwise fail on key 0.
            this.mMstCommandObjectInfoList.Clear();
            // 配置なし
            this.mMstCommandObjectInfoList.Add(0u, new MstCommandObjectInfo(CommandObjectID.NONE, CommandObjectType.NONE, 0, 0, 0, 0, 0, 0, 0, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0, 0, 0, false, false, false, HitAreaType.NONE));

            // LANDMINE is the only entry with collision type 4, collision offset Y of 0.5,
            // collision scale of 1 by 4.5 by 4.5, collision rotation 0 on each axis, break count
            // 1, move type 0 and HitAreaType.NONE.
            this.mMstCommandObjectInfoList.Add(10u, new MstCommandObjectInfo(CommandObjectID.LANDMINE, CommandObjectType.NONE, 1f, 1f, 1f
                , 0, 0, 0
                , 4, 0, 0.5f, 0, 1f, 4.5f, 4.5f, 0, 0, 0
                , 0
                , 1        // 破壊されるまで何秒待つか
				, 0
				, true, false, false, HitAreaType.NONE));

            // Keys 13, 14, 15, 17, 18, 19 and 20 share one layout: collision type 2, zero
            // collision offset, collision scale and rotation of 1 on each axis, wait 0, break
            // count 1, move type 13, flags true/false/true and HitAreaType.SHORT_SPHERE. They
            // differ only in ID, in object type (HIT_GROUND for 13 and 15, HIT_TEAM for the rest)
            // and in key 20's collision scale of 1.4.
            this.mMstCommandObjectInfoList.Add(13u, new MstCommandObjectInfo(CommandObjectID.BOMB, CommandObjectType.HIT_GROUND, 1f, 1f, 1f
                , 0, 0, 0
                , 2, 0, 0, 0, 1f, 1f, 1f, 1f, 1f, 1f
                , 0, 1
                , 13
				, true, false, true, HitAreaType.SHORT_SPHERE));

            this.mMstCommandObjectInfoList.Add(14u, new MstCommandObjectInfo(CommandObjectID.PARALYSIS_BOMB, CommandObjectType.HIT_TEAM, 1f, 1f, 1f
                , 0, 0, 0
                , 2, 0, 0, 0, 1f, 1f, 1f, 1f, 1f, 1f
                , 0, 1
                , 13
				, true, false, true, HitAreaType.SHORT_SPHERE));

            this.mMstCommandObjectInfoList.Add(15u, new MstCommandObjectInfo(CommandObjectID.POISON_BOMB, CommandObjectType.HIT_GROUND, 1f, 1f, 1f
                , 0, 0, 0
                , 2, 0, 0, 0, 1f, 1f, 1f, 1f, 1f, 1f
                , 0, 1
                , 13
				, true, false, true, HitAreaType.SHORT_SPHERE));

            // Keys 16, 21, 22, 23 and 24 form the area group: collision type 1, collision scale Y
            // of 2.5 and Z of 11.0, with X of 11.2, 8.4, 5.6, 5.6 and 11.2 in key order, move type
            // 14 and HitAreaType.NONE. Break counts are 5000, except 10000 for key 21 and 15000
            // for key 23; all fit in a short, whose limit is 32767.
            this.mMstCommandObjectInfoList.Add(16u, new MstCommandObjectInfo(CommandObjectID.SONG_ARIA, CommandObjectType.AREA_EFFECT_SERVER, 1f, 1f, 1f
                , 0, 0, 0
                , 1, 0, 0, 0, 11.2f, 2.5f, 11.0f, 1f, 1f, 1f
                , 0, 5000
                , 14
				, true, false, true, HitAreaType.NONE));

            this.mMstCommandObjectInfoList.Add(17u, new MstCommandObjectInfo(CommandObjectID.THUNDER_BALL, CommandObjectType.HIT_TEAM, 1f, 1f, 1f
                , 0, 0, 0
                , 2, 0, 0, 0, 1f, 1f, 1f, 1f, 1f, 1f
                , 0, 1
                , 13
				, true, false, true, HitAreaType.SHORT_SPHERE));

            this.mMstCommandObjectInfoList.Add(18u, new MstCommandObjectInfo(CommandObjectID.ROCK, CommandObjectType.HIT_TEAM, 1f, 1f, 1f
                , 0, 0, 0
                , 2, 0, 0, 0, 1f, 1f, 1f, 1f, 1f, 1f
                , 0, 1
                , 13
				, true, false, true, HitAreaType.SHORT_SPHERE));

            this.mMstCommandObjectInfoList.Add(19u, new MstCommandObjectInfo(CommandObjectID.PARALYSIS_PORTION, CommandObjectType.HIT_TEAM, 1f, 1f, 1f
                , 0, 0, 0
                , 2, 0, 0, 0, 1f, 1f, 1f, 1f, 1f, 1f
                , 0, 1
                , 13
				, true, false, true, HitAreaType.SHORT_SPHERE));

            this.mMstCommandObjectInfoList.Add(20u, new MstCommandObjectInfo(CommandObjectID.TOMAHAWK, CommandObjectType.HIT_TEAM, 1f, 1f, 1f
                , 0, 0, 0
                , 2, 0, 0, 0, 1.4f, 1.4f, 1.4f, 1f, 1f, 1f
                , 0, 1
                , 13
				, true, false, true, HitAreaType.SHORT_SPHERE));

            // This is the only entry of type AREA_DAMAGE; the other area entries are
            // AREA_EFFECT_SERVER.
            this.mMstCommandObjectInfoList.Add(21u, new MstCommandObjectInfo(CommandObjectID.BURNING_WAVE, CommandObjectType.AREA_DAMAGE, 1f, 1f, 1f
                , 0, 0, 0
                , 1, 0, 0, 0, 8.4f, 2.5f, 11.0f, 1f, 1f, 1f
                , 0, 10000
                , 14
				, true, false, true, HitAreaType.NONE ));

            this.mMstCommandObjectInfoList.Add(22u, new MstCommandObjectInfo(CommandObjectID.DRAGON_SHOUT, CommandObjectType.AREA_EFFECT_SERVER, 1f, 1f, 1f
                , 0, 0, 0
                , 1, 0, 0, 0, 5.6f, 2.5f, 11.0f, 1f, 1f, 1f
                , 0, 5000
                , 14
				, true, false, true, HitAreaType.NONE));

            this.mMstCommandObjectInfoList.Add(23u, new MstCommandObjectInfo(CommandObjectID.SHIELD_FREEZING_ZONE, CommandObjectType.AREA_EFFECT_SERVER , 1f, 1f, 1f
                , 0, 0, 0
                , 1, 0, 0, 0, 5.6f, 2.5f, 11.0f, 1f, 1f, 1f
                , 0, 15000
                , 14
				, true, false, true, HitAreaType.NONE));

            this.mMstCommandObjectInfoList.Add(24u, new MstCommandObjectInfo(CommandObjectID.WINDSTORM, CommandObjectType.AREA_EFFECT_SERVER, 1f, 1f, 1f
                , 0, 0, 0
                , 1, 0, 0, 0, 11.2f, 2.5f, 11.0f, 1f, 1f, 1f
                , 0, 5000
                , 14
				, true, false, true, HitAreaType.NONE));

            // This is the sole return, so Set reports true on every call that does not throw.
            return true;
        }

        //ここは、コマンドオブジェクト情報のマスタを取得するとき呼ばれる。

        public MstCommandObjectInfo GetData(CommandObjectID cmdObjId)
        {
            // A missing key makes the indexer throw KeyNotFoundException. The catch turns that
            // into a default value instead of passing the exception to the caller.
            try
            {
                // The lookup succeeds only when the enum's numeric value equals a key added in
                // Set. For example, an ID whose value is 11 matches no entry and falls through to
                // the catch.
                uint slotId = (uint)cmdObjId;
                return this.mMstCommandObjectInfoList[slotId];
            }
            catch (Exception)
            {
                // The default struct differs from the key 0 entry. Every field is zero, false or
                // the enum's zero value, so its WaitCount is 0, while the key 0 entry, built
                // through the constructor, has WaitCount 1. The return value carries no separate
                // not-found signal.
                return (new MstCommandObjectInfo());
            }
        }
        #endregion
    }
}
