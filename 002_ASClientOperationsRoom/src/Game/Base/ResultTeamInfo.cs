/*
 * Holds the result of a command for one team, along with the damage entries that produced it, in a
 * byte format for the battle link. ResultTeamInfo carries the team id, HP before the command, a
 * list of ResultDamageInfo entries, effects to remove and two optional float parameters. It also
 * carries effects to add, drawn from a fixed pool of MAX_ADD_EFFECT_CNT EventEffectSync instances.
 * Callers fetch damage entries through GetDamageInfo and pooled effects through
 * GetEmptyAddEffectInstance. GetDamageInfoAll folds the damage entries into one total, and Clear
 * returns everything to the empty state so the object and its pool can be reused. ResultDamageInfo
 * uses -1 in damage and heal to mean no value was set.
 */
using ASClientOperations.Room.Event;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// チームごとのコマンド結果情報
    /// </summary>
    public class ResultTeamInfo : CommunicationSerializer
    {
        /// <summary>
        /// Sets the size of the add-effect pool, and so the most add effects Deserialize accepts.
        /// </summary>
        public readonly static int MAX_ADD_EFFECT_CNT = 20;
        /// <summary>
        /// Used only as the starting capacity of removeEffectList; nothing here caps the number of
        /// remove entries.
        /// </summary>
        public readonly static int MAX_REMOVE_EFFECT_CNT = 20;

        
        public ulong teamId;

        public int beforeHp;
        public List<ResultDamageInfo> damageInfoList;

        public EventEffectSync[] addEffectInstanceArray;
        public List <EventEffectSync> addEffectList;

        public List<RemoveEffectInfo> removeEffectList;
        
        public float param1;
        public float param2;

        /// <summary>
        /// Not part of the byte format. Serialize and Deserialize ignore it, and Clear sets it to
        /// null.
        /// </summary>
        public object dedicatedData;

        public ResultTeamInfo()
        {
            damageInfoList = new List<ResultDamageInfo>();
            addEffectInstanceArray = new EventEffectSync[MAX_ADD_EFFECT_CNT];
            for (int i = 0; i < MAX_ADD_EFFECT_CNT; i++)
            {
                addEffectInstanceArray[i] = new EventEffectSync();
            }
            addEffectList = new List<EventEffectSync>(MAX_ADD_EFFECT_CNT);
            removeEffectList = new List<RemoveEffectInfo>(MAX_REMOVE_EFFECT_CNT);
        }


        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int dataIndex = readStartIndexNum;

            try
            {
                // Layout is team id (8 bytes) and beforeHp (4), then a damage flag byte followed,
                // if set, by a count byte and that many damage entries. Next come an add-effect
                // count byte with its entries and a remove-effect count byte with 5 bytes per
                // entry. Last is a parameter flag byte followed, if set, by two floats.
                teamId = System.BitConverter.ToUInt64(byteArray, dataIndex);
                dataIndex += 8;
                beforeHp = System.BitConverter.ToInt32(byteArray, dataIndex);
                dataIndex += 4;

                bool isDamageInfoList = System.BitConverter.ToBoolean(byteArray, dataIndex);
                dataIndex++;
                if (isDamageInfoList)
                {
                    // Damage entries are created fresh for each read and appended, unlike add
                    // effects, which reuse the pool.
                    byte count = byteArray[dataIndex];
                    dataIndex++;
                    if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            ResultDamageInfo tempDamageInfo = new ResultDamageInfo();
                            dataIndex = tempDamageInfo.Deserialize(byteArray, dataIndex, out successFlg);
                            if (successFlg == false)
                            {
                                return dataIndex;
                            }
                            damageInfoList.Add(tempDamageInfo);
                        }
                    }
                }

                byte effectCount = byteArray[dataIndex];
                dataIndex++;
                // Add effects go into pool instances by index, so a count above the pool size
                // fails at once.
                if (effectCount > addEffectInstanceArray.Length)
                {
                    successFlg = false;
                    return dataIndex;
                }
                if (effectCount > 0)
                {
                    for (int i = 0; i < effectCount; i++)
                    {
                        dataIndex = addEffectInstanceArray[i].Deserialize(byteArray, dataIndex, out successFlg);
                        if (successFlg == false)
                        {
                            return dataIndex;
                        }
                        addEffectList.Add(addEffectInstanceArray[i]);
                    }
                }

                byte removeEffectCount = byteArray[dataIndex];
                dataIndex++;
                if (removeEffectCount > 0)
                {
                    for (int i = 0; i < removeEffectCount; i++)
                    {
                        RemoveEffectInfo removeEffectInfo = new RemoveEffectInfo();
                        // Each remove entry is a four-byte effect index followed by one byte cast
                        // to eRemoveType.
                        removeEffectInfo.effectIndex = System.BitConverter.ToUInt32(byteArray, dataIndex);
                        dataIndex += 4;
                        removeEffectInfo.removeType = (eRemoveType)byteArray[dataIndex];
                        dataIndex++;

                        removeEffectList.Add(removeEffectInfo);
                    }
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
            catch (System.IndexOutOfRangeException e)
            {
                // Indexing the byte array past its end throws IndexOutOfRangeException, while the
                // BitConverter reads throw the Argument exceptions. All of them end the read with
                // failure at the index reached.
                successFlg = false;
            }
            catch (System.ArgumentOutOfRangeException e)
            {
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

            // isClear is reset after every read, whether it succeeded or not.
            isClear = false;

            return dataIndex;
        }


        public override byte[] Serialize()
        {
            List<byte> byteList = new List<byte>();

            //TeamID;;
            byteList.AddRange(System.BitConverter.GetBytes(teamId));
            byteList.AddRange(System.BitConverter.GetBytes(beforeHp));


            // The damage section is sent only if IsDamageInfo finds data in at least one entry.
            // Once it is sent, every entry is written, including empty ones.
            if(damageInfoList.Exists(
                delegate(ResultDamageInfo damageInfo)
                {
                    return IsDamageInfo(damageInfo);
                })
                )
            {
                byteList.AddRange(System.BitConverter.GetBytes(true));

                int damageInfoCount = 0;
                if (damageInfoList != null)
                {
                    damageInfoCount = damageInfoList.Count;
                }
                byteList.Add((byte)damageInfoCount);
                foreach (var damageInfo in damageInfoList)
                {
                    byteList.AddRange(damageInfo.Serialize());
                }
            }
            else
            {
                byteList.AddRange(System.BitConverter.GetBytes(false));
            }

            int addEffectCount = 0;
            if (addEffectList != null)
            {
                addEffectCount = addEffectList.Count;
            }
            byteList.Add((byte)addEffectCount);
            for (int i = 0; i < addEffectCount; i++)
            {
                byteList.AddRange(addEffectList[i].Serialize());
            }

            int removeEffectCount = 0;
            if (removeEffectList != null)
            {
                removeEffectCount = removeEffectList.Count;
            }
            byteList.Add((byte)removeEffectCount);
            for (int i = 0; i < removeEffectCount; i++)
            {
                // Writes five bytes per entry, mirroring the reader: the effect index, then the
                // removeType byte.
                byteList.AddRange(System.BitConverter.GetBytes(removeEffectList[i].effectIndex));
                byteList.Add((byte)removeEffectList[i].removeType);
            }

            // The parameters travel together: if either is nonzero, both are written behind a true
            // flag.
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
            // Marks the object as empty first, then resets every field. Each listed damage entry
            // and pooled effect is cleared in place before its list is emptied.
            isClear = true;

            teamId = 0;
            beforeHp = 0;
            for (int i = 0; i < damageInfoList.Count; i++)
            {
                damageInfoList[i].Clear();
            }
            damageInfoList.Clear();

            for (int i = 0; i < addEffectList.Count; i++)
            {
                addEffectList[i].Clear();
            }
            addEffectList.Clear();

            removeEffectList.Clear();
            param1 = 0;
            param2 = 0;

            dedicatedData = null;
        }


        /// <summary>
        /// Searches the pool for the first instance that reports IsClear and is not already in
        /// addEffectList; the flag set in the inner loop means the instance is already listed. With
        /// slots 0 and 1 clear and listed, and slot 2 clear and unlisted, slot 2 is returned. Null
        /// means no slot qualifies. This method does not add the instance to the list.
        /// </summary>
        public EventEffectSync GetEmptyAddEffectInstance()
        {
            for (int i = 0; i < addEffectInstanceArray.Length; i++)
            {
                if (addEffectInstanceArray[i].IsClear)
                {
                    bool isNewInstance = false;
                    for (int j = 0; j < addEffectList.Count; j++)
                    {
                        if(addEffectList[j] == addEffectInstanceArray[i])
                        {
                            isNewInstance = true;
                            break;
                        }
                    }
                    if(isNewInstance == false)
                    {
                        return addEffectInstanceArray[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Without getNewDamageInfo, it returns the first entry whose giveTeamId matches, or
        /// appends a new entry with that id when none does. With getNewDamageInfo, it always
        /// appends a new entry. Two calls with id 3 and the default flag give the same entry, while
        /// passing true the second time leaves two entries for id 3.
        /// </summary>
        public ResultDamageInfo GetDamageInfo(ulong giveTeamId = 0, bool getNewDamageInfo = false)
        {
            if (getNewDamageInfo == false)
            {
                foreach(var damageInfo in damageInfoList)
                {
                    if (damageInfo.giveTeamId == giveTeamId)
                    {
                        return damageInfo;
                    }
                }
            }

            var retDamageInfo = new ResultDamageInfo() { giveTeamId = giveTeamId };
            damageInfoList.Add(retDamageInfo);

            return retDamageInfo;
        }


        /// <summary>
        /// Folds all entries into a new ResultDamageInfo. Damage, heal, stop count, vectors and
        /// brake power are summed, and the effect bits are OR-ed together. Damage and heal start at
        /// -1, and the first positive contribution resets them to 0 so the -1 does not reduce the
        /// total. For entries of 30 and 20 damage, -1 becomes 0 and then 30, then 50.
        /// </summary>
        public ResultDamageInfo GetDamageInfoAll()
        {
            var retDamageInfo = new ResultDamageInfo();
            foreach (var damageInfo in damageInfoList)
            {
                if (retDamageInfo.damage < 0 && damageInfo.damage > 0)
                {
                    retDamageInfo.damage = 0;
                }
                if (retDamageInfo.heal < 0 && damageInfo.heal > 0)
                {
                    retDamageInfo.heal = 0;
                }
                retDamageInfo.damage += damageInfo.damage;
                retDamageInfo.damageStopCount += damageInfo.damageStopCount;
                retDamageInfo.damageVec += damageInfo.damageVec;
                retDamageInfo.brakePower += damageInfo.brakePower;
                retDamageInfo.effectBitArray |= damageInfo.effectBitArray;
                retDamageInfo.heal += damageInfo.heal;

                // An entry whose effect bits include 8192 (bit 13) sets the running damage to zero
                // at that point; entries after it still add their damage.
                if((damageInfo.effectBitArray & 8192ul) != 0)
                {
                    retDamageInfo.damage = 0;
                }
            }
            return retDamageInfo;
        }


        /// <summary>
        /// An entry counts as empty only when damage and heal are -1 and the vector, brake power
        /// and effect bits are all zero, which are the values Clear sets. giveTeamId,
        /// damageStopCount and damageCutValue are not checked.
        /// </summary>
        private bool IsDamageInfo(ResultDamageInfo damageInfo)
        {
            if (damageInfo.damage == -1
                && damageInfo.damageVec == Vector3.ZERO
                && damageInfo.brakePower == 0
                && damageInfo.effectBitArray == 0
                && damageInfo.heal == -1
                )
            {
                return false;
            }
            return true;
        }
    }


    /// <summary>
    /// A fixed-size record keyed by giveTeamId. Damage and heal default to -1, the same values
    /// Clear restores and IsDamageInfo treats as empty.
    /// </summary>
    public class ResultDamageInfo : CommunicationSerializer
    {
        public ulong giveTeamId;

        public int damage = -1;
        public Vector3 damageVec;
        public float brakePower;
        public System.UInt16 damageStopCount;   //!< ダメージをストップさせるカウント数　0:ストップしない
        
        public int damageCutValue;


        public short heal = -1;

        public ulong effectBitArray;

        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int dataIndex = readStartIndexNum;

            try
            {
                // Byte order is giveTeamId (8), damage (4), heal (2), the damage vector,
                // brakePower (4), damageStopCount (2), damageCutValue (4) and the effect bits (8).
                // Heal comes before the vector even though it is declared after it, and Serialize
                // follows the same order.
                giveTeamId = System.BitConverter.ToUInt64(byteArray, dataIndex);
                dataIndex += 8;

                damage = System.BitConverter.ToInt32(byteArray, dataIndex);
                dataIndex += 4;

                heal = System.BitConverter.ToInt16(byteArray, dataIndex);
                dataIndex += 2;

                // The vector reader sets successFlg. Later reads go on regardless, and only an
                // exception sets the flag to false.
                dataIndex = damageVec.Deserialize(byteArray, dataIndex, out successFlg);

                brakePower = System.BitConverter.ToSingle(byteArray, dataIndex);
                dataIndex += 4;

                damageStopCount = System.BitConverter.ToUInt16(byteArray, dataIndex);
                dataIndex += 2;

                damageCutValue = System.BitConverter.ToInt32(byteArray, dataIndex);
                dataIndex += 4;

                effectBitArray = System.BitConverter.ToUInt64(byteArray, dataIndex);
                dataIndex += 8;
            }
            catch (System.ArgumentOutOfRangeException e)
            {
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

            isClear = false;

            return dataIndex;
        }


        public override byte[] Serialize()
        {
            List<byte> byteList = new List<byte>();
            byteList.AddRange(System.BitConverter.GetBytes(giveTeamId));
            byteList.AddRange(System.BitConverter.GetBytes(damage));
            byteList.AddRange(System.BitConverter.GetBytes(heal));
            byteList.AddRange(damageVec.Serialize());
            byteList.AddRange(System.BitConverter.GetBytes(brakePower));
            byteList.AddRange(System.BitConverter.GetBytes(damageStopCount));
            byteList.AddRange(System.BitConverter.GetBytes(damageCutValue));
            byteList.AddRange(System.BitConverter.GetBytes(effectBitArray));
            isClear = false;
            return byteList.ToArray();
        }


        /// <summary>
        /// Restores the field defaults, so damage and heal go back to -1 rather than 0.
        /// </summary>
        public override void Clear()
        {
            isClear = true;
            giveTeamId = 0;
            damage = -1;
            heal = -1;
            damageVec = Vector3.ZERO;
            brakePower = 0;
            effectBitArray = 0;
            damageStopCount = 0;
            damageCutValue = 0;
        }
    }
}
