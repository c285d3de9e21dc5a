/*
 * Carries one 16-bit tutorial state value in the CommunicationSerializer byte format. Serialize
 * writes the two bytes, Deserialize reads them back from a given offset, and Clear resets the
 * value to 0.
 */
using System;
using System.Collections.Generic;

namespace ASClientOperations.Room.RequestEvent
{
    public class SendChangeTutorialState : CommunicationSerializer
    {
        public ushort tutorialState;
        /// <summary>
        /// デシリアライズ.
        /// </summary>
        /// <param name="byteArray">バイト配列.</param>
        /// <param name="readStartIndexNum">読み込み開始位置.</param>
        /// <param name="successFlg">変換成功フラグ.</param>
        /// <returns>受信したデータを変換した値.</returns>
        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int indx = readStartIndexNum;
            try
            {
                // BitConverter uses the machine's byte order. With readStartIndexNum 4 and at
                // least six bytes in the array, the returned index is 6.
                tutorialState = BitConverter.ToUInt16(byteArray, indx);
                indx += sizeof(UInt16);
            }
            catch (ArgumentOutOfRangeException)
            {
                // On any failure the returned index stays at the start offset and tutorialState
                // keeps its earlier value.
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
            return indx;
        }
        
        /// <summary>
        /// シリアライズ.
        /// </summary>
        /// <returns>送信データ.</returns>
        public override Byte[] Serialize()
        {
            List<Byte> byteList = new List<Byte>();
            // Produces exactly two bytes, which is the same count Deserialize consumes.
            byteList.AddRange(BitConverter.GetBytes(tutorialState));
            return byteList.ToArray();
        }
        
        /// <summary>
        /// 初期状態に戻してからデータを格納.
        /// </summary>
        public override void Clear()
        {
            tutorialState = 0;
        }
    }
}
