using UnityEngine;

/// <summary>
/// 端末情報
/// </summary>
public static class SysInfo
{
	public static string deviceModel
	{
		get { return SystemInfo.deviceModel; }
	}

	public static string operatingSystem
	{
		get { return SystemInfo.operatingSystem; }
	}

	/// <summary>
	/// iPadか(機種名がiPadで始まる)
	/// </summary>
	public static bool isIpad
	{
		get { return deviceModel.StartsWith("iPad"); }
	}

	/// <summary>
	/// iPhone4sか(機種名iPhone4,1)
	/// </summary>
	public static bool isIphone4s
	{
		get { return deviceModel == "iPhone4,1"; }
	}
}
