/*
 * Encodes a team's goal arrival as a fixed 12-byte record: an 8-byte team ID followed by a 4-byte
 * rank, both in BitConverter's machine byte order. Deserialize returns the index after the record
 * so callers can keep reading from the same buffer.
 */
using System;
using System.Collections.Generic;

namespace ASClientOperations.Room.Event
{
	/// <summary>
	/// ゴール通知
	/// </summary>
	public class EventGoal : CommunicationSerializer
	{
        public UInt64 teamId;
        public int    rank;

        /// <summary>
        /// バイト配列をデシリアライズする。
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="readStartIndexNum"></param>
        /// <param name="successFlg"></param>
        /// <returns></returns>
        public override int Deserialize( byte[] byteArray, int readStartIndexNum, out bool successFlg )
		{
            successFlg = true;

            // If the buffer is too short for either field, the matching catch clears successFlg
            // and readIndex stays at the last completed field; for example, it returns the start
            // plus 8 when only the rank is missing.
            int readIndex = readStartIndexNum;

            try
            {
                // チームID
                teamId = BitConverter.ToUInt64( byteArray, readIndex );
                readIndex += 8;

                // 順位
                rank = BitConverter.ToInt32( byteArray, readIndex );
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

            return readIndex;
        }
        /// <summary>
        ///  自インスタンスからシリアライズしたバイト配列を作る。
        /// </summary>
        /// <returns></returns>
        public override byte[] Serialize()
        {
            List<System.Byte> byteList = new List<System.Byte>();

            // チームID
            byteList.AddRange( BitConverter.GetBytes( teamId ) );

            // 順位
            byteList.AddRange( BitConverter.GetBytes( rank ) );

            return byteList.ToArray();
        }

        /// <summary>
        /// Unlike the sync events, this class does not track isClear.
        /// </summary>
        public override void Clear()
        {
            teamId = 0;
            rank = 0;
        }
    }
}
