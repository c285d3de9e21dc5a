/*
 * Plays a charging command whose visuals are anchored to the hit area and the targets. Activate
 * starts Unique2, and Execute plays the execute sound at GetPosition(). CreateHitArea queues
 * "ef_baison" after 0.5 at (4.15, 0.3, -1.3) from the hit area, with the activate sound played
 * from its listener. Hit plays "ef_baison_hit" at (1.42, 2.2, -1.3) from the target, plus the hit
 * sound at the target. Neither CreateHitArea nor Hit calls its base implementation, so base
 * handling for those two steps does not run.
 */
using System.Collections.Generic;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// ばいそん
/// </summary>
public class Command000138 : BaseCommandAction
{
    // =========================================================================
    // Constant

    /// <summary>
    /// エフェクトキー01
    /// </summary>
    private const int KEY_EFFECT_ID_01 = 13801;

    /// <summary>
    /// エフェクトキー02
    /// </summary>
    private const int KEY_EFFECT_ID_02 = 13802;

    // =========================================================================

    protected override bool isJump { get { return true; } }

    /// <summary>
    /// 着地時に再生するディレイ
    /// </summary>
    protected override float landDelay
    {
        // Landing delay of 0.2.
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
        // Keys 13801 and 13802 must differ, or the second Add throws.
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        pathDictionary.Add(KEY_EFFECT_ID_01, "ef_baison");
        pathDictionary.Add(KEY_EFFECT_ID_02, "ef_baison_hit");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // No direction change, so targetTeam does not affect anything here.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false, 1f);
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="resultData">サーバ結果情報</param>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // 実行開始時に、「全体アクション」SEを再生する。
        Vector3 playSePosition = GetPosition();
        // Played directly, so it sounds when Execute runs rather than when an effect starts.
        TorokkoSound.PlayCommandExecuteSe(m_CommandId, playSePosition);
    }

    /// <summary>
    /// あたり判定をだす
    /// </summary>
    /// <param name="hitArea">あたり判定の座標</param>
    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // base.CreateHitArea is not called, unlike in Command000134, so only this effect is
        // produced for the hit area.
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID_01)
                    .SetSortLayer(eEffectSortLayer.Oneshot)
                    .SetDelay(0.5f)
                    .SetRelativePosition(
                        hitArea.CachedTransform,
                        new Vector3(
                            4.15f,
                            0.3f,
                            -1.3f))
                    .SetOnPlayListener(delegate {

                        // 行動発動のSE再生
                        TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
                    }));
    }

    /// <summary>
    /// 被ダメージ側のエフェクトを再生する。
    /// バーサーク同様に被ダメージ状況を考慮するため、サーバーからの判定結果を受け取る。
    /// そのためOverrideで処理を行っている。
    /// </summary>
    /// <param name="target">ターゲット</param>
    /// <param name="hitInfo">被ダメージ状況を考慮するためのサーバからの判定結果</param>
    /// <param name="position">エフェクトを播出させる座標</param>
    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        // base.Hit is not called; the effect is anchored to the target's transform.
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID_02)
                    .SetSortLayer(eEffectSortLayer.Oneshot)
                    .SetRelativePosition(
                        target.CachedTransform,
                        new Vector3(
                            1.42f,
                            2.2f,
                            -1.3f))
                    .SetOnPlayListener(delegate { }));
        
        // Played immediately rather than from the effect's listener, so it does not wait for the
        // effect to start. target must not be null here.
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.CachedTransform.position);
    }
}
