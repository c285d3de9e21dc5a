/// <summary>
/// マイページに戻った時に開くメニュー
/// </summary>
public enum eMypageTransMenu
{
	None = 0,
}
