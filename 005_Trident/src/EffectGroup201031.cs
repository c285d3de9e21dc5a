using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// 奇跡の槍(ID:20103101).
/// </summary>
public class EffectGroup201031 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_command_015"; }
	}
}
