/*
 * Serializes the treasure's owning team ID and HP as a fixed 12-byte record, 8 bytes then 4. The
 * flagged overloads accept syncAllFlg so EventGameSync can call them like its other nested
 * readers, but neither uses it, so the full and partial layouts are identical.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
	/// <summary>
	/// お宝同期
	/// </summary>
    public class EventTreasureSync : CommunicationSerializer
	{
        public UInt64           ownerTeamId;

        public int              currentHp;      // HP
        
        
        /// <summary>単体では全同期として読み書きする。</summary>
        public override int Deserialize( byte[] byteArray, int readStartIndexNum, out bool successFlg )
        {
            // The parameterless form is fixed to a full sync.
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

            // On a short or null buffer the catches clear successFlg, and the returned index stops
            // after the last complete field, for example start+8 if only the HP is missing.
            int readIndex = readStartIndexNum;

            try
            {
                // 所有権を持っているチーム
                ownerTeamId = BitConverter.ToUInt64( byteArray, readIndex );
                readIndex += 8;

                currentHp = BitConverter.ToInt32( byteArray, readIndex );
                readIndex += 4;
            }
            catch ( ArgumentOutOfRangeException )
            {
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

            // Set even after a failed read, because this line runs after the catches.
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

            byteList.AddRange( BitConverter.GetBytes( ownerTeamId ) );

            byteList.AddRange( BitConverter.GetBytes( currentHp ) );

            isClear = false;

            return byteList.ToArray();
        }


        public override void Clear()
        {
            // Clear resets both fields to zero on every call.
            isClear = true;

            ownerTeamId = 0;

            currentHp = 0;
        }
    }
}
