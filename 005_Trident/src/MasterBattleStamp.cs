/*
 * Loads the battle stamp table from a downloaded per-platform file whose JSON object maps each
 * group name to a list of stamp names. Each name becomes a key whose value is its group. The atlas
 * helpers return a fixed count and name.
 */
using System.Collections.Generic;

public class MasterBattleStamp : MasterBase<MasterBattleStamp, string>
{
	public MasterBattleStamp() { }

	//配置しているフォルダ名
	public static int GetAtlasNum()
	{
		return 1;
	}

	public static string GetAtlasName()
	{
		return "battlestamp_001";
	}

	/// <summary>
	/// Passes stampNo straight to TorokkoUtil without checking it against the loaded table.
	/// </summary>
	public static string GetStampSpriteName(int stampNo)
	{
		return TorokkoUtil.GetBattleStampSpriteName (stampNo);
	}

	protected override string makeFullPath(string fileName)
	{
		return Util.GetDownloadDataPath() + AssetBundles.Utility.GetPlatformPath() + "/" + fileName;
	}

	protected override bool onParse(string strJson)
	{
		var obj = CLMiniJSON.Json.Deserialize(strJson) as Dictionary<string, object>;

		foreach( var _masterData in obj )
		{
			var list = (List<object>)_masterData.Value;

			for (int i = 0; i < list.Count; i++)
			{
				m_Dic.Add((string)list[i], _masterData.Key);
			}
		}

		return true;
	}
}
