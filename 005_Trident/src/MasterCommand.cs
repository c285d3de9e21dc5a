/*
 * Loads the command master from a JSON array and keeps one MasterCommandData per element in the
 * shared m_Dic, keyed by the command id written as a decimal string. It overrides two hooks of
 * MasterBase: makeFullPath places the file name under PathConst.MST_DATA_PATH, and onParse turns
 * each JSON object into a record. Each record reads its id, text and cool time, then picks a
 * display color from a static id-to-color table. That table is built once by the static
 * initializer, before the first record is constructed.
 */
using UnityEngine;
using System.Collections.Generic;
using CLMiniJSON;

/// <summary>
/// コマンドマスター
/// </summary>
public class MasterCommand : MasterBase<MasterCommand, MasterCommand.MasterCommandData>
{
	public MasterCommand(){}


	/// <summary>
	/// ファイルパスを生成
	/// </summary>
	protected override string makeFullPath( string fileName )
	{
		// Plain string concatenation with no separator inserted, so a prefix "a/" and "cmd.json"
		// give "a/cmd.json", while a prefix without the trailing slash would run into the name.
		return PathConst.MST_DATA_PATH + fileName;
	}


	/// <summary>
	/// JSONのパース処理
	/// </summary>
	protected override bool onParse( string strJson )
	{
		// The top level must be a JSON array whose elements are JSON objects; the as-cast yields
		// null for any other shape.
		List<object> topList = Json.Deserialize( strJson ) as List<object>;

		for( int i = 0; i < topList.Count; ++i )
		{
			var dic = topList[ i ] as Dictionary<string, object>;
			var data = new MasterCommandData( dic );
			// The key is the numeric id as text, so command 12 is stored and later found under
			// "12"; two elements with the same commandId share this key.
			m_Dic.Add( data.commandId.ToString(), data );
		}

		// No path returns false; the result is true whenever the loop finishes.
		return true;
	}


	/// <summary>
	/// One row of the command master; every setter is private, so values are fixed once the
	/// constructor has run.
	/// </summary>
	public class MasterCommandData
	{
		/// <summary>
		/// These must stay above IMAGE_COLOR_DICT: static initializers run in text order, and if
		/// they came later the table would copy their default all-zero Color. Color32 converts
		/// implicitly to Color, scaling each 0–255 channel to 0–1, so 255 becomes 1.0.
		/// </summary>
		static readonly Color UNIQUE_TARGET_RIVAL_COLOR		= new Color32( 255, 171, 84, 255);
		static readonly Color UNIQUE_TARGET_OWN_COLOR		= new Color32( 219, 92, 255, 255);

		/// <summary> たまに黒色になる時があるので、透けないようにA値が255になるようにしています </summary>
		static Dictionary<uint, Color> IMAGE_COLOR_DICT = new Dictionary<uint, Color>()
		{
			{ 0		, new Color32( 54, 148, 242, 255) },
			{ 10	, new Color32(238, 0, 0,255) },
			{ 13	, new Color32(41,171,226, 255) },
			{ 14	, new Color32(110,240, 174, 255) },
			{ 20	, UNIQUE_TARGET_OWN_COLOR },
			{ 12	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 11	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 19	, UNIQUE_TARGET_OWN_COLOR },
			{ 25	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 26	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 28	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 27	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 41	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 42	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 38	, UNIQUE_TARGET_OWN_COLOR },
			{ 37	, UNIQUE_TARGET_OWN_COLOR },
			{ 39	, UNIQUE_TARGET_OWN_COLOR },
			{ 40	, UNIQUE_TARGET_OWN_COLOR },
			{ 36	, UNIQUE_TARGET_OWN_COLOR },
			{ 35	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 33	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 34	, UNIQUE_TARGET_OWN_COLOR },
			{ 31	, UNIQUE_TARGET_OWN_COLOR },
			{ 32	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 45	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 46	, UNIQUE_TARGET_OWN_COLOR },
			{ 30	, UNIQUE_TARGET_OWN_COLOR },
			{ 29	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 43	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 44	, UNIQUE_TARGET_OWN_COLOR },
			{ 47	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 48	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 52	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 51	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 54	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 53	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 56	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 55	, UNIQUE_TARGET_OWN_COLOR },
			{ 59	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 60	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 49	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 57	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 69	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 70	, UNIQUE_TARGET_OWN_COLOR },
			{ 75	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 76	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 79	, UNIQUE_TARGET_OWN_COLOR },
			{ 80	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 82	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 81	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 64	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 63	, UNIQUE_TARGET_OWN_COLOR },
			{ 67	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 68	, UNIQUE_TARGET_OWN_COLOR },
			{ 73	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 83	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 84	, UNIQUE_TARGET_OWN_COLOR },
			{ 61	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 62	, UNIQUE_TARGET_OWN_COLOR },
			{ 71	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 77	, UNIQUE_TARGET_OWN_COLOR },
			{ 78	, UNIQUE_TARGET_OWN_COLOR },
			{ 65	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 66	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 95	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 96	, UNIQUE_TARGET_OWN_COLOR },
			{ 97	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 98	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 93	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 87	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 88	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 99	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 100	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 101	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 102	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 103	, UNIQUE_TARGET_OWN_COLOR },
			{ 104	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 105	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 106	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 89	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 90	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 91	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 92	, UNIQUE_TARGET_OWN_COLOR },
			{ 107	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 108	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 109	, UNIQUE_TARGET_OWN_COLOR },
			{ 123	, UNIQUE_TARGET_OWN_COLOR },
			{ 124	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 119	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 129	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 130	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 125	, UNIQUE_TARGET_OWN_COLOR },
			{ 126	, UNIQUE_TARGET_OWN_COLOR },
			{ 111	, UNIQUE_TARGET_OWN_COLOR },
			{ 112	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 113	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 114	, UNIQUE_TARGET_OWN_COLOR },
			{ 115	, UNIQUE_TARGET_OWN_COLOR },
			{ 116	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 117	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 118	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 127	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 128	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 131	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 132	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 133	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 134	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 121	, UNIQUE_TARGET_RIVAL_COLOR },
			{ 122	, UNIQUE_TARGET_RIVAL_COLOR },
		};

		//必要な部分だけ取り出し
		public MasterCommandData( Dictionary<string, object> dic )
		{
			// commandId is read first because the color lookup at the end of the constructor is
			// keyed by it.
			this.commandId = DataGetter.GetDictData<uint>( dic, "commandId" );

			this.name = DataGetter.GetDictData<string>( dic, "name" );
			this.description = DataGetter.GetDictData<string>( dic, "description" );

			// After coolTime the color is chosen. commandId 10 has its own entry and 20 gets
			// UNIQUE_TARGET_OWN_COLOR. An id absent from the table, say 200, falls back to the
			// entry under key 0, so key 0 must remain or that indexer throws KeyNotFoundException.
			// A duplicate key added to the table would throw while the type initializes.
			this.coolTime = DataGetter.GetDictData<float>( dic, "coolTime" );

			// とりあえずコマンドIDごとに色を指定している。なかったらデフォルトの青色を入れておく
			this.imageColor = IMAGE_COLOR_DICT.ContainsKey( commandId ) ? IMAGE_COLOR_DICT[commandId] : IMAGE_COLOR_DICT[0];
		}

		/// <summary>
		/// Key of the row both in m_Dic and in the color table.
		/// </summary>
		public uint commandId { get; private set; }

		public string name { get; private set; }
		public string description { get; private set; }

		public float		coolTime { get; private set; }
		/// <summary>
		/// Always one of the table's colors, never default(Color), since a missing id takes key 0's
		/// entry.
		/// </summary>
		public Color imageColor{ get; private set; }
	}
}
