/*
 * Loads the quest master from a JSON array into m_Dic, one MasterQuestData per element keyed by
 * questId as a decimal string. Each record stores a name, a description, a clear kind and the
 * mapId of its map.
 */
using UnityEngine;
using System.Collections.Generic;
using CLMiniJSON;

/// <summary>
/// クエストマスター
/// </summary>
public class MasterQuest : MasterBase<MasterQuest, MasterQuest.MasterQuestData>
{
	public MasterQuest(){}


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
			var dic		= topList[ i ] as Dictionary<string, object>;
			var data	= new MasterQuestData( dic );
			// questId is a ulong, so its key can be longer than the uint ids of the other tables,
			// e.g. "5000000000".
			m_Dic.Add( data.questId.ToString(), data );
		}

		return true;
	}


	/// <summary>
	/// クエストデータ
	/// </summary>
	public class MasterQuestData
	{
		//必要な部分だけ取り出し
		public MasterQuestData( Dictionary<string,object> dic )
		{
			this.questId		= DataGetter.GetDictData< ulong >( dic, "questId" );
			this.name 			= DataGetter.GetDictData< string >( dic, "name" );
			this.description 	= DataGetter.GetDictData< string >( dic, "description" );

			this.clearKind		= DataGetter.GetDictData< ushort >( dic, "clearKind" );

			this.mapId			= DataGetter.GetDictData< uint >( dic, "mapId" );
		}

		/// <summary>
		/// onParse uses only the dictionary constructor; this one sets fixed values: questId 1,
		/// mapId 1, clearKind 0 and literal text.
		/// </summary>
		public MasterQuestData()
		{
			this.questId		= 1;
			this.name 			= "test";
			this.description 	= "teeee";
			this.clearKind		= 0;
			this.mapId			= 1;
		}


		public ulong questId { get; private set; }

		public string	name { get; private set; }
		public string	description { get; private set; }

		public ushort clearKind { get; private set; }

		public uint mapId { get; private set; }

	}

}
