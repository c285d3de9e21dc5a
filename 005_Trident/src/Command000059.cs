/*
 * Plays the command's animation facing right. On Execute, it plays a one-shot "ef_march" effect in
 * the Oneshot sort layer at offset (0, 1, -1.3) from the player's CachedTransform.
 * IsRelevantEffectGroupId answers true for TREASURE_MARCH and false for every other group id.
 * GetEffectPaths registers the asset under KEY_EFFECT_ID1 (5901), which Execute requests by the
 * same key. This class plays no sound of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// こうしん
/// </summary>
public class Command000059 : BaseCommandAction
{
    // Constant

    /// <summary>
    /// 行進エフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID1 = 5901;

    public override bool DoLoadFromResources()
    {
        // Resourcesバンドルから読み込まれるため
        return false;
    }

    /// <summary>
    /// サーバーから届いたエフェクトグループIDがイベントが対象か。
    /// </summary>
    /// <param name="effectGroupId">エフェクトグループID</param>
    /// <returns>対象かどうか</returns>
    public override bool IsRelevantEffectGroupId(ASBattleMasterData.EffectGroupID effectGroupId)
    {
        // Exactly one group id matches; any other value, including ones added later to the enum,
        // yields false.
        return effectGroupId == ASBattleMasterData.EffectGroupID.TREASURE_MARCH;
    }

    /// <summary>
    /// 必要エフェクトのパスを取得する。
    /// </summary>
    /// <returns>エフェクトのパス</returns>
    public override Dictionary<int, string> GetEffectPaths()
    {
        // Execute looks up the effect by KEY_EFFECT_ID1, so the key and the path must stay paired.
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        pathDictionary.Add(KEY_EFFECT_ID1, "ef_march");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // The facing is set to Right with the player's own transform as reference, so the result
        // does not depend on targetTeam.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        // 方向変更
        m_Player.ChangeDirection(AnimationJsonData.ActionData.DirectionFlag.Right, m_Player.transform);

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
                    .SetCode(KEY_EFFECT_ID1)
                    .SetSortLayer(eEffectSortLayer.Oneshot)
                    .SetRelativePosition(
                        m_Player.CachedTransform,
                        new Vector3(
                            0.0f,
                            1.0f,
                            -1.3f)
                        ));
    }
}
