/// <summary>
/// トロッコアニメーション.
/// </summary>
public enum eTeamAnimation : int
{
	/// <summary>
	/// Num counts the animations and must stay last.
	/// </summary>
	None = 0,
	Run,
	Dash,
	Brake,
	Restarting,
	Restart,
	Damage,
	Num,
}
