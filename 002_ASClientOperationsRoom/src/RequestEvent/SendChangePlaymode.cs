/*
 * Carries a play mode as a single byte. Deserialize reads one byte at the given offset and returns
 * the next offset, Serialize writes that byte, and Clear sets it to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.RequestEvent
{
	public class SendChangePlaymode : CommunicationSerializer
	{
		public byte playmode;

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
				// Indexing past the end throws IndexOutOfRangeException, and indexing a null array
				// throws NullReferenceException rather than ArgumentNullException. Both are caught
				// and reported as a failure with i unchanged.
				playmode = byteArray[i]; i += sizeof( byte );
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
			catch( NullReferenceException )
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
			{/* 初期化用 */
				  playmode
				, };
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			playmode = 0;
		}
		#endregion
	}
}
