/*
 * Holds four dash parameters and packs them into 16 bytes in the order accPower, accPowerCountMs,
 * attenuationRate, attenuationCountMs, each 4 bytes. Serialize and Deserialize must keep this same
 * order. The two doubles travel as floats and lose precision on the way. Deserialize returns the
 * index just past the last field it read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ASClientOperations.Room.Game.Base
{
    public class DashData : CommunicationSerializer
    {
        //デフォルトの設定
        public static readonly double DEFAULT_ACC_POWER = 0.021;
        public static readonly double DEFAULT_ACC_FACTOR = 0.00024;
        public static readonly int DEFAULT_ACC_POWER_COUNT = 180;

        public static readonly double DEFAULT_ATTENUATION_RATE = 0.91;
        public static readonly int DEFAULT_ATTENUATION_COUNT = 180;

        /// <summary>
        /// 加速パワー 
        /// </summary>
        public double accPower;
        /// <summary>
        /// 加速滞在時間(スキルの加速力が発生している時間　ms） 
        /// </summary>
        public int accPowerCountMs;
        /// <summary>
        /// 減衰率
        /// </summary>
        public double attenuationRate;


        /// <summary>
        /// 減衰時間(ms)
        /// </summary>
        public int attenuationCountMs;


        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;

            int nowIndexNum = readStartIndexNum;

            try
            {
                //1 要素目はアクセルパワー
                accPower = BitConverter.ToSingle(byteArray, nowIndexNum);
                nowIndexNum += sizeof(float);

                //2 要素目は加速時間
                accPowerCountMs = BitConverter.ToInt32(byteArray, nowIndexNum);
                nowIndexNum += sizeof(int);

                //3 要素目は減衰レート
                attenuationRate = BitConverter.ToSingle(byteArray, nowIndexNum);
                nowIndexNum += sizeof(float);

                //4 要素目は減衰時間
                attenuationCountMs = BitConverter.ToInt32(byteArray, nowIndexNum);
                nowIndexNum += sizeof(int);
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

            // When the array runs out partway, the fields read so far keep their new values and
            // the index stops after them. Example: 10 bytes from offset 0 read accPower and
            // accPowerCountMs, then the attenuationRate read at 8 throws, so 8 is returned with
            // successFlg false.
            return nowIndexNum;
        }

        public override byte[] Serialize()
        {
            List<byte> returnByteArray = new List<byte>();

            // Fields are written in the order Deserialize reads them; changing one side alone
            // shifts every later field.
            returnByteArray.AddRange(BitConverter.GetBytes((float)accPower));

            returnByteArray.AddRange(BitConverter.GetBytes(accPowerCountMs));

            returnByteArray.AddRange(BitConverter.GetBytes((float)attenuationRate));

            returnByteArray.AddRange(BitConverter.GetBytes(attenuationCountMs));

            return returnByteArray.ToArray();
        }


    }
}
