/*
 * Converts a team's win result to and from bytes: an 8-byte team id, a one-byte win count and a
 * one-byte goal flag, then a 4-byte read index and a 4-byte X position only when the flag is set.
 * Serialize and Deserialize use the same field order, so a record is 10 bytes without a goal and
 * 18 with one, and Clear zeroes every field so the object can be reused.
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
	public class EventBattleWin : CommunicationSerializer
	{
		public ulong teamId;
		public byte winCount;
		public bool isGoal;
		public int goalReadIndex;
		public float goalPosX;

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

			// i advances only after a field has been read, so when a read throws, the returned
			// offset is the start of the field that did not fit.
			int i = readStartIndexNum;
			// ArgumentOutOfRangeException and ArgumentNullException derive from ArgumentException,
			// so they have to be caught before it. A short buffer shows up as ArgumentException
			// from BitConverter, or as IndexOutOfRangeException from the single-byte index.
			try
			{
				teamId			= BitConverter.ToUInt64( byteArray, i ); i += sizeof( ulong );
				winCount		= byteArray[i]; i += sizeof( byte );
				// ToBoolean treats any non-zero byte as true, and that value decides whether the
				// two goal fields follow.
				isGoal			= BitConverter.ToBoolean( byteArray, i ); i += sizeof( bool );
				if ( isGoal )
				{
					goalReadIndex	= BitConverter.ToInt32( byteArray, i ); i += sizeof( int );
					goalPosX		= BitConverter.ToSingle( byteArray, i ); i += sizeof( float );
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
			catch( IndexOutOfRangeException )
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
			byteList.AddRange( BitConverter.GetBytes( teamId ) );
			byteList.Add( winCount );
			byteList.AddRange( BitConverter.GetBytes( isGoal ) );
			if ( isGoal )
			{
				byteList.AddRange( BitConverter.GetBytes( goalReadIndex ) );
				byteList.AddRange( BitConverter.GetBytes( goalPosX ) );
			}
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			teamId		= 0;
			winCount	= 0;
			isGoal		= false;
			goalReadIndex = 0;
			goalPosX	= 0;
		}
		#endregion
	}
}
