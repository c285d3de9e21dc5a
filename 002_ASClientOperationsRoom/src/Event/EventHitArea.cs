/*
 * Converts one hit area entry to and from a 9-byte record: a one-byte group number followed by an
 * 8-byte target team id. SendCommand keeps a fixed pool of these and reads or writes them one
 * after another, relying on each call to return the offset just past its 9 bytes. The shape field
 * is not part of the byte layout.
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
	public class EventHitArea : CommunicationSerializer
	{
		public byte groupNumber;
		public ulong targetTeamId;
		public HitShape shape;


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
				// The group number comes first, so with no byte left at i the read fails with
				// IndexOutOfRangeException before the team id is tried.
				groupNumber = byteArray[i]; i += sizeof( byte );
				targetTeamId		= BitConverter.ToUInt64( byteArray, i ); i += sizeof( ulong );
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
			List<Byte> byteList = new List<Byte>()
			{/* 初期化用 */groupNumber, };
			byteList.AddRange( BitConverter.GetBytes( targetTeamId ) );
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			targetTeamId		= 0;
		}
		#endregion
	}
}
