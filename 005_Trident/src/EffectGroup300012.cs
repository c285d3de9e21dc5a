using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// 公平無私(ID:30001201).
/// </summary>
public class EffectGroup300012 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_ability_014"; }
	}
}
