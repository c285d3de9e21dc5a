/*
 * Carries a single team id as an 8-byte record. Deserialize reads it at the given offset and
 * returns the offset just past it, Serialize writes the same 8 bytes, and Clear zeroes the id.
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
	public class EventRetire : CommunicationSerializer
	{
		public ulong teamId;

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
				// If fewer than 8 bytes remain, BitConverter throws ArgumentException, and the
				// caller gets i unchanged with successFlg false.
				teamId			= BitConverter.ToUInt64( byteArray, i ); i += sizeof( ulong );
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
			byteList.AddRange( BitConverter.GetBytes( teamId ) );
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			teamId		= 0;
		}
		#endregion
	}
}
