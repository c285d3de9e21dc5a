/*
 * Converts an activation notice to and from a 17-byte record: two 4-byte indices, a one-byte
 * activation type and an 8-byte team id. Deserialize rejects a type byte that is not a defined
 * ActivateType member. Serialize writes the enum back as a single byte, so its values must fit in
 * one byte to round-trip. Clear zeroes the indices and team id and sets the type to
 * ActivateType.NONE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ASClientOperations.Room.Event;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
	public class EventCommandObjectActivated : CommunicationSerializer
	{
		public UInt32 commandObjectReservationIndex;
		public UInt32 commandObjectIndex;
		public ActivateType activateType;
		public ulong activateTeamId;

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
				commandObjectReservationIndex		= BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
				commandObjectIndex= BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
				// A missing byte here throws IndexOutOfRangeException, not an ArgumentException,
				// which is why that exception is also caught.
				byte rawActivateType = byteArray[i]; i += sizeof( byte );
				// Enum.IsDefined throws ArgumentException if the enum's underlying type is not
				// byte, and the catches below turn that into a failure as well.
				if ( Enum.IsDefined( typeof( ActivateType ), rawActivateType ) )
				{
					activateType = ( ActivateType )rawActivateType;
				}
				else
				{
					successFlg = false;
					// i already points past the type byte here, so the returned offset is one byte
					// further on than after a failed BitConverter read.
					return i;
				}
				activateTeamId = BitConverter.ToUInt64( byteArray, i ); i += sizeof( ulong );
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
			byteList.AddRange( BitConverter.GetBytes( commandObjectReservationIndex ) );
			byteList.AddRange( BitConverter.GetBytes( commandObjectIndex ) );
			byteList.Add( ( byte )activateType );
			byteList.AddRange( BitConverter.GetBytes( activateTeamId ) );
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			commandObjectReservationIndex = 0;
			commandObjectIndex = 0;
			activateType = ActivateType.NONE;
			activateTeamId = 0;
		}
		#endregion
	}
}
