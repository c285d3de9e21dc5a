using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// 先制の雷充填(ID:30000501).
/// </summary>
public class EffectGroup300005 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_ability_008"; }
	}
}
