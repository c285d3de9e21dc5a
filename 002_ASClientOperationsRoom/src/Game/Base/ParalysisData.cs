/*
 * Carries a single command number byte: Serialize emits that one byte, and Deserialize reads the
 * byte at the start index and returns the next index.
 */
using System;
using System.Collections.Generic;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// 麻痺用情報　
    /// </summary>
    public class ParalysisData : CommunicationSerializer
    {
        public byte commandNumber;

        /// <summary>
        /// バイト配列からデータを読み込む
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="readStartIndexNum">読み込みの開始地点。この要素から後ろのデータを読み込んで、リターン値の前の要素までを読み取る。 </param>
        /// <param name="successFlg"></param>
        /// <returns>最後に読んだ要素の次の要素を返す</returns>
        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;

            int nowIndexNum = readStartIndexNum;

            try
            {
                // Array indexing reports a bad index with IndexOutOfRangeException and a null
                // array with NullReferenceException; both are caught below as failure.
                commandNumber = byteArray[nowIndexNum];
                ++nowIndexNum;
            }
            catch (System.ArgumentOutOfRangeException)
            {
                successFlg = false;
            }
            catch (System.ArgumentNullException)
            {
                successFlg = false;
            }
            catch (System.ArgumentException)
            {
                successFlg = false;
            }
            catch (System.IndexOutOfRangeException)
            {
                successFlg = false;
            }
            catch (System.NullReferenceException)
            {
                successFlg = false;
            }

            // On failure the start index is returned, meaning no byte was consumed.
            return nowIndexNum;
        }

        public override byte[] Serialize()
        {
            List<byte> returnByteArray = new List<byte>();

            returnByteArray.Add(commandNumber);

            return returnByteArray.ToArray();
        }

    }
}
