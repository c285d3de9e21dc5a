/*
 * Parses map background placement data from a JSON array. Each object becomes a record numbered
 * from 1 in array order and is keyed by that number as text.
 */
using System.Collections.Generic;

public class MasterMapBackground : MasterBase<MasterMapBackground, MasterMapBackground.MasterMapBackgroundData>
{
	public MasterMapBackground() { }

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

			MasterMapBackgroundData data = new MasterMapBackgroundData(i + 1, dict);

			m_Dic.Add(data.number.ToString(), data);
		}

		return true;
	}

	/// <summary>配置データを解析して返却する</summary>
	public static MasterMapBackgroundData[] GetData(string json)
	{
		// Release resets the state to allow a fresh parse, since CreateFromJson ignores calls once
		// loaded. ToArray then returns null if no entries were produced.
		MasterBase<MasterMapBackground, MasterMapBackgroundData>.Release();

		MasterBase<MasterMapBackground, MasterMapBackgroundData>.CreateFromJson(json);

		return MasterBase<MasterMapBackground, MasterMapBackgroundData>.ToArray();
	}

	/// <summary>配置データのクラス</summary>
	public class MasterMapBackgroundData : MasterMapObjectData
	{
		public MasterMapBackgroundData(int num, Dictionary<string, object> dict) : base(num, dict) { }
	}
}
