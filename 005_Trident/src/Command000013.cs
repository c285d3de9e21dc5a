/*
 * Guard command. On declaration it plays the guard-skill animation, and on cancel it returns the
 * player to the default animation. A static helper lets other code spawn the guard effect on any
 * object. Its one effect is registered through GetEffectPaths under KEY_GUARD_EFFECT_ID, which is
 * why automatic resource loading is turned off.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;
using UnityEngine.Assertions;

public class Command000013 : BaseCommandAction
{
	/// <summary>
	/// Shared by GetEffectPaths and PlayGuardEffect, which must use the same value because the
	/// builder picks the effect by this code.
	/// </summary>
	private const int KEY_GUARD_EFFECT_ID = 1302;
    public Command000013() : base()
    {
    }

    //------------------------------------------------------------------------------------------
    public override  bool DoLoadFromResources()
    {
        //エフェクトリストで個別で読みこむため自動リソース読み込み無効
		return false;
    }

    //------------------------------------------------------------------------------------------
    /// <summary>
	/// 使用するエフェクト一覧を返す
	/// </summary>
	/// <returns></returns>
	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> result = new Dictionary<int, string>();
        result.Add(KEY_GUARD_EFFECT_ID, "ef_shieldGuard");
		return result;
	}
    //------------------------------------------------------------------------------------------
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation( (int)BattlePlayer.eAction.GuardSkill );
    }

	protected override void Cancel()
	{
        m_Player.SetAnimationToDefault();
    }
    //------------------------------------------------------------------------------------------
	/// <summary>ガードのエフェクト出力</summary>
	/// <param name="target"></param>
    public static void PlayGuardEffect(GameObject target)
    {
        //ガードエフェクト再生
        var builder = SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_GUARD_EFFECT_ID)
            .SetSortLayer(eEffectSortLayer.Attach)
            .SetRelativePosition(target.transform, TorokkoConst.SHIELD_GUARD_POSITION_OFFSET);

        // The builder places the effect relative to target's transform with the shield offset on
        // the attach sort layer, so target must be non-null.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(builder);
    }

}
