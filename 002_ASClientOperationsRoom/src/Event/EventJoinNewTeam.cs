/*
 * Carries a one-byte treasure type followed by an EventTeamBase record, whose length is set by
 * that type's own Serialize and Deserialize. The team object is created once and reused.
 * Deserialize and Serialize unset isClear, and Clear returns at once while it is set, so repeated
 * Clear calls reset the fields only after the object has been filled or written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
	/// <summary>
	/// 新規チーム参加通知イベント.
	/// </summary>
	public class EventJoinNewTeam : CommunicationSerializer
	{
		public byte treasureType;
		public EventTeamBase teamData;

		public EventJoinNewTeam()
		{
			teamData = new EventTeamBase();
		}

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
				treasureType		= byteArray[i]; i += sizeof( byte );
				i = teamData.Deserialize( byteArray: byteArray,
									readStartIndexNum: i,
									successFlg: out successFlg );
				// A failed team read returns at once and leaves isClear unchanged. A caught
				// exception instead falls through to the lines after the catches.
				if ( !successFlg )
				{
					return i;
				}
			}
			catch( ArgumentOutOfRangeException )
			{
				successFlg = false;
			}
			catch( ArgumentNullException )
			{
				successFlg = false;
			}
			catch( ArgumentException )
			{
				successFlg = false;
			}
			catch( IndexOutOfRangeException )
			{
				successFlg = false;
			}
			// Reached both on success and after a caught exception, so the next Clear resets the
			// fields in either case.
			this.isClear = false;
			return i;
		}
		/// <summary>
		/// シリアライズを行います.
		/// </summary>
		/// <returns>バイト配列</returns>
		public override Byte[] Serialize()
		{
			List<Byte> byteList = new List<Byte>()
			{/* 初期化用 */treasureType };
			byteList.AddRange( teamData.Serialize() );
			this.isClear = false;
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			if ( this.isClear )
			{
				return;
			}
			this.isClear		= true;
			
			treasureType		= 0;
			teamData.Clear();
		}
		#endregion
	}
}
