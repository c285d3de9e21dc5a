/*
 * Loads the guild icon table from a downloaded per-platform file, mapping each listed name to its
 * JSON group key. It also builds guild icon names and the atlas name.
 */
using System.Collections.Generic;

public class MasterGuildIcons : MasterBase<MasterGuildIcons, string>
{
	public MasterGuildIcons() { }

	/// <summary>配置しているフォルダ名</summary>
	public static string GetAtlasName()
	{
		return "guild_001";
	}

	public static string GetIconName(uint _id)
	{
		// Pads the id to at least five digits, so 7 gives guild_00007_thum; ids above 99999 keep
		// all their digits.
		return  "guild_" + string.Format( "{0:00000}_thum", _id);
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
