using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// コネクトヒット(ID:20104201).
/// </summary>
public class EffectGroup201042 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_command_022"; }
	}
}
