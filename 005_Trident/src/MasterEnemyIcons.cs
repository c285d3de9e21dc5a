/*
 * Loads the enemy icon table from a downloaded per-platform file. {"g":["a","b"]} stores a→g and
 * b→g, and a name listed twice throws on Add.
 */
using System.Collections.Generic;

public class MasterEnemyIcons : MasterBase<MasterEnemyIcons, string>
{
	public MasterEnemyIcons() { }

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
