/*
 * Describes an explosion by its range, damage, damage direction and move-vector attenuation rate.
 * It converts these to and from a fixed 24-byte block of six floats. SetDefaultData loads the
 * static defaults, and the read-only properties expose the fields. Deserialize reads the floats in
 * the same order Serialize writes them.
 */
using System;
using System.Collections.Generic;
using ASBattleMasterData;


namespace ASClientOperations.Room.Game.Base
{
      /// <summary>
      /// 爆発情報
      /// </summary>
       public class ExplosionData : CommunicationSerializer
       {
            public readonly static float DEFAULT_EXPLOSION_RANGE = 2.5f;				//!<デフォの爆発範囲
            public readonly static float DEFAULT_DAMAGE = 150;							//!<デフォのダメージ
            /// <summary>
            /// The default direction is (0, -0.3, 0), and SetDefaultData assigns it to
            /// mDamageVector.
            /// </summary>
            public readonly static Vector3 DEFAULT_DAMAGE_VECTOR = new Vector3(0.0, -0.3, 0.0);	//!<デフォのダメージ方向ベクトル
           public readonly static float DEFAULT_MOVEVECTOR_ATTENUATION_RATE = 0.7f;	//!<デフォの移動ベクトル影響減衰率



           public float mExplosionRange;      //!<爆発範囲
           public float mDamage;                //!<ダメージ
           public Vector3 mDamageVector;          //!<ダメージ方向ベクトル
           public float mMoveVectorAttenuationRate;     //!<移動ベクトル影響減衰率

           public float ExplosionRange { get { return mExplosionRange; } }
           public float Damage { get { return mDamage; } }
           public Vector3 DamageVector { get { return mDamageVector; } }
           public float MoveVectorAttenuationRate { get { return mMoveVectorAttenuationRate; } }

            /// <summary>
            /// デフォのデータを設定する。
            /// </summary>
            public void SetDefaultData()
            {
                // Overwrites all four fields, including any values received earlier through
                // Deserialize.
                mExplosionRange = DEFAULT_EXPLOSION_RANGE;
                mDamage = DEFAULT_DAMAGE;
                mDamageVector = DEFAULT_DAMAGE_VECTOR;
                mMoveVectorAttenuationRate = DEFAULT_MOVEVECTOR_ATTENUATION_RATE;
            }


#region CommunicationSerializer メンバー
   		       
	        /// <summary>
	        /// バイト配列からデシリアライズ.
            /// </summary>
            /// <param name="byteArray">バイト配列</param>
            /// <param name="readStartIndexNum">バイト配列の読み込み開始位置</param>
            /// <param name="successFlg">成功フラグ</param>
            /// <returns>設定した最後の位置</returns>
	        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
           {

               successFlg = true;
               int dataIndex = readStartIndexNum;

               try
               {
                   // Read order is range, damage, the vector's X, Y and Z, then attenuation rate,
                   // each four bytes in machine byte order from BitConverter. A short buffer
                   // throws and leaves dataIndex at the float that could not be read.
                   mExplosionRange = BitConverter.ToSingle(byteArray, dataIndex);
                   dataIndex += sizeof(float);
                   mDamage = BitConverter.ToSingle(byteArray, dataIndex);
                    dataIndex += sizeof(float);

                   mDamageVector.X = BitConverter.ToSingle(byteArray, dataIndex);
                   dataIndex += sizeof(float);
                   mDamageVector.Y = BitConverter.ToSingle(byteArray, dataIndex);
                   dataIndex += sizeof(float);
                   mDamageVector.Z = BitConverter.ToSingle(byteArray, dataIndex);
                   dataIndex += sizeof(float);

                   mMoveVectorAttenuationRate = BitConverter.ToSingle(byteArray, dataIndex);
                   dataIndex += sizeof(float);
               }
               catch (ArgumentOutOfRangeException)
               {
                   // ArgumentOutOfRangeException and ArgumentNullException are caught first
                   // because both derive from ArgumentException, whose handler would otherwise
                   // have to come after them.
                   successFlg = false;
               }
               catch (System.ArgumentNullException)
               {
                   successFlg = false;
               }
               catch (ArgumentException)
               {
                   successFlg = false;
               }

               // On success the returned index is the start plus 24, where the next object's data
               // begins.
               return dataIndex;
           }

		        
	        /// <summary>
	        /// シリアライズ
            /// </summary>
            /// <returns>シリアライズしたバイト配列</returns>
	        public override byte[] Serialize()
	        {
                List<byte> byteList = new List<byte>();
                byteList.AddRange(BitConverter.GetBytes(mExplosionRange));
                byteList.AddRange(BitConverter.GetBytes(mDamage));
                // The vector components are cast to float so each takes four bytes, matching the
                // ToSingle reads. Any precision beyond single is lost.
                byteList.AddRange(BitConverter.GetBytes((float)mDamageVector.X));
                byteList.AddRange(BitConverter.GetBytes((float)mDamageVector.Y));
                byteList.AddRange(BitConverter.GetBytes((float)mDamageVector.Z));
                byteList.AddRange(BitConverter.GetBytes(mMoveVectorAttenuationRate));
	            return byteList.ToArray();
	        }
#endregion CommunicationSerializer メンバー

       }
}
