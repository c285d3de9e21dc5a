/*
 * Loads the item master from a JSON array into m_Dic, one MasterItemData per element keyed by
 * itemId as a decimal string; each record holds a name, an optional English name and a
 * description.
 */
using UnityEngine;
using System.Collections.Generic;
using CLMiniJSON;

/// <summary>
/// アイテムマスター
/// </summary>
public class MasterItem : MasterBase<MasterItem, MasterItem.MasterItemData>
{
	public MasterItem(){}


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
			var data = new MasterItemData( dic );
			// Item 3 is stored under "3"; the key is the id's text, not the array position.
			m_Dic.Add( data.itemId.ToString(), data );
		}

		return true;
	}


	public class MasterItemData
	{
		//必要な部分だけ取り出し
		public MasterItemData( Dictionary<string, object> dic )
		{
			this.itemId = DataGetter.GetDictData<uint>( dic, "itemId" );

			this.name = DataGetter.GetDictData<string>( dic, "name" );
			this.description = DataGetter.GetDictData<string>( dic, "description" );

			// A missing englishName key yields string.Empty rather than null.
			if( dic.ContainsKey( "englishName" ) ) this.englishName = DataGetter.GetDictData<string>( dic, "englishName" );
			else this.englishName = string.Empty;
		}

		public uint itemId { get; private set; }

		public string name { get; private set; }
		public string englishName { get; private set; }
		public string description { get; private set; }
	}
}
