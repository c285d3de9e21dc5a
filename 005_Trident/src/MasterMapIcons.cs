/*
 * Loads the map icon table from a downloaded per-platform file. Each name in a group's JSON list
 * maps back to the group key, and a repeated name throws.
 */
using System.Collections.Generic;

public class MasterMapIcons : MasterBase<MasterMapIcons, string>
{
	public MasterMapIcons() { }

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
