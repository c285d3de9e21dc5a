/*
 * Plays a throw-then-strike command. Activate starts the Unique1 animation and queues two one-shot
 * effects at the same offset (-0.61, 0.6, -1.3) from the player. The first, "ef_eagleThrow",
 * starts after 0.23 and its listener plays the activate sound at GetPosition(). The second,
 * "ef_eagleAtk", starts after 0.48 and its listener plays the hit sound at the player's position.
 * Execute plays only the execute sound at GetPosition(). The first effect's invoker is kept in
 * m_Invoker, and Hit defers to the base behaviour.
 */
using System.Collections.Generic;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// ごこく
/// </summary>
public class Command000137 : BaseCommandAction
{
    // =========================================================================
    // Constant

    /// <summary>
    /// エフェクトキー（投げる）
    /// </summary>
    private const int KEY_EFFECT_ID_01 = 13701;

    /// <summary>
    /// エフェクトキー（ごこく）
    /// </summary>
    private const int KEY_EFFECT_ID_02 = 13702;

    // =========================================================================
    // Variable

    /// <summary>
    /// エフェクト発動マネージャー
    /// </summary>
    private EffectInvoker m_Invoker;

    // =========================================================================
    // Function

    protected override bool isJump { get { return true; } }

    /// <summary>
    /// 着地時に再生するディレイ
    /// </summary>
    protected override float landDelay
    {
        // Landing delay of 0.15.
        get { return 0.15f; }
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
        // Keys 13701 and 13702 must differ, or the second Add throws.
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        pathDictionary.Add(KEY_EFFECT_ID_01, "ef_eagleThrow");
        pathDictionary.Add(KEY_EFFECT_ID_02, "ef_eagleAtk");
        
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // Both effects are queued in this one call with different delays, so the strike follows
        // the throw by 0.25 (0.48 − 0.23).
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        // 投げる
        m_Invoker = 
            BattleEffectManager
                .Instance
                .PlayEffect(
                    BattleEffectManager
                        .Instance
                        .GetBuilder()
                        .SetCode(KEY_EFFECT_ID_01)
                        .SetSortLayer(eEffectSortLayer.Oneshot)
                        .SetDelay(0.23f)
                        .SetRelativePosition(
                            m_Player.CachedTransform,
                            new Vector3(
                                -0.61f,
                                0.6f,
                                -1.3f))
                        .SetOnPlayListener(delegate
            {
                // 行動発動のSE再生
                TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
            }));

        // ごこく
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID_02)
                    .SetSortLayer(eEffectSortLayer.Oneshot)
                    .SetDelay(0.48f)
                    .SetRelativePosition(
                        m_Player.CachedTransform,
                        new Vector3(
                            -0.61f,
                            0.6f,
                            -1.3f))
                    .SetOnPlayListener(delegate
            {
                // The hit sound here is tied to the strike effect and the player's own position,
                // not to any hit target.
                TorokkoSound.PlayCommandHitSe(m_CommandId, m_Player.CachedTransform.position);
            }));
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="resultData">サーバ結果情報</param>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // 実行開始時に、「全体アクション」SEを再生する。
        Vector3 playSePosition = GetPosition();
        // Only a sound is produced here; both effects were already queued in Activate.
        TorokkoSound.PlayCommandExecuteSe(m_CommandId, playSePosition);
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
        // Nothing is added to the base hit handling.
        base.Hit(target, hitInfo, position);
    }
}
