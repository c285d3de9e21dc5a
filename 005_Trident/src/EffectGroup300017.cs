using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// 闇の雷強化(ID:30001701).
/// </summary>
public class EffectGroup300017 : BaseEffectGroupAction
{
	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Uses the same icon as the other lightning reinforcement groups.
		get { return "icon_st_ability_011"; }
	}
}
