/*
 * Plays the Magic animation on Activate. On Execute, it plays an "ef_fireStateRecovery" effect in
 * the Attach sort layer at offset (-0.35, 1.5, -0.9) from the player's own transform. The activate
 * sound is fired by the effect's on-play listener, but it is positioned at the player's team
 * rather than at the player the effect is anchored to. There is no jump, landing or hit override
 * here.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// ぬくぬくブランキット
/// </summary>
public class Command000084 : BaseCommandAction
{
    // =========================================================================
    // Constant

    /// <summary>
    /// 炎回復状態エフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID = 8401;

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
        // The single key 8401 is the one Execute passes to SetCode.
        pathDictionary.Add(KEY_EFFECT_ID, "ef_fireStateRecovery");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // No direction change, so the player keeps its current facing.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Magic, false, 1f);
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="resultData">サーバ結果情報</param>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // 炎回復状態エフェクトを再生
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID)
                    .SetSortLayer(eEffectSortLayer.Attach)
                    .SetRelativePosition(
                        m_Player.CachedTransform,
                        new Vector3(-0.35f, 1.5f, -0.9f))
                    .SetOnPlayListener(delegate
                                       {
                                           // The activate sound, not the execute sound, is used
                                           // here even though this runs from Execute.
                                           // m_Player.Team must be non-null when the effect
                                           // starts.
                                           TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
                                       }));
    }
}
