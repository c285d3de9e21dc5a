/*
 * Loads help titles from a JSON array into m_Dic keyed by helpTitleid, read from the same
 * "helpTitleId" JSON key that help content records use. Each record reads its sort value, title
 * and two timestamps, and a line count that takes a default when the source omits it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CLMiniJSON;

/// <summary>
/// ヘルプタイトルデータ
/// </summary>
public class MasterHelpTitle : MasterBase<MasterHelpTitle, MasterHelpTitle.MasterHelpTitleData>
{
	public MasterHelpTitle() { }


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
			var data = new MasterHelpTitleData(dic);
			// Title 2 is stored under "2"; a content record whose helpTitleid is 2 matches this
			// key once formatted the same way.
			m_Dic.Add(data.helpTitleid.ToString(), data);
		}

		return true;
	}


	public class MasterHelpTitleData
	{
		//必要な部分だけ取り出し
		public MasterHelpTitleData(Dictionary<string, object> dic)
		{
			this.helpTitleid = DataGetter.GetDictData<uint>(dic, "helpTitleId");
			this.sort = DataGetter.GetDictData<int>(dic, "sort");
			this.title = DataGetter.GetDictData<string>(dic, "title");
			this.registTime = DateTime.Parse( DataGetter.GetDictData<string>( dic, "registTime"));
			this.updateTime = DateTime.Parse(DataGetter.GetDictData<string>(dic, "updateTime"));
			// displayKind is optional: when present its value is used as is (e.g. 1), and when
			// absent line is 2. No range check is made, so any int passes through.
			if (dic.ContainsKey("displayKind")) this.line = DataGetter.GetDictData<int>(dic, "displayKind");
			else this.line = 2;
		}

		public uint helpTitleid { get; private set; }
		public int sort { get; private set; }
		public string title { get; private set; }

		public DateTime registTime { get; private set; }
		public DateTime updateTime { get; private set; }

		// 大タイトルで何行にするかのフラグ 1行 or 2行
		public int line { get; private set; }
	}
}
