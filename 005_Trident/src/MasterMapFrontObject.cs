/*
 * Parses map front-object placement data from a JSON array. Records are numbered from 1 in array
 * order, keyed by that number as text, and share MasterMapObjectData's fields.
 */
using System.Collections.Generic;

public class MasterMapFrontObject : MasterBase<MasterMapFrontObject, MasterMapFrontObject.MasterMapFrontObjectData>
{
	public MasterMapFrontObject() { }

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

			MasterMapFrontObjectData data = new MasterMapFrontObjectData(i + 1, dict);

			m_Dic.Add(data.number.ToString(), data);
		}

		return true;
	}

	/// <summary>配置データを解析して返却する</summary>
	public static MasterMapFrontObjectData[] GetData(string json)
	{
		// Without Release, CreateFromJson would skip parsing after the first load and the old
		// placement data would come back. An empty result gives null from ToArray.
		MasterBase<MasterMapFrontObject, MasterMapFrontObjectData>.Release();

		MasterBase<MasterMapFrontObject, MasterMapFrontObjectData>.CreateFromJson(json);

		return MasterBase<MasterMapFrontObject, MasterMapFrontObjectData>.ToArray();
	}

	/// <summary>配置データのクラス</summary>
	public class MasterMapFrontObjectData : MasterMapObjectData
	{
		public MasterMapFrontObjectData(int num, Dictionary<string, object> dict) : base(num, dict) { }
	}
}
