/*
 * Heal command. Declaration plays the heal-skill animation, and at cut-in it plays the heal sound
 * and the heal effect on the player's own team. The effect is registered through GetEffectPaths
 * under KEY_EFFECT_ID, so automatic resource loading is off. Command400003 inherits all of this
 * and swaps only the animation.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using UnityEngine.Assertions;

public class Command000019 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 1901;
    public Command000019() : base()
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
        result.Add(KEY_EFFECT_ID, "ef_heal");
		return result;
	}
    //------------------------------------------------------------------------------------------
    /// <summary>
	/// 行動宣言時に実行
	/// </summary>
	/// <param name="targetTeam"></param>
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.HealSkil);
    }

	protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // The sound plays at once at cut-in, at the command's position, rather than from an effect
        // play callback.
        TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.HEAL, GetPosition());
        // The effect is placed relative to the player's own team, not the target, using the 2D
        // heal offset.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID)
                .SetSortLayer(eEffectSortLayer.Oneshot)             //HP回復エフェクトはパーティクルが上に重なる
                .SetRelativePosition(m_Player.Team.CachedTransform, TorokkoConst.HEAL_2D_POSITION_OFFSET)
        );
    }
}
