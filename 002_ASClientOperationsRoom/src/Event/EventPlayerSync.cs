/*
 * Serializes one player's state and, nested inside it, the per-command cooldown records, in a full
 * or partial layout chosen by the caller's flag. The parameterless overrides fix the flag to full,
 * while team-level readers call the flagged overloads directly. Command records are taken from
 * commandStateInstanceArray and appended to commandStateArray as they are read, so the owner has
 * to Clear the player between reads. A full record with two commands is 8+10+1+2×5 = 29 bytes, and
 * a partial one is 8+1+2×5 = 19.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
	/// <summary>
	/// プレイヤー同期
	/// </summary>
	public class EventPlayerSync : CommunicationSerializer
	{
        public UInt64                                   userId;                         // プレイヤーのユーザーID
        /// <summary>
        /// Sent only in a full sync, like the three fields after it; a partial read leaves their
        /// old values in place.
        /// </summary>
        public byte                                     mode;                           // プレイヤー状態
        public int                                      allCommandReuseCounterMs;       // 全コマンド再使用禁止時間残り(ms)
        public int                                      maxAllCommandReuseCounterMs;    // 全コマンド再使用禁止時間残り最大数
        public bool                                     invalidSlowMode;                // 敵パーツによって内部的にスロー状態を解除されている
        public EventCommandStateSync[]                  commandStateInstanceArray;      // コマンドステータス同期
        /// <summary>
        /// References into commandStateInstanceArray for the commands in the last read; Serialize
        /// writes this list, not the backing array.
        /// </summary>
        public List<EventCommandStateSync>              commandStateArray;              // コマンドステータス同期
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EventPlayerSync()
        {
            // One preallocated record per possible command, which also sets the highest command
            // count Deserialize accepts.
            commandStateInstanceArray = new EventCommandStateSync[Player.MAX_COMMAND_COUNT];
            for ( int i = 0 ; i < Player.MAX_COMMAND_COUNT ; i++ )
            {
                 commandStateInstanceArray[i] = new EventCommandStateSync();
            }

            commandStateArray = new List<EventCommandStateSync>( Player.MAX_COMMAND_COUNT );
        }

        /// <summary>単体では全同期として読み書きする。</summary>
        public override int Deserialize( byte[] byteArray, int readStartIndexNum, out bool successFlg )
        {
            // Calls the flagged overload as a full sync; nested readers call that overload
            // directly with their own flag.
            return Deserialize( true, byteArray, readStartIndexNum, out successFlg );
        }

        public override byte[] Serialize()
        {
            return Serialize( true );
        }

        /// <summary>
        /// バイト配列をデシリアライズする。
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="readStartIndexNum"></param>
        /// <param name="successFlg"></param>
        /// <returns></returns>
        public int Deserialize( bool syncAllFlg, byte[] byteArray, int readStartIndexNum, out bool successFlg )
		{
            successFlg = true;

            int readIndex = readStartIndexNum;

            try
            {
                // プレイヤーのユーザーID
                userId = BitConverter.ToUInt64( byteArray, readIndex );
                readIndex += 8;


                // The full-only block is 1+4+4+1 = 10 bytes, in this order.
                if( syncAllFlg )
                {
                    // プレイヤー状態
                    mode = byteArray[readIndex];
                    readIndex += 1;

                    // 全コマンド再使用禁止時間残り(ms)
                    allCommandReuseCounterMs = BitConverter.ToInt32( byteArray, readIndex );
                    readIndex += 4;

                    // 全コマンド再使用禁止時間残り最大Ms
                    maxAllCommandReuseCounterMs = BitConverter.ToInt32( byteArray, readIndex );
                    readIndex += 4;

                    invalidSlowMode = BitConverter.ToBoolean( byteArray, readIndex );
                    readIndex += 1;
                }

                // コマンドステータス同期
                byte commandStateInstanceArrayCount = byteArray[readIndex];
                readIndex += 1;

                // Counts above the number of preallocated records fail instead of indexing past
                // the array.
                if( commandStateInstanceArrayCount > commandStateInstanceArray.Length )
                {
                    successFlg = false;
                    return readIndex;
                }

                if( commandStateInstanceArrayCount > 0 )
                {
                    for( int i = 0; i < commandStateInstanceArrayCount; i++ )
                    {
                        // The flag is passed down, although the command record reads the same five
                        // bytes either way.
                        readIndex = commandStateInstanceArray[i].Deserialize(syncAllFlg, byteArray, readIndex, out successFlg);
                        if( !successFlg )
                        {
                            return readIndex;
                        }

                        // Appended without clearing first, so a second read without Clear adds
                        // these records after the old ones.
                        commandStateArray.Add( commandStateInstanceArray[i] );
                    }
                }
            }
            catch ( ArgumentOutOfRangeException )
            {
                successFlg = false;
            }
            catch ( ArgumentNullException )
            {
                successFlg = false;
            }
            catch ( ArgumentException )
            {
                successFlg = false;
            }
            catch ( IndexOutOfRangeException )
            {
                successFlg = false;
            }


            // Skipped by the early failure returns above.
            isClear = false;

            return readIndex;
        }
        /// <summary>
        ///  自インスタンスからシリアライズしたバイト配列を作る。
        /// </summary>
        /// <returns></returns>
        public byte[] Serialize( bool syncAllFlg )
        {
            List<System.Byte> byteList = new List<System.Byte>();

            byteList.AddRange( BitConverter.GetBytes( userId ) );

            if( syncAllFlg )
            {
                // プレイヤー状態
                byteList.Add( mode );
                byteList.AddRange( BitConverter.GetBytes( allCommandReuseCounterMs ) );
                byteList.AddRange( BitConverter.GetBytes( maxAllCommandReuseCounterMs ) );
                byteList.AddRange( BitConverter.GetBytes( invalidSlowMode ) );
            }

            int commandStateNum = 0;
            if( commandStateArray != null )
            {
                commandStateNum = commandStateArray.Count;
            }
            // Written as one byte; a reader rejects any count larger than its own
            // Player.MAX_COMMAND_COUNT records.
            byteList.Add( (byte)commandStateNum );

            if( commandStateNum > 0 )
            {
                for( int i = 0 ; i < commandStateNum ; i++ )
                {
                    byteList.AddRange( commandStateArray[i].Serialize( syncAllFlg ) );
                }
            }

            isClear = false;

            return byteList.ToArray();
        }


        public override void Clear()
        {
            // Unlike EventGameSync, Clear here always resets, with no early return on isClear.
            isClear = true;
            
            userId = 0;
            mode = 0;
            allCommandReuseCounterMs = 0;
            maxAllCommandReuseCounterMs = 0;
            invalidSlowMode = false;

            // Preallocated records are reset in place and the list is emptied, so later reads
            // refill the same objects.
            for( int i = 0 ; i < commandStateInstanceArray.Length ; i++ )
            {
                commandStateInstanceArray[i].Clear();
            }
            commandStateArray.Clear();
        }
    }

    /// <summary>
    /// コマンドステータス同期
    /// </summary>
    public class EventCommandStateSync : CommunicationSerializer
    {
        /// <summary>
        /// Each command record is a fixed 5 bytes, one for this number and four for the remaining
        /// cooldown, with no difference between full and partial sync.
        /// </summary>
        public byte   commandNumber;        // コマンド番号
        public int    reuseCounterMs;       // 再使用禁止時間残り(ms)
        
        /// <summary>単体では全同期として読み書きする。</summary>
        public override int Deserialize( byte[] byteArray, int readStartIndexNum, out bool successFlg )
        {
            return Deserialize( true, byteArray, readStartIndexNum, out successFlg );
        }

        public override byte[] Serialize()
        {
            return Serialize( true );
        }

        /// <summary>
        /// バイト配列をデシリアライズする。
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="readStartIndexNum"></param>
        /// <param name="successFlg"></param>
        /// <returns></returns>
        public int Deserialize( bool syncAllFlg, byte[] byteArray, int readStartIndexNum, out bool successFlg )
        {
            successFlg = true;

            // On a short buffer the catches below clear successFlg, and the returned index stops
            // after the last complete field.
            int readIndex = readStartIndexNum;

            try
            {
                // コマンド番号
                commandNumber = byteArray[readIndex];
                readIndex += 1;

                // 再使用禁止時間残り(ms)
                reuseCounterMs = BitConverter.ToInt32( byteArray, readIndex );
                readIndex += 4;
            }
            catch ( ArgumentOutOfRangeException )
            {
                successFlg = false;
            }
            catch ( ArgumentNullException )
            {
                successFlg = false;
            }
            catch ( ArgumentException )
            {
                successFlg = false;
            }

            isClear = false;

            return readIndex;
        }

        /// <summary>
        ///  自インスタンスからシリアライズしたバイト配列を作る。
        /// </summary>
        /// <returns></returns>
        public byte[] Serialize( bool syncAllFlg )
        {
            // The collection initializer puts the command number first to match the read order;
            // the syncAllFlg argument is not used.
            List<System.Byte> byteList = new List<System.Byte>()
            {
                commandNumber
            };

            byteList.AddRange( BitConverter.GetBytes( reuseCounterMs ) );

            isClear = false;

            return byteList.ToArray();
        }


        public override void Clear()
        {
            isClear = true;

            commandNumber = 0;
            reuseCounterMs = 0;
        }
    }
}
