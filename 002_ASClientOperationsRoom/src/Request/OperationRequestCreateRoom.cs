/*
 * Request body a client sends when creating a room, carrying its user ID, team ID and a 16-bit
 * room type. Serialize appends the three fields with BitConverter in host byte order. Deserialize
 * reads them back in the same order from a start index and returns the index past the last field
 * it read. Any argument exception from BitConverter turns successFlg false. Clear zeroes all three
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ASClientOperations.Room.Request
{
    // @brief  リクエスト：ルーム作成時に入室する情報
    public class OperationRequestCreateRoom: CommunicationSerializer
    {
        /// <summary>
        /// Wire form is 18 bytes: userId (8), teamId (8), roomType (2).
        /// </summary>
        public ulong userId;
        public ulong teamId;
        public Int16 roomType;            // ルームタイプ

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            // Reading from index 10 returns 28 on success. With only 12 bytes left, userId is
            // read, teamId throws, and start+8 comes back with successFlg false, leaving teamId
            // and roomType unchanged.
            successFlg = true;
            int readIndex = readStartIndexNum;
            try
            {
                userId = BitConverter.ToUInt64(byteArray, readIndex);
                readIndex += 8;

                teamId = BitConverter.ToUInt64(byteArray, readIndex);
                readIndex += 8;

                // ルームタイプ
                roomType = BitConverter.ToInt16(byteArray, readIndex);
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
            // Same order as Deserialize, so the 18 bytes written here parse back into equal
            // values.
            List<byte> byteList = new List<byte>();

            byteList.AddRange(BitConverter.GetBytes(userId));
            byteList.AddRange(BitConverter.GetBytes(teamId));
            byteList.AddRange(BitConverter.GetBytes(roomType));

            return byteList.ToArray();
        }

        // @brief  データのクリア
        public override void Clear()
        {
            // All three fields return to 0, so a cleared object still serializes to 18 zero bytes.
            userId = 0;
            teamId = 0;
            roomType = 0;
        }
    }
}
