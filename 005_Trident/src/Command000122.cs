/*
 * Rear bazooka attack with three effects. Activation plays Unique2 and, after 0.42 s, an explosion
 * effect rotated -40 degrees on the player. Each hit area gets a bullet effect after 0.42 s. Each
 * hit runs the base handling, plays the hit sound and plays a hit explosion on the target with no
 * delay. The keys registered in GetEffectPaths must match those passed to SetCode.
 */
using ASBattleMasterData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バズーカ・後衛物理
/// </summary>
public class Command000122 : BaseCommandAction
{
    /// <summary>
    /// Played from Activate on the player's transform, with the -40 degree rotation.
    /// </summary>
    private const int KEY_EFFECT_ID1 = 122001; // 対象の足元で爆発するエフェクト
    /// <summary>
    /// Played from CreateHitArea on the hit area's transform.
    /// </summary>
    private const int KEY_EFFECT_ID2 = 122002; // 弾丸エフェクト
    /// <summary>
    /// Played from Hit on the target's transform.
    /// </summary>
    private const int KEY_EFFECT_ID3 = 122003; // ヒット時の爆発エフェクト
    /// <summary>
    /// Both delays are 0.42 s, each measured from its own trigger: Activate for this one,
    /// CreateHitArea for the next.
    /// </summary>
    private const float REAR_BAZOOKA_IMPACT_EFFECT_DELAY_TIME = 0.42f; // 電撃エフェクトまでの待機時間
    private const float REAR_BAZOOKA_EFFECT_DELAY_TIME = 0.42f; // 電撃エフェクトまでの待機時間
    /// <summary> 対象の足元で爆発するエフェクトのオフセット座標 </summary>
    readonly Vector3 REAR_BAZOOKA_IMPACT_2D_POSITION_OFFSET = new Vector3(-1.3f, 3.2f, -1.3f);
    /// <summary> 弾丸エフェクトのオフセット座標 </summary>
    readonly Vector3 REAR_BAZOOKA_2D_POSITION_OFFSET = new Vector3(0f, 1.8f, -1.3f);
    /// <summary> ヒット時の爆発エフェクトのオフセット座標 </summary>
    readonly Vector3 REAR_BAZOOKA_HIT_2D_POSITION_OFFSET = new Vector3(0f, 2.2f, -1.8f);
    /// <summary> 対象の足元で爆発するエフェクトの回転角度 </summary>
    readonly Vector3 REAR_BAZOOKA_IMPACT_2D_ROTATION = new Vector3(0, 0, -40);

    protected override bool isJump { get { return true; } } // ジャンプモーション有り
    protected override float landDelay { get { return 0.24f; } } // 着地動作までのディレイ

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectDataDic = new Dictionary<int, string>();
        effectDataDic.Add(KEY_EFFECT_ID1, "ef_bazookaExplosion");
        effectDataDic.Add(KEY_EFFECT_ID2, "ef_bazookaExplosion_bullet");
        effectDataDic.Add(KEY_EFFECT_ID3, "ef_bazookaExplosion_hit");
        return effectDataDic;
    }


    /// <summary>
    /// 発動.
    /// </summary>
    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false);

        // バズーカ発生エフェクトを生成する
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID1)
            .SetDelay(REAR_BAZOOKA_IMPACT_EFFECT_DELAY_TIME)
            .SetRotation(REAR_BAZOOKA_IMPACT_2D_ROTATION)
            .SetRelativePosition(m_Player.CachedTransform, REAR_BAZOOKA_IMPACT_2D_POSITION_OFFSET)
        );
    }
    /// <summary>
    /// 銃創エフェクトの生成.
    /// </summary>
    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // This override does not call base.CreateHitArea; it only plays the bullet effect after
        // REAR_BAZOOKA_EFFECT_DELAY_TIME.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID2)
            .SetDelay(REAR_BAZOOKA_EFFECT_DELAY_TIME)
            .SetRelativePosition(hitArea.CachedTransform, REAR_BAZOOKA_2D_POSITION_OFFSET));
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        // Base hit handling runs first, then the hit sound, then the explosion effect.
        base.Hit(target, hitInfo, position);
        // SEを再生
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);

        // No delay is set, so the explosion starts together with the hit, anchored 2.2 units up on
        // the target.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID3)
            .SetRelativePosition(target.CachedTransform, REAR_BAZOOKA_HIT_2D_POSITION_OFFSET)
        );
    }
}
