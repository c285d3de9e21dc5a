/*
 * Parses map back-object placement data from a JSON array. Entries are numbered from 1 in array
 * order and keyed by that number as text, so the third object gets key "3".
 */
using System.Collections.Generic;

public class MasterMapBackObject : MasterBase<MasterMapBackObject, MasterMapBackObject.MasterMapBackObjectData>
{
	public MasterMapBackObject() { }

	protected override string makeFullPath(string fileName)
	{
		return PathConst.MST_DATA_PATH + fileName;
	}

	protected override bool onParse(string json)
	{
		var dictArray = CLMiniJSON.Json.Deserialize(json) as List<object>;

		for (int i = 0; i < dictArray.Count; i++)
		{
			Dictionary<string, object> dict = dictArray[i] as Dictionary<string, object>;

			MasterMapBackObjectData data = new MasterMapBackObjectData(i + 1, dict);

			m_Dic.Add(data.number.ToString(), data);
		}

		return true;
	}

	/// <summary>配置データを解析して返却する</summary>
	public static MasterMapBackObjectData[] GetData(string json)
	{
		// Release comes first because CreateFromJson parses only from the NONE state; without it,
		// a second call would return the earlier data. The result is null when the JSON yields no
		// entries.
		MasterBase<MasterMapBackObject, MasterMapBackObjectData>.Release();
		MasterBase<MasterMapBackObject, MasterMapBackObjectData>.CreateFromJson(json);

		return MasterBase<MasterMapBackObject, MasterMapBackObjectData>.ToArray();
	}


		/// <summary>配置データのクラス</summary>
	public class MasterMapBackObjectData : MasterMapObjectData
	{
		public MasterMapBackObjectData(int num, Dictionary<string, object> dict) : base(num, dict) { }
	}
}
