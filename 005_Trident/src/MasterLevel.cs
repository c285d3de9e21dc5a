/*
 * Loads a level table from a JSON array into m_Dic, keyed by level as a decimal string, each row
 * pairing a level with an exp value.
 */
using UnityEngine;
using System.Collections.Generic;
using CLMiniJSON;

public class MasterLevel : MasterBase<MasterLevel, MasterLevel.MasterLevelData>
{
	public MasterLevel(){}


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
			var data = new MasterLevelData( dic );
			// Lookups go by text: level 10 is under "10", so callers must format the level the
			// same way to find it.
			m_Dic.Add( data.level.ToString(), data );
		}

		return true;
	}


	public class MasterLevelData
	{
		//必要な部分だけ取り出し
		public MasterLevelData( Dictionary<string, object> dic )
		{
			this.level = DataGetter.GetDictData<uint>( dic, "level" );
			this.exp = DataGetter.GetDictData<int>( dic, "exp" );
		}

		public uint level { get; private set; }
		public int exp { get; private set; }
	}
}
