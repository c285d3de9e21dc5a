/*
 * Loads the unit avatar icon table from a downloaded per-platform file. Each string listed under a
 * JSON group key is stored as a key whose value is that group.
 */
using System.Collections.Generic;

public class MasterUnitAvatarIcon : MasterBase<MasterUnitAvatarIcon, string>
{
	public MasterUnitAvatarIcon() { }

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
