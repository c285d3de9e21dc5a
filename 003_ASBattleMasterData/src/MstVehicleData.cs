/*
 * Keeps vehicle master rows in a shared singleton dictionary keyed by unsigned ID: Set clears it
 * and adds two fixed MstVehicleInfo rows, Release empties it, and GetMstData casts a VehicleID to
 * uint and looks the row up. Unknown IDs, or any lookup before Set, give a zero-filled
 * MstVehicleInfo rather than an exception. MstVehicleInfo is an immutable struct holding model
 * scale and rotation, a collision shape type with its offset, scale and rotation, and the scale
 * used for enemy attack hits.
 */
using System.Collections.Generic;
using System;

namespace ASBattleMasterData {
	// マスタデータ
	public class MstVehicleData {
		// ローカル(マスタ)データ
		private Dictionary<uint, MstVehicleInfo> mMstVehicleInfoList
			= new Dictionary<uint, MstVehicleInfo>();

		// ----------------------------------
		// ## アクセッサ ############
		// ----------------------------------
		
		public static MstVehicleData Instance = new MstVehicleData();

		// ----------------------------------
		// ## コンストラクタ・デストラクタ ############
		// ----------------------------------

		private MstVehicleData() {
		}

		// ####################################################
		// ### I/Oメソッド ######################################
		// ####################################################

		// ----------------------------------
		// ## 設定処理 ############
		// ----------------------------------
		public bool Set(string jsonData) {
			// ローカル(マスタ)データ
			mMstVehicleInfoList.Clear();
			// The Clear above lets Set run more than once, since Dictionary.Add throws on a key
			// already present. GetMstData finds this row only if (uint)VehicleID.TOROKKO equals 1.
			// Through the constructor order: scale (1, 1, 1), rotation 0, collision type 3,
			// collision offset (0, 1.25, 0), collision scale (0.3, 2.5, 2.5), collision rotation
			// 0, hit scale (1.5, 2.5, 2.5).
			mMstVehicleInfoList.Add(1, new MstVehicleInfo(VehicleID.TOROKKO,
				1.000000f, 1.000000f, 1.000000f, 0.000000f, 0.000000f, 0.000000f, 3,
				0.000000f, 1.250000f, 0.000000f, 0.300000f, 2.500000f, 2.500000f, 0.000000f, 0.000000f, 0.000000f, 1.500000f, 2.500000f, 2.500000f
			));//!<0
			// Same layout; found only if (uint)VehicleID.MOLE_RIDER equals 10001. Collision offset
			// is (0.7, 1.75, 0), collision scale (1.7, 3.5, 3.5) and hit scale (4.9, 2.8, 4.0).
			mMstVehicleInfoList.Add(10001, new MstVehicleInfo(VehicleID.MOLE_RIDER,
				1.000000f, 1.000000f, 1.000000f, 0.000000f, 0.000000f, 0.000000f, 3,
				0.700000f, 1.750000f, 0.000000f, 1.700000f, 3.500000f, 3.500000f, 0.000000f, 0.000000f, 0.000000f, 4.900000f, 2.800000f, 4.000000f
			));//!<1
			// Always returns true; the body has no failure path.
			return true;
		}
		// ----------------------------------
		// ## 解放処理 ############
		// ----------------------------------
		public void Release() {
			// ローカル(マスタ)データ
			mMstVehicleInfoList.Clear();
		}

		// ####################################################
		// ####################################################
		public MstVehicleInfo GetMstData(VehicleID vehicleId){
			// Any exception, chiefly KeyNotFoundException for an absent key, is caught and turned
			// into new MstVehicleInfo(), whose fields are all zero, so scales read 0 and
			// CollisionType reads 0 for an unknown vehicle.
			try {
				uint vId = (uint)vehicleId;
				return mMstVehicleInfoList[vId];
			} catch(Exception ){
				return new MstVehicleInfo();
			}
		}
	}
	/// <summary>
	/// One vehicle row: each field is set once in the constructor and read through the property of
	/// matching name.
	/// </summary>
	public struct MstVehicleInfo{
		// ## メンバ ############
		private readonly VehicleID mVehicleId;//!<乗り物ID
		private readonly float mScaleX;	//!<キャラぱらメータ：スケーリング
		private readonly float mScaleY;	//!<キャラぱらメータ：スケーリング
		private readonly float mScaleZ;	//!<キャラぱらメータ：スケーリング
		private readonly float mRotateX;	//!<キャラぱらメータ：回転
		private readonly float mRotateY;	//!<キャラぱらメータ：回転
		private readonly float mRotateZ;	//!<キャラぱらメータ：回転
		private readonly byte mCollisionType;	//!<あたり判定タイプ。0:球体、1:カプセル、2:球体+カプセル、3:直方体
		private readonly float mCollisionOffsetX;	//!<あたり判定:オフセットX
		private readonly float mCollisionOffsetY;	//!<あたり判定:オフセットY
		private readonly float mCollisionOffsetZ;	//!<あたり判定:オフセットZ
		private readonly float mCollisionScaleX;	//!<あたり判定:スケーリングX
		private readonly float mCollisionScaleY;	//!<あたり判定:スケーリングY
		private readonly float mCollisionScaleZ;	//!<あたり判定:スケーリングZ
		private readonly float mHitScaleX;	//!<敵の攻撃ヒット判定:スケーリングX
		private readonly float mHitScaleY;	//!<敵の攻撃ヒット判定:スケーリングY
		private readonly float mHitScaleZ;	//!<敵の攻撃ヒット判定:スケーリングZ
		/// <summary>
		/// The constructor takes the three collision rotation values before the three hit scale
		/// values, the reverse of the field order here, so new rows must follow the parameter
		/// order.
		/// </summary>
		private readonly float mCollisionRotateX;	//!<あたり判定:回転X
		private readonly float mCollisionRotateY;	//!<あたり判定:回転Y
		private readonly float mCollisionRotateZ;	//!<あたり判定:回転Z

		// ## アクセッサ ############
		
		public VehicleID VehicleId {
			get {
				return mVehicleId;
			}
		}
		public float ScaleX {
			get {
				return mScaleX;
			}
		}
		public float ScaleY {
			get {
				return mScaleY;
			}
		}
		public float ScaleZ {
			get {
				return mScaleZ;
			}
		}
		public float RotateX {
			get {
				return mRotateX;
			}
		}
		public float RotateY {
			get {
				return mRotateY;
			}
		}
		public float RotateZ {
			get {
				return mRotateZ;
			}
		}
		public byte CollisionType {
			get {
				return mCollisionType;
			}
		}
		public float CollisionOffsetX {
			get {
				return mCollisionOffsetX;
			}
		}
		public float CollisionOffsetY {
			get {
				return mCollisionOffsetY;
			}
		}
		public float CollisionOffsetZ {
			get {
				return mCollisionOffsetZ;
			}
		}
		public float CollisionScaleX {
			get {
				return mCollisionScaleX;
			}
		}
		public float CollisionScaleY {
			get {
				return mCollisionScaleY;
			}
		}
		public float CollisionScaleZ {
			get {
				return mCollisionScaleZ;
			}
		}
		public float HitScaleX {
			get {
				return mHitScaleX;
			}
		}
		public float HitScaleY {
			get {
				return mHitScaleY;
			}
		}
		public float HitScaleZ {
			get {
				return mHitScaleZ;
			}
		}
		public float CollisionRotateX {
			get {
				return mCollisionRotateX;
			}
		}
		public float CollisionRotateY {
			get {
				return mCollisionRotateY;
			}
		}
		public float CollisionRotateZ {
			get {
				return mCollisionRotateZ;
			}
		}
		// ## コンストラクタ・デストラクタ ############
		
		public MstVehicleInfo(
			VehicleID id
			,float scaX
			,float scaY
			,float scaZ
			,float rotX
			,float rotY
			,float rotZ
			,byte colType
			,float colOffX
			,float colOffY
			,float colOffZ
			,float colScaX
			,float colScaY
			,float colScaZ
			,float colRotX
			,float colRotY
			,float colRotZ
			,float hitScaX
			,float hitScaY
			,float hitScaZ
		){
			// メンバ
			mVehicleId = id;

			mScaleX = scaX;
			mScaleY = scaY;
			mScaleZ = scaZ;

			mRotateX = rotX;
			mRotateY = rotY;
			mRotateZ = rotZ;
			
			mCollisionType = colType;
			mCollisionOffsetX = colOffX;
			mCollisionOffsetY = colOffY;
			mCollisionOffsetZ = colOffZ;
			mCollisionScaleX = colScaX;
			mCollisionScaleY = colScaY;
			mCollisionScaleZ = colScaZ;
			
			// Counting the ID as the first argument, the collision rotation values are the 15th to
			// 17th and the hit scale values the 18th to 20th.
			mCollisionRotateX = colRotX;
			mCollisionRotateY = colRotY;
			mCollisionRotateZ = colRotZ;
			
			mHitScaleX = hitScaX;
			mHitScaleY = hitScaY;
			mHitScaleZ = hitScaZ;
		}

	}
}
