/// <summary>
/// チュートリアルの区切りになるステップ
/// </summary>
public static class NextTutorial
{
	/// <summary>
	/// ダンジョンリストのチュートリアルが終わるステップ
	/// </summary>
	public const eTutorialMenuStep FINISH_LISTMENUTUTORIAL = eTutorialMenuStep.DungeonListEnd;
}
