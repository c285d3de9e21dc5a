/*
 * Rear long-range attack. Activation plays Unique2 and, after 0.415 s, a launch effect scaled 1.5x
 * and rotated -45 degrees on the player, with the activation sound tied to the effect's start.
 * Execution plays an impact effect at the result position, with the execute sound. Each hit plays
 * only the hit sound. GetEffectPaths maps both keys that are used with SetCode.
 */
using ASBattleMasterData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 大砲発射・後衛物理
/// </summary>
public class Command000128 : BaseCommandAction
{
    /// <summary>
    /// Used by Execute at resultData.position.
    /// </summary>
    private const int KEY_EFFECT_ID1 = 12801; // 矢に着弾するエフェクト
    /// <summary>
    /// Used by Activate on the player's transform.
    /// </summary>
    private const int KEY_EFFECT_ID2 = 12802; // 矢を発射するエフェクト
    /// <summary>
    /// Delay from Activate to the launch effect and to its activation sound, which starts in the
    /// play listener.
    /// </summary>
    private const float REAR_LONG_DISTANCE_IMPACT_EFFECT_DELAY_TIME = 0.415f; // 矢を発射するエフェクトまでの待機時間
    /// <summary>矢を発射するエフェクトのオフセット座標</summary>
    readonly Vector3 REAR_LONG_DISTANCE_IMPACT_2D_POSITION_OFFSET = new Vector3(-0.7f, 2.3f, -1.3f);
    /// <summary>矢に着弾するエフェクトのオフセット座標</summary>
    readonly Vector3 REAR_LONG_DISTANCE_ARROW_2D_POSITION_OFFSET = new Vector3(0f, 0.56f, -1.8f);
    /// <summary>発射するエフェクトの大きさ</summary>
    readonly Vector3 REAR_LONG_DISTANCE_IMPACT_2D_SCALE = new Vector3(1.5f, 1.5f, 1f);
    /// <summary>飛行エフェクトの回転角度</summary>
    readonly Vector3 REAR_LONG_DISTANCE_IMPACT_2D_ROTATION = new Vector3(0, 0, -45);

    protected override bool isJump { get { return true; } } // ジャンプモーション有り
    protected override float landDelay { get { return 0.22f; } } // 着地動作までのディレイ

    /// <summary>
    /// Effects for this command come from the key-to-name map in GetEffectPaths.
    /// </summary>
    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectDataDic = new Dictionary<int, string>();
        effectDataDic.Add(KEY_EFFECT_ID1, "ef_archerRear");
        effectDataDic.Add(KEY_EFFECT_ID2, "ef_archer");
        return effectDataDic;
    }


    // 発動.
    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false);
        
        // エフェクトを再生
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID2)
            .SetDelay(REAR_LONG_DISTANCE_IMPACT_EFFECT_DELAY_TIME)
            .SetScale(REAR_LONG_DISTANCE_IMPACT_2D_SCALE)
            .SetRotation(REAR_LONG_DISTANCE_IMPACT_2D_ROTATION)
            .SetRelativePosition(m_Player.CachedTransform, REAR_LONG_DISTANCE_IMPACT_2D_POSITION_OFFSET)
            .SetOnPlayListener(() =>
            {
                // SEを再生
                TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
            })
        );
    }

    // 大砲発射エフェクト.
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // エフェクトを再生
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID1)
            .SetAbsolutePosition(resultData.position, REAR_LONG_DISTANCE_ARROW_2D_POSITION_OFFSET)
            .SetOnPlayListener(() =>
            {
                // SEを再生
                TorokkoSound.PlayCommandExecuteSe(m_CommandId, GetPosition());
            })
        );
    }

    /// <summary>
    /// This override does not call base.Hit; it only plays the hit sound at the target's position.
    /// </summary>
    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        // SEを再生
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }
}
