/*
 * Plays Unique2 on Activate. When a hit area is created, it first runs the base hit-area handling,
 * then plays a mud effect "ef_mud" anchored to the hit area's transform at MUD_HIT_OFFSET after
 * MUD_HIT_DELAY. isJump is true, with a landing delay of 0.08.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// あおぐ
/// </summary>
public class Command000134 : BaseCommandAction
{
    // =========================================================================
    // Constant

    /// <summary>
    /// 泥エフェクトキー
    /// </summary>
    private const int EFFECT_KEY_ID = 13401;

    /// <summary>
    /// Delay of 0.18 before the mud effect starts after the hit area is created.
    /// </summary>
    private const float MUD_HIT_DELAY = 0.18f;
    /// <summary>
    /// This is a readonly instance field because a Vector3 struct cannot be const. The offset is
    /// 0.1 up and -1.6 in z from the hit area.
    /// </summary>
    private readonly Vector3 MUD_HIT_OFFSET = new Vector3(0f, 0.1f, -1.6f);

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
        pathDictionary.Add(EFFECT_KEY_ID, "ef_mud");
        return pathDictionary;
    }

    /// <summary>
    /// ジャンプ味方移動時に味方を動かすアニメーションにするか
    /// </summary>
    protected override bool isJump
    {
        get { return true; }
    }

    protected override float landDelay
    {
        // Landing delay of 0.08, the shortest set in these commands.
        get { return 0.08f; }
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false, 1f);
    }

    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // The base handling is kept and runs before the mud effect is added.
        base.CreateHitArea(hitArea);
        
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(EFFECT_KEY_ID)
                    .SetDelay(MUD_HIT_DELAY)
                    .SetRelativePosition(
                        hitArea.CachedTransform,
                        MUD_HIT_OFFSET));
    }
}
