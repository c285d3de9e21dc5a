/*
 * Converts a mini treasure pickup to and from a 10-byte record: the 8-byte id of the team that hit
 * it, a one-byte MiniTreasureID and a one-byte index. Deserialize rejects a treasure byte that is
 * not a defined member of the enum. Clear resets the id to MiniTreasureID.NONE and the numbers to
 * zero.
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
	public class EventGetMiniTreasure : CommunicationSerializer
	{
		public ulong hitTeamId;
		public MiniTreasureID miniTreasureId;
		public byte miniTreasureIndex;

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
				hitTeamId			= BitConverter.ToUInt64( byteArray, i ); i += sizeof( ulong );
				// A missing byte here throws IndexOutOfRangeException rather than an
				// ArgumentException, which is why that exception is caught too.
				byte rawMiniTreasureId	= byteArray[i]; i += sizeof( byte );
				// Enum.IsDefined throws ArgumentException if the enum's underlying type is not
				// byte, and that is caught as a failure. For an undefined value, the returned
				// offset is already past this byte.
				if ( Enum.IsDefined( typeof( MiniTreasureID ), rawMiniTreasureId ) )
				{
					miniTreasureId = ( MiniTreasureID )rawMiniTreasureId;
				}
				else
				{
					successFlg = false;
					return i;
				}
				miniTreasureIndex	= byteArray[i]; i += sizeof( byte );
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
			byteList.AddRange( BitConverter.GetBytes( hitTeamId ) );
			byteList.Add( ( byte )miniTreasureId );
			byteList.Add( miniTreasureIndex );
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			hitTeamId			= 0;
			miniTreasureId		= MiniTreasureID.NONE;
			miniTreasureIndex	= 0;
		}
		#endregion
	}
}
