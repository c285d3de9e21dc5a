/// <summary>
/// メニューのヘルプID(ヘルプマスターのID)
/// </summary>
public static class eMenuHelp
{
	/// <summary>
	/// Each name repeats its ID, so a new help ID needs a new constant.
	/// </summary>
	public const int MenuHelp10360 = 10360;
	public const int MenuHelp10378 = 10378;
}
