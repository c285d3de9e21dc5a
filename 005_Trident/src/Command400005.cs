/*
 * Jumping command with three steps. On declaration it plays a frost-charge animation, at cut-in it
 * plays an effect at the result position, and on hit it plays a hit sound at the target team. Its
 * single effect is registered via GetEffectPaths, so automatic resource loading is off.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;
using ASClientOperations.Room.Game.Base;
using Vector3 = UnityEngine.Vector3;

public class Command400005 : BaseCommandAction
{
    /// <summary>
    /// Used both to register the effect path and to select the effect in Execute.
    /// </summary>
    private const int KEY_EFFECT_ID = 40000501;
    public Command400005() : base()
    {
    }

    protected override bool isJump
    {
        get { return true; }
    }

    public override bool DoLoadFromResources()
    {
        return false;
    }
    public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> result = new Dictionary<int, string>();
        result.Add(KEY_EFFECT_ID, "en_0100_shadowAttack");
		return result;
	}

    //------------------------------------------------------------------------------------------
    // プロシージャ宣言時に実行
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.FrostCharge);
    }

    //------------------------------------------------------------------------------------------
    // カットイン時に実行
	protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // The effect is built at resultData.position with an offset of (0, 0.2, -1.8). The execute
        // sound waits until the effect starts and uses the plain result position.
        var builder = SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetAbsolutePosition(resultData.position, new Vector3(0, 0.2f, -1.8f))
            .SetOnPlayListener(() =>
            {
                TorokkoSound.PlayCommandExecuteSe(CommandID.COMMAND_400005, resultData.position);
            });
            
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(builder);
    }

	// ヒット時のイベント用
    protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
    {
        //ヒット時の効果音を再生
        TorokkoSound.PlayCommandHitSe(CommandID.COMMAND_400005, target.Position);
    }
}
