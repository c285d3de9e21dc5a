/// <summary>
/// ヘルプ・案内ダイアログの定義
/// </summary>
public class HelpFrame
{
	/// <summary>
	/// ダイアログの種類. 値はそのダイアログを出すサーバーのエラーコード
	/// </summary>
	public enum eDialogId
	{
		Token_Expire = 54,
	}
}
