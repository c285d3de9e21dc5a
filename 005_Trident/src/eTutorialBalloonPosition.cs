/// <summary>
/// チュートリアルバルーン座標.
/// </summary>
public enum eTutorialBalloonPosition : int
{
	/// <summary>
	/// Left is zero, the default.
	/// </summary>
	Left = 0,
	Right,
	Top,
	Bottom,
	Center,
}
