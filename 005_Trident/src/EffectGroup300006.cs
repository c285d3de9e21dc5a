using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// ノーダメージガード(ID:30000601).
/// </summary>
public class EffectGroup300006 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_ability_015"; }
	}
}
