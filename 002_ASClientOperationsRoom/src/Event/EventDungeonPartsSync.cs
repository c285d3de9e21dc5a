/*
 * Converts one dungeon map part to and from bytes: the map number, the part ID, and the position
 * and scale as pairs of doubles. A float rotation and a length-prefixed list of height-map points
 * of two doubles each follow. The inherited Serialize and Deserialize forward to the overloads
 * that take a flag, passing true. Reading or writing marks the object as not cleared, and Clear
 * resets every field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
    public class EventDungeonPartsSync : CommunicationSerializer
    {
        public UInt16 mapNumber;
        public UInt64 partsId;
        public Vector2 position;
        public Vector2 scale;
        public float rotate;
        public Vector2[] heightMap;

        /// <summary>単体では全同期として読み書きする。</summary>
        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            return Deserialize(true, byteArray, readStartIndexNum, out successFlg);
        }

        public override byte[] Serialize()
        {
            return Serialize(true);
        }

        /// <summary>
        /// Layout: 2 + 8 + 32 (four doubles) + 4 = 46 bytes, then an Int32 point count, then 16
        /// bytes for each point.
        /// </summary>
        public int Deserialize(bool syncAllFlg, byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int i = readStartIndexNum;
            try
            {
                mapNumber = BitConverter.ToUInt16(byteArray, i);
                i += 2;
                partsId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                position.X = BitConverter.ToDouble(byteArray, i);
                i += 8;
                position.Y = BitConverter.ToDouble(byteArray, i);
                i += 8;
                scale.X = BitConverter.ToDouble(byteArray, i);
                i += 8;
                scale.Y = BitConverter.ToDouble(byteArray, i);
                i += 8;
                rotate = BitConverter.ToSingle(byteArray, i);
                i += 4;
                // The count is checked against the bytes left before any allocation. For example,
                // with 40 bytes remaining, 40 / 16 = 2, so a count of 3 fails without allocating.
                // A count of zero or less leaves heightMap as it was.
                int count = BitConverter.ToInt32(byteArray, i);
                i += 4;
                if (count > (byteArray.Length - i) / 16)
                {
                    successFlg = false;
                }
                else if (count > 0)
                {
                    heightMap = new Vector2[count];
                    for (int j = 0; j < count; j++)
                    {
                        heightMap[j].X = BitConverter.ToDouble(byteArray, i);
                        i += 8;
                        heightMap[j].Y = BitConverter.ToDouble(byteArray, i);
                        i += 8;
                    }
                }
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

            // Runs on both success and failure, so a failed read still marks the object as not
            // cleared.
            isClear = false;
            return i;
        }

        public byte[] Serialize(bool syncAllFlg)
        {
            List<byte> retByte = new List<byte>();
            retByte.AddRange(BitConverter.GetBytes(mapNumber));
            retByte.AddRange(BitConverter.GetBytes(partsId));
            retByte.AddRange(BitConverter.GetBytes(position.X));
            retByte.AddRange(BitConverter.GetBytes(position.Y));
            retByte.AddRange(BitConverter.GetBytes(scale.X));
            retByte.AddRange(BitConverter.GetBytes(scale.Y));
            retByte.AddRange(BitConverter.GetBytes(rotate));
            // A null heightMap is written as count 0, the same bytes as an empty array, so the
            // reader cannot tell the two apart.
            if (heightMap != null)
            {
                retByte.AddRange(BitConverter.GetBytes(heightMap.Length));
                if (heightMap.Length > 0)
                {
                    for (int i = 0; i < heightMap.Length; i++)
                    {
                        retByte.AddRange(BitConverter.GetBytes(heightMap[i].X));
                        retByte.AddRange(BitConverter.GetBytes(heightMap[i].Y));
                    }
                }
            }
            else
            {
                retByte.AddRange(BitConverter.GetBytes(0));
            }
            isClear = false;
            return retByte.ToArray();
        }

        #region "CommunicationSerializerより継承"

        /// <summary>
        /// データをクリアにする
        /// </summary>
        public override void Clear()
        {
            // Clear has no early return here, so every call resets the fields. Position and scale
            // return to Vector2.ZERO.
            isClear = true;
            mapNumber = 0;
            partsId = 0;
            position = Vector2.ZERO;
            scale = Vector2.ZERO;
            rotate = 0f;
            heightMap = null;
        }

        #endregion // "CommunicationSerializerより継承"
    }
}
