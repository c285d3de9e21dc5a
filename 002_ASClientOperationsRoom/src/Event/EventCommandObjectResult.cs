/*
 * Converts a command object result to and from bytes: two 4-byte indices, a position and a
 * rotation each stored as three 4-byte floats, then an optional nested CommandResultBaseData. The
 * fixed part is 32 bytes. The nested data is written only when the field is non-null and read only
 * when bytes remain after the fixed part, so its presence depends on the buffer length rather than
 * on a flag. Clear drops the nested object and zeroes the rest.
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
	public class EventCommandObjectResult : CommunicationSerializer
	{
		public UInt32 commandObjectReservationIndex;
		public UInt32 commandObjectIndex;
		public CommandResultBaseData commandObjectResultData;

		/// <summary>
		/// Both vectors are read and written as X, Y, Z, each as a 4-byte float.
		/// </summary>
		public Vector3 position;
		public Vector3 rotate;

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
				commandObjectReservationIndex= BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
				commandObjectIndex			 = BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
				position.X = BitConverter.ToSingle( byteArray, i ); i += sizeof( float );
				position.Y = BitConverter.ToSingle( byteArray, i ); i += sizeof( float );
				position.Z = BitConverter.ToSingle( byteArray, i ); i += sizeof( float );
				rotate.X = BitConverter.ToSingle( byteArray, i ); i += sizeof( float );
				rotate.Y = BitConverter.ToSingle( byteArray, i ); i += sizeof( float );
				rotate.Z = BitConverter.ToSingle( byteArray, i ); i += sizeof( float );
				// Any bytes left after the 32-byte fixed part are treated as the nested result, so
				// this record must be the last thing in the buffer. For example, a 32-byte buffer
				// read from offset 0 leaves commandObjectResultData as it was.
				if ( byteArray.Length > i )
				{
					commandObjectResultData = new CommandResultBaseData();
					// The nested call's successFlg replaces the value set above, so a failure
					// inside it becomes this record's failure, and its returned offset becomes the
					// final one.
					i = commandObjectResultData.Deserialize( byteArray: byteArray,
															readStartIndexNum: i,
															successFlg: out successFlg );
				}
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
			// Each component is cast to float so it takes exactly 4 bytes, matching the ToSingle
			// reads.
			byteList.AddRange( BitConverter.GetBytes( (float)position.X ) );
			byteList.AddRange( BitConverter.GetBytes( (float)position.Y ) );
			byteList.AddRange( BitConverter.GetBytes( (float)position.Z ) );
			byteList.AddRange( BitConverter.GetBytes( (float)rotate.X ) );
			byteList.AddRange( BitConverter.GetBytes( (float)rotate.Y ) );
			byteList.AddRange( BitConverter.GetBytes( (float)rotate.Z ) );
			if ( commandObjectResultData != null )
			{
				byteList.AddRange( commandObjectResultData.Serialize() );
			}
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			commandObjectIndex = 0;
			commandObjectReservationIndex = 0;
			commandObjectResultData = null;
			position = Vector3.ZERO;
			rotate = Vector3.ZERO;
		}
		#endregion
	}
}
