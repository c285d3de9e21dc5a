/*
 * Loads the dungeon symbol master from a JSON array into m_Dic, one MasterDungeonSymbolData per
 * element, keyed by dungeonKind as a decimal string. Each record fills defaults for a missing
 * English name and a blank name, parses its start and end dates, and derives an atlas name from
 * the kind.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CLMiniJSON;

/// <summary>
/// ダンジョン記号マスター
/// </summary>
public class MasterDungeonSymbol : MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>
{
	public MasterDungeonSymbol(){}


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
			var data = new MasterDungeonSymbolData( dic );
			m_Dic.Add( data.dungeonKind.ToString(), data );
		}

		return true;
	}


	public class MasterDungeonSymbolData
	{
		//必要な部分だけ取り出し
		public MasterDungeonSymbolData( Dictionary<string, object> dic )
		{
			this.dungeonKind = DataGetter.GetDictData<uint>( dic, "dungeonKind" );

			this.unlockTrophyCount = DataGetter.GetDictData<int>( dic, "unlockTrophyCount" );

			this.name = DataGetter.GetDictData<string>( dic, "name" );
			// englishName is optional: an absent key leaves nameEn empty rather than null.
			if( dic.ContainsKey( "englishName" ) ) this.nameEn = DataGetter.GetDictData<string>( dic, "englishName" );
			else this.nameEn = string.Empty;

			// A blank name falls back to the kind's digits, e.g. kind 5 with name "" becomes "5".
			if( string.IsNullOrEmpty( name ) )
				name = dungeonKind.ToString();

			// DateTime.Parse uses the current culture and throws FormatException on text it can't
			// read, which stops the whole record.
			this.startDate = DateTime.Parse( DataGetter.GetDictData<string>( dic, "startDate" ) );
			this.endDate = DateTime.Parse( DataGetter.GetDictData<string>( dic, "endDate" ) );

			// Pads to seven digits: kind 12 gives "dungeon_0000012"; a kind above 9999999 prints
			// all its digits.
			this.atlasName = string.Format( "dungeon_{0:0000000}", dungeonKind );
		}

		public uint dungeonKind { get; private set; }

		public int unlockTrophyCount { get; private set; }

		public string name { get; private set; }
		public string nameEn { get; private set; }

		public DateTime startDate { get; private set; }
		public DateTime endDate { get; private set; }

		public string atlasName { get; private set; }
	}
}
