/// <summary>
/// ヘルプの定義
/// </summary>
public class HelpManager
{
	/// <summary>
	/// 画面ごとのヘルプID(ヘルプマスターのID)
	/// </summary>
	public enum eHelpType
	{
		CHAT_GROUP_LIST = 1,
	}
}
