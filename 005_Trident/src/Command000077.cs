/*
 * Plays Unique1 on activation. On execution it plays one effect anchored 1.5 units up on the
 * player's team transform. The sound it uses is the activation sound, started by the effect's play
 * listener, so it is heard when the effect appears. No execute or hit sound is played here.
 */
using UnityEngine;
using System.Collections.Generic;
using ASBattleMasterData;

/// <summary>
/// ファイアーピラー
/// </summary>
public class Command000077 : BaseCommandAction
{
    /// <summary>
    /// This key is shared by GetEffectPaths and the SetCode call in Execute, so the two must stay
    /// equal.
    /// </summary>
    private const int KEY_EFFECT_ID = 7701;

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectDataDic = new Dictionary<int, string>();
        effectDataDic.Add(KEY_EFFECT_ID, "ef_flames");
        return effectDataDic;
    }

    /// <summary>
    /// 発動.
    /// </summary>
    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // ファイアーピラーのエフェクトを再生する
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID)
                .SetRelativePosition(m_Player.Team.CachedTransform, new Vector3(0, 1.5f, -1.6f))
                .SetOnPlayListener(()=>
                {
                    // This uses PlayCommandActivateSe, not the execute sound, and plays it at the
                    // player's team position.
                    TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
                })

            );
    }
}
