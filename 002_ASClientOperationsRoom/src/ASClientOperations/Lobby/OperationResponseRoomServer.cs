/*
 * Response body that carries a room server address string. Serialize writes a 32-bit byte count
 * followed by the UTF-8 bytes of the string. Deserialize reads that count and decodes exactly that
 * many bytes from the start index. It returns the index after the string, and it sets successFlg
 * to false if BitConverter or the decoder throws an argument exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ASClientOperations.Lobby
{
    // @brief  レスポンス：ルームサーバ情報
    public class OperationResponseRoomServer: CommunicationSerializer
    {
        public string roomServerIPAddress;

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int readIndex = readStartIndexNum;
            Encoding encoding = Encoding.GetEncoding("UTF-8");
            try
            {
                // The prefix is a signed 32-bit count. A negative count, or one that runs past the
                // end of the array, makes GetString throw, and that is caught below.
                int ipAddressDataLength = BitConverter.ToInt32(byteArray, readIndex);
                readIndex += 4;

                // ルームサーバIPアドレス
                roomServerIPAddress = encoding.GetString(byteArray, readIndex, ipAddressDataLength);

                readIndex += ipAddressDataLength;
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
            List<byte> sendDataByteList = new List<byte>();
            // The prefix counts UTF-8 bytes, not characters, which is the count Deserialize
            // consumes. For example, a 9-byte string serializes to 13 bytes.
            byte[] byteIPAddress = System.Text.Encoding.UTF8.GetBytes(roomServerIPAddress.ToString());
            sendDataByteList.AddRange(BitConverter.GetBytes(byteIPAddress.Length));
            sendDataByteList.AddRange(byteIPAddress);
            return sendDataByteList.ToArray();
        }

        // @brief  データのクリア
        public override void Clear()
        {
            // After Clear, Serialize writes only a zero prefix (4 bytes), and that reads back as
            // an empty string.
            roomServerIPAddress = string.Empty;
        }
    }
}
