/*
 * Converts a command request to and from bytes. A one-byte flag chooses between a 4-byte CommandID
 * and a one-byte command number. Then come two 8-byte ids, a display flag, two 4-byte counters,
 * two 4-byte floats and a one-byte hit area count. That many 9-byte EventHitArea records follow,
 * plus a 4-byte X offset only when the count is above zero, and a final repeat count byte. Hit
 * areas come from a pool built in the constructor and are collected in hitAreaList, which
 * Serialize writes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.RequestEvent
{
	public class SendCommand : CommunicationSerializer
	{
		/// <summary>
		/// Decides whether commandId or commandNumber goes on the wire; the other field is neither
		/// written nor read.
		/// </summary>
		public bool sendCommandIdFlg;
		public CommandID commandId;
		public byte commandNumber;
		public ulong targetTeamId;
		public ulong userId;
		public uint commandReservationIndex;
		public float param1;
		public float param2;
		public bool dispFlg;
		public uint slowEndRealCountTotal;

		/// <summary>
		/// A pool sized by GameCtrlBase.MAX_HIT_AREA_COUNT and reused by every Deserialize, while
		/// hitAreaList holds the entries in use.
		/// </summary>
		public EventHitArea[] hitAreaInstanceArray;

		public List<EventHitArea> hitAreaList;
		public float addHitAreaX;
		public byte repeatCount;

		public SendCommand()
		{
			hitAreaInstanceArray = new EventHitArea[GameCtrlBase.MAX_HIT_AREA_COUNT];
			for ( int i = 0; i < GameCtrlBase.MAX_HIT_AREA_COUNT; i++ )
			{
				hitAreaInstanceArray[i] = new EventHitArea();
			}
			hitAreaList = new List<EventHitArea>( GameCtrlBase.MAX_HIT_AREA_COUNT );

			// The display flag starts true, and Clear also restores it to true rather than false.
			dispFlg = true;
		}

		#region 抽象メソッド
		/// <summary>
		/// バイト配列のデシリアライズを行います.
		/// </summary>
		/// <param name="byteArray">バイト配列</param>
		/// <param name="readStartIndexNum">読み込み開始位置</param>
		/// <param name="successFlg">インスタンス作成に成功したか.</param>
		/// <returns>次の配列読み込み開始位置</returns>
		public override int Deserialize( byte[] byteArray, int readStartIndexNum, out bool successFlg )
		{
			successFlg = true;

			int i = readStartIndexNum;
			try
			{
				sendCommandIdFlg	= BitConverter.ToBoolean( byteArray, i ); i += sizeof( bool );
				if ( sendCommandIdFlg )
				{
					uint rawCommandId	= BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
					// Enum.IsDefined throws ArgumentException if CommandID's underlying type is
					// not uint, and the catches below turn that into a failure. An undefined value
					// fails with i already past its 4 bytes.
					if ( Enum.IsDefined( typeof( CommandID ), rawCommandId ) )
					{
						commandId = ( CommandID )rawCommandId;
					}
					else
					{
						successFlg = false;
						return i;
					}
				}
				else
				{
					commandNumber		= byteArray[i]; i += sizeof( byte );
				}
				targetTeamId		= BitConverter.ToUInt64( byteArray, i ); i += sizeof( ulong );
				userId				= BitConverter.ToUInt64( byteArray, i ); i += sizeof( ulong );
				// From here the wire order differs from the field declaration order: display flag,
				// slow end count, reservation index, then the two params. Serialize uses the same
				// order.
				dispFlg				= BitConverter.ToBoolean( byteArray, i ); i += sizeof( bool );
				slowEndRealCountTotal	= BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
				commandReservationIndex = BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
				param1				= BitConverter.ToSingle( byteArray, i ); i += sizeof( float );
				param2				= BitConverter.ToSingle( byteArray, i ); i += sizeof( float );

				byte hitAreaCount = byteArray[i]; i += sizeof( byte );
				// A count larger than the pool fails before any hit area is read.
				if ( hitAreaCount > hitAreaInstanceArray.Length )
				{
					successFlg = false;
					return i;
				}
				if ( hitAreaCount > 0 )
				{
					for ( byte j = 0; j < hitAreaCount; j++ )
					{
						i = hitAreaInstanceArray[j].Deserialize( byteArray: byteArray,
																 readStartIndexNum: i,
																 successFlg: out successFlg );
						if ( !successFlg )
						{
							return i;
						}
						// Entries are appended to hitAreaList, and only Clear empties it, so Clear
						// must run before the object is reused.
						hitAreaList.Add( hitAreaInstanceArray[j] );
					}
					// Present only after at least one hit area, so a zero count is followed
					// directly by repeatCount. For example, with the flag set and two hit areas,
					// 1+4+8+8+1+4+4+4+4+1+18+4+1 gives 62 bytes; with the flag unset and no hit
					// areas, the record is 37 bytes.
					addHitAreaX			= BitConverter.ToSingle( byteArray, i ); i += sizeof( float );
				}

				repeatCount			= byteArray[i]; i += sizeof( byte );
				
			}
			catch( ArgumentOutOfRangeException )
			{
				successFlg = false;
				return i;
			}
			catch( ArgumentNullException )
			{
				successFlg = false;
				return i;
			}
			catch( ArgumentException )
			{
				successFlg = false;
				return i;
			}
			catch( IndexOutOfRangeException )
			{
				successFlg = false;
				return i;
			}
			return i;
		}
		/// <summary>
		/// シリアライズを行います.
		/// </summary>
		/// <returns>バイト配列</returns>
		public override Byte[] Serialize()
		{
			List<Byte> byteList = new List<Byte>();
			byteList.AddRange( BitConverter.GetBytes( sendCommandIdFlg ) );
			if ( sendCommandIdFlg )
			{
				byteList.AddRange( BitConverter.GetBytes( ( uint )commandId ) );
			}
			else
			{
				byteList.Add( commandNumber );
			}
			byteList.AddRange( BitConverter.GetBytes( targetTeamId ) );
			byteList.AddRange( BitConverter.GetBytes( userId ) );
			byteList.AddRange( BitConverter.GetBytes( dispFlg ) );
			byteList.AddRange( BitConverter.GetBytes( slowEndRealCountTotal ) );
			byteList.AddRange( BitConverter.GetBytes( commandReservationIndex ) );
			byteList.AddRange( BitConverter.GetBytes( param1 ) );
			byteList.AddRange( BitConverter.GetBytes( param2 ) );
			int hitAreaCount = 0;
			if ( hitAreaList != null )
			{
				hitAreaCount = hitAreaList.Count;
			}
			// The count is stored in one byte, so it matches the reader only for up to 255
			// entries.
			byteList.Add( ( byte )hitAreaCount );
			if ( hitAreaCount > 0 )
			{
				for ( int i = 0; i < hitAreaCount; i++ )
				{
					byteList.AddRange( hitAreaList[i].Serialize() );
				}
				byteList.AddRange( BitConverter.GetBytes( addHitAreaX ) );
			}
			byteList.Add( repeatCount );
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			sendCommandIdFlg	= false;
			commandId			= CommandID.NONE;
			commandNumber		= 0;
			commandReservationIndex = 0;
			targetTeamId		= 0;
			userId				= 0;
			dispFlg				= true;
			param1				= 0;
			param2				= 0;
			addHitAreaX			= 0;
			repeatCount			= 0;

			for ( int i = 0; i < GameCtrlBase.MAX_HIT_AREA_COUNT; i++ )
			{
				hitAreaInstanceArray[i].Clear();
			}
			hitAreaList.Clear();
		}
		#endregion
	}
}
