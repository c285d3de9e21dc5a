/// <summary>
/// デバッグから遷移する画面番号
/// </summary>
public static class eSceneId
{
	/// <summary>
	/// バトル画面
	/// </summary>
	public const int SearchBattle = (int)eScreenId.BattleMenu;
}
