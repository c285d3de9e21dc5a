using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// エノモット(ID:20104001).
/// </summary>
public class EffectGroup201040 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_command_020"; }
	}
}
