/*
 * Converts a removal notice to and from an 8-byte record: a 4-byte object index followed by the
 * removal condition stored as a 4-byte int. Serialize and Deserialize use the same order, and
 * Clear resets the index to zero and the condition to RemoveCondition.NONE.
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
	public class EventCommandObjectRemove : CommunicationSerializer
	{
		public UInt32 commandObjectIndex;
		public RemoveCondition removeCon;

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
				commandObjectIndex	= BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
				// The int is cast to RemoveCondition with no range check, so any 32-bit value read
				// here becomes the field's value.
				removeCon			= ( RemoveCondition )( BitConverter.ToInt32( byteArray, i ) ); i += sizeof( int );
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
			byteList.AddRange( BitConverter.GetBytes( commandObjectIndex ) );
			// The cast to int makes the condition always take 4 bytes, matching the ToInt32 read
			// in Deserialize.
			byteList.AddRange( BitConverter.GetBytes( ( int )removeCon ) );
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			commandObjectIndex = 0;
			removeCon		   = RemoveCondition.NONE;
		}
		#endregion
	}
}
