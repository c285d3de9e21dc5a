using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// 早打ち(ID:20104101).
/// </summary>
public class EffectGroup201041 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_command_023"; }
	}
}
