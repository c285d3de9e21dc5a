/*
 * Encodes movement data for the battle link. MoveBaseData writes a move vector followed by a
 * one-byte ground-contact flag. MoveFocus and MoveTargetParabola call the base methods first and
 * then append their own fields, so their byte layouts begin with the base layout. Each Deserialize
 * must read in exactly the order its Serialize writes. The derived readers return the start index
 * unchanged if the base part fails, while the base reader returns the position it reached.
 */
using System;
using System.Collections.Generic;

using ASBattleMasterData;



namespace ASClientOperations.Room.Game.Base
{
      /// <summary>
      /// 移動情報
      /// </summary>
      public class MoveBaseData : CommunicationSerializer
       {
       		public bool mGroundHitFlg;          //!<地面と接触したかどうか


           public Vector3 mMoveVector;          //!<移動ベクトル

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

                    // successFlg comes from the vector's own reader. The flag byte is still read
                    // afterwards, and only an exception from that read replaces successFlg with
                    // false.
                    dataIndex = mMoveVector.Deserialize(byteArray, dataIndex, out successFlg);
                    mGroundHitFlg = BitConverter.ToBoolean(byteArray, dataIndex);
                    dataIndex += sizeof(bool);

                }
                catch (ArgumentOutOfRangeException)
                {
                    successFlg = false;
                }
                catch (ArgumentNullException)
                {
                    successFlg = false;
                }
                catch (ArgumentException)
                {
                    successFlg = false;
                }

                return dataIndex;
	        }

		        
	        /// <summary>
	        /// シリアライズ
            /// </summary>
            /// <returns>シリアライズしたバイト配列</returns>
	        public override byte[] Serialize()
	        {

                //移動データの設定
                List<byte> byteList = new List<byte>();
                byteList.AddRange(mMoveVector.Serialize());
                // BitConverter writes a bool as one byte, matching the sizeof(bool) that
                // Deserialize consumes.
                byteList.AddRange(BitConverter.GetBytes(mGroundHitFlg));

	            return byteList.ToArray();

	        }
           #endregion CommunicationSerializer メンバー
       }

    /// <summary>
    /// 注視先移動情報
    /// </summary>
    public class MoveFocus : MoveBaseData
    {
           public ulong mTeamId;      //!<注視対象チームID
           public Vector3 mOffset;      //!<注視先オフセット

        /// <summary>
        /// Only the offset is initialised here; mTeamId starts at zero as a ulong field.
        /// </summary>
        public MoveFocus()
        {
            mOffset = Vector3.ZERO;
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
                // Base fields are read first because Serialize writes them first.
                int dataIndex = base.Deserialize(byteArray, readStartIndexNum, out successFlg);

                if (!successFlg)
                {
                    // Returns the original start index, not the position the base reader reached,
                    // so the caller sees no bytes consumed.
                    return readStartIndexNum;
                }

                try
                {
                    // After the base block come the focus team id as eight bytes and then the
                    // offset vector, whose reader sets the final successFlg.
                    mTeamId = BitConverter.ToUInt64(byteArray, dataIndex);
                    dataIndex += sizeof(ulong);
                    dataIndex = mOffset.Deserialize(byteArray, dataIndex, out successFlg);

                }
                catch (ArgumentOutOfRangeException)
                {
                    successFlg = false;
                }
                catch (ArgumentNullException)
                {
                    successFlg = false;
                }
                catch (ArgumentException)
                {
                    successFlg = false;
                }

                return dataIndex;
	        }

		        
	        /// <summary>
	        /// シリアライズ
            /// </summary>
            /// <returns>シリアライズしたバイト配列</returns>
	        public override byte[] Serialize()
	        {

                //移動データの設定
                List<byte> byteList = new List<byte>();
                // The order here defines the layout: base block, then team id, then offset.
                byteList.AddRange(base.Serialize());
                byteList.AddRange(BitConverter.GetBytes(mTeamId));

                byteList.AddRange(mOffset.Serialize());
	            return byteList.ToArray();

	        }
           #endregion CommunicationSerializer メンバー
    }

   /// <summary>
    /// 指定放物線移動情報
    /// </summary>
    public class MoveTargetParabola : MoveBaseData
    {
        public int mArrvalTime;      //!<到着時間
        public double mInertia;      //!<慣性.Lerpの比率と考えてください.

        /// <summary>
        /// Starts with zero arrival time and zero inertia; the base vector and flag keep their
        /// defaults.
        /// </summary>
        public MoveTargetParabola()
        {
            mArrvalTime = 0;
            mInertia = 0;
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
                int dataIndex = base.Deserialize(byteArray, readStartIndexNum, out successFlg);

                if (!successFlg)
                {
                    // As in MoveFocus, a failed base read reports the original start index.
                    return readStartIndexNum;
                }

                try
                {
                    // After the base block come the arrival time as a four-byte int and then
                    // inertia as a four-byte float widened to double on read, eight bytes past the
                    // base part in all.
                    mArrvalTime = BitConverter.ToInt32(byteArray, dataIndex);
                    dataIndex += sizeof(int);

                    mInertia = BitConverter.ToSingle(byteArray, dataIndex);
                    dataIndex += sizeof(float);

                }
                catch (ArgumentOutOfRangeException)
                {
                    successFlg = false;
                }
                catch (ArgumentNullException)
                {
                    successFlg = false;
                }
                catch (ArgumentException)
                {
                    successFlg = false;
                }

                return dataIndex;
	        }

		        
	        /// <summary>
	        /// シリアライズ
            /// </summary>
            /// <returns>シリアライズしたバイト配列</returns>
	        public override byte[] Serialize()
	        {

                //移動データの設定
                List<byte> byteList = new List<byte>();
                byteList.AddRange(base.Serialize());
                byteList.AddRange(BitConverter.GetBytes(mArrvalTime));
                // Inertia is narrowed to float to fit the four bytes the reader expects, so a
                // value such as 0.1 comes back as its nearest single-precision value.
                byteList.AddRange(BitConverter.GetBytes((float)mInertia));

	            return byteList.ToArray();

	        }
           #endregion CommunicationSerializer メンバー
    }
}
