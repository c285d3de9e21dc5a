using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// エフェクティヴストライク(ID:30000801).
/// </summary>
public class EffectGroup300008 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_ability_009"; }
	}
}
