using UnityEngine;

/// <summary>
/// ディスアピアリング(ID:20103301).
/// </summary>
public class EffectGroup201033 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_command_018"; }
	}
}
