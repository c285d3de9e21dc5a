/*
 * Plays the Unique2 animation on Activate. On Execute, it plays an "ef_Hidedarkness" effect in the
 * Attach sort layer at offset (0, 2.5, -1.3) from the player's team transform rather than from the
 * player. The sound is fired from the effect's on-play listener at m_Player.Team.Position, so its
 * timing follows the effect. GetEffectPaths and Execute share KEY_EFFECT_ID (6301).
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// しやがむ
/// </summary>
public class Command000063 : BaseCommandAction
{
    // =========================================================================
    // Constant

    /// <summary>
    /// エフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID = 6301;

    // =========================================================================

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
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        // The key 6301 must match the SetCode call in Execute for this asset to be the one played.
        pathDictionary.Add(KEY_EFFECT_ID, "ef_Hidedarkness");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // No direction change is made, so the player keeps its current facing.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false, 1f);
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="resultData">サーバ結果情報</param>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // 行動エフェクト再生
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID)
                    .SetSortLayer(eEffectSortLayer.Attach)
                    .SetRelativePosition(
                        m_Player.Team.CachedTransform,
                        new Vector3(0.0f, 2.5f, -1.3f))
                    .SetOnPlayListener(delegate
                                       {
                                           // The activate sound, not the execute sound, is played
                                           // here even though this runs from Execute.
                                           // m_Player.Team must be non-null when the effect
                                           // starts.
                                           TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
                                       }));
    }
}
