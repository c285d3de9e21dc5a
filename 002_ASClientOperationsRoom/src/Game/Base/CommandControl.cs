/*
 * Holds the game controller's tuning values in one shared GameParameters instance, most of them
 * fixed field defaults exposed through read-only properties. Set copies the debug and server flags
 * from a GameParametersSetData and derives the vehicle base acceleration and base speed once.
 * Later Set calls are ignored until Init clears the set state. NpcCtrlParameter is a separate
 * value type holding per-NPC counters, which its Init zeroes.
 */
using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
	/// <summary>
	/// ゲームパラメータ.
	/// </summary>
	public class GameParameters : ReuseObject
	{
		//----------------------------------------------------
		/// <summary>
		/// インスタンス.
		/// </summary>
		//----------------------------------------------------
		public static GameParameters Instance = new GameParameters();

		//----------------------------------------------------
		// 設定状態.
		//----------------------------------------------------
		private bool mIsSet;
		/// <summary>
		/// Both flags are written only by Set, so IsDebug and IsServer read false until a
		/// successful Set.
		/// </summary>
		private bool mIsDebugFlg;
		private bool mIsServerFlg;
		public bool IsDebug { get { return mIsDebugFlg; } }
		public bool IsServer { get { return mIsServerFlg; } }

		//----------------------------------------------------
		// バージョンについて.
		//----------------------------------------------------

		private ushort mGameCtrlVersion = 142;						// ゲームコントローラ用バージョン
		private ushort mGameCtrlReplayVersion = 49;					// ゲームコントローラ リプレイデータ用バージョン
		public ushort GameCtrlVersion { get { return mGameCtrlVersion; } }
		public ushort GameCtrlReplayVersion { get { return mGameCtrlReplayVersion; } }

		//----------------------------------------------------
		/// <summary>
		/// ベースFPS.
		/// </summary>
		//----------------------------------------------------
		private int mFps = 30;
		/// <summary>
		/// Base frame rate, exposed read-only with no setter.
		/// </summary>
		public int Fps { get { return mFps; } }

		//----------------------------------------------------
		// スロー.
		//----------------------------------------------------
		private float mSlowRate = 0.25f;
		/// <summary>
		/// Slow-down factor and its duration in milliseconds, kept as plain defaults with nothing
		/// here changing them.
		/// </summary>
		private int mSlowTimeMs = 1000;
		public float SlowRate { get { return mSlowRate; } }
		public int SlowTimeMs { get { return mSlowTimeMs; } }

		//----------------------------------------------------
		// 地形.
		//----------------------------------------------------
		private int mFirstReadTerrainPartsCount = 10;
		public int FirstReadTerrainPartsCount { get { return mFirstReadTerrainPartsCount; } }

		//----------------------------------------------------
		// チームカウントダウン.
		//----------------------------------------------------
		private int mTeamCountdownTimeMs = 10000;
		private int mTeamRestartingCountdownMs = 1800;
		public int TeamCountdownTimeMs { get { return mTeamCountdownTimeMs; } }
		public int TeamRestartingCountdownMs { get { return mTeamRestartingCountdownMs; } }

		//----------------------------------------------------
		// 移動.
		//----------------------------------------------------
		private int mMoveVehicleSecounds = 90;
		/// <summary>
		/// mMoveVehicleSecounds and mVehicleMaxAccel are the inputs Set uses to derive
		/// mVehicleBaseAccel and mVehicleBaseSpeed.
		/// </summary>
		private double mGravity = -0.0021;
		private double mVehicleMaxAccel = 40.0d;
		/// <summary>
		/// Both stay 0.0 until Set computes them, so reading VehicleBaseAccel or VehicleBaseSpeed
		/// before Set yields zero.
		/// </summary>
		private double mVehicleBaseAccel;
		private double mVehicleBaseSpeed;
		private double mVehicleFirstAccel = 0.2;
		/// <summary>
		/// This rate splits the derived per-second value in Set: the fraction (1 - 0.985) becomes
		/// base acceleration and 0.985 becomes base speed.
		/// </summary>
		private double mMoveVehicleAttenuationRate = 0.985;
		private double mMoveVehicleAirAttenutionRate = 0.999;
		private double mBoundAttenuationRate = 0.3;
		private double mBoundAccel = 0.12;
		private double mNonAirHeightRange = 0.2;
		public int MoveVehicleSecounds { get { return mMoveVehicleSecounds; } }
		public double Gravity { get { return mGravity; } }
		public double VehicleMaxAccel { get { return mVehicleMaxAccel; } }
		public double VehicleBaseAccel { get { return mVehicleBaseAccel; } }
		public double VehicleBaseSpeed { get { return mVehicleBaseSpeed; } }
		public double VehicleFirstAccel { get { return mVehicleFirstAccel; } }
		public double MoveVehicleAttenuationRate { get { return mMoveVehicleAttenuationRate; } }
		public double MoveVehicleAirAttenutionRate { get { return mMoveVehicleAirAttenutionRate; } }
		public double BoundAttenuationRate { get { return mBoundAttenuationRate; } }
		public double BoundAccel { get { return mBoundAccel; } }
		public double NonAirHeightRange { get { return mNonAirHeightRange; } }

		//----------------------------------------------------
		// トレジャー.
		//----------------------------------------------------
		private double mTreasureApproachZ = 0.009;
		private double mTreasureIsFrontRearBaseAddAccel = 9.5e-05;
		private double mTreasureIsFrontRearAddAccel = 6.465e-08;
		private double mTreasureGraduallyAccel = 8e-07;
		public double TreasureApproachZ { get { return mTreasureApproachZ; } }
		public double TreasureIsFrontRearBaseAddAccel { get { return mTreasureIsFrontRearBaseAddAccel; } }
		public double TreasureIsFrontRearAddAccel { get { return mTreasureIsFrontRearAddAccel; } }
		public double TreasureGraduallyAccel { get { return mTreasureGraduallyAccel; } }

		//----------------------------------------------------
		// エリア外判定.
		//----------------------------------------------------
		private double mOutsideAreaBorderLineRearX = 50.0d;
		private double mOutsideAreaBorderLineFrontX = 50.0d;
		private double mOutsideAreaBorderLineUp = 200.0d;
		private double mOutsideAreaBorderLineDown = -100.0d;
		private double mOutsideAreaBorderLineZ = 7.0d;
		public double OutsideAreaBorderLineRearX { get { return mOutsideAreaBorderLineRearX; } }
		public double OutsideAreaBorderLineFrontX { get { return mOutsideAreaBorderLineFrontX; } }
		public double OutsideAreaBorderLineUp { get { return mOutsideAreaBorderLineUp; } }
		public double OutsideAreaBorderLineDown { get { return mOutsideAreaBorderLineDown; } }
		public double OutsideAreaBorderLineZ { get { return mOutsideAreaBorderLineZ; } }

		//----------------------------------------------------
		// 同期.
		//----------------------------------------------------
		private float mMoveMargeSyncRange = 10.0f;
		/// <summary>
		/// Sync tuning values exposed as-is; nothing in this class derives anything from them.
		/// </summary>
		private float mSyncDiffRate = 0.01f;
		private float mSyncDiffConv = 66.666f;
		public float MoveMargeSyncRange { get { return mMoveMargeSyncRange; } }
		public float SyncDiffRate { get { return mSyncDiffRate; } }
		public float SyncDiffConv { get { return mSyncDiffConv; } }

		//----------------------------------------------------
		// NPC.
		//----------------------------------------------------
		private int mJoinNpcCountdownMs = 30000;
		private int mJoinNpcCommandWaitTimeMs = 2000;
		private float mNpcNearDiffX = 2.2f;
		private int mNpcNearDashBrakeCountMs = 1000;
		public int JoinNpcCountdownMs { get { return mJoinNpcCountdownMs; } }
		public int JoinNpcCommandWaitTimeMs { get { return mJoinNpcCommandWaitTimeMs; } }
		public float NpcNearDiffX { get { return mNpcNearDiffX; } }
		public int NpcNearDashBrakeCountMs { get { return mNpcNearDashBrakeCountMs; } }

		//----------------------------------------------------
		// ラストスパート.
		//----------------------------------------------------
		private float mLastspurtDistance = 500.0f;
		public float LastspurtDistance { get { return mLastspurtDistance; } }

		//----------------------------------------------------
		// 毒・リジェネ.
		//----------------------------------------------------
		private int mPoisonOneDamageCountMs = 500;
		private int mRegeneOneHealCountMs = 1000;
		public int PoisonOneDamageCountMs { get { return mPoisonOneDamageCountMs; } }
		public int RegeneOneHealCountMs { get { return mRegeneOneHealCountMs; } }

		//----------------------------------------------------
		// リタイア.
		//----------------------------------------------------
		private double mRetireStopLine = 0.003f;
		/// <summary>
		/// mRetireStopLine is assigned a float literal, so the stored double is the float value
		/// nearest 0.003, not the double literal 0.003.
		/// </summary>
		private int mRetireStopCountdownMs = 6000;
		public double RetireStopLine { get { return mRetireStopLine; } }
		public int RetireStopCountdownMs { get { return mRetireStopCountdownMs; } }

		//----------------------------------------------------
		// 着地コールバック.
		//----------------------------------------------------
		private int mLandingCallbackWaitCountMs = 400;
		public int LandingCallbackWaitCountMs { get { return mLandingCallbackWaitCountMs; } }

		//----------------------------------------------------
		// バトル.
		//----------------------------------------------------
		private double mBattleSpeedRate = 2.25;
		public double BattleSpeedRate { get { return mBattleSpeedRate; } }

		//====================================================
		#region		ReuseObject

		//----------------------------------------------------
		/// <summary>
		/// Init this instance.
		/// </summary>
		//----------------------------------------------------
		public override void Init()
		{
			// Clearing the flag lets the next Set read new flags and recompute the derived vehicle
			// values.
			mIsSet = false;
			base.Init();
		}

		//----------------------------------------------------
		/// <summary>
		/// 設定処理.
		/// </summary>
		//----------------------------------------------------
		public override bool Set( object value = null )
		{
			// A null argument fails without touching any state, including the set flag.
			if ( value == null ) return false;
			// Once set, further calls report success but ignore the new value, so changed debug or
			// server flags are dropped until Init runs.
			if ( mIsSet == true ) return true;

			// A value of any other type makes this cast throw InvalidCastException before any
			// field changes.
			GameParametersSetData setData = (GameParametersSetData)value;
			mIsDebugFlg = setData.debugFlg;
			mIsServerFlg = setData.serverFlg;

			// 基本加速度・基本速度を算出する.
			mVehicleBaseAccel = mVehicleMaxAccel * 1000.0d / (3600 * mMoveVehicleSecounds) * (1.0d - mMoveVehicleAttenuationRate);
			// Same quotient times 0.985 ≈ 0.121605. Base accel plus base speed equals the
			// unattenuated quotient, ≈ 0.123457.
			mVehicleBaseSpeed = mVehicleMaxAccel * 1000.0d / (3600 * mMoveVehicleSecounds) * mMoveVehicleAttenuationRate;

			// In debug mode the team countdown is assigned 10000 ms, the same value the field is
			// initialized with.
			if ( IsDebug == true ) {
				mTeamCountdownTimeMs = 10000;
			}

			// The flag is raised before delegating, so the result returned comes from the base
			// Set.
			mIsSet = true;
			return base.Set( value );
		}

		//----------------------------------------------------
		/// <summary>
		/// 解放処理.
		/// </summary>
		//----------------------------------------------------
		public override void Release()
		{
			// Release adds nothing and leaves mIsSet as it is; only Init clears it.
			base.Release();
		}

		#endregion		// ReuseObject
		//====================================================
	}

	/// <summary>
	/// NPCコントロールパラメータ.
	/// </summary>
	public struct NpcCtrlParameter
	{
		// 前移動カウント.
		public int mFrontbackMoveCountMs;
		// 前回の位置差分X.
		public double mOldDiffPosX;
		// 距離はなれ(NPC専用).
		public int mNotNearCount;
		// ヒールカウントダウン.
		public int mHealCountMs;
		// パワーアップカウントダウン.
		public int mPowerUpCountMs;

		//----------------------------------------------------
		/// <summary>
		/// Init this instance.
		/// </summary>
		//----------------------------------------------------
		public void Init()
		{
			// NPC制御初期化.
			mOldDiffPosX = 0.0d;
			// Zeroes all five counters and the previous X difference so a reused struct starts
			// like a fresh one.
			mFrontbackMoveCountMs = 0;
			mNotNearCount = 0;
			mHealCountMs = 0;
			mPowerUpCountMs = 0;
		}
	}
}
