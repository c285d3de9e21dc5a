/*
 * Converts one team's state to and from bytes. It writes a fixed header and then the nested
 * vehicle record. A one-byte player count and that many nested player records follow, then two
 * flags and two win counters. Player objects come from a pool filled once in the constructor.
 * Deserialize decodes into pool slot i and appends that slot to playerInfoArray, and Serialize
 * writes whatever playerInfoArray holds. Clear resets the pool and the list, and it is skipped
 * while the inherited isClear flag is already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
    public class EventTeamBase : CommunicationSerializer
    {
        public byte teamNumber;                 //!< チームナンバー
        public ulong teamId;                    //!< チームID
        public ulong leaderUserId;              //!< 親のユーザーID
        public UInt32 bossType;                 //!< 乗り物の種類
        public UInt32 bossKind;                 //!< 乗り物の見た目の種類
        public Int32 attr1;
        public Int32 attr2;
        public Int32 attr3;
        public Int32 attr4;
        public Int32 attr5;
        public EventVehicleBase vehicleInfo;
        /// <summary>
        /// Pool of MAX_PLAYER_COUNT instances that Deserialize reuses, so decoding never allocates
        /// player objects.
        /// </summary>
        public EventPlayerBase[] playerInstanceArray;  //!< プレイヤーインスタンス
        /// <summary>
        /// Holds references into playerInstanceArray for the players in use; its Count is the
        /// player count Serialize writes.
        /// </summary>
        public List<EventPlayerBase> playerInfoArray;  //!< プレイヤー情報配列、最大数とメモリを共有
        public TeamState deadType;              //!< 戦闘不能の種別をbyte型に
        public bool isMaxDamage;                //!< 被ダメージ最高チームフラグ
        public bool isLargestShield;            //!< ビットシールド最高獲得チームフラグ
        public Byte winCount;                   //!< 勝利数 : 2015/04/20 旅ダンジョン用
        public Byte maxWinCount;                //!< 最大勝利数 : 2015/04/20 旅ダンジョン用

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EventTeamBase()
        {
            vehicleInfo = new EventVehicleBase();
            playerInstanceArray = new EventPlayerBase[TeamCtrl.MAX_PLAYER_COUNT];
            for (int i = 0; i < TeamCtrl.MAX_PLAYER_COUNT; i++)
            {
                playerInstanceArray[i] = new EventPlayerBase();
            }
            playerInfoArray = new List<EventPlayerBase>(TeamCtrl.MAX_PLAYER_COUNT);
            // Starts as RESTARTING, the same value Clear restores.
            this.deadType = TeamState.RESTARTING;
        }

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
            int index = readStartIndexNum;
            try
            {
                // Header layout: 1 + 8 + 8 + 1 (deadType) + 4 + 4 + 20 (five Int32s) = 46 bytes
                // before the vehicle record.
                teamNumber = (byteArray)[index];
                ++index;
                teamId = BitConverter.ToUInt64(byteArray, index);
                index += 8;
                leaderUserId = BitConverter.ToUInt64(byteArray, index);
                index += 8;
                // The byte is cast straight to TeamState with no check that the value is defined.
                deadType = ((TeamState)(byteArray)[index]);
                ++index;
                bossType = BitConverter.ToUInt32(byteArray, index);
                index += 4;
                bossKind = BitConverter.ToUInt32(byteArray, index);
                index += 4;
                attr1 = BitConverter.ToInt32(byteArray, index);
                index += 4;
                attr2 = BitConverter.ToInt32(byteArray, index);
                index += 4;
                attr3 = BitConverter.ToInt32(byteArray, index);
                index += 4;
                attr4 = BitConverter.ToInt32(byteArray, index);
                index += 4;
                attr5 = BitConverter.ToInt32(byteArray, index);
                index += 4;
                // The vehicle record has its own length, and its returned offset is where the
                // player count starts.
                index = vehicleInfo.Deserialize(byteArray, index, out successFlg);
                if (!successFlg)
                {
                    return index;
                }
                // The count is one byte, so 0 to 255. A count larger than MAX_PLAYER_COUNT makes
                // playerInstanceArray[i] throw IndexOutOfRangeException, which the catch below
                // turns into false.
                var count = (byteArray)[index];
                ++index;
                if (count > 0)
                {
                    // テーブルをすべて置き換える
                    for (var i = 0; i < count; i++)
                    {
                        index = playerInstanceArray[i].Deserialize(byteArray, index, out successFlg);
                        if (!successFlg)
                        {
                            return index;
                        }
                        // The slot is appended only after it decodes successfully, so a failed
                        // player is not added to the list.
                        playerInfoArray.Add(playerInstanceArray[i]);
                    }
                }
                // ToBoolean reads one byte, and any nonzero value gives true.
                isMaxDamage = System.BitConverter.ToBoolean(byteArray, index);
                ++index;
                isLargestShield = System.BitConverter.ToBoolean(byteArray, index);
                ++index;
                winCount = byteArray[index];
                ++index;
                maxWinCount = byteArray[index];
                ++index;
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
            isClear = false;
            return index;
        }

        /// <summary>
        /// データ構造からバイト配列を作る
        /// </summary>
        /// <returns>バイト配列</returns>
        public override byte[] Serialize()
        {
            List<byte> retByte = new List<byte>();
            retByte.Add(teamNumber);
            retByte.AddRange(BitConverter.GetBytes(teamId));
            retByte.AddRange(BitConverter.GetBytes(leaderUserId));
            retByte.Add(((byte)deadType));
            retByte.AddRange(BitConverter.GetBytes(bossType));
            retByte.AddRange(BitConverter.GetBytes(bossKind));
            retByte.AddRange(BitConverter.GetBytes(attr1));
            retByte.AddRange(BitConverter.GetBytes(attr2));
            retByte.AddRange(BitConverter.GetBytes(attr3));
            retByte.AddRange(BitConverter.GetBytes(attr4));
            retByte.AddRange(BitConverter.GetBytes(attr5));
            retByte.AddRange(vehicleInfo.Serialize());
            // A null list is written as a count of 0.
            int count = 0;
            if (playerInfoArray != null)
            {
                count = playerInfoArray.Count;
            }
            // The count is written as one byte to match the single-byte read in Deserialize.
            retByte.Add(((byte)count));
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    retByte.AddRange(playerInfoArray[i].Serialize());
                }
            }
            // GetBytes(bool) produces one byte each, matching the ToBoolean reads.
            retByte.AddRange(System.BitConverter.GetBytes(isMaxDamage));
            retByte.AddRange(System.BitConverter.GetBytes(isLargestShield));
            retByte.Add(winCount);
            retByte.Add(maxWinCount);
            isClear = false;
            return retByte.ToArray();
        }

        /// <summary>
        /// データをクリアにする
        /// </summary>
        public override void Clear()
        {
            // Repeated calls do nothing until Serialize or Deserialize sets isClear back to false.
            if (isClear)
            {
                return;
            }
            isClear = true;
            teamNumber = 0;
            teamId = 0;
            bossType = 0;
            bossKind = 0;
            attr1 = 0;
            attr2 = 0;
            attr3 = 0;
            attr4 = 0;
            attr5 = 0;
            leaderUserId = 0;
            deadType = TeamState.RESTARTING;
            vehicleInfo.Clear();
            // Every pool slot is cleared, not only the active ones. The list is then emptied while
            // the pool instances are kept for reuse.
            for (var i = 0; i < TeamCtrl.MAX_PLAYER_COUNT; i++)
            {
                playerInstanceArray[i].Clear();
            }
            playerInfoArray.Clear();
            isMaxDamage = false;
            isLargestShield = false;
            winCount = 0;
            maxWinCount = 0;
        }

        #endregion // "CommunicationSerializerより継承"
    }
}
