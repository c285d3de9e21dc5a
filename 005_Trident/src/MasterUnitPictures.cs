/*
 * Loads the unit picture table from a downloaded per-platform file. Each picture name in a group's
 * list becomes a key pointing to the group name.
 */
using System.Collections.Generic;

public class MasterUnitPictures : MasterBase<MasterUnitPictures, string>
{
	public MasterUnitPictures() { }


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
