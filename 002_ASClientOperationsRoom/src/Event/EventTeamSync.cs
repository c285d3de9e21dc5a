/*
 * Serializes one team's state, including its vehicle, players, optional mini treasures, effects
 * and per-action counters, in a full or partial layout chosen by syncAllFlg. Deserialize and
 * Serialize follow one field order and pass the flag down to the vehicle, player and mini-treasure
 * readers. Players come from preallocated EventPlayerSync objects and are appended to
 * playerSyncArray, while the mini-treasure and effect arrays are allocated new on each read. Clear
 * resets the player objects in place and must run before the object is reused for another read.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
	/// <summary>
	/// チーム同期
	/// </summary>
	public class EventTeamSync : CommunicationSerializer
	{
        public UInt64               teamId;             // チームID
        public TeamState            teamState;          // チーム状態
        /// <summary>
        /// Sent only in a full sync and read first there; in a full sync it also decides whether
        /// the mini-treasure list is on the wire.
        /// </summary>
        public bool                 targetFlg;          // 次目標指定フラグ
        public int                  currentHP;          // 現在のHP
        public int                  countdownMs;        // アクションが終わるまでの時間
        public int                  restartCountdownMs; // 復帰中カウントダウン。restart中以外は0を格納。

        public EventVehicleSync             vehicleSync;            // ビークル同期
        public EventPlayerSync[]            playerInstanceArray;    // プレイヤー同期
        /// <summary>
        /// Players found in the last read, as references into playerInstanceArray; Serialize writes
        /// this list.
        /// </summary>
        public List<EventPlayerSync>        playerSyncArray;        // プレイヤー同期
        public EventMiniTreasureSync[]      miniTreasureSyncArray;  // ミニお宝同期
        public EventEffectSync[]            effectSyncArray;        // エフェクト通知
        
        /// <summary>
        /// One int per ActionId value, written only in a full sync; its length comes from the enum,
        /// so both ends need the same ActionId definition to agree on the byte count.
        /// </summary>
        public int[]                actionCountArray;   // 行動回数記録

        public bool                 isMaxDamage;        // 最大ダメージ記録
        public bool                 isLargestShield;    // 最大シールド数を記録

        public byte                 winCount;           // 戦闘勝利回数。
        public byte                 maxWinCount;        // 戦闘連勝記録。
        

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EventTeamSync()
        {
            vehicleSync = new EventVehicleSync();
            playerInstanceArray = new EventPlayerSync[TeamCtrl.MAX_PLAYER_COUNT];
            for ( int i = 0 ; i < TeamCtrl.MAX_PLAYER_COUNT ; i++ )
            {
                playerInstanceArray[i] = new EventPlayerSync();
            }

            playerSyncArray = new List<EventPlayerSync>( TeamCtrl.MAX_PLAYER_COUNT );

            // Enum.GetValues returns one entry per declared member, so the array grows with the
            // ActionId enum.
            actionCountArray = new int[Enum.GetValues( typeof( ActionId ) ).Length];
        }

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

            int readIndex = readStartIndexNum;

            try
            {
                // Full-only fields are spread through the layout: the target flag comes first, and
                // the restart countdown, lists and counters come after teamState.
                if( syncAllFlg )
                {
                    targetFlg = BitConverter.ToBoolean( byteArray, readIndex );
                    readIndex += 1;
                }

                // チームID
                teamId = BitConverter.ToUInt64( byteArray, readIndex );
                readIndex += 8;

                // 乗り物共通部分を同期
                readIndex = vehicleSync.Deserialize( syncAllFlg, byteArray, readIndex, out successFlg );
                if( !successFlg )
                {
                    return readIndex;
                }

                // HP and action countdown are 4 bytes each and appear in both layouts.
                currentHP = BitConverter.ToInt32( byteArray, readIndex );
                readIndex += 4;
                countdownMs = BitConverter.ToInt32( byteArray, readIndex );
                readIndex += 4;

                byte playerArrayCount = byteArray[readIndex];
                readIndex += 1;

                // A player count larger than playerInstanceArray fails the read rather than
                // indexing past the array.
                if( playerArrayCount > playerInstanceArray.Length )
                {
                    successFlg = false;
                    return readIndex;
                }

                if( playerArrayCount > 0 )
                {
                    for( int i = 0; i < playerArrayCount; i++ )
                    {
                        readIndex = playerInstanceArray[i].Deserialize(syncAllFlg,byteArray, readIndex, out successFlg);
                        if( !successFlg )
                        {
                            return readIndex;
                        }
                        // Appended without clearing, so a repeated read needs a Clear in between
                        // to avoid duplicate entries.
                        playerSyncArray.Add( playerInstanceArray[i] );
                    }
                }

                // teamState travels as one byte in both layouts, after the player list.
                teamState = (TeamState)byteArray[readIndex];
                readIndex += 1;

                if( syncAllFlg )
                {
                    restartCountdownMs = BitConverter.ToInt32( byteArray, readIndex );
                    readIndex += 4;

                    // targetFlg here is the value just read at the start of this full sync, so the
                    // mini-treasure block exists only when the sender's targetFlg was true.
                    if( targetFlg )
                    {
                        byte miniTreasureArrayCount = byteArray[readIndex];
                        readIndex += 1;

                        // With a zero count no array is made and miniTreasureSyncArray keeps its
                        // current value; Clear sets it to null.
                        if( miniTreasureArrayCount > 0 )
                        {
                            miniTreasureSyncArray = new EventMiniTreasureSync[miniTreasureArrayCount];
                            for( int i = 0 ; i < miniTreasureArrayCount ; i++ )
                            {
                                miniTreasureSyncArray[i] = new EventMiniTreasureSync();
                                readIndex = miniTreasureSyncArray[i].Deserialize( syncAllFlg, byteArray, readIndex, out successFlg );
                                if( !successFlg )
                                {
                                    return readIndex;
                                }
                            }
                        }
                    }

                    byte effectSyncArrayCount = byteArray[readIndex];
                    readIndex += 1;

                    if( effectSyncArrayCount > 0 )
                    {
                        effectSyncArray = new EventEffectSync[effectSyncArrayCount];
                        for( int i = 0 ; i < effectSyncArrayCount ; i++ )
                        {
                            effectSyncArray[i] = new EventEffectSync();
                            // Effects are read through the parameterless Deserialize, with no sync
                            // flag passed.
                            readIndex = effectSyncArray[i].Deserialize( byteArray, readIndex, out successFlg );
                            if( !successFlg )
                            {
                                return readIndex;
                            }
                        }
                    }

                    // Each counter is 4 bytes, so this block is 4 times the number of ActionId
                    // values; with 6 values it would be 24 bytes.
                    for( int i = 0 ; i < actionCountArray.Length ; i++ )
                    {
                        actionCountArray[i] = BitConverter.ToInt32( byteArray, readIndex );
                        readIndex += 4;
                    }
                }

                // These four trailing fields appear in both layouts: two one-byte booleans and two
                // one-byte counters, 4 bytes in all.
                isMaxDamage = BitConverter.ToBoolean( byteArray, readIndex );
                readIndex += 1;
                isLargestShield = BitConverter.ToBoolean( byteArray, readIndex );
                readIndex += 1;
                winCount = byteArray[readIndex];
                readIndex += 1;
                maxWinCount = byteArray[readIndex];
                readIndex += 1;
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
                // IndexOutOfRangeException comes from the direct byteArray[readIndex] reads of the
                // counts and one-byte fields.
                successFlg = false;
            }

            // Skipped by the early failure returns inside the try.
            isClear = false;

            return readIndex;
        }

        /// <summary>
        ///  自インスタンスからシリアライズしたバイト配列を作る。
        /// </summary>
        /// <returns></returns>
        public byte[] Serialize( bool syncAllFlg )
        {
            // Writes in the same order Deserialize reads; targetFlg must be set before this call
            // because it decides whether mini treasures are written.
            List<System.Byte> byteList = new List<System.Byte>();

            if( syncAllFlg )
            {
                byteList.AddRange( BitConverter.GetBytes( targetFlg ) );
            }
            byteList.AddRange( BitConverter.GetBytes( teamId ) );
            byteList.AddRange( vehicleSync.Serialize( syncAllFlg ) );
            byteList.AddRange( BitConverter.GetBytes( currentHP ) );
            byteList.AddRange( BitConverter.GetBytes( countdownMs ) );


            int playerNum = 0;
            if( playerSyncArray != null )
            {
                playerNum = playerSyncArray.Count;
            }
            // Player count as one byte; a reader rejects counts above its MAX_PLAYER_COUNT player
            // objects.
            byteList.Add( (byte)playerNum );

            if( playerNum > 0 )
            {
                for( int i = 0 ; i < playerNum ; i++ )
                {
                    byteList.AddRange( playerSyncArray[i].Serialize( syncAllFlg ) );
                }
            }

            byteList.Add( (byte)teamState );

            if( syncAllFlg )
            {
                byteList.AddRange( BitConverter.GetBytes( restartCountdownMs ) );

                // Mirrors the reader: the mini-treasure count and entries are written only in a
                // full sync of a target team.
                if( targetFlg )
                {
                    int miniTreasureNum = 0;
                    if( miniTreasureSyncArray != null )
                    {
                        miniTreasureNum = miniTreasureSyncArray.Length;
                    }
                    byteList.Add( (byte)miniTreasureNum );

                    if( miniTreasureNum > 0 )
                    {
                        for( int i = 0 ; i < miniTreasureNum ; i++ )
                        {
                            byteList.AddRange( miniTreasureSyncArray[i].Serialize( syncAllFlg ) );
                        }
                    }
                }

                int effectSyncNum = 0;
                if( effectSyncArray != null )
                {
                    effectSyncNum = effectSyncArray.Length;
                }
                byteList.Add( (byte)effectSyncNum );

                if( effectSyncNum > 0 )
                {
                    for( int i = 0 ; i < effectSyncNum ; i++ )
                    {
                        byteList.AddRange( effectSyncArray[i].Serialize() );
                    }
                }

                // Writes every counter, which ties the block length to actionCountArray.Length
                // just as the reader expects.
                for( int i = 0 ; i < actionCountArray.Length ; i++ )
                {
                    byteList.AddRange( BitConverter.GetBytes( actionCountArray[i] ) );
                }
            }

            byteList.AddRange( BitConverter.GetBytes( isMaxDamage ) );
            byteList.AddRange( BitConverter.GetBytes( isLargestShield ) );
            byteList.Add( winCount );
            byteList.Add( maxWinCount );

            isClear = false;

            return byteList.ToArray();
        }


        public override void Clear()
        {
            // Resets every field without checking isClear; player objects are cleared in place,
            // while the mini-treasure and effect arrays are dropped.
            isClear = true;

            teamId = 0;
            teamState = TeamState.INIT;

            targetFlg = false;
            currentHP = 0;
            countdownMs = 0;
            restartCountdownMs = 0;



            vehicleSync.Clear();

            for ( int i = 0 ; i < TeamCtrl.MAX_PLAYER_COUNT ; i++ )
            {
                playerInstanceArray[i].Clear();
            }
            playerSyncArray.Clear();

            miniTreasureSyncArray = null;
            effectSyncArray = null;

            for( int i = 0 ; i < actionCountArray.Length ; i++ )
            {
                actionCountArray[i] = 0;
            }

            isMaxDamage = false;
            isLargestShield = false;
            winCount = 0;
            maxWinCount = 0;
        }
    }
}
