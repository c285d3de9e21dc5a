/*
 * Converts quest setup data to and from bytes: a 4-byte dungeon kind, a 4-byte terrain id, a
 * one-byte treasure type, a one-byte team count, then that many EventTeamBase records. Team
 * objects come from a pool sized by GameCtrlBase.MAX_PLAY_TEAM_COUNT and allocated once in the
 * constructor. Deserialize fills them in order and appends each one to teamBaseArray, which
 * Serialize writes back. Clear does nothing while the cleared state is set, and Serialize and
 * Deserialize unset it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Event
{
	public class EventQuestData : CommunicationSerializer
	{
		public uint dungeonKind;
		public uint terrainId;
		public byte treasureType;

		/// <summary>
		/// Preallocated team objects reused by every Deserialize, while teamBaseArray holds the
		/// ones currently in use.
		/// </summary>
		public EventTeamBase[] teamInstanceArray;
		public List<EventTeamBase> teamBaseArray;
        

		public EventQuestData()
		{
			teamInstanceArray = new EventTeamBase[GameCtrlBase.MAX_PLAY_TEAM_COUNT];
			for ( int i = 0; i < GameCtrlBase.MAX_PLAY_TEAM_COUNT; i++ )
			{
				teamInstanceArray[i] = new EventTeamBase();
			}
			teamBaseArray = new List<EventTeamBase>( GameCtrlBase.MAX_PLAY_TEAM_COUNT );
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
				dungeonKind			= BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
				terrainId			= BitConverter.ToUInt32( byteArray, i ); i += sizeof( uint );
				treasureType		= byteArray[i]; i += sizeof( byte );

				byte teamCount = byteArray[i]; i += sizeof( byte );
				// A count larger than the pool fails before any team is read, with the offset
				// already past the count byte.
				if ( teamCount > teamInstanceArray.Length )
				{
					successFlg = false;
					return i;
				}
				if ( teamCount > 0 )
				{
					for ( byte j = 0; j < teamCount; j++ )
					{
						i = teamInstanceArray[j].Deserialize( byteArray: byteArray,
														readStartIndexNum: i,
														successFlg: out successFlg );
						if ( !successFlg )
						{
							return i;
						}

						// Entries are appended without emptying the list first. Only Clear empties
						// teamBaseArray, so it has to run before this object is filled again.
						this.teamBaseArray.Add( teamInstanceArray[j] );
					}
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
			this.isClear = false;
			return i;
		}
		/// <summary>
		/// シリアライズを行います.
		/// </summary>
		/// <returns>バイト配列</returns>
		public override Byte[] Serialize()
		{
			List<Byte> byteList = new List<Byte>();
			byteList.AddRange( BitConverter.GetBytes( dungeonKind ) );
			byteList.AddRange( BitConverter.GetBytes( terrainId ) );
			byteList.Add( treasureType );


			int teamCount = 0;
			if ( this.teamBaseArray != null )
			{
				teamCount = this.teamBaseArray.Count;
			}
			// The count is stored in one byte, so it matches the reader's count only while the
			// list holds at most 255 entries.
			byteList.Add( ( byte )teamCount );
			if ( teamCount > 0 )
			{
				for ( int i = 0; i < teamCount; i++ )
				{
					byteList.AddRange( this.teamBaseArray[i].Serialize() );
				}
			}
			this.isClear = false;
			return byteList.ToArray();
		}

		/// <summary>
		/// 通信内容クリア.
		/// </summary>
		public override void Clear()
		{
			if ( this.IsClear )
			{
				return;
			}
			this.isClear		= true;
			
			dungeonKind			= 0;
			terrainId			= 0;
			treasureType		= 0;
			for ( int i = 0; i < GameCtrlBase.MAX_PLAY_TEAM_COUNT; i++ )
			{
				teamInstanceArray[i].Clear();
			}
			this.teamBaseArray.Clear();
		}
		#endregion
	}
}
