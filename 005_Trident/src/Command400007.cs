/*
 * Jumping command with two steps. Declaration plays the procedure-charge animation and turns the
 * player to face in front or behind toward the target. Cut-in plays the effect and its execute
 * sound. Its single effect comes from GetEffectPaths, so automatic resource loading is off.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class Command400007 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 40000701;
    public Command400007() : base()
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
        result.Add(KEY_EFFECT_ID, "en_0100_iceRock");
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
        var builder = SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetAbsolutePosition(resultData.position, new Vector3(0, 0, -1.7f));
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(builder);
        // The sound position repeats the effect's -1.7 Z offset by hand, so the two literals must
        // change together; for example, a result position of (1, 0, 5) puts the sound at (1, 0,
        // 3.3).
        var pos = resultData.position;
        pos += new Vector3(0, 0, -1.7f);
            TorokkoSound.PlayCommandExecuteSe(CommandID.COMMAND_400007, pos);
    }
}
