/// <summary>
/// 画面共通の定数
/// </summary>
public class Consts
{
	/// <summary>
	/// バトルリザルトの演出段階(BattleResultBaseのANIM_*と同じ値)
	/// </summary>
	public enum eResultStep
	{
		cResultStep_TreasureAnimation = 1,
		cResultStep_MVPAnimation = 2,
		cResultStep_FirstAnimation = 3,
	}
}
