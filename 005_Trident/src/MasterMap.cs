/*
 * Loads the map master from a JSON array into m_Dic, one MasterMapData per element keyed by mapId
 * as a decimal string. Each record does more than copy raw fields. It splits a two-part display
 * name and parses dates, weekdays, daily times and a restriction list. It also turns byte fields
 * into an enum and a bool, and derives an icon name whose atlas name is then fetched through
 * MasterMapIcons.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CLMiniJSON;
using System.Linq;

public class MasterMap : MasterBase<MasterMap, MasterMap.MasterMapData>
{
	public MasterMap(){}


	/// <summary>
	/// ファイルパスを生成
	/// </summary>
	protected override string makeFullPath( string fileName )
	{
		return PathConst.MST_DATA_PATH + fileName;
	}


	/// <summary>
	/// JSONのパース処理
	/// </summary>
	protected override bool onParse( string strJson )
	{
		List<object> topList = Json.Deserialize( strJson ) as List<object>;

		for( int i = 0; i < topList.Count; ++i )
		{
			var dic = topList[ i ] as Dictionary<string, object>;
			var data = new MasterMapData( dic );
			m_Dic.Add( data.mapId.ToString(), data );
		}

		return true;
	}


	public class MasterMapData
	{
		//必要な部分だけ取り出し
		public MasterMapData( Dictionary<string, object> dic )
		{
			this.mapId = DataGetter.GetDictData<uint>( dic, "mapId" );
			this.sortNo = DataGetter.GetDictData<int>( dic, "sortNo" );
			this.dungeonId = DataGetter.GetDictData<uint>( dic, "dungeonId" );
			this.difficulty = DataGetter.GetDictData<uint>( dic, "difficulty" );
			this.dungeonKind = DataGetter.GetDictData<uint>( dic, "dungeonKind" );
			this.battleKind = DataGetter.GetDictData<uint>( dic, "battleKind" );
			this.mapKind = DataGetter.GetDictData<uint>( dic, "mapKind" );
			this.unlockTrophyCount = DataGetter.GetDictData<uint>( dic, "unlockTrophyCount" );

			string mapName = DataGetter.GetDictData<string>( dic, "mapName" );
			// Splits on Environment.NewLine, so the separator that counts depends on the platform.
			// With "Hard" and "Cave" on separate lines, mapNameDifficulty becomes "Hard" and
			// mapName "Cave"; parts past the second are dropped.
			string[] splited = mapName.Split( new string[] { Environment.NewLine }, StringSplitOptions.None );
			if( splited.Length == 1 )
			{
				// With a single part, mapNameDifficulty stays null.
				this.mapName = splited[0];
			}
			else
			{
				this.mapNameDifficulty = splited[0];
				this.mapName = splited[1];
			}

			this.startDate = DateTime.Parse( DataGetter.GetDictData<string>( dic, "startDate" ) );
			this.endDate = DateTime.Parse( DataGetter.GetDictData<string>( dic, "endDate" ) );

			string weekKinds = DataGetter.GetDictData<string>( dic, "weekKinds" );
			// "0,6" gives Sunday and Saturday. The int cast does not check range, and an empty
			// string splits into one empty piece that int.Parse rejects.
			this.weekKinds = weekKinds.Split( ',' ).Select( s => ( DayOfWeek )int.Parse( s ) ).ToArray();

			this.startTime = TimeSpan.Parse( DataGetter.GetDictData<string>( dic, "startTime" ) );
			this.endTime = TimeSpan.Parse( DataGetter.GetDictData<string>( dic, "endTime" ) );

			this.roomType = (eBattleRoomType)DataGetter.GetDictData<byte>( dic, "roomType" );
			// Only the value 1 counts as true; 0, 2 or any other byte gives false.
			this.multiFlag = DataGetter.GetDictData<byte>( dic, "multiFlag" ) == 1;

			string limitedKindCsv = DataGetter.GetDictData<string>( dic, "limitedKindCsv" );
			// null or empty yields an empty array, so limitedKinds is never null; "3,5" gives {3,
			// 5}.
			if( !string.IsNullOrEmpty( limitedKindCsv ) )
			{
				this.limitedKinds = limitedKindCsv.Split( ',' ).Select( s => int.Parse( s ) ).ToArray();
			}else{
				this.limitedKinds = new int[0];
			}

			// Built from dungeonKind, not mapId, padded to eight digits: kind 12 gives
			// "map_00000012". It must be set before the atlas lookup below, which is keyed by it.
			this.iconName = string.Format( "map_{0:00000000}", dungeonKind );

			this.atlasName = MasterMapIcons.Get( iconName );
		}

		public uint mapId { get; private set; }
		public int sortNo { get; private set; }
		public string mapNameDifficulty { get; private set; }
		public string mapName { get; private set; }
		public uint dungeonId { get; private set; }
		public uint difficulty { get; private set; }

		public DateTime startDate { get; private set; }
		public DateTime endDate { get; private set; }
		public DayOfWeek[] weekKinds { get; private set; }
		public TimeSpan startTime { get; private set; }
		public TimeSpan endTime { get; private set; }

		public uint unlockTrophyCount { get; private set; }

		public uint dungeonKind { get; private set; }
		public uint battleKind { get; private set; }
		public uint mapKind { get; private set; }

		public eBattleRoomType roomType { get; private set; }

		public string atlasName { get; private set; }

		//ミッション用のアイコン名 
		public string iconName { get; private set; }

		//マルチかどうか
		public bool multiFlag { get; private set; }

		// 出撃制限があるかどうか
		public int[] limitedKinds { get; private set; }

		public string GetMapName()
		{
			var mapName = string.Empty;
			// With a difficulty part the two are joined by one space, e.g. "Hard Cave"; otherwise
			// only mapName is returned.
			if ( string.IsNullOrEmpty( this.mapNameDifficulty ) )
			{
				mapName = string.Format( "{0}", this.mapName );
			}
			else
			{
				mapName = string.Format( "{0} {1}", this.mapNameDifficulty, this.mapName );
			}
			
			return mapName;
		}
	}
}
