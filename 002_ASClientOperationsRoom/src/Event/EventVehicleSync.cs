/*
 * Serializes a vehicle's position, movement type and movement vectors. The full layout uses 8-byte
 * doubles; the partial one sends position as three 4-byte floats and leaves out the vectors. Only
 * the IMPACT_MOVE type carries extra movement data, which the ImpactMove object reads and writes
 * itself. EventTeamSync calls the flagged overloads with its own flag, so both ends must agree on
 * that flag for the byte counts to line up.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
	/// <summary>
	/// ビークル同期
	/// </summary>
	public class EventVehicleSync : CommunicationSerializer
	{
        /// <summary>
        /// In a partial sync position is sent as floats, so a receiver gets it at float precision.
        /// </summary>
        public Vector3 position;        // 位置
        public bool groundHitFlg;      // 接地ルートを流れてくるかどうか
        public MoveType moveType;        // 種別
        /// <summary>
        /// Null unless moveType is IMPACT_MOVE after a read; Serialize writes it only when it is
        /// not null.
        /// </summary>
        public VehicleMoveBase moveData;        //速度データ
        public Vector3 moveVector;                 // ベクトル合成値。量子化サーバー受信値。
        public Vector2 norAccelVector;          // 正規化した加速方向
        public double fluctAccelPower;         // 加速を揺らす乱数値(0.0～1.0)

        /// <summary>単体では全同期として読み書きする。</summary>
        public override int Deserialize( byte[] byteArray, int readStartIndexNum, out bool successFlg )
        {
            return Deserialize( true, byteArray, readStartIndexNum, out successFlg );
        }

        public override byte[] Serialize()
        {
            return Serialize( true );
        }

        /// <summary>
        /// バイト配列をデシリアライズする。
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="readStartIndexNum"></param>
        /// <param name="successFlg"></param>
        /// <returns></returns>
        public int Deserialize( bool syncAllFlg, byte[] byteArray, int readStartIndexNum, out bool successFlg )
        {
            successFlg = true;

            int readIndex = readStartIndexNum;

            try
            {
                // A full sync reads position as three 8-byte doubles, 24 bytes; a partial one
                // passes the work to position.Deserialize, matching the three floats Serialize
                // writes.
                if( syncAllFlg )
                {
                    position.X = BitConverter.ToDouble( byteArray, readIndex );
                    readIndex += 8;

                    position.Y = BitConverter.ToDouble( byteArray, readIndex );
                    readIndex += 8;

                    position.Z = BitConverter.ToDouble( byteArray, readIndex );
                    readIndex += 8;
                }
                else
                {
                    readIndex = position.Deserialize( byteArray, readIndex, out successFlg );
                    if( !successFlg )
                    {
                        return readIndex;
                    }
                }
                // The type travels as two bytes in both layouts.
                ushort moveType_u16=BitConverter.ToUInt16(byteArray, readIndex);
                // 種別
                readIndex += 2;

                // An undefined type value fails the read, leaving the index just past the two type
                // bytes.
                if(Enum.IsDefined(typeof(MoveType),moveType_u16))
                {
                    moveType = (MoveType)moveType_u16;
                }
                else
                {
                    successFlg = false;
                    return readIndex;
                }
                // Only IMPACT_MOVE has move data; other types clear moveData and read
                // nothing further here.
                switch (moveType)
                {
                    case MoveType.IMPACT_MOVE:
                        // A new ImpactMove is made on each read and reads its own fields for this
                        // flag, returning the next index.
                        moveData = new ImpactMove();
                        readIndex = moveData.DeserializeGameSync(byteArray, readIndex, out successFlg,syncAllFlg);
                        break;
                    default:
                        moveData = null;
                        break;
                }
                // The full-only tail is 24 bytes of moveVector, 16 of norAccelVector, 8 of
                // fluctAccelPower and 1 flag byte, 49 bytes in all.
                if( syncAllFlg )
                {
                    moveVector.X = BitConverter.ToDouble( byteArray, readIndex );
                    readIndex += 8;

                    moveVector.Y = BitConverter.ToDouble( byteArray, readIndex );
                    readIndex += 8;

                    moveVector.Z = BitConverter.ToDouble( byteArray, readIndex );
                    readIndex += 8;
                    
                    norAccelVector.X = BitConverter.ToDouble( byteArray, readIndex );
                    readIndex += 8;

                    norAccelVector.Y = BitConverter.ToDouble( byteArray, readIndex );
                    readIndex += 8;

                    fluctAccelPower = BitConverter.ToDouble( byteArray, readIndex );
                    readIndex += 8;

                    // groundHitFlg comes last on the wire, even though it is declared second.
                    groundHitFlg = BitConverter.ToBoolean( byteArray, readIndex );
                    readIndex += 1;
                }
            }
            catch ( ArgumentOutOfRangeException )
            {
                // Reads here use BitConverter, whose range and null errors arrive as these
                // argument exceptions.
                successFlg = false;
            }
            catch ( ArgumentNullException )
            {
                successFlg = false;
            }
            catch ( ArgumentException )
            {
                successFlg = false;
            }

            isClear = false;

            return readIndex;
        }

        /// <summary>
        ///  自インスタンスからシリアライズしたバイト配列を作る。
        /// </summary>
        /// <returns></returns>
        public byte[] Serialize( bool syncAllFlg )
        {
            List<System.Byte> byteList = new List<System.Byte>();

            if( syncAllFlg )
            {
                // 位置
                byteList.AddRange( BitConverter.GetBytes( position.X ) );
                byteList.AddRange( BitConverter.GetBytes( position.Y ) );
                byteList.AddRange( BitConverter.GetBytes( position.Z ) );
            }
            else
            {
                // 位置(ロスレスで格納されたdouble値はfloatにキャストしても問題ない)
                byteList.AddRange( BitConverter.GetBytes( (float)position.X ) );
                byteList.AddRange( BitConverter.GetBytes( (float)position.Y ) );
                byteList.AddRange( BitConverter.GetBytes( (float)position.Z ) );
            }

            // 種別
            byteList.AddRange( BitConverter.GetBytes((ushort)moveType ) );

            // Move data follows the type only when an object is present, so moveData must be an
            // ImpactMove exactly when moveType is IMPACT_MOVE for the reader to stay aligned.
            if(moveData!=null)
                byteList.AddRange(moveData.SerializeGameSync(syncAllFlg));
            
            if( syncAllFlg )
            {
                // ベクトル合成値
                byteList.AddRange( BitConverter.GetBytes( moveVector.X ) );
                byteList.AddRange( BitConverter.GetBytes( moveVector.Y ) );
                byteList.AddRange( BitConverter.GetBytes( moveVector.Z ) );
                
                byteList.AddRange( BitConverter.GetBytes( norAccelVector.X ) );
                // Only X and Y of the normalized acceleration are sent, as two doubles.
                byteList.AddRange(BitConverter.GetBytes(norAccelVector.Y));

                byteList.AddRange(BitConverter.GetBytes(fluctAccelPower));

                byteList.AddRange( BitConverter.GetBytes( groundHitFlg ) );
            }

            isClear = false;

            return byteList.ToArray();
        }

        public override void Clear()
        {
            // Clear always resets, returning the type to NONE and dropping any move data.
            isClear = true;

            groundHitFlg = false;
            moveType = MoveType.NONE;
            moveVector = Vector3.ZERO;
            norAccelVector = Vector2.ZERO;
            fluctAccelPower = 0.0F;
            position = Vector3.ZERO;
            moveData = null;
        }
    }
}
