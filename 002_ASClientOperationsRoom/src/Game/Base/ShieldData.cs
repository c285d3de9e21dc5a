/*
 * Holds three shield damage cut rates and serializes them as 12 bytes: damageCutRate,
 * damageVecCutRate and treasureDamageCutRate, each a 4-byte float in BitConverter's byte order.
 * Deserialize reads them in that order from readStartIndexNum, returns the index past the last one
 * read, and sets successFlg to false when the array is null or too short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// シールド用情報　
    /// </summary>
    public class ShieldData : CommunicationSerializer
    {
        //----------設定値----------

        /// <summary>
        /// 受けるダメージのカット率
        /// </summary>
        public static readonly float DEFAULT_DAMAGE_CUT_RATE = 0.8f;
        /// <summary>
        /// ベクトルを用いて減算するダメージのカット率
        /// </summary>
        public static readonly float DEFAULT_DAMAGE_VEC_CUT_RATE = 0.8f;
        /// <summary>
        /// 宝物ダメージのカット率。通常1（宝物のダメージが軽減されない　１００％）
        /// </summary>
        public static readonly float DEFAULT_TREASURE_DAMAGE_CUT_RATE = 1.0f;
        //ダメージカット比率
        public float damageCutRate;
        //ベクトルを用いるカット比率
        public float damageVecCutRate;
        //宝物のダメージのカット比率
        public float treasureDamageCutRate;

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
                damageCutRate = BitConverter.ToSingle(byteArray, nowIndexNum);

                nowIndexNum += sizeof(float);

                damageVecCutRate = BitConverter.ToSingle(byteArray, nowIndexNum);

                nowIndexNum += sizeof(float);

                treasureDamageCutRate = BitConverter.ToSingle(byteArray, nowIndexNum);

                // If the array ends early, the rates already read keep their new values and the
                // rest keep their old ones. Example: 8 bytes from offset 0 set the first two
                // rates, the third read throws ArgumentException, and 8 is returned with
                // successFlg false.
                nowIndexNum += sizeof(float);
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

            return nowIndexNum;
        }

        public override byte[] Serialize()
        {
            List<byte> returnByteArray = new List<byte>();

            // The write order must match the read order in Deserialize.
            returnByteArray.AddRange(BitConverter.GetBytes(damageCutRate));

            returnByteArray.AddRange(BitConverter.GetBytes(damageVecCutRate));

            returnByteArray.AddRange(BitConverter.GetBytes(treasureDamageCutRate));

            return returnByteArray.ToArray();
        }

    }
}
