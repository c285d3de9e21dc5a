/*
 * Holds one vehicle's identity, movement, shadow and collision state, and is meant to be reused.
 * Init resets the fields unless ReuseState is already INIT. Set first fills identity from either a
 * VehicleSetData or an EventVehicleBase. It then derives acceleration from GameParameters and the
 * scale, rotation and collision shape from MstVehicleData, and calls base.Set. OffSet and
 * CollisionMove move the position and the collision data together. GetEventVehicleBase and
 * GetEventVehicleSync pack the state into event objects, and a fixed-size ring of OldPositionData
 * entries is cleared by Init and ClearOldPositionList.
 */
namespace ASClientOperations.Room.Game.Base
{
	using System;
	using ASClientOperations.Room.Event;
	using ASBattleMasterData;
	
	/// <summary>
	/// 車両オブジェクト.
	/// </summary>
	public class Vehicle : ModelObject
	{
		/// <summary>
		/// Length of mOldPositionRingArray; the constructor allocates exactly this many entries and
		/// both clearing loops walk all of them.
		/// </summary>
		public static readonly int MAX_OLD_POSITION_STOCK = 180;	// 位置情報保持最大数
		/// <summary>
		/// Multiplier in the GroundHitFrameFlg threshold; the ground counter must reach this value
		/// times MoveVehicleSecounds / Fps.
		/// </summary>
		public static readonly int FIX_GROUND_COUNT_FRAME = 3;		// 接地判定補正フレーム数

		private VehicleID mVehicleId;				// 車両ID
		private ushort mAvatarNo;					// アバター番号
		private int mHp;							// 体力
		private AbilityID mAbilityId;				// アビリティID

		public Vector3 mOldPosition;				// 過去座標(揺れ処理用の状態を示す値)
		public Vector3 mMoveVector;					// 移動ベクトル情報
		public Vector2 mNorAccelVector;				// 加速度ベクトル情報
		public Vector3 mSyncDiffVector;				// 同期座標の距離
		public double mFluctAccelPower;				// 加速度加減情報
		public bool mGroundHitFlg;					// 接地判定ベクトル情報
		public bool mAttitudeFixFlg;				// 姿勢情報補正ベクトル情報
		public double mMoveAttenuationRate;			// 移動減衰量
		public double mMoveAirAttenuationRate;      // 空中での移動減衰量
		public Vector3 mShadowPosition;				// 影座標
		public double mShadowRotate;				// 影回転量
		/// <summary>
		/// Allocated once in the constructor and reused across Init calls, so a pooled vehicle
		/// never reallocates its history.
		/// </summary>
		public OldPositionData[] mOldPositionRingArray;	// 位置情報保持バッファ
		/// <summary>
		/// Reset to 0 wherever the ring is cleared.
		/// </summary>
		public int mOldPositionRingToken;			// 位置情報保持バッファ(トークン)
		public bool mReflectFrameFlg;				// 反射表示フラグ
		public ZLineId mZlineId;					// Z軸区画ID
		public double mBaseAccel;					// 加速度基礎加算値
		public int mMiniDashTriggerIndex;			// ミニダッシュ直前殴り状態
		public double mMaxAccel;					// 最大加速度
		public double mDebugDiffX;					// 同期時のデバッグ用座標差分
		public int mGroundHitCounter;				// 接地判定
		public MoveType mMoveType;					// 移動種別
		/// <summary>
		/// Cleared to null in Init and passed out unchanged in GetEventVehicleSync.
		/// </summary>
		public VehicleMoveBase mMoveData;			// 車両移動情報
		public double mMyGoalPosition;				// ゴールまでの距離を更新
		public bool mEdgeCollision;					// 端衝突判定

		/// <summary>
		/// 車両ID を取得する.
		/// </summary>
		public VehicleID VehicleId
		{
			get {
				return this.mVehicleId;
			}
		}

		/// <summary>
		/// アバター番号 を取得する.
		/// </summary>
		public ushort AvatarNo
		{
			get {
				return this.mAvatarNo;
			}
		}
		
		/// <summary>
		/// 体力 を取得する.
		/// </summary>
		public int HP
		{
			get {
				return this.mHp;
			}
		}
		
		/// <summary>
		/// アビリティID を取得する.
		/// </summary>
		public AbilityID AbilityId
		{
			get {
				return this.mAbilityId;
			}
		}

		/// <summary>
		/// 過去座標 を取得する.
		/// </summary>
		public Vector3 OldPosition
		{
			get {
				return this.mOldPosition;
			}
		}
		
		/// <summary>
		/// 移動ベクトル情報 を取得する.
		/// </summary>
		public Vector3 MoveVector
		{
			get {
				return this.mMoveVector;
			}
		}

		/// <summary>
		/// 加速ベクトル情報 を取得する.
		/// </summary>
		public Vector2 NorAccelVector
		{
			get {
				return this.mNorAccelVector;
			}
		}
		
		/// <summary>
		/// 加速度加減情報 を取得する.
		/// </summary>
		public double AccelPower
		{
			get {
				return this.mFluctAccelPower;
			}
		}

		/// <summary>
		/// 接地判定ベクトル情報 を取得する.
		/// </summary>
		public bool GroundHitFlg
		{
			get {
				return this.mGroundHitFlg;
			}
		}

		/// <summary>
		/// 姿勢情報補正ベクトル情報 を取得する.
		/// </summary>
		public bool AttitudeFixFlg
		{
			get {
				return this.mAttitudeFixFlg;
			}
		}

		/// <summary>
		/// 影座標 を取得する.
		/// </summary>
		public Vector3 ShadowPosition
		{
			get {
				return this.mShadowPosition;
			}
		}
		
		/// <summary>
		/// 影回転量 を取得する.
		/// </summary>
		public double ShadowRotate
		{
			get {
				return this.mShadowRotate;
			}
		}
		
		/// <summary>
		/// 反射表示フラグ を取得する.
		/// </summary>
		public bool ReflectFrameFlg
		{
			get {
				return this.mReflectFrameFlg;
			}
		}

		/// <summary>
		/// 加速度基礎加算値 を取得する.
		/// </summary>
		public double BaseAccel
		{
			get {
				return this.mBaseAccel;
			}
		}

		/// <summary>
		/// 最大加速度 を取得する.
		/// </summary>
		public double MaxAccel
		{
			get {
				return this.mMaxAccel;
			}
		}
		
		/// <summary>
		/// フレーム通過判定 を取得する.
		/// </summary>
		public bool GroundHitFrameFlg
		{
			// Compares mGroundHitCounter with the frame threshold. For example, if
			// MoveVehicleSecounds / Fps gives 2, the threshold is 3 * 2 = 6: a counter of 5
			// returns false and 6 returns true.
			get {
				// 接地が足りない場合
				if ((this.mGroundHitCounter < (FIX_GROUND_COUNT_FRAME * (GameParameters.Instance.MoveVehicleSecounds / GameParameters.Instance.Fps)))) {
					// フレーム未通過
					return false;
				}
				// フレーム通過
				return true;
			}
		}

		/// <summary>
		/// 移動種別 を取得する.
		/// </summary>
		public MoveType MoveType
		{
			get {
				return this.mMoveType;
			}
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public Vehicle()
		{
			mOldPosition = new Vector3();
			mMoveVector = new Vector3();
			mNorAccelVector = new Vector2();
			mSyncDiffVector = new Vector3();
			mShadowPosition = new Vector3();
			
			// Every slot gets its own entry here, so the clearing loops can write fields through
			// the indexer without null checks.
			mOldPositionRingArray = new OldPositionData[MAX_OLD_POSITION_STOCK];
			for(int index = 0; index < MAX_OLD_POSITION_STOCK; index++)
			{
				mOldPositionRingArray[index] = new OldPositionData();
			}
		}

		/// <summary>
		/// 初期化処理を行う.
		/// </summary>
		public override void Init()
		{
			// 初期化済み
			if(this.ReuseState == ReuseState.INIT)
			{
				// Returning here skips both the field reset and base.Init, so repeated Init calls
				// on an already reset object do nothing.
				return;
			}

			// Only identity, movement, ring and flag fields are reset here. The attenuation rates,
			// acceleration values, scale and collision shape are recomputed by Set instead.
			this.mVehicleId = default(VehicleID);		// 車両ID
			this.mAvatarNo = default(ushort);			// アバター番号
			this.mHp = default(int);					// 体力
			this.mAbilityId = default(AbilityID);		// アビリティID

			this.mOldPosition = Vector3.ZERO;			// 過去座標
			this.mMoveVector = Vector3.ZERO;			// 移動ベクトル情報
			this.mNorAccelVector = Vector2.ZERO;		// 加速度ベクトル情報
			this.mSyncDiffVector = Vector3.ZERO;		// 同期座標の距離
			this.mFluctAccelPower = default(double);	// 加速度加減情報
			this.mGroundHitFlg = false;					// 接地判定ベクトル情報
			this.mAttitudeFixFlg = false;				// 姿勢情報補正ベクトル情報
			this.mShadowPosition = Vector3.ZERO;		// 影座標
			this.mMoveType = MoveType.VEHICLE;			// 移動種別
			
			// 位置情報保持バッファの初期化
			for(int index = 0; index < MAX_OLD_POSITION_STOCK; index++)
			{
				// OldPositionData is a struct held in an array, so these assignments update the
				// stored element in place rather than a temporary copy.
				this.mOldPositionRingArray[index].mMoveCount = 0;
				this.mOldPositionRingArray[index].mPosition = Vector3.ZERO;
			}
			this.mOldPositionRingToken = 0;

			this.mReflectFrameFlg = false;				// 反射表示フラグ
			this.mZlineId = Base.ZLineId.Z_ZERO;		// Z軸区画ID
			this.mMiniDashTriggerIndex = 0;				// ミニダッシュ直前殴り状態
			this.mDebugDiffX = default(double);			// 同期時のデバッグ用座標差分
			this.mGroundHitCounter = default(int);		// 接地判定
			this.mMoveData = null;						// 車両移動情報
			this.mMyGoalPosition = default(double);		// ゴールまでの距離を更新

			// 基底処理を行う
			base.Init();
		}

		/// <summary>
		/// 設定を行う.
		/// </summary>
		/// <param name="value">設定データ.</param>
		public override Boolean Set(object value = null)
		{
			// A null argument fails before any field is touched.
			if(value == null)
			{
				return false;
			}

			// イベントデータから生成
			if(value.GetType() == typeof(VehicleSetData))
			{
				// The branch is chosen by exact runtime type, so a subclass of either type matches
				// neither branch, and the identity fields keep their previous values.
				VehicleSetData data = (VehicleSetData)value;
				this.mHp = data.hp;
				
				// An undefined vehicle id fails Set, but mHp has already been overwritten at this
				// point.
				if(Enum.IsDefined(typeof(VehicleID), data.vehicleId))
				{
					this.mVehicleId = (VehicleID)data.vehicleId;
				}
				else
				{
					return false;
				}

				this.mAvatarNo = data.avatarNo;

				// An undefined ability id does not fail Set; mAbilityId just keeps its earlier
				// value.
				if(Enum.IsDefined(typeof(AbilityID), data.abilityId))
				{
					this.mAbilityId = (AbilityID)data.abilityId;
				}
			}
			// 車両データから生成
			else if(value.GetType() == typeof(EventVehicleBase))
			{
				// Values from EventVehicleBase are copied without the enum checks used in the
				// other branch.
				EventVehicleBase data = (EventVehicleBase)value;
				this.mHp = data.hp;
				this.mVehicleId = data.vehicleId;
				this.mAvatarNo = data.avatarNo;
				this.mAbilityId = data.abilityId;
			}

			this.mMoveAttenuationRate = GameParameters.Instance.MoveVehicleAttenuationRate;
			this.mMoveAirAttenuationRate = GameParameters.Instance.MoveVehicleAirAttenutionRate;
			// This and every later master-data lookup are keyed by mVehicleId, so the id must be
			// set by one of the branches above first.
			this.mCollisionType = (CollisionType)MstVehicleData.Instance.GetMstData(this.mVehicleId).CollisionType;
			this.mMaxAccel = GameParameters.Instance.VehicleMaxAccel;
			// Worked example: VehicleMaxAccel 36, MoveVehicleSecounds 10 and attenuation 0.2 give
			// 36 * 1000.0 / 36000 * 0.8 = 0.8.
			this.mBaseAccel = GameParameters.Instance.VehicleMaxAccel * 1000.0 / (3600 * GameParameters.Instance.MoveVehicleSecounds) * (1.0 - this.mMoveAttenuationRate);
			// The fluctuating acceleration starts equal to the base value.
			this.mFluctAccelPower = this.mBaseAccel;

			this.mScale = new Vector3(MstVehicleData.Instance.GetMstData(this.mVehicleId).ScaleX,
			                          MstVehicleData.Instance.GetMstData(this.mVehicleId).ScaleY,
			                          MstVehicleData.Instance.GetMstData(this.mVehicleId).ScaleZ);

			this.mRotate = new Vector3(MstVehicleData.Instance.GetMstData(this.mVehicleId).RotateX,
			                           MstVehicleData.Instance.GetMstData(this.mVehicleId).RotateY,
			                           MstVehicleData.Instance.GetMstData(this.mVehicleId).RotateZ);
			
			this.mCollisionPosition = new Vector3(MstVehicleData.Instance.GetMstData(this.mVehicleId).CollisionOffsetX,
			                                      MstVehicleData.Instance.GetMstData(this.mVehicleId).CollisionOffsetY,
			                                      MstVehicleData.Instance.GetMstData(this.mVehicleId).CollisionOffsetZ);

			this.mCollisionScale = new Vector3(MstVehicleData.Instance.GetMstData(this.mVehicleId).CollisionScaleX,
			                                   MstVehicleData.Instance.GetMstData(this.mVehicleId).CollisionScaleY,
			                                   MstVehicleData.Instance.GetMstData(this.mVehicleId).CollisionScaleZ);

			this.mCollisionRotate = new Vector3(MstVehicleData.Instance.GetMstData(this.mVehicleId).CollisionRotateX,
			                                    MstVehicleData.Instance.GetMstData(this.mVehicleId).CollisionRotateY,
			                                    MstVehicleData.Instance.GetMstData(this.mVehicleId).CollisionRotateZ);

			// 基底での設定が失敗した場合
			if(!base.Set(value))
			{
				// Returning false here leaves the derived fields above already overwritten.
				return false;
			}

			// Assigned after base.Set, so whatever base.Set wrote to mHitScale, the master-data
			// hit scale is what remains.
			this.mHitScale = new Vector3(MstVehicleData.Instance.GetMstData(this.mVehicleId).HitScaleX,
			                             MstVehicleData.Instance.GetMstData(this.mVehicleId).HitScaleY,
			                             MstVehicleData.Instance.GetMstData(this.mVehicleId).HitScaleZ);
			
			return true;
		}

		/// <summary>
		/// 解放処理を行う.
		/// </summary>
		public override void Release()
		{
			// 基底処理を行う
			base.Release();
		}

		/// <summary>
		/// オフセットを行う.
		/// </summary>
		/// <param name="offsetX">オフセット値.</param>
		public void OffSet(double offsetX)
		{
			// Everything shifts left by offsetX on X only; for example, an offset of 100 moves X
			// from 150 to 50. The collision data is moved by the same amount so it stays aligned
			// with the position.
			this.mPosition.X -= offsetX;
			this.mOldPosition.X -= offsetX;
			this.mShadowPosition.X -= offsetX;
			
			this.MoveCollisionData(new Vector3(-offsetX, 0, 0));
		}

		/// <summary>
		/// ベクトル情報に応じた移動を行う.
		/// </summary>
		public void CollisionMove(Vector3 moveVec)
		{
			// Half extent taken from the Y component of mCollisionScale and used to keep the Z
			// edges inside ±OutsideAreaBorderLineZ. With a border of 10, Z 8, half 1 and move.Z 3:
			// 12 exceeds 10 by 2, so move.Z becomes 1 and the edge lands on 10. X and Y are never
			// adjusted.
			double half = this.mCollisionScale.Y / 2.0;
			// Z方向移動
			if(this.mPosition.Z + half + moveVec.Z > GameParameters.Instance.OutsideAreaBorderLineZ)
			{
				// Zベクトル補正値算出
				double amendmentVector = this.mPosition.Z + half + moveVec.Z - GameParameters.Instance.OutsideAreaBorderLineZ;
				moveVec.Z -= amendmentVector;
			}
			else if(this.mPosition.Z - half + moveVec.Z < -GameParameters.Instance.OutsideAreaBorderLineZ)
			{
				// Zベクトル補正値算出
				double amendmentVector = this.mPosition.Z - half + moveVec.Z - GameParameters.Instance.OutsideAreaBorderLineZ * -1;
				moveVec.Z -= amendmentVector;
			}
			
			// Position and collision data get the same corrected vector so they cannot drift
			// apart.
			this.mPosition += moveVec;
			this.MoveCollisionData(moveVec);
		}

		/// <summary>
		/// ダメージベクトル情報に応じた速度減算を行う.
		/// </summary>
		/// <param name="damageVec">ベクトル情報.</param>
		public void DamageVector(Vector3 damageVec)
		{
			// A nonzero damage Y resets X to VehicleBaseSpeed plus damage X, replaces Y with
			// -damageY and subtracts Z. Otherwise the whole vector is subtracted, so move (5,0,3)
			// with damage (2,0,1) becomes (3,0,2).
			if(damageVec.Y != 0)
			{
				this.mMoveVector.X = GameParameters.Instance.VehicleBaseSpeed + damageVec.X;

				this.mMoveVector.Y = -damageVec.Y;
				this.mMoveVector.Z -= damageVec.Z;
			}else{
				this.mMoveVector = this.mMoveVector - damageVec;
			}
		}
		
		/// <summary>
		/// イベント用車両情報 を取得する.
		/// </summary>
		/// <returns>The event vehicle base.</returns>
		/// <param name="instance">Instance.</param>
		public EventVehicleBase GetEventVehicleBase(EventVehicleBase instance = null)
		{
			// A caller-supplied instance is filled and returned to avoid allocating; only the four
			// identity fields are written. These are the same fields Set reads from an
			// EventVehicleBase.
			if(instance == null)
			{
				instance = new EventVehicleBase();
			}

			instance.hp = this.mHp;
			instance.vehicleId = this.mVehicleId;
			instance.avatarNo = this.mAvatarNo;
			instance.abilityId = this.mAbilityId;
			return instance;
		}

		/// <summary>
		/// イベント用車両同期情報 を取得する.
		/// </summary>
		/// <returns>The event vehicle base.</returns>
		public EventVehicleSync GetEventVehicleSync()
		{
			// A new sync object is built on each call from the current movement state and
			// position.
			return new EventVehicleSync()
			{
				moveVector = this.mMoveVector, 
				norAccelVector = this.mNorAccelVector, 
				fluctAccelPower = this.mFluctAccelPower, 
				position = this.mPosition,
				moveType = this.mMoveType,
				groundHitFlg = this.mGroundHitFlg,
				moveData = this.mMoveData
			};
		}
		
		/// <summary>
		/// 位置情報保持リストを初期化する.
		/// </summary>
		public void ClearOldPositionList()
		{
			// Same clearing as in Init, for resetting the history without a full Init.
			for(int index = 0; index < MAX_OLD_POSITION_STOCK; index++)
			{
				this.mOldPositionRingArray[index].mMoveCount = 0;
				this.mOldPositionRingArray[index].mPosition = Vector3.ZERO;
			}
			this.mOldPositionRingToken = 0;
		}

		/// <summary>
		/// 同期処理を行う.
		/// </summary>
		/// <param name="eventData">イベントデータ.</param>
		/// <param name="allSyncFlg">情報全反映フラグ.</param>
		public void Sync(EventVehicleSync eventData, bool allSyncFlg)
		{
		}
	}

	/// <summary>
	/// 位置情報保持データ
	/// </summary>
	public struct OldPositionData
	{
		/// <summary>
		/// Fields are public and mutable so the ring entries can be updated in place.
		/// </summary>
		public int mMoveCount;
		public Vector3 mPosition;
		public OldPositionData(int moveCount, Vector3 position)
		{
			this.mMoveCount = moveCount;
			this.mPosition = position;
		}
	}
}
