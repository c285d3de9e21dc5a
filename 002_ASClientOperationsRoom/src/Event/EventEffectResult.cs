/*
 * Converts an effect result to and from bytes: the trigger type as a 4-byte int, a 4-byte
 * reservation index, then an optional nested EffectResultBaseData. The nested part is written only
 * when it is non-null and read only when bytes remain after the 8-byte header. Clear sets the
 * trigger to eTriggerType.NONE, zeroes the index and drops the nested object.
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
	public class EventEffectResult : CommunicationSerializer
	{
		public eTriggerType triggerType;
		public UInt32 reservationIndex;
		public EffectResultBaseData effectResultData;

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
				// The int is cast to eTriggerType with no check that it names a defined member.
				triggerType			= ( eTriggerType )( BitConverter.ToInt32( byteArray, i ) ); i += sizeof( int );
				reservationIndex	= BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
				// Remaining bytes decide whether nested data exists, so this record must end the
				// buffer. The nested call then supplies both successFlg and the final offset.
				if ( byteArray.Length > i )
				{
					effectResultData    = new EffectResultBaseData();
					i = effectResultData.Deserialize( byteArray: byteArray,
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
			byteList.AddRange( BitConverter.GetBytes( ( int )triggerType ) );
			byteList.AddRange( BitConverter.GetBytes( reservationIndex ) );
			if ( effectResultData != null )
			{
				byteList.AddRange( effectResultData.Serialize() );
			}
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			triggerType			= eTriggerType.NONE;
			reservationIndex	= 0;
			effectResultData    = null;
		}
		#endregion
	}
}
