/*
 * Jumping bazooka attack. Activation plays Unique1 and, after 0.45 s, a launch effect rotated 40
 * degrees on the player. Each hit area gets an impact effect after 0.53 s. Each hit runs the base
 * handling and then plays the hit sound. Both effects are registered in GetEffectPaths under the
 * same keys that are passed to SetCode.
 */
using ASBattleMasterData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バズーカ・前衛物理
/// </summary>
public class Command000121 : BaseCommandAction
{
    /// <summary>
    /// Played from Activate on the player's transform, using the team position and
    /// LONG_DISTANCE_BAZOOKA_IMPACT_2D_POSITION_OFFSET.
    /// </summary>
    private const int KEY_EFFECT_ID1 = 12101; // 放射されるエフェクト
    /// <summary>
    /// Played from CreateHitArea on each hit area's transform.
    /// </summary>
    private const int KEY_EFFECT_ID2 = 12102; // 着弾した時に爆発するエフェクト
    /// <summary>
    /// Delay from Activate to the launch effect under KEY_EFFECT_ID1.
    /// </summary>
    private const float LONG_DISTANCE_BAZOOKA_IMPACT_EFFECT_DELAY_TIME = 0.45f; // 電撃エフェクトまでの待機時間
    /// <summary>
    /// Delay from hit-area creation to the impact effect under KEY_EFFECT_ID2.
    /// </summary>
    private const float BAZOOKA_IMPACT_EFFECT_DELAY_TIME = 0.53f; // 電撃エフェクトまでの待機時間
    /// <summary>飛行エフェクトの回転角度</summary>
    readonly Vector3 LONG_DISTANCE_BAZOOKA_IMPACT_2D_ROTATION = new Vector3(0, 0, 40);
    /// <summary>飛行エフェクトのオフセット座標</summary>
    readonly Vector3 LONG_DISTANCE_BAZOOKA_IMPACT_2D_POSITION_OFFSET = new Vector3(0.2f, 3.6f, -1.3f);
    /// <summary>飛行エフェクトのオフセット座標</summary>
    readonly Vector3 LONG_DISTANCE_BAZOOKA_HIT_2D_POSITION_OFFSET = new Vector3(0f, 0f, -1.3f);

    protected override bool isJump { get { return true; } } // ジャンプモーション有り
    protected override float landDelay { get { return 0.24f; } } // 着地動作までのディレイ

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectDataDic = new Dictionary<int, string>();
        effectDataDic.Add(KEY_EFFECT_ID1, "ef_bazooka");
        effectDataDic.Add(KEY_EFFECT_ID2, "ef_bazooka_hit");
        return effectDataDic;
    }


    /// <summary>
    /// 発動.
    /// </summary>
    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false);

        // バズーカ発生エフェクトを生成する
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID1)
            .SetDelay(LONG_DISTANCE_BAZOOKA_IMPACT_EFFECT_DELAY_TIME)
            .SetRotation(LONG_DISTANCE_BAZOOKA_IMPACT_2D_ROTATION)
            .SetRelativePosition(m_Player.CachedTransform, m_Player.Team.Position, LONG_DISTANCE_BAZOOKA_IMPACT_2D_POSITION_OFFSET)
        );
    }
    /// <summary>
    /// 銃創エフェクトの生成.
    /// </summary>
    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // Base hit-area setup runs first; only then is the impact effect attached to the hit area.
        base.CreateHitArea(hitArea);
        // The effect is placed relative to hitArea.CachedTransform, so each hit area gets its own
        // impact effect.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID2)
            .SetDelay(BAZOOKA_IMPACT_EFFECT_DELAY_TIME)
            .SetRelativePosition(hitArea.CachedTransform, LONG_DISTANCE_BAZOOKA_HIT_2D_POSITION_OFFSET));
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        // Base hit handling runs before the hit sound is played at the target's position.
        base.Hit(target, hitInfo, position);
        // SEを再生
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }
}
