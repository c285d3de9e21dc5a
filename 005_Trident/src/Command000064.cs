/*
 * Throws an ice-knife effect during Activate and plays a hit effect during Execute. Activate
 * starts Unique1 and queues KEY_EFFECT_ID1 (6401, "ef_iceKnife") with a delay of 0.5. It is placed
 * at offset (0.5, 2.1, -1.3) from the player and scaled 1.5 in x and y. Its listener plays the
 * activate sound at the target team or, if there is none, at the player. Execute plays
 * KEY_EFFECT_ID2 (6402, "ef_iceKnife_hit") at the server result position with a z offset of -1.3,
 * and the execute sound at that position.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// ざんげりかい
/// </summary>
public class Command000064 : BaseCommandAction
{
    // Constant

    /// <summary>
    /// アイスナイフエフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID1 = 6401;

    /// <summary>
    /// エフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID2 = 6402;

    // =========================================================================

    protected override bool isJump { get { return true; } }

    /// <summary>
    /// 着地時に再生するディレイ
    /// </summary>
    protected override float landDelay
    {
        // Landing delay of 0.2, half the 0.4 used by Command000029 and Command000042.
        get { return 0.2f; }
    }

    /// <summary>
    /// リソース読み込みフラグ
    /// </summary>
    /// <returns>リソースをLoadするかどうか</returns>
    public override bool DoLoadFromResources()
    {
        // Resourcesバンドルから読み込まれるため
        return false;
    }

    /// <summary>
    /// 必要エフェクトのパスを取得する。
    /// </summary>
    /// <returns>エフェクトのパス</returns>
    public override Dictionary<int, string> GetEffectPaths()
    {
        // Both effect keys are registered here; they must differ, or the second Add throws.
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        pathDictionary.Add(KEY_EFFECT_ID1, "ef_iceKnife");
        pathDictionary.Add(KEY_EFFECT_ID2, "ef_iceKnife_hit");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // The throw effect is queued in the same call as the animation and waits 0.5 before
        // starting.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        // アイスナイフエフェクトを再生
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID1)
                    .SetRelativePosition(
                        m_Player.CachedTransform,
                        new Vector3(
                            0.5f,
                            2.1f,
                            -1.3f))
                    .SetDelay(0.5f)
                    .SetScale(new Vector3(1.5f, 1.5f, 1.0f))
                    .SetOnPlayListener(delegate
                                           {
                                               // targetTeam is captured by the delegate and checked
                                               // when the effect starts playing, not when Activate
                                               // runs.
                                               if (targetTeam == null)
                                               {
                                                   // ターゲット無しの場合は自分の座標でSEを再生
                                                   TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
                                               }
                                               else
                                               {
                                                   TorokkoSound.PlayCommandActivateSe(m_CommandId, targetTeam.Position);
                                               }
                                           })
            );
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="resultData">サーバ結果情報</param>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // The hit effect is keyed by KEY_EFFECT_ID2, the second entry from GetEffectPaths.
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID2)
                    .SetAbsolutePosition(
                        resultData.position,
                        new Vector3(
                            0.0f,
                            0.0f,
                            -1.3f))
                    .SetOnPlayListener(delegate
                    {
                        // The sound uses the server position with no offset, while the effect is
                        // given an extra (0, 0, -1.3) offset.
                        TorokkoSound.PlayCommandExecuteSe(m_CommandId, resultData.position);
                    }));
    }
}
