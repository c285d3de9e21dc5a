/*
 * Command derived from Command000033 that replaces the effect list, the declaration animation and
 * the cut-in effect with its own, and reports itself as jumping. Declaration plays procedure
 * charge and faces the target in front or behind. At cut-in it plays its effect, and the start of
 * that effect triggers the execute sound.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.Assertions;

public class Command400009 : Command000033
{
    private const int KEY_EFFECT_ID = 40000901;
    public Command400009() : base()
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
        result.Add(KEY_EFFECT_ID, "en_0200_poison");
		return result;
	}

    //------------------------------------------------------------------------------------------
    // プロシージャ宣言時に実行
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.ProcedureCharge);
        m_Player.ChangeDirection(AnimationJsonData.ActionData.DirectionFlag.InFront | AnimationJsonData.ActionData.DirectionFlag.Behind, targetTeam != null ? targetTeam.CachedTransform : null);
    }

    //------------------------------------------------------------------------------------------
    // カットイン時に実行
	protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // The effect uses an offset of (0, -0.3, -1.3) from the result position. The sound plays
        // only once the effect starts and uses the unshifted position.
        var builder = SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetAbsolutePosition(resultData.position, new Vector3(0, -0.3f, -1.3f))
            .SetOnPlayListener(()=>{
                    TorokkoSound.PlayCommandExecuteSe(CommandID.COMMAND_400009, resultData.position);
            });
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(builder);
    }
}
