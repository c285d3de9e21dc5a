/*
 * Carries a brake power value and converts it to and from 4 bytes. Serialize writes brakePower as
 * a float; Deserialize reads a float at the given offset, returns the offset after it, and sets
 * successFlg to false when the array is null or too short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ASClientOperations.Room.Game.Base
{
    public class BrakeData : CommunicationSerializer
    {
        
        /// <summary>
        /// brakePower is a double but travels as a float, so 0.94 comes back as the float nearest
        /// to it, not the exact double.
        /// </summary>
        public static readonly double DEFAULT_BRAKE_POWER = 0.94;
        public double brakePower;

        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;

            int nowIndexNum = readStartIndexNum;

            try
            {
                //1 要素目は減速率
                brakePower = BitConverter.ToSingle(byteArray, nowIndexNum);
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

            // On failure the index is returned unchanged, so nothing counts as consumed.
            return nowIndexNum;
        }

        public override byte[] Serialize()
        {
            List<byte> returnByteArray = new List<byte>();

            returnByteArray.AddRange(BitConverter.GetBytes((float)brakePower));

            return returnByteArray.ToArray();
        }

    }
}
