/*
 * Holds a command's result for the battle link: one ResultTeamInfo entry per team, an optional
 * position and two optional float parameters, with matching layouts in Serialize and Deserialize.
 * Team entries come from a fixed pool of GameCtrlBase.MAX_PLAY_TEAM_COUNT instances created once
 * in the constructor. GetEmptyHitTeamInstance hands out pool slots. receiveTeamInfoList is what
 * Serialize writes and what Deserialize fills, taking pool slots in index order. Clear resets each
 * listed entry, setting its teamId back to 0, and then empties the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// バトルで送受信するデータのベースクラス
    /// </summary>
    public class CommandResultBaseData : CommunicationSerializer
    {
        public ResultTeamInfo[] receiveTeamInfoInstanceArray;
        public List<ResultTeamInfo> receiveTeamInfoList;
        public Vector3 cmdPosition;

        public float param1;
        public float param2;

        public CommandResultBaseData()
        {
            receiveTeamInfoInstanceArray = new ResultTeamInfo[GameCtrlBase.MAX_PLAY_TEAM_COUNT];
            for (int i = 0; i < GameCtrlBase.MAX_PLAY_TEAM_COUNT; i++)
            {
                receiveTeamInfoInstanceArray[i] = new ResultTeamInfo();
            }
            receiveTeamInfoList = new List<ResultTeamInfo>(GameCtrlBase.MAX_PLAY_TEAM_COUNT);
        }

        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int dataIndex = readStartIndexNum;

            try
            {
                byte count = byteArray[dataIndex];
                dataIndex++;
                // The count byte may not exceed the pool size, because each incoming team is read
                // into the pool instance at the same index.
                if (count > receiveTeamInfoInstanceArray.Length)
                {
                    successFlg = false;
                    return dataIndex;
                }
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        dataIndex = receiveTeamInfoInstanceArray[i].Deserialize(byteArray, dataIndex, out successFlg);
                        if (successFlg == false)
                        {
                            return dataIndex;
                        }
                        receiveTeamInfoList.Add(receiveTeamInfoInstanceArray[i]);
                    }
                }

                // Each optional part is preceded by a one-byte flag. When a flag is false the
                // field is not read and keeps whatever value it already held.
                bool posFlg = System.BitConverter.ToBoolean(byteArray, dataIndex);
                dataIndex++;
                if (posFlg)
                {
                    dataIndex = cmdPosition.Deserialize(byteArray, dataIndex, out successFlg);
                }

                bool param1Flg = System.BitConverter.ToBoolean(byteArray, dataIndex);
                dataIndex++;
                if (param1Flg)
                {
                    param1 = System.BitConverter.ToSingle(byteArray, dataIndex);
                    dataIndex += 4;

                    param2 = System.BitConverter.ToSingle(byteArray, dataIndex);
                    dataIndex += 4;
                }
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                // A read past the end of the buffer ends parsing with failure. The returned index
                // is where reading stopped.
                successFlg = false;
            }
            catch (System.ArgumentNullException e)
            {
                successFlg = false;
            }
            catch (System.ArgumentException e)
            {
                successFlg = false;
            }
            catch (System.IndexOutOfRangeException e)
            {
                successFlg = false;
            }

            isClear = false;

            return dataIndex;
        }


        public override byte[] Serialize()
        {
            List<byte> byteList = new List<byte>();

            int hitCount = 0;
            if (receiveTeamInfoList != null)
            {
                hitCount = receiveTeamInfoList.Count;
            }
            // Layout is one count byte, then each team entry, then a position flag byte followed
            // by the position if set, then a parameter flag byte followed by param1 and param2 as
            // four-byte floats if set.
            byteList.Add((byte)hitCount);
            for (int i = 0; i < hitCount; i++)
            {
                byteList.AddRange(receiveTeamInfoList[i].Serialize());
            }

            if (IsPosition())
            {
                byteList.AddRange(System.BitConverter.GetBytes(true));
                byteList.AddRange(cmdPosition.Serialize());
            }
            else
            {
                byteList.AddRange(System.BitConverter.GetBytes(false));
            }

            // Both parameters are sent if either is nonzero. With param1 0 and param2 1.5, the
            // flag is still written as true, followed by eight bytes.
            if (param1 == 0 && param2 == 0)
            {
                byteList.AddRange(System.BitConverter.GetBytes(false));
            }
            else
            {
                byteList.AddRange(System.BitConverter.GetBytes(true));
                byteList.AddRange(System.BitConverter.GetBytes(param1));
                byteList.AddRange(System.BitConverter.GetBytes(param2));
            }

            isClear = false;

            return byteList.ToArray();
        }

        public override void Clear()
        {
            // Each listed entry is cleared in place before the list is emptied. The pooled
            // instances themselves stay in the array.
            for (int i = 0; i < receiveTeamInfoList.Count; i++)
            {
                receiveTeamInfoList[i].Clear();
            }
            receiveTeamInfoList.Clear();
            cmdPosition = Vector3.ZERO;


            param1 = 0;
            param2 = 0;
        }

        /// <summary>
        /// A slot whose teamId matches a nonzero argument wins and stops the search; otherwise the
        /// first slot that reports IsClear with teamId 0 is used. For teamId 5, with slot 0 free
        /// and slot 1 holding team 5, slot 0 is recorded as free, slot 1 then matches, and slot 1
        /// is returned. Null means no slot matches and none is free.
        /// </summary>
        public ResultTeamInfo GetEmptyHitTeamInstance(ulong teamId = 0)
        {
            int sameTeamIndex = -1;
            int clearTeamIndex = -1;
            for (int i = 0; i < receiveTeamInfoInstanceArray.Length; i++)
            {
                if(teamId != 0 && receiveTeamInfoInstanceArray[i].teamId == teamId)
                {
                    sameTeamIndex = i;
                    break;
                }

                if(clearTeamIndex == -1 && receiveTeamInfoInstanceArray[i].IsClear && receiveTeamInfoInstanceArray[i].teamId == 0)
                {
                    clearTeamIndex = i;
                }
            }

            if(sameTeamIndex >= 0)
            {
                return receiveTeamInfoInstanceArray[sameTeamIndex];
            }
            if (clearTeamIndex >= 0)
            {
                return receiveTeamInfoInstanceArray[clearTeamIndex];
            }
            return null;
        }

        /// <summary>
        /// Only exactly Vector3.ZERO counts as no position, so a command at the origin is sent
        /// without one.
        /// </summary>
        private bool IsPosition()
        {
            if (cmdPosition == Vector3.ZERO)
            {
                return false;
            }
            return true;
        }
    }
}
