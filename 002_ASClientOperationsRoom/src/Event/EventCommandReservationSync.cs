/*
 * Converts a reserved-command sync record to and from a flat byte buffer. Fields are written and
 * read in one fixed order using BitConverter's native byte order, so both ends must share the same
 * layout and endianness. Deserialize fills the public fields from a buffer at a given offset and
 * returns the offset just past what it consumed, which lets a caller chain several records through
 * one array. Serialize produces the matching bytes. The hit-area list has a one-byte count prefix,
 * and each entry goes through EventHitArea's own Deserialize and Serialize, so any size change
 * there shifts every later field here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ASBattleMasterData;

namespace ASClientOperations.Room.Event
{
    public class EventCommandReservationSync : CommunicationSerializer
    {
        public uint commandReservationIndex;    //!< コマンド予約インデックス
        public CommandID commandId;             //!< コマンドID
        public byte commandNumber;              //!< コマンド番号
        public ulong teamId;                    //!< チームID
        public ulong userId;                    //!< ユーザーID
        public ulong targetTeamId;              //!< ターゲットチームID
        public bool dispFlg;                    //!< 読み込みバーの表示フラグ
        public int activateCountdownMs;         //!< 発動カウントダウン(msec)
        public float param1;                    //!< コマンド発動時の力溜め
        public float param2;                    //!< コマンド発動時の強度
        public List<EventHitArea> hitAreaArray; //!< 攻撃判定リスト
        /// <summary>
        /// This value is only on the wire when the list has at least one entry.
        /// </summary>
        public float addHitAreaX;               //!< 一つ目の攻撃判定の中心からのずれ
        public byte repeatCount;                //!< コマンドの繰り返し回数

        #region "CommunicationSerializerより継承"

        /// <summary>
        /// バイト配列からデータ構造を作る
        /// </summary>
        /// <param name="byteArray">バイト配列</param>
        /// <param name="readStartIndexNum">バイト配列の読み込み開始位置</param>
        /// <param name="successFlg">成功ならtrue</param>
        /// <returns>返還データの読み込み終了位置</returns>
        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            // i is the running read cursor, and each read advances it by the field width, so the
            // fixed part up to param2 is 4+4+1+8+8+8+1+4+4+4 = 46 bytes.
            int i = readStartIndexNum;
            try
            {
                commandReservationIndex = BitConverter.ToUInt32(byteArray, i);
                i += 4;
                uint uiCommandId = BitConverter.ToUInt32(byteArray, i);
                i += 4;
                // An id that is not defined in CommandID fails the whole record, and the cursor
                // returned is just past the id, 8 bytes after the start.
                if (Enum.IsDefined(typeof(CommandID), uiCommandId))
                {
                    commandId = (CommandID)uiCommandId;
                }
                else
                {
                    successFlg = false;
                    return i;
                }
                commandNumber = byteArray[i];
                i++;
                teamId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                userId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                targetTeamId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                // ToBoolean treats any nonzero byte as true.
                dispFlg = BitConverter.ToBoolean(byteArray, i);
                i++;
                activateCountdownMs = BitConverter.ToInt32(byteArray, i);
                i += 4;
                param1 = BitConverter.ToSingle(byteArray, i);
                i += 4;
                param2 = BitConverter.ToSingle(byteArray, i);
                i += 4;

                byte uiCount = byteArray[i];
                i++;
                // With a zero count, nothing is assigned to hitAreaArray or addHitAreaX, so they
                // keep their earlier values. The record is then 48 bytes: 46 fixed, one for the
                // count and one for repeatCount.
                if (uiCount > 0)
                {
                    hitAreaArray = new List<EventHitArea>(uiCount);

                    for (int j = 0; j < uiCount; j++)
                    {
                        EventHitArea tmpHitArea = new EventHitArea();
                        // The cursor is threaded through each nested hit area. If one fails, its
                        // returned position is handed straight back and the remaining fields here
                        // are left unread.
                        i = tmpHitArea.Deserialize(byteArray, i, out successFlg);
                        if (!successFlg)
                        {
                            return i;
                        }
                        hitAreaArray.Add(tmpHitArea);
                    }
                    addHitAreaX = BitConverter.ToSingle(byteArray, i);
                    i += 4;
                }
                repeatCount = byteArray[i];
                i++;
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
        /// <returns>バイト配列</returns>
        public override byte[] Serialize()
        {
            List<byte> retByte = new List<byte>();

            retByte.AddRange(BitConverter.GetBytes(commandReservationIndex));
            retByte.AddRange(BitConverter.GetBytes((uint)commandId));
            retByte.Add(commandNumber);
            retByte.AddRange(BitConverter.GetBytes(teamId));
            retByte.AddRange(BitConverter.GetBytes(userId));
            retByte.AddRange(BitConverter.GetBytes(targetTeamId));
            retByte.AddRange(BitConverter.GetBytes(dispFlg));
            retByte.AddRange(BitConverter.GetBytes(activateCountdownMs));
            retByte.AddRange(BitConverter.GetBytes(param1));
            retByte.AddRange(BitConverter.GetBytes(param2));
                       
            int hitAreaCnt = 0;
            if (hitAreaArray != null)
            {
                hitAreaCnt = hitAreaArray.Count;
            }
            // The count is cast to byte, so a list of 256 entries would be written as 0. The
            // reader only loops as many times as that byte says.
            retByte.Add((byte)hitAreaCnt);
            if (hitAreaCnt > 0)
            {
                // 攻撃判定情報
                for (int i = 0; i < hitAreaCnt; i++)
                {
                    retByte.AddRange(hitAreaArray[i].Serialize());
                }
                // This is written after all hit areas and only when at least one exists, which
                // mirrors the reader.
                retByte.AddRange(BitConverter.GetBytes(addHitAreaX));
            }

            // repeatCount is always the last byte, whether or not any hit areas were written.
            retByte.Add(repeatCount);

            return retByte.ToArray();
        }

        #endregion // "CommunicationSerializerより継承"
    }
}
