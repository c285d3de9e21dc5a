using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// コーディネート魔力増(ID:30001101).
/// </summary>
public class EffectGroup300011 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_ability_013"; }
	}
}
