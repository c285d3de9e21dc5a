/// <summary>
/// ギルドシーンの画面番号. ROOT(指定なし)はギルド画面を開く
/// </summary>
public enum eScreens
{
	ROOT = 0,
	GUILD = eScreenId.GuildMenu,
}
