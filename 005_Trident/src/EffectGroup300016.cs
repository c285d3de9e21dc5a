using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// スタンガード(ID:30001601).
/// </summary>
public class EffectGroup300016 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_ability_016"; }
	}
}
