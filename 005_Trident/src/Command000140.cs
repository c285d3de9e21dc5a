/*
 * Plays a guard-breaking command and provides a static helper for the guard effect. Activate
 * starts Unique1 and, after 0.3, a one-shot "ef_breakGuard" effect at (0, 1.2, -1.3) from the
 * player's team. That effect's listener plays the activate sound at GetPosition(). PlayGuardEffect
 * is static and needs no instance: it plays "ef_shieldGuard_BreakG" in the Attach layer at (0,
 * 0.1, -1.35) from a given object's transform. That object must not be null, since its transform
 * is read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// こわす
/// </summary>
public class Command000140 : BaseCommandAction
{
    // =========================================================================
    // Constant

    /// <summary>
    /// エフェクトキー「ブレイクガード」
    /// </summary>
    private const int KEY_EFFECT_ID_01 = 14001;

    /// <summary>
    /// エフェクトキー「ガード」
    /// </summary>
    private const int KEY_GUARD_EFFECT_ID = 14010;

    /// <summary>
    /// リソース読み込みフラグ
    /// </summary>
    /// <returns>リソースをLoadするかどうか</returns>
    public override bool DoLoadFromResources()
    {
        // Resourcesバンドルから読み込まれるため
        return false;
    }

    // =========================================================================
    // Function

    /// <summary>
    /// 必要エフェクトのパスを取得する。
    /// </summary>
    /// <returns>エフェクトのパス</returns>
    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        pathDictionary.Add(KEY_EFFECT_ID_01, "ef_breakGuard");
        // The guard asset uses key 14010, the same constant PlayGuardEffect requests, so any
        // change to it applies to both places.
        pathDictionary.Add(KEY_GUARD_EFFECT_ID, "ef_shieldGuard_BreakG");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        // The effect is anchored to the team transform, while its sound uses GetPosition().
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID_01)
                    .SetSortLayer(eEffectSortLayer.Oneshot)
                    .SetDelay(0.3f)
                    .SetRelativePosition(
                        m_Player.Team.CachedTransform, 
                        new Vector3(
                            0.0f, 
                            1.2f,
                            -1.3f))
                    .SetOnPlayListener(delegate
            {
                // 行動発動のSE再生
                TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
            }));
    }

    // =========================================================================
    // Function (Static)

    /// <summary>
    /// ガードされたときのエフェクトを再生する
    /// </summary>
    /// <param name="target">ターゲットオブジェ</param>
    public static void PlayGuardEffect(GameObject target)
    {
        // ガード時のエフェクトを再生する
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_GUARD_EFFECT_ID)
                    .SetSortLayer(eEffectSortLayer.Attach)
                    .SetRelativePosition(
                        target.transform,
                        new Vector3(
                            0.0f,
                            0.1f,
                            -1.35f))
                    );
    }
}
