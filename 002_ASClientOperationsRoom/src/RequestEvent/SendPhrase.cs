/*
 * Converts a phrase message to and from a 10-byte record: the phrase type as one byte, a one-byte
 * phrase number and an 8-byte user id. Serialize puts the two single bytes in the list initializer
 * and appends the id, matching the read order. Clear resets the type to PhraseType.NONE and the
 * rest to zero.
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
	public class SendPhrase : CommunicationSerializer
	{
		public PhraseType type;
		public byte phraseNumber;
		public ulong userId;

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
				// The byte is cast to PhraseType with no check that it names a defined member.
				type				= ( PhraseType )byteArray[i]; i += sizeof( byte );
				phraseNumber		= byteArray[i]; i += sizeof( byte );
				userId				= BitConverter.ToUInt64( byteArray, i ); i += sizeof( ulong );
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
			// Casting type to byte keeps it to a single byte on the wire, matching the one-byte
			// read in Deserialize.
			List<Byte> byteList = new List<Byte>()
			{/* 初期化用 */
				  ( byte )type
				, phraseNumber
				, };
			byteList.AddRange( BitConverter.GetBytes( userId ) );
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			type				= PhraseType.NONE;
			phraseNumber		= 0;
			userId				= 0;
		}
		#endregion
	}
}
