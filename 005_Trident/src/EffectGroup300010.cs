using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// ワイルドカード(ID:30001001).
/// </summary>
public class EffectGroup300010 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_ability_010"; }
	}
}
