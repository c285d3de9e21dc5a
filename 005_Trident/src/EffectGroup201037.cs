using UnityEngine;
using ASBattleMasterData;

/// <summary>
/// ボーナスガード(ID:20103701).
/// </summary>
public class EffectGroup201037 : BaseEffectGroupAction
{
	/// <summary>
	/// ガードエフェクトキー
	/// </summary>
	private const int KEY_GUARD_EFFECT_ID = 20103701;

	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// Status icon shown for this group; KEY_GUARD_EFFECT_ID is not referenced in the code
		// shown.
		get { return "icon_st_command_021"; }
	}
}
