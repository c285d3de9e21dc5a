/// <summary>
/// 遷移先の画面番号
/// </summary>
public enum eScene : uint
{
	TITLE_SCENE = eScreenId.TitleMenu,
}
