/*
 * Converts an effect sync record to and from a fixed 62-byte buffer, using BitConverter's native
 * byte order and the same field order on both sides. Deserialize reads from a given offset and
 * returns the offset after the record, so callers can walk a larger buffer. Serialize writes the
 * same sequence. Both set the inherited isClear false, while Clear zeroes every field and sets it
 * true, so isClear stays true only between a Clear and the next read or write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ASBattleMasterData;
namespace ASClientOperations.Room.Event
{
    public class EventEffectSync : CommunicationSerializer
    {
        public uint effectIndex;        //!< エフェクトインデックス
        public EffectGroupID effectGroupId;    //!< エフェクトグループID
        public EffectID effectId;       //!< エフェクトID
        public int countdownMs;         //!< カウントダウン(msec)
        public UInt64 userId;           //!< ユーザーID
        public UInt64 setTeamId;        //!< 設置チームID
        public UInt64 setUserId;        //!< 設置者ID
        public UInt64 targetTeamId;     //!< ターゲットチームID
        public byte abilityNumber;      //!< アビリティ番号
        public uint refEffectIndex;     //!< 参照されるエフェクトインデックス
        public bool hideFlg;            //!< エフェクトを描画するかどうか
        public bool passiveFlg;         //!< パッシブ時ならtrue
        public float param1;            //!< パラメーター１
        public float param2;            //!< パラメーター２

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
            int i = readStartIndexNum;
            try
            {
                effectIndex = BitConverter.ToUInt32(byteArray, i);
                i += 4;
                // The group and effect ids are cast without any check against their enums, so any
                // 32-bit value is accepted as is.
                effectGroupId = (EffectGroupID)BitConverter.ToUInt32(byteArray, i);
                i += 4;
                effectId = (EffectID)BitConverter.ToUInt32(byteArray, i);
                i += 4;
                userId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                setTeamId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                setUserId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                targetTeamId = BitConverter.ToUInt64(byteArray, i);
                i += 8;
                // Wire order differs from declaration order here: abilityNumber sits at offset 44,
                // right after the four 64-bit ids, and countdownMs follows at 45. Anyone matching
                // the layout must follow these reads, not the field list.
                abilityNumber = byteArray[i];
                i++;
                countdownMs = BitConverter.ToInt32(byteArray, i);
                i += 4;
                refEffectIndex = BitConverter.ToUInt32(byteArray, i);
                i += 4;
                // Each flag takes one byte, and any nonzero value reads as true.
                hideFlg = BitConverter.ToBoolean(byteArray, i);
                i++;
                passiveFlg = BitConverter.ToBoolean(byteArray, i);
                i++;
                param1 = BitConverter.ToSingle(byteArray, i);
                i += 4;
                param2 = BitConverter.ToSingle(byteArray, i);
                i += 4;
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

            // This is set even when reading failed, so a partly read record is never reported as
            // cleared.
            this.isClear = false;
            return i;
        }

        /// <summary>
        /// データ構造からバイト配列を作る
        /// </summary>
        /// <returns>バイト配列</returns>
        public override byte[] Serialize()
        {

            List<byte> retByte = new List<byte>();

            retByte.AddRange(BitConverter.GetBytes(effectIndex));
            retByte.AddRange(BitConverter.GetBytes((UInt32)effectGroupId));
            retByte.AddRange(BitConverter.GetBytes((UInt32)effectId));
            retByte.AddRange(BitConverter.GetBytes(userId));
            retByte.AddRange(BitConverter.GetBytes(setTeamId));
            retByte.AddRange(BitConverter.GetBytes(setUserId));
            retByte.AddRange(BitConverter.GetBytes(targetTeamId));
            retByte.Add(abilityNumber);
            // countdownMs must stay here, after abilityNumber, to match the order in Deserialize.
            retByte.AddRange(BitConverter.GetBytes(countdownMs));
            retByte.AddRange(BitConverter.GetBytes(refEffectIndex));
            retByte.AddRange(BitConverter.GetBytes(hideFlg));
            retByte.AddRange(BitConverter.GetBytes(passiveFlg));
            retByte.AddRange(BitConverter.GetBytes(param1));
            retByte.AddRange(BitConverter.GetBytes(param2));

            // Writing also resets the isClear mark.
            this.isClear = false;
            return retByte.ToArray();
        }

        /// <summary>
        /// データをクリアにする
        /// </summary>
        public override void Clear()
        {
            // Zeroing leaves both enum fields at value 0, whether or not that value is defined in
            // their enums.
            this.isClear = true;
            effectIndex = 0;
            effectGroupId = 0;
            effectId = 0;
            userId = 0;
            setTeamId = 0;
            setUserId = 0;
            targetTeamId = 0;
            abilityNumber = 0;
            countdownMs = 0;
            refEffectIndex = 0;
            hideFlg = false;
            passiveFlg = false;
            param1 = 0;
            param2 = 0;
        }

        #endregion // "CommunicationSerializerより継承"
    }

}
