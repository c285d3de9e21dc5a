/*
 * Uses the same 16-byte layout as DashData for the system mini dash: accPower and attenuationRate
 * as floats, accPowerCountMs and attenuationCountMs as ints, in that order. Serialize and
 * Deserialize must agree on this order, and the doubles lose precision as floats. Deserialize
 * returns the index past the last field read and sets successFlg to false when the array is null
 * or too short.
 */
using System;
using System.Collections.Generic;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// システムミニダッシュ用情報　
    /// </summary>
    public class SystemMiniDashData : CommunicationSerializer
    {
        /// <summary>
        /// 加速パワー 
        /// </summary>
        public double accPower;
        /// <summary>
        /// 加速滞在時間(ミニダッシュが発生している時間　ms） 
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


        //----------設定値----------

        //アクセルパワー　
        public static readonly double DEFAULT_ACC_POWER = 0.0152;
        //加速時間
        public static readonly int DEFAULT_ACC_POWER_COUNT = 5;
        //減衰レート
        public static readonly double DEFAULT_ATTENUATION_RATE = 1.0;
        //減衰時間
        public static readonly int DEFAULT_ATTENUATION_COUNT = 5;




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

            // Example: a record starting at offset 20 in a 36-byte buffer is read at 20, 24, 28
            // and 32, and 36 is returned. With a 30-byte buffer the read at 28 throws, and 28 is
            // returned with successFlg false.
            return nowIndexNum;
        }

        public override byte[] Serialize()
        {
            List<byte> returnByteArray = new List<byte>();

            // The float cast matches the ToSingle read in Deserialize.
            returnByteArray.AddRange(BitConverter.GetBytes((float)accPower));

            returnByteArray.AddRange(BitConverter.GetBytes(accPowerCountMs));

            returnByteArray.AddRange(BitConverter.GetBytes((float)attenuationRate));

            returnByteArray.AddRange(BitConverter.GetBytes(attenuationCountMs));

            return returnByteArray.ToArray();
        }

    }
}
