/*
 * Loads help page entries from a JSON array into m_Dic, one record per element keyed by its own id
 * rather than by its title. Each record holds the id of the help title it belongs to, a sort
 * value, text, an image name and two parsed timestamps. No grouping by title or ordering by sort
 * happens in this class.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CLMiniJSON;

/// <summary>
/// ヘルプコンテンツデータ
/// </summary>
public class MasterHelpContents : MasterBase<MasterHelpContents, MasterHelpContents.MasterHelpContentsData>
{
	public MasterHelpContents() { }


	/// <summary>
	/// ファイルパスを生成
	/// </summary>
	protected override string makeFullPath(string fileName)
	{
		return PathConst.MST_DATA_PATH + fileName;
	}


	/// <summary>
	/// JSONのパース処理
	/// </summary>
	protected override bool onParse(string strJson)
	{
		List<object> topList = Json.Deserialize(strJson) as List<object>;

		for (int i = 0; i < topList.Count; ++i)
		{
			var dic = topList[i] as Dictionary<string, object>;
			var data = new MasterHelpContentsData(dic);
			// Keyed by id, so several entries may share one helpTitleid without clashing.
			m_Dic.Add(data.id.ToString(), data);
		}

		return true;
	}


	public class MasterHelpContentsData
	{
		//必要な部分だけ取り出し
		public MasterHelpContentsData(Dictionary<string, object> dic)
		{
			this.id = DataGetter.GetDictData<uint>(dic, "id");
			// The JSON key is "helpTitleId" with a capital I, while the property is helpTitleid; a
			// search for one spelling won't find the other.
			this.helpTitleid = DataGetter.GetDictData<uint>(dic, "helpTitleId");
			this.sort = DataGetter.GetDictData<int>(dic, "sort");
			this.subTitle = DataGetter.GetDictData<string>(dic, "subTitle");
			this.body = DataGetter.GetDictData<string>(dic, "body");
			this.img = DataGetter.GetDictData<string>(dic, "img");
			// Both timestamps go through DateTime.Parse, which follows the current culture and
			// throws FormatException on unreadable text.
			this.registTime = DateTime.Parse( DataGetter.GetDictData<string>( dic, "registTime"));
			this.updateTime = DateTime.Parse(DataGetter.GetDictData<string>(dic, "updateTime"));
		}

		public uint id { get; private set; }

		public uint helpTitleid { get; private set; }
		public int sort { get; private set; }
		public string subTitle { get; private set; }
		public string body { get; private set; }
		public string img { get; private set; }

		public DateTime registTime { get; private set; }
		public DateTime updateTime { get; private set; }
	}
}
