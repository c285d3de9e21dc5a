/*
 * Holds one damage-up rate and serializes it as a single 4-byte float in BitConverter's machine
 * byte order. Deserialize reads it back from an offset, returns the offset past it, and sets
 * successFlg to false when the array is null or too short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ASClientOperations.Room.Game.Base
{
    public class DamageUpData : CommunicationSerializer
    {
        public static readonly float DEFAULT_ONE_DAMAGEUP = 0.5f;
        public float rate;

        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;

            int nowIndexNum = readStartIndexNum;

            try
            {
                rate = BitConverter.ToSingle(byteArray, nowIndexNum);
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

            // On failure the returned index equals readStartIndexNum.
            return nowIndexNum;
        }

        public override byte[] Serialize()
        {
            List<byte> returnByteArray = new List<byte>();

            returnByteArray.AddRange(BitConverter.GetBytes(rate));

            return returnByteArray.ToArray();
        }

    }
}
