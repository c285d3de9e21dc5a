/*
 * Binary message bodies for room events: a player record with nested ability, command, phrase and
 * mission lists, plus vehicle, join-wait and command-result payloads and the ErrorCode values.
 * Each type overrides Serialize to append its fields in a fixed order with BitConverter, in host
 * byte order. Each Deserialize reads the fields back in that order from a start index, returns the
 * index just past what it used, and sets successFlg. EventPlayerBase owns preallocated instances
 * of the nested types, fills them in place while reading, and lists the ones used, so Serialize,
 * Deserialize and Clear must keep the same field order and counts. Strings in this file travel as
 * a one-byte UTF-8 byte count followed by that many bytes.
 */
using System;
using System.Text;
using System.Collections.Generic;
using ASBattleMasterData;

namespace ASClientOperations.Room.Event
{
    // =========================================
    // @brief  ベース車両データ
    // =========================================
    public class EventVehicleBase: CommunicationSerializer
    {
        /// <summary>
        /// Wire order is vehicleId, avatarNo, hp, abilityId, 14 bytes in all, which differs from
        /// the declaration order here. Both Deserialize and Serialize follow the wire order.
        /// </summary>
        public VehicleID vehicleId;                 // 車種ID
        public int hp;                              // HP
        public AbilityID abilityId;                 // おまかせ：アビリティID
        public ushort avatarNo;                     // アバター番号

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            // Reads 4+2+4+4 bytes. On an argument exception the index stays at the first field
            // that failed. For example, with 8 bytes left, vehicleId and avatarNo are read, hp
            // throws, and start+6 is returned with successFlg false.
            successFlg = true;
            int readIndex = readStartIndexNum;
            try
            {
                // The raw 32-bit value is cast straight to the enum, so an unknown number becomes
                // an unnamed VehicleID value rather than an error. abilityId is handled the same
                // way.
                vehicleId = (VehicleID)BitConverter.ToUInt32(byteArray, readIndex);
                readIndex += 4;

                avatarNo = BitConverter.ToUInt16(byteArray, readIndex);
                readIndex += 2;

                hp = BitConverter.ToInt32(byteArray, readIndex);
                readIndex += 4;

                abilityId = (AbilityID)BitConverter.ToUInt32(byteArray, readIndex);
                readIndex += 4;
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

            return readIndex;
        }

        // @brief  格納データをバイト配列に変換
        // @return 格納データのバイト配列
        override public byte[] Serialize()
        {
            // Writes the same four fields in the same order Deserialize expects, so the 14 bytes
            // produced here parse back into equal values.
            List<byte> bList = new List<byte>();

            // 車種ID
            bList.AddRange(BitConverter.GetBytes((uint)vehicleId));

            // アバター番号
            bList.AddRange(BitConverter.GetBytes(avatarNo));

            // HP
            bList.AddRange(BitConverter.GetBytes(hp));

            // おまかせ：アビリティID
            bList.AddRange(BitConverter.GetBytes((uint)abilityId));

            return bList.ToArray();
        }
    }

    // =========================================
    // @brief  ベースプレイヤーデータ
    // =========================================
    public class EventPlayerBase: CommunicationSerializer
    {
        /// <summary>
        /// Fixed header on the wire: no (1), userId (8), uniqueUserId (8), playerType (1), playmode
        /// (1), which is 19 bytes before the name.
        /// </summary>
        public byte no;                                                    // No.
        public ulong userId;                                               // ユーザID
        public ulong uniqueUserId;                                         // ユニークユーザID
        public Game.Base.PlayerType playerType;                            // プレイヤータイプ
        public Game.Base.Playmode playmode;                                // プレイモード種別
        /// <summary>
        /// Sent as a one-byte byte-count prefix plus UTF-8 bytes. A name of 255 bytes or more is
        /// sent as empty.
        /// </summary>
        public string userName;                                            // ユーザ名
        public byte iconId;                                                // アイコンID
        public byte badgeClass;                                            // バッジクラス
        public byte badgeRanking;                                          // バッジランキング
        public uint unitId;                                                // 機体
        public ushort avatarNo;                                            // アバター
        public byte level;                                                 // レベル
        public float hp;                                                   // HP
        public float atk;                                                  // 攻撃力
        public float def;                                                  // 防御力
        public Game.Base.AttributeKind attrKind;                           // 属性
        public Game.Base.ParameterType paramType;                          // 強化タイプ
        /// <summary>
        /// Each nested kind has a pool of instances (the …InstanceArray fields), built once in the
        /// constructor and reused by every Deserialize. It also has a list (the matching …Array
        /// field) holding, in arrival order, the pool objects actually filled. Serialize writes
        /// from the list only. The list and the pool share the same objects, so changing one entry
        /// changes both.
        /// </summary>
        public EventAbilityData[] abilityInstanceArray;                    // アビリティデータ配列(受取用インスタンス)
        public List<EventAbilityData> abilityDataArray;                    // アビリティデータ配列
        public EventCommandInfoBase[] commandInstanceArray;                // 発動可能コマンドデータ配列(受取用インスタンス)
        public List<EventCommandInfoBase> commandInfoArray;                // 発動可能コマンドデータ配列
        public EventPhraseBase[] phraseInstanceArray;                      // フレーズデータ配列(受取用インスタンス)
        public List<EventPhraseBase> phraseArray;                          // フレーズデータ配列
        public EventMissionBase[] missionInstanceArray;                    // ミッションデータ配列(受取用インスタンス)
        public List<EventMissionBase> missionArray;                        // ミッションデータ配列

        // @brief  コンストラクタ
        public EventPlayerBase()
        {
            // アビリティデータ配列
            abilityInstanceArray = new EventAbilityData[Game.Base.Player.MAX_ABILITY_COUNT];
            // Every slot is filled here so Deserialize can call into slot i without a null
            // check; the array length is the upper bound for each received count.
            for (int i = 0; i < Game.Base.Player.MAX_ABILITY_COUNT; ++i)
            {
                abilityInstanceArray[i] = new EventAbilityData();
            }
            // アビリティデータ配列
            abilityDataArray = new List<EventAbilityData>(Game.Base.Player.MAX_ABILITY_COUNT);

            // 発動可能コマンドデータ配列
            commandInstanceArray = new EventCommandInfoBase[Game.Base.Player.MAX_COMMAND_COUNT];
            for (int i = 0; i < Game.Base.Player.MAX_COMMAND_COUNT; ++i)
            {
                commandInstanceArray[i] = new EventCommandInfoBase();
            }
            // 発動可能コマンドデータ配列
            commandInfoArray = new List<EventCommandInfoBase>(Game.Base.Player.MAX_COMMAND_COUNT);

            // フレーズデータ配列
            phraseInstanceArray = new EventPhraseBase[Game.Base.Player.MAX_PHRASE_COUNT];
            for (int i = 0; i < Game.Base.Player.MAX_PHRASE_COUNT; ++i)
            {
                phraseInstanceArray[i] = new EventPhraseBase();
            }
            // フレーズデータ配列
            phraseArray = new List<EventPhraseBase>(Game.Base.Player.MAX_PHRASE_COUNT);

            // ミッションデータ配列配列
            missionInstanceArray = new EventMissionBase[Game.Base.Player.MAX_MISSION_COUNT];
            for (int i = 0; i < Game.Base.Player.MAX_MISSION_COUNT; ++i)
            {
                missionInstanceArray[i] = new EventMissionBase();
            }
            // ミッションデータ配列配列
            missionArray = new List<EventMissionBase>(Game.Base.Player.MAX_MISSION_COUNT);
        }

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            // Reads the fixed header, the length-prefixed name and the fixed stats, then four
            // count-prefixed groups: abilities, commands, phrases and missions. Every entry goes
            // to its pool object's own Deserialize, and readIndex is threaded through each nested
            // call. Entries are appended to the lists without emptying them first, so an object
            // reused for another read needs Clear beforehand. Otherwise the same pool objects end
            // up listed twice.
            successFlg = true;
            // Decodes UTF-8, the same encoding Serialize uses through Encoding.UTF8, so names
            // round-trip byte for byte.
            Encoding encoding = Encoding.GetEncoding("UTF-8");
            int readIndex = readStartIndexNum;
            try
            {
                // No.
                no = byteArray[readIndex];
                readIndex++;

                // ユーザID
                userId = BitConverter.ToUInt64(byteArray, readIndex);
                readIndex += 8;

                // ユニークユーザID
                uniqueUserId = BitConverter.ToUInt64(byteArray, readIndex);
                readIndex += 8;

                // プレイヤータイプ
                playerType = (Game.Base.PlayerType)byteArray[readIndex];
                readIndex++;

                // プレイモード種別
                playmode = (Game.Base.Playmode)byteArray[readIndex];
                readIndex++;

                // ユーザ名
                byte userNameByteLength = byteArray[readIndex];      // ユーザ名のバイト数
                readIndex++;
                if (userNameByteLength > 0)
                {
                    userName = encoding.GetString(byteArray, readIndex, userNameByteLength);
                    readIndex += userNameByteLength;
                }
                else
                {
                    userName = string.Empty;
                }

                // アイコンID
                iconId = byteArray[readIndex];
                readIndex++;

                // バッジクラス
                badgeClass = byteArray[readIndex];
                readIndex++;

                // バッジランキング
                badgeRanking = byteArray[readIndex];
                readIndex++;

                // 機体
                unitId = BitConverter.ToUInt32(byteArray, readIndex);
                readIndex += 4;

                // アバター
                avatarNo = BitConverter.ToUInt16(byteArray, readIndex);
                readIndex += 2;

                // レベル
                level = byteArray[readIndex];
                readIndex++;

                // HP
                hp = BitConverter.ToSingle(byteArray, readIndex);
                readIndex += 4;

                // 攻撃力
                atk = BitConverter.ToSingle(byteArray, readIndex);
                readIndex += 4;

                // 防御力
                def = BitConverter.ToSingle(byteArray, readIndex);
                readIndex += 4;

                // 属性
                attrKind = (Game.Base.AttributeKind)byteArray[readIndex];
                readIndex++;

                // 強化タイプ
                paramType = (Game.Base.ParameterType)byteArray[readIndex];
                readIndex++;

                // アビリティデータ配列
                byte abilityDataCount = byteArray[readIndex];                // アビリティデータ数
                readIndex++;
                // A count above the preallocated capacity is rejected before any entry is read,
                // because indexing past the instance array would throw an
                // IndexOutOfRangeException.
                if (abilityDataCount > abilityInstanceArray.Length)
                {
                    successFlg = false;
                    return readIndex;
                }
                // Entry i always goes into pool slot i. After the bound check above, a count of 3
                // fills slots 0–2 and appends those same three objects to abilityDataArray.
                if (abilityDataCount > 0)
                {
                    for (int i = 0; i < abilityDataCount; ++i)
                    {
                        // The nested call sets successFlg through its out parameter, so a failure
                        // inside an entry shows up here with no extra bookkeeping.
                        readIndex = abilityInstanceArray[i].Deserialize(byteArray, readIndex, out successFlg);
                        if (successFlg == false)
                        {
                            // A failed entry ends the whole read. Entries appended before it stay
                            // in the list, and the returned index is wherever the nested read
                            // stopped.
                            return readIndex;
                        }
                        abilityDataArray.Add(abilityInstanceArray[i]);
                    }
                }

                // 発動可能コマンドデータ配列
                byte commandCount = byteArray[readIndex];                // 発動可能コマンド数
                readIndex++;
                if (commandCount > commandInstanceArray.Length)
                {
                    successFlg = false;
                    return readIndex;
                }
                if (commandCount > 0)
                {
                    for (int i = 0; i < commandCount; ++i)
                    {
                        readIndex = commandInstanceArray[i].Deserialize(byteArray, readIndex, out successFlg);
                        if (successFlg == false)
                        {
                            return readIndex;
                        }
                        commandInfoArray.Add(commandInstanceArray[i]);
                    }
                }

                // フレーズデータ配列
                byte phraseCount = byteArray[readIndex];     // フレーズ数
                readIndex++;
                if (phraseCount > phraseInstanceArray.Length)
                {
                    successFlg = false;
                    return readIndex;
                }
                if (phraseCount > 0)
                {
                    for (int i = 0; i < phraseCount; ++i)
                    {
                        readIndex = phraseInstanceArray[i].Deserialize(byteArray, readIndex, out successFlg);
                        if (successFlg == false)
                        {
                            return readIndex;
                        }
                        phraseArray.Add(phraseInstanceArray[i]);
                    }
                }

                // ミッションデータ配列
                byte missionCount = byteArray[readIndex];     // ミッション数
                readIndex++;
                if (missionCount > missionInstanceArray.Length)
                {
                    successFlg = false;
                    return readIndex;
                }
                if (missionCount > 0)
                {
                    for (int i = 0; i < missionCount; ++i)
                    {
                        readIndex = missionInstanceArray[i].Deserialize(byteArray, readIndex, out successFlg);
                        if (successFlg == false)
                        {
                            return readIndex;
                        }
                        missionArray.Add(missionInstanceArray[i]);
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // Any exception inside the try, whether thrown here or from a nested Deserialize,
                // ends up in these handlers. successFlg becomes false and readIndex stays where
                // the last completed step left it.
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

            // Marks the object as holding data, so the next Clear performs its reset instead of
            // returning early.
            isClear = false;
            return readIndex;
        }

        // @brief  格納データをバイト配列に変換
        // @return 格納データのバイト配列
        override public byte[] Serialize()
        {
            // Produces the layout Deserialize reads. With an empty name and all four lists empty
            // the output is 48 bytes: 19 header bytes, 1 name-length byte, 24 fixed stat bytes and
            // 4 zero counts.
            List<byte> byteList = new List<byte>();

            // No.
            byteList.Add(no);

            // ユーザID
            byteList.AddRange(BitConverter.GetBytes(userId));

            // ユニークユーザID
            byteList.AddRange(BitConverter.GetBytes(uniqueUserId));

            // プレイヤータイプ
            byteList.Add((byte)playerType);

            // プレイモード種別
            byteList.Add((byte)playmode);

            // ユーザ名
            int userNameByteLength = Encoding.UTF8.GetByteCount(userName);
            // A byte count of 255 or more does not pass this check, so a 0 is written and no name
            // bytes follow, and the receiver reads an empty name. For example, 85 characters of
            // three UTF-8 bytes each (255 bytes) are dropped, while 84 such characters (252 bytes)
            // are sent.
            if (userNameByteLength >= byte.MaxValue)
            {
                byteList.Add(0);
            }
            else
            {
                byteList.Add((byte)userNameByteLength);
                if (userNameByteLength > 0)
                {
                    byteList.AddRange(Encoding.UTF8.GetBytes(userName));
                }
            }

            // アイコンID
            byteList.Add(iconId);

            // バッジクラス
            byteList.Add(badgeClass);

            // バッジランキング
            byteList.Add(badgeRanking);

            // 機体
            byteList.AddRange(BitConverter.GetBytes(unitId));

            // アバター
            byteList.AddRange(BitConverter.GetBytes(avatarNo));

            // レベル
            byteList.Add(level);

            // HP
            byteList.AddRange(BitConverter.GetBytes(hp));

            // 攻撃力
            byteList.AddRange(BitConverter.GetBytes(atk));

            // 防御力
            byteList.AddRange(BitConverter.GetBytes(def));

            // 属性
            byteList.Add((byte)attrKind);

            // 強化タイプ
            byteList.Add((byte)paramType);

            // アビリティデータ配列
            int abilityDataCount = 0;
            // A null list counts as empty, so only a zero count is written for it.
            if (abilityDataArray != null)
            {
                abilityDataCount = abilityDataArray.Count;
            }
            // The count goes out as one byte, matching what Deserialize reads. The receiver
            // rejects a count larger than its pool (MAX_ABILITY_COUNT for abilities), so a list
            // longer than the pool cannot be read back.
            byteList.Add((byte)abilityDataCount);
            if (abilityDataCount > 0)
            {
                for (int i = 0; i < abilityDataCount; ++i)
                {
                    byteList.AddRange(abilityDataArray[i].Serialize());
                }
            }

            // 発動可能コマンドデータ配列
            int commandCount = 0;
            if (commandInfoArray != null)
            {
                commandCount = commandInfoArray.Count;
            }
            byteList.Add((byte)commandCount);
            if (commandCount > 0)
            {
                for (int i = 0; i < commandCount; ++i)
                {
                    byteList.AddRange(commandInfoArray[i].Serialize());
                }
            }

            // フレーズデータ配列
            int phraseCount = 0;
            if(phraseArray != null)
            {
                phraseCount = phraseArray.Count;
            }
            byteList.Add((byte)phraseCount);
            if (phraseCount > 0)
            {
                for (int i = 0; i < phraseCount; ++i)
                {
                    byteList.AddRange(phraseArray[i].Serialize());
                }
            }

            // ミッションデータ配列
            int missionCount = 0;
            if (missionArray != null)
            {
                missionCount = missionArray.Count;
            }
            byteList.Add((byte)missionCount);
            if (missionCount > 0)
            {
                for (int i = 0; i < missionCount; ++i)
                {
                    byteList.AddRange(missionArray[i].Serialize());
                }
            }
            // Marks the object as not clear, so a following Clear performs its reset.
            isClear = false;
            return byteList.ToArray();
        }

        // @brief  データのクリア
        override public void Clear()
        {
            // Returns at once while IsClear is true, so repeated Clear calls do nothing. Otherwise
            // it sets isClear first, resets the scalar fields listed below, clears every pool
            // object and empties the four lists.
            if (IsClear == true)
            {
                return;
            }
            isClear = true;

            no = 0;
            userId = 0;
            unitId = 0;
            avatarNo = 0;
            level = 0;
            userName = string.Empty;
            iconId = 0;
            badgeClass = 0;
            badgeRanking = 0;
            hp = 0.0f;
            atk = 0.0f;
            def = 0.0f;
            attrKind = Game.Base.AttributeKind.NONE;
            paramType = Game.Base.ParameterType.NONE;

            // アビリティデータ配列
            for (int i = 0; i < abilityInstanceArray.Length; ++i)
            {
                // Every pool object is reset in place and kept for the next Deserialize. Only the
                // list below is emptied, and no instances are reallocated.
                abilityInstanceArray[i].Clear();
            }
            // アビリティデータ配列
            abilityDataArray.Clear();

            // 発動可能コマンドデータ配列
            for (int i = 0; i < commandInstanceArray.Length; ++i)
            {
                commandInstanceArray[i].Clear();
            }
            // 発動可能コマンドデータ配列
            commandInfoArray.Clear();

            // フレーズデータ配列
            for (int i = 0; i < phraseInstanceArray.Length; ++i)
            {
                phraseInstanceArray[i].Clear();
            }
            // フレーズデータ配列
            phraseArray.Clear();

            // ミッションデータ配列配列
            for (int i = 0; i < missionInstanceArray.Length; ++i)
            {
                missionInstanceArray[i].Clear();
            }
            // ミッションデータ配列配列
            missionArray.Clear();
        }
    }

    // =========================================
    // @brief  ベースおまかせアビリティデータ
    // =========================================
    public class EventAbilityData : CommunicationSerializer
    {
        /// <summary>
        /// Wire form is 5 bytes: abilityNumber as one byte, then abilityId as a 32-bit value.
        /// </summary>
        public byte abilityNumber;          // ナンバー番号
        public AbilityID abilityId;         // 技ID

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            // Reading from index 40 returns 45 on success. If the 4-byte ID does not fit, the
            // returned index stops after abilityNumber and successFlg is false.
            successFlg = true;
            int readIndex = readStartIndexNum;
            try
            {
                // Single-byte reads use array indexing, unlike the 32-bit field, which goes
                // through BitConverter.
                abilityNumber = byteArray[readIndex];
                readIndex++;

                abilityId = (AbilityID)BitConverter.ToUInt32(byteArray, readIndex);
                readIndex += 4;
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

            return readIndex;
        }

        // @brief  格納データをバイト配列に変換
        // @return 格納データのバイト配列
        override public byte[] Serialize()
        {
            List<byte> bList = new List<byte>
            {
                // ナンバー番号
                abilityNumber
            };

            // 技ID
            bList.AddRange(BitConverter.GetBytes((uint)abilityId));

            return bList.ToArray();
        }
    }

    // =========================================
    // @brief  発動可能コマンド情報ベースイベントデータ
    // =========================================
    public class EventCommandInfoBase : CommunicationSerializer
    {
        /// <summary>
        /// Wire form is 7 bytes: commandNumber (1), dispNumber (1), commandId (4), useFlg (1).
        /// </summary>
        public byte commandNumber;                 // 所有しているコマンド番号
        public byte dispNumber;                    // 表示順
        public CommandID commandId;                // コマンドID
        public bool useFlg;                        // 発動可能フラグ

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int readIndex = readStartIndexNum;
            try
            { 
                // No.
                commandNumber = byteArray[readIndex];
                readIndex++;

                // 表示順
                dispNumber = byteArray[readIndex];
                readIndex++;

                // コマンドID
                commandId = (CommandID)BitConverter.ToUInt32(byteArray, readIndex);
                readIndex+=4;

                // 発動可能フラグ
                useFlg = BitConverter.ToBoolean(byteArray, readIndex);
                // ToBoolean consumed a single byte, any non-zero value reading as true, so the
                // index moves by one.
                readIndex++;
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

            return readIndex;
        }

        // @brief  格納データをバイト配列に変換
        // @return 格納データのバイト配列
        override public byte[] Serialize ()
        {
            // The collection initializer places the two one-byte fields first, the same order
            // Deserialize reads them.
            List<byte> byteList = new List<byte>
            {
                // 所有しているコマンド番号
                commandNumber,

                // 表示順
                dispNumber
            };

            // コマンドID
            byteList.AddRange(BitConverter.GetBytes((uint)commandId));

            // 発動可能フラグ
            byteList.AddRange(BitConverter.GetBytes(useFlg));

            // GetBytes on a bool yields one byte (1 or 0), so the output is always 7 bytes.
            return byteList.ToArray();
        }
    }

    // =========================================
    // @brief  フレーズベースイベントデータ
    // =========================================
    public class EventPhraseBase: CommunicationSerializer
    {
        /// <summary>
        /// Wire form is phraseNumber (1), a one-byte UTF-8 byte count, then that many text bytes,
        /// so at least 2 bytes.
        /// </summary>
        public byte phraseNumber;                       // フレーズ番号
        public string phraseString;                     // フレーズ本文

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int readIndex = readStartIndexNum;
            Encoding encoding = Encoding.GetEncoding("UTF-8");
            try
            { 
                // フレーズ番号
                phraseNumber = byteArray[readIndex];
                readIndex++;

                // フレーズ本文
                byte phraseStringByteLength = byteArray[readIndex];      // フレーズ本文のバイト数
                readIndex++;
                // A zero length gives an empty phrase and consumes only the two prefix bytes. For
                // example, a length of 12 advances readIndex by 14 in total.
                if (phraseStringByteLength > 0)
                {
                    phraseString = encoding.GetString(byteArray, readIndex, phraseStringByteLength);
                    readIndex += phraseStringByteLength;
                }
                else
                {
                    phraseString = string.Empty;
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

            return readIndex;
        }

        // @brief  格納データをバイト配列に変換
        // @return 格納データのバイト配列
        override public byte[] Serialize()
        {
            List<byte> byteList = new List<byte>();

            // フレーズ番号
            byteList.Add(phraseNumber);

            // フレーズ本文
            int phraseStringByteLength = Encoding.UTF8.GetByteCount(phraseString);
            // The one-byte prefix limits phrases to 254 bytes here. At 255 bytes or more a zero
            // length is written and the text is omitted, so the receiver gets an empty phrase.
            if (phraseStringByteLength >= byte.MaxValue)
            {
                byteList.Add(0);
            }
            else
            {
                byteList.Add((byte)phraseStringByteLength);
                if (phraseStringByteLength > 0)
                {
                    byteList.AddRange(Encoding.UTF8.GetBytes(phraseString));
                }
            }

            return byteList.ToArray();
        }
    }

    // =========================================
    // @brief  ミッションベースイベントデータ
    // =========================================
    public class EventMissionBase: CommunicationSerializer
    {
        // ---------------------------------------
        // @brief ミッション配信情報
        public uint id;                 // ミッションID
        /// <summary>
        /// Wire order: id (4), name length (1) plus name bytes, kind (2), count (4), rewardKind
        /// (4), rewardId (4), rewardCount (4). That is 23 bytes plus the name, so a 10-byte name
        /// makes 33 bytes.
        /// </summary>
        public string name;             // ミッション名
        public Game.Base.MissionKind kind;       // ミッション種別
        public int count;               // 達成条件カウント数
        public uint rewardKind;         // 報酬種別(コマンド発行用:インゲームマスタ.報酬オブジェクト種別)
        public uint rewardId;           // 報酬ID
        public int rewardCount;         // 報酬個数

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int readIndex = readStartIndexNum;
            try
            {
                // ミッションID
                id = BitConverter.ToUInt32(byteArray, readIndex);
                readIndex += 4;

                // ミッション名
                byte nameByteLength = byteArray[readIndex];      // ミッション名のバイト数
                readIndex++;
                if (nameByteLength > 0)
                {
                    name = Encoding.UTF8.GetString(byteArray, readIndex, nameByteLength);
                    readIndex += nameByteLength;
                }
                else
                {
                    name = string.Empty;
                }


                // ミッション種別
                kind = (Game.Base.MissionKind)BitConverter.ToUInt16(byteArray, readIndex);
                // kind was read as 16 bits and Serialize casts it to ushort, so both sides agree
                // on two bytes whatever MissionKind's declared underlying type is.
                readIndex += 2;

                // 達成条件カウント数
                count = BitConverter.ToInt32(byteArray, readIndex);
                readIndex += 4;

                // 報酬種別
                rewardKind = BitConverter.ToUInt32(byteArray, readIndex);
                readIndex += 4;

                // 報酬ID
                rewardId = BitConverter.ToUInt32(byteArray, readIndex);
                readIndex += 4;

                // 報酬個数
                rewardCount = BitConverter.ToInt32(byteArray, readIndex);
                readIndex += 4;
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

            return readIndex;
        }

        // @brief  格納データをバイト配列に変換
        // @return 格納データのバイト配列
        override public byte[] Serialize()
        {
            List<byte> byteList = new List<byte>();

            // ミッションID
            byteList.AddRange(BitConverter.GetBytes(id));

            // ミッション名
            int nameByteLength = Encoding.UTF8.GetByteCount(name);
            // Same one-byte limit as the other strings in this file: a name of 255 bytes or more
            // is sent as empty, and the fields after it keep their positions.
            if (nameByteLength >= byte.MaxValue)
            {
                byteList.Add(0);
            }
            else
            {
                byteList.Add((byte)nameByteLength);
                if (nameByteLength > 0)
                {
                    byteList.AddRange(Encoding.UTF8.GetBytes(name));
                }
            }

            // ミッション種別
            byteList.AddRange(BitConverter.GetBytes((ushort)kind));

            // 達成条件カウント数
            byteList.AddRange(BitConverter.GetBytes(count));

            // 報酬種別
            byteList.AddRange(BitConverter.GetBytes(rewardKind));

            // 報酬ID
            byteList.AddRange(BitConverter.GetBytes(rewardId));

            // 報酬個数
            byteList.AddRange(BitConverter.GetBytes(rewardCount));

            return byteList.ToArray();
        }
    }

    // --------------------------------------------------------------
    /// @brief エラーコード
    public enum ErrorCode : ushort
    {
        /// <summary>
        /// Sent as 16-bit values. NONE is 0, so a default value means no error.
        /// </summary>
        NONE = 0,                             ///< なし
        FATAL_ERROR = 1,                      ///< 致命的なエラーのため、処理中止
        JOIN_TEAM_QUEST = 10,                 ///< ゲームモードがクエスト以外の場合、クエストの参加ができない
        JOIN_TEAM = 20,                       ///< チームの参加上限に達しているため、参加できない
        JOIN_TEAM_ALREADY_END_GAME = 30,      ///< 参加しようとしたイベントの終了フラグが立っている
        FAILED_SEND_QUEST_RESULT = 40,        ///< クエスト結果送信に失敗したため、通信を切断
        TUTORIAL_LEAVE_ALONE = 50,            ///< チュートリアルで、長時間操作がないため、ルームから退出させられたユーザがいる
        RoomNotFound = 60,
    }

    // @brief  参加待ちイベントデータ
    public class EventJoinWait : CommunicationSerializer
    {
        // ---------------------------------------
        // @brief 情報
        public ulong teamId;                 // チームID
        /// <summary>
        /// Wire form is 9 bytes: teamId as 64 bits, then state as one byte.
        /// </summary>
        public Game.Base.TeamState state;    // 状態

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int readIndex = readStartIndexNum;
            try
            {
                // With fewer than 8 bytes left, ToUInt64 throws and the index stays at the start.
                // With exactly 8 left, the state byte read throws IndexOutOfRangeException, which
                // is also caught, and start+8 is returned.
                teamId = BitConverter.ToUInt64(byteArray, readIndex);
                readIndex += 8;

                // The byte is cast straight to TeamState, so an unknown number becomes an unnamed
                // enum value.
                state = (Game.Base.TeamState)byteArray[readIndex];
                readIndex++;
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

            return readIndex;
        }

        // @brief  格納データをバイト配列に変換
        // @return 格納データのバイト配列
        override public byte[] Serialize()
        {
            List<byte> byteList = new List<byte>();

            // チームID
            byteList.AddRange(BitConverter.GetBytes(teamId));

            // 状態
            byteList.Add((byte)state);
            return byteList.ToArray();
        }

        // @brief  シリアライズデータをクリアする
        public override void Clear()
        {
            teamId = 0;
            state = Game.Base.TeamState.INIT;
        }
    }

    // --------------------------------------------------------------
    // @brief   コマンド使用結果のイベント
    // @date     2015.06.18
    public class EventCommandResult : CommunicationSerializer
    {
        /// <summary>
        /// Wire form is an 8-byte header (reservation index, then command ID), optionally followed
        /// by a result body.
        /// </summary>
        public uint commandReservationIndex;                        // コマンド予約インデックス
        public CommandID commandId;                                 // コマンドID
        /// <summary>
        /// Its runtime type is picked from commandId during Deserialize. A command that carries its
        /// own result layout needs a case in that switch, or it is parsed as the base type.
        /// </summary>
        public Game.Base.CommandResultBaseData commandResultData;   // コマンド戻り値データ

        // @brief  格納データをバイト配列からデータに変換
        // @param  byteArray           バイト配列
        // @param  readStartIndexNum   読み込み開始インデックス
        // @param  successFlg          変換に成功したかどうか
        // @return 読み込み完了位置
        override public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int readIndex = readStartIndexNum;
            try
            {
                // Reads the header first, because the command ID decides below how the rest of the
                // bytes are parsed.
                commandReservationIndex = BitConverter.ToUInt32(byteArray, readIndex);
                readIndex += 4;

                commandId = (CommandID)BitConverter.ToUInt32(byteArray, readIndex);
                readIndex += 4;

                // The body is optional. Only when the array extends past the header is a result
                // object created and read. Otherwise commandResultData keeps its current value,
                // which is null after Clear.
                if (byteArray.Length > readIndex)
                {
                    // COMMAND_ID_10 and 35 each have their own result type. 79, 81 and 133 share
                    // CommandResultTeamPos, 107 and 111 share CommandResultCommandNumber, and
                    // every other ID uses CommandResultBaseData. The sender must have built the
                    // same type, or the byte layout will not match.
                    switch (commandId)
                    {
                        case CommandID.COMMAND_ID_10:   // コンボ
                            commandResultData = new Game.Base.CommandResultCombo();
                            break;
                        case CommandID.COMMAND_ID_35:   // お手紙(うれし文字キー)
                            commandResultData = new Game.Base.CommandResultCommandIds();
                            break;
                        case CommandID.COMMAND_ID_79:   // 私ごと上がる(うれし文字キー)
                        case CommandID.COMMAND_ID_81:   // 意味深な(うれし文字キー)
                        case CommandID.COMMAND_ID_133:  // ショットガン(うれし文字キー)
                            commandResultData = new Game.Base.CommandResultTeamPos();
                            break;
                        case CommandID.COMMAND_ID_107:  // コマンド使用数アップ（おまかせ器官みたいなやつ）
                        case CommandID.COMMAND_ID_111:  // ファンファーレ（ランのコマンドの代わり）
                            commandResultData = new Game.Base.CommandResultCommandNumber();
                            break;
                        default:
                            commandResultData = new Game.Base.CommandResultBaseData();
                            break;
                    }
                    // The nested read sets successFlg and the final index, so the returned value
                    // covers the body as well as the header.
                    readIndex = commandResultData.Deserialize(byteArray, readIndex, out successFlg);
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

            return readIndex;
        }

        // @brief  格納データをバイト配列に変換
        // @return 格納データのバイト配列
        override public byte[] Serialize()
        {
            List<byte> bList = new List<byte>();
            bList.AddRange(BitConverter.GetBytes(commandReservationIndex));
            bList.AddRange(BitConverter.GetBytes((uint)commandId));
            // A null result writes only the 8-byte header. Deserialize reads that back with no
            // body when nothing follows it in the array.
            if (commandResultData != null)
            {
                bList.AddRange(commandResultData.Serialize());
            }

            return bList.ToArray();
        }

        // @brief  シリアライズデータをクリアする
        public override void Clear()
        {
            // After Clear, Serialize writes just the 8-byte header, with commandId NONE and index
            // 0.
            commandId = CommandID.NONE;
            commandReservationIndex = 0;
            commandResultData = null;
        }
    }
}
