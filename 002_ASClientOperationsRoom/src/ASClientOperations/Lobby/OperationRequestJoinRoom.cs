/*
 * Request body naming a room on a specific room server, as a 32-bit room server ID followed by a
 * 16-bit room ID. Serialize writes the two fields with BitConverter and Deserialize reads them
 * back in the same order from a given start index. Deserialize returns the index just past what it
 * read and reports failure through successFlg. Clear zeroes both fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ASClientOperations.Lobby
{
    // @brief  リクエスト：ルーム
    public class OperationRequestJoinRoom: CommunicationSerializer
    {
        /// <summary>
        /// Wire form is 6 bytes in the host's byte order: roomServerId (4 bytes) then roomId (2
        /// bytes).
        /// </summary>
        public UInt32 roomServerId;     // ルームサーバID
        public Int16 roomId;            // ルームID

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int readIndex = readStartIndexNum;
            // On a short buffer the read stops at the first field that fails. For example, with
            // only 4 bytes left, roomServerId is read, ToInt16 throws, and start+4 comes back with
            // successFlg false.
            try
            {
                // ルームサーバID
                roomServerId = BitConverter.ToUInt32(byteArray, readIndex);
                readIndex += 4;

                // ルームID
                roomId = BitConverter.ToInt16(byteArray, readIndex);
                readIndex += 2;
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

            return readIndex;
        }

        // @brief  格納データをバイト配列に変換
        // @return 格納データのバイト配列
        override public byte[] Serialize()
        {
            List<byte> byteList = new List<byte>();

            // Same field order as Deserialize, so the 6 bytes produced here read back unchanged.
            byteList.AddRange(BitConverter.GetBytes(roomServerId));
            byteList.AddRange(BitConverter.GetBytes(roomId));

            return byteList.ToArray();
        }

        // @brief  データのクリア
        public override void Clear()
        {
            roomServerId = 0;
            roomId = 0;
        }
    }
}
