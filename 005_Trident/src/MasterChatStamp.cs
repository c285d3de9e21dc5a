/*
 * Loads the chat stamp table from a downloaded per-platform file, mapping each listed stamp name
 * to the JSON group key it appears under. Sprite names are checked against the number of loaded
 * keys before they are built.
 */
using System.Collections.Generic;

public class MasterChatStamp : MasterBase<MasterChatStamp, string>
{
	public MasterChatStamp() { }

	//配置しているフォルダ名
	public static int GetAtlasNum()
	{
		return 1;
	}

	public static string GetAtlasName()
	{
		return "chatstamp_001";
	}

	public static string GetStampSpriteName(int stampNo)
    {
    	// Returns an empty name when nothing is loaded or stampNo exceeds the key count. With 5
    	// keys, 5 passes and 6 does not; zero and negative numbers are not rejected here.
    	if (ToArrayKey() == null || stampNo > ToArrayKey().Length)
    	{
    		return string.Empty;
		}
		
		return TorokkoUtil.GetChatStampSpriteName (stampNo);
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
