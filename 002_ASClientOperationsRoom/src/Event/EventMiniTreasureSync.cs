/*
 * Reads and writes a mini treasure's id and index as two single bytes. A flag chooses between a
 * full sync, which carries both bytes, and an event-only sync, which carries nothing. The
 * inherited single-argument overrides always take the full path, so a standalone record is always
 * exactly two bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
    public class EventMiniTreasureSync : CommunicationSerializer
    {
        public MiniTreasureID miniTreasureId;  //!< ミニお宝ID
        public byte miniTreasureIndex;         //!< ミニお宝インデックス

        /// <summary>単体では全同期として読み書きする。</summary>
        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            // Passing syncAllFlg as true means this form always expects both bytes.
            return Deserialize(true, byteArray, readStartIndexNum, out successFlg);
        }

        public override byte[] Serialize()
        {
            return Serialize(true);
        }

        /// <summary>
        /// バイト配列からデータ構造を作る
        /// </summary>
        /// <param name="syncAllFlg">全同期されるなら true 、イベント分の同期なら false</param>
        /// <param name="byteArray">バイト配列</param>
        /// <param name="readStartIndexNum">バイト配列の読み込み開始位置</param>
        /// <param name="successFlg">成功ならtrue</param>
        /// <returns>返還データの読み込み終了位置</returns>
        public int Deserialize(bool syncAllFlg, byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int i = readStartIndexNum;
            try
            {
                // With syncAllFlg false nothing is read, and the method returns readStartIndexNum
                // unchanged with successFlg still true.
                if (syncAllFlg)
                {
                    // すべて同期
                    byte uiMiniTreasureId = byteArray[i++];
                    if (Enum.IsDefined(typeof(MiniTreasureID), uiMiniTreasureId))
                    {
                        miniTreasureId = (MiniTreasureID)uiMiniTreasureId;
                    }
                    else
                    {
                        successFlg = false;
                        return i;
                    }

                    // The index is taken as any byte value, with no range check.
                    miniTreasureIndex = byteArray[i++];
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
            catch (IndexOutOfRangeException)
            {
                successFlg = false;
            }
            return i;
        }

        /// <summary>
        /// データ構造からバイト配列を作る
        /// </summary>
        /// <param name="syncAllFlg">全同期なら true 、イベント分の同期なら false</param>
        /// <returns>バイト配列</returns>
        public byte[] Serialize(bool syncAllFlg)
        {
            List<byte> retByte = new List<byte>();

            if (syncAllFlg)
            {
                // すべて同期
                retByte.Add((byte)miniTreasureId);
                retByte.Add(miniTreasureIndex);
            }

            // With syncAllFlg false this returns an empty array, which matches the zero bytes the
            // reader consumes in that mode.
            return retByte.ToArray();
        }
    }
}
