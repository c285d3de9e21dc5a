/*
 * Jumping attack command. Activation plays Unique1 and the activation sound. Execution plays one
 * effect at the result position, with the execute sound. Each hit runs the base hit handling and
 * then plays the hit sound. The effect reaches the manager through the GetEffectPaths entry keyed
 * by KEY_EFFECT_ID, which Execute passes to SetCode.
 */
using UnityEngine;
using System.Collections.Generic;
using ASBattleMasterData;

// ハンド
public class Command000071 : BaseCommandAction
{
    /// <summary>
    /// Must match the key that Execute passes to SetCode.
    /// </summary>
    private const int KEY_EFFECT_ID = 7101; // 攻撃エフェクト

    protected override bool isJump { get { return true; } } // ジャンプモーション有り
    protected override float landDelay { get { return 0.6f; } } // 着地動作までのディレイ

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectDataDic = new Dictionary<int, string>();
        effectDataDic.Add(KEY_EFFECT_ID, "ef_pandaHand");
        return effectDataDic;
    }

    /// <summary>
    /// 発動.
    /// </summary>
    public override void Activate(BattleTeam targetTeam)
    {

        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        // SEを再生
        if (targetTeam == null)
        {
            // When there is no target team, the activation sound falls back to the command's own
            // GetPosition().
            TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
        }
        else
        {
            // When there is a target, the activation sound is placed at that team's position.
            TorokkoSound.PlayCommandActivateSe(m_CommandId, targetTeam.Position);
        }
        
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // ハンドのエフェクトを再生する
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID)
                .SetAbsolutePosition(resultData.position, new Vector3(0, 2.5f, -1.3f))
                .SetOnPlayListener(()=>
                {
                    // The listener captures resultData, so the sound plays at resultData.position,
                    // the same point the effect is placed from.
                    TorokkoSound.PlayCommandExecuteSe(m_CommandId, resultData.position);
                }));
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        // Base hit handling runs before the hit sound is played.
        base.Hit(target, hitInfo, position);

        // SEを再生
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }
}
