/*
 * Carries a snapshot of game progress as either a full sync or a smaller partial one, chosen by a
 * leading flag byte. Deserialize and Serialize walk the same field order and pass the same flag to
 * the nested dungeon-part, treasure and team readers, which each decide which of their own fields
 * the flag includes. Team objects are allocated once and reused: reads fill teamInstanceArray in
 * order and append those objects to teamArray, so Clear has to run between reads. The isClear flag
 * lets Clear skip its work when nothing has been read or written since the last reset.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
	/// <summary>
	/// ゲーム同期
	/// </summary>
	public class EventGameSync : CommunicationSerializer
	{
        /// <summary>
        /// Selects the full layout when true; it is the first byte on the wire, so the reader knows
        /// how to parse everything after it.
        /// </summary>
        public bool                     syncAllFlg;

        public ushort                   tutorialState;       // Tutorialの状態

        public int                      battlePoint;         // チームの貰える経験値。
        public double                   offsetXTotal;        // オフセット加算値
        public int                      moveCountTotal;      // ゲーム進行時間(動作回数)
        public uint                     realTimeCountTotal;  // ゲーム時間
        public uint                     updateCountTotal;    // ゲーム動作回数

        public int                      slowCountdownMs;     // スロー残り時間(ms)

        public ushort                   dungeonPartsFrontNumber;    // 先頭のDungeonParts番号
        public ushort                   dungeonPartsRearNumber;     // 末尾のDungeonParts番号
        public int                      dungeonGoalPartsReadIndex;  // ゴール判定を行ったPartsの読込みStartIndex
        public float                    dungeonGoalPosX;            // ゴール判定を行ったX位置

        public EventDungeonPartsSync    dungeonLastParts;

        public EventTreasureSync        treasure;
        public EventTeamSync[]          teamInstanceArray; // 配列再利用。読み込みには使っていない。
        /// <summary>
        /// Holds the teams present in the last read, as references into teamInstanceArray;
        /// Serialize writes whatever this list contains.
        /// </summary>
        public List<EventTeamSync>      teamArray;
        /// <summary>
        /// Present on the wire only in a full sync; Clear sets both command arrays to null.
        /// </summary>
        public EventCommandReservationSync[]    cmdResArray;
        public EventCommandObjectSync[] cmdObjArray;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EventGameSync()
        {
            // Sized to the maximum team count, which is also the upper limit Deserialize accepts
            // for the team count byte.
            teamInstanceArray = new EventTeamSync[ GameCtrlBase.MAX_PLAY_TEAM_COUNT ];
            for ( int i = 0 ; i < GameCtrlBase.MAX_PLAY_TEAM_COUNT ; i++ )
            {
                teamInstanceArray[i] = new EventTeamSync();
            }

            teamArray = new List<EventTeamSync>( GameCtrlBase.MAX_PLAY_TEAM_COUNT );

            treasure = new EventTreasureSync();

            dungeonLastParts = new EventDungeonPartsSync();
        }

        /// <summary>
        /// バイト配列をデシリアライズする。
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="readStartIndexNum"></param>
        /// <param name="successFlg"></param>
        /// <returns></returns>
        public override int Deserialize( byte[] byteArray, int readStartIndexNum, out bool successFlg )
		{
            successFlg = true;

            // readIndex always points at the next unread byte and is the return value, so a caller
            // can continue parsing after this event.
            int readIndex = readStartIndexNum;

            try
            {
                // 一部／全部
                syncAllFlg = BitConverter.ToBoolean( byteArray, readIndex );
                // BitConverter.ToBoolean reads one byte and treats any nonzero value as true.
                readIndex += 1;

                // 獲得経験値
                battlePoint = BitConverter.ToInt32( byteArray, readIndex );
                readIndex += 4;

                // オフセット増加分
                if( syncAllFlg )
                {
                    offsetXTotal = BitConverter.ToDouble( byteArray, readIndex );
                    readIndex += 8;
                }
                else
                {
                    offsetXTotal = BitConverter.ToSingle( byteArray, readIndex );
                    readIndex += 4;
                }
                // ゲーム進行時間(動作回数)
                moveCountTotal = BitConverter.ToInt32( byteArray, readIndex );
                readIndex += 4;
                // ゲーム時間(フレーム分割の値無し)
                realTimeCountTotal = BitConverter.ToUInt32( byteArray, readIndex );
                readIndex += 4;
                // ゲーム総動作回数
                updateCountTotal = BitConverter.ToUInt32( byteArray, readIndex );
                readIndex += 4;

                slowCountdownMs = BitConverter.ToInt32( byteArray, readIndex );
                readIndex += 4;

                // These full-only fields come in a fixed order, 2+2+2+4+4 = 14 bytes, before the
                // last dungeon part.
                if( syncAllFlg )
                {
                    tutorialState = BitConverter.ToUInt16( byteArray, readIndex );
                    readIndex += 2;

                    dungeonPartsFrontNumber = BitConverter.ToUInt16( byteArray, readIndex );
                    readIndex += 2;
                    dungeonPartsRearNumber = BitConverter.ToUInt16( byteArray, readIndex );
                    readIndex += 2;
                    dungeonGoalPartsReadIndex = BitConverter.ToInt32( byteArray, readIndex );
                    readIndex += 4;
                    dungeonGoalPosX = BitConverter.ToSingle( byteArray, readIndex );
                    readIndex += 4;

                    // A fresh instance is made each full read; a partial read keeps whatever
                    // instance was there, which Clear replaces with an empty one.
                    dungeonLastParts = new EventDungeonPartsSync();
                    readIndex = dungeonLastParts.Deserialize( syncAllFlg, byteArray, readIndex, out successFlg );
                    if( !successFlg )
                    {
                        return readIndex;
                    }
                }

                // トレジャー
                readIndex = treasure.Deserialize( syncAllFlg, byteArray, readIndex, out successFlg );
                if( !successFlg )
                {
                    return readIndex;
                }

                // Indexing the array directly throws IndexOutOfRangeException, not an
                // ArgumentException, when the buffer ends here, which is why this method has that
                // extra catch.
                byte teamArrayCount = byteArray[readIndex];
                readIndex += 1;

                // A count above the number of allocated slots is rejected rather than indexing
                // past teamInstanceArray; for example, a count of 5 with four slots fails here.
                if( teamArrayCount > teamInstanceArray.Length )
                {
                    successFlg = false;
                    return readIndex;
                }

                if( teamArrayCount > 0 )
                {
                    for( int i = 0; i < teamArrayCount; i++ )
                    {
                        // Slot i is reused for the i-th team; a failure part way through returns
                        // at once, leaving the teams read so far in teamArray.
                        readIndex = teamInstanceArray[i].Deserialize(syncAllFlg, byteArray, readIndex, out successFlg);
                        if( !successFlg )
                        {
                            return readIndex;
                        }

                        // Add appends without clearing, so teamArray matches only this message if
                        // Clear ran before the read.
                        teamArray.Add( teamInstanceArray[i] );
                    }
                }

                if( syncAllFlg )
                {
                    // 予約コマンド
                    byte commandReservationCount = byteArray[readIndex];
                    readIndex += 1;

                    if( commandReservationCount > 0 )
                    {
                        // Reservation commands get a new array sized from the count byte; unlike
                        // teams, they are not taken from a preallocated array.
                        cmdResArray = new EventCommandReservationSync[commandReservationCount];
                        for( int i = 0 ; i < commandReservationCount ; i++ )
                        {
                            cmdResArray[i] = new EventCommandReservationSync();
                            readIndex = cmdResArray[i].Deserialize( byteArray, readIndex, out successFlg );
                            if( !successFlg )
                            {
                                return readIndex;
                            }
                        }
                    }

                    // 進行中コマンド
                    byte commandObjectCount = byteArray[readIndex];
                    readIndex += 1;

                    if( commandObjectCount > 0 )
                    {
                        cmdObjArray = new EventCommandObjectSync[commandObjectCount];
                        for( int i = 0 ; i < commandObjectCount ; i++ )
                        {
                            cmdObjArray[i] = new EventCommandObjectSync();
                            readIndex = cmdObjArray[i].Deserialize( byteArray, readIndex, out successFlg );
                            if( !successFlg )
                            {
                                return readIndex;
                            }
                        }
                    }
                    else
                    {
                        // An empty in-progress command list is stored as null, which Serialize
                        // writes back as a zero count.
                        cmdObjArray = null;
                    }
                }
            }
            catch ( ArgumentOutOfRangeException )
            {
                // Any read past the end or on a null buffer lands in one of these catches, which
                // only clear successFlg; readIndex stays at the end of the last complete field.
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

            // Reached after a normal finish or a caught exception, but not after the early returns
            // inside the try, so those paths leave isClear unchanged.
            isClear = false;

            return readIndex;
        }

        /// <summary>
        ///  自インスタンスからシリアライズしたバイト配列を作る。
        /// </summary>
        /// <returns></returns>
        public override byte[] Serialize()
        {
            // Writes fields in exactly the order Deserialize reads them, so any change on one side
            // has to be mirrored on the other.
            List<System.Byte> byteList = new List<System.Byte>();

            // 一部／全部
            byteList.AddRange( BitConverter.GetBytes( syncAllFlg ) );

            // 獲得経験値
            byteList.AddRange( BitConverter.GetBytes( battlePoint ) );

            // オフセット増加分
            if( syncAllFlg )
            {
                byteList.AddRange( BitConverter.GetBytes( offsetXTotal ) );
            }
            else
            {
                // The cast narrows the value to a 4-byte float to match the partial reader, so
                // digits beyond float precision are rounded.
                byteList.AddRange( BitConverter.GetBytes( (float)offsetXTotal ) );
            }

            // ゲーム進行時間(動作回数)
            byteList.AddRange( BitConverter.GetBytes( moveCountTotal ) );
            // ゲーム時間(フレーム分割の値無し)
            byteList.AddRange( BitConverter.GetBytes( realTimeCountTotal ) );
            // ゲーム総動作回数
            byteList.AddRange( BitConverter.GetBytes( updateCountTotal ) );

            byteList.AddRange( BitConverter.GetBytes( slowCountdownMs ) );

            if( syncAllFlg )
            {
                byteList.AddRange( BitConverter.GetBytes( tutorialState ) );

                byteList.AddRange( BitConverter.GetBytes( dungeonPartsFrontNumber ) );
                byteList.AddRange( BitConverter.GetBytes( dungeonPartsRearNumber ) );
                byteList.AddRange( BitConverter.GetBytes( dungeonGoalPartsReadIndex ) );
                byteList.AddRange( BitConverter.GetBytes( dungeonGoalPosX ) );

                // dungeonLastParts is dereferenced unconditionally here; Clear leaves an empty
                // instance in place.
                byteList.AddRange( dungeonLastParts.Serialize( syncAllFlg ) );
            }

            // トレジャー
            byteList.AddRange( treasure.Serialize( syncAllFlg ) );

            // チーム
            int teamNum = 0;
            if( teamArray != null )
            {
                teamNum = teamArray.Count;
            }
            // Counts go out as a single byte, so only 0 to 255 entries can be described, and the
            // reader further limits teams to teamInstanceArray.Length.
            byteList.Add( (byte)teamNum );

            if( teamNum > 0 )
            {
                for( int i = 0 ; i < teamNum ; i++ )
                {
                    byteList.AddRange( teamArray[i].Serialize( syncAllFlg ) );
                }
            }

            // Command lists are written only in a full sync, each preceded by its one-byte count.
            if( syncAllFlg )
            {
                // 予約コマンド
                int comResNum = 0;
                if( cmdResArray != null )
                {
                    comResNum = cmdResArray.Length;
                }
                byteList.Add( (byte)comResNum );

                if( comResNum > 0 )
                {
                    for( int i = 0 ; i < comResNum ; i++ )
                    {
                        byteList.AddRange( cmdResArray[i].Serialize() );
                    }
                }

                // 進行中コマンド
                int comObjNum = 0;
                if( cmdObjArray != null )
                {
                    comObjNum = cmdObjArray.Length;
                }
                byteList.Add( (byte)comObjNum );

                if( comObjNum > 0 )
                {
                    for( int i = 0 ; i < comObjNum ; i++ )
                    {
                        byteList.AddRange( cmdObjArray[i].Serialize() );
                    }
                }
            }

            // Marks the object dirty so the next Clear does its work.
            isClear = false;

            return byteList.ToArray();
        }


        public override void Clear()
        {
            // Repeated Clear calls with no read or write in between return here without touching
            // any field.
            if( isClear )
            {
                return;
            }

            isClear = true;

            syncAllFlg = false;
            tutorialState = 0;
            battlePoint = 0;
            offsetXTotal = 0;
            moveCountTotal = 0;
            realTimeCountTotal = 0;
            updateCountTotal = 0;
            slowCountdownMs = 0;
            dungeonPartsFrontNumber = 0;
            dungeonPartsRearNumber = 0;
            dungeonGoalPartsReadIndex = 0;
            dungeonGoalPosX = 0.0f;
            // Unlike teams and treasure, the last dungeon part is replaced with a new instance
            // rather than cleared, and is re-created on the next full read.
            dungeonLastParts = new EventDungeonPartsSync();

            treasure.Clear();
            // Team slots are cleared in place rather than replaced, because teamArray and later
            // reads reuse these same objects.
            for( int i = 0 ; i < GameCtrlBase.MAX_PLAY_TEAM_COUNT ; i++ )
            {
                teamInstanceArray[i].Clear();
            }
            teamArray.Clear();
            
            cmdResArray = null;
            cmdObjArray = null;
        }
    }
}
