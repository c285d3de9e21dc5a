using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// ジャッジメント(ID:30000901).
/// </summary>
public class EffectGroup300009 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; no effect paths are overridden.
		get { return "icon_st_ability_012"; }
	}
}
