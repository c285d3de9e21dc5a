/*
 * Jumping bite attack built from timed effects on each hit area. A snake effect starts at once, an
 * attack effect replaces it after 0.545 s, and three hit effects appear after 0.564 s. All of them
 * are placed relative to the player's team transform at the hit area's position. Activation runs
 * the base activation, then Unique2 and the activation sound. Hit runs the base handling and the
 * hit sound, and Execute plays only the execute sound.
 */
using ASBattleMasterData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 蛇の一噛み
/// </summary>
public class Command000132 : BaseCommandAction
{
    private const int SNAKE_EFFECT_KEY = 13201; // 蛇エフェクト
    private const int SNAKE_ATK_EFFECT_KEY = 13202; // 攻撃時の蛇エフェクト
    private const int HIT_EFFECT_KEY = 13203; // ヒット時のエフェクト
    /// <summary>
    /// Delay before the attack effect; when the attack effect plays, it stops the first snake
    /// effect.
    /// </summary>
    private const float SNAKE_ATTACK_EFFECT_DELAY_TIME = 0.545f; // 蛇エフェクト出現ディレイタイム
    /// <summary>
    /// The hit effects appear 0.564 - 0.545 = 0.019 s after the attack effect starts.
    /// </summary>
    private const float SNAKE_ATTACK_HIT_EFFECT_DELAY_TIME = 0.564f; // 攻撃時の歯の擦れるエフェクト出現ディレイタイム

    /// <summary>蛇エフェクトのオフセット座標</summary>
    readonly Vector3 SNAKE_ATTACK_EFFECT_OFFSET = new Vector3(-3, 0, -3.6f);
    /// <summary>ヒット時のエフェクトのオフセット座標</summary>
    readonly Vector3[] HIT_EFFECT_OFFSETS = new Vector3[]
    {
        new Vector3(0, 1.35f, -5.48f),
        new Vector3(0, 1.35f, -1.85f),
        new Vector3(0, 1.35f, 1.09f)
    };

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectDataDic = new Dictionary<int, string>();
        effectDataDic.Add(SNAKE_EFFECT_KEY, "ef_snakeHit");
        effectDataDic.Add(SNAKE_ATK_EFFECT_KEY, "ef_snakeHit_atk");
        effectDataDic.Add(HIT_EFFECT_KEY, "ef_snakeHit_hit");
        return effectDataDic;
    }

    protected override bool isJump { get { return true; } } // ジャンプモーション有り
    protected override float landDelay { get { return 0.28f; } } // 着地動作までのディレイ

    /// <summary>
    /// 発動.
    /// </summary>
    public override void Activate(BattleTeam targetTeam)
    {
        // Base activation runs first, then the animation and the sound.
        base.Activate(targetTeam);

        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false);

        // SEを再生
        TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
    }

    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // Base hit-area setup runs before any snake effects are placed.
        base.CreateHitArea(hitArea);

        // 蛇エフェクトを再生する
        EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
        SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
        .SetSortLayer(eEffectSortLayer.Attack)
        .SetCode(SNAKE_EFFECT_KEY)
        .SetRelativePosition(m_Player.Team.CachedTransform, hitArea.CachedTransform.position, SNAKE_ATTACK_EFFECT_OFFSET));

        // 攻撃時の蛇エフェクトを再生する
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
        SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
        .SetSortLayer(eEffectSortLayer.Attack)
        .SetDelay(SNAKE_ATTACK_EFFECT_DELAY_TIME)
        .SetCode(SNAKE_ATK_EFFECT_KEY)
        .SetRelativePosition(m_Player.Team.CachedTransform, hitArea.CachedTransform.position, SNAKE_ATTACK_EFFECT_OFFSET)
        .SetOnPlayListener(() =>
        {
            // The first snake effect is stopped when the attack effect begins, so the two hand
            // over instead of overlapping; the null check covers the case where no invoker was
            // returned.
            if (invoker != null)
                SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(invoker);
        }));

        // ヒット時のエフェクトを再生する
        for (int i = 0; i < HIT_EFFECT_OFFSETS.Length; i++)
        {
            // Plays one hit effect per entry in HIT_EFFECT_OFFSETS, all with the same delay, in
            // the Oneshot layer; the snake effects use the Attack layer.
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetSortLayer(eEffectSortLayer.Oneshot)
                .SetCode(HIT_EFFECT_KEY)
                .SetDelay(SNAKE_ATTACK_HIT_EFFECT_DELAY_TIME)
                .SetRelativePosition(m_Player.Team.CachedTransform, hitArea.CachedTransform.position, HIT_EFFECT_OFFSETS[i]));
        }
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        // Base hit handling runs before the hit sound.
        base.Hit(target, hitInfo, position);

        // SEを再生
        TorokkoSound.PlayCommandHitSe(m_CommandId, GetPosition());
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // Execution adds no effect; only the execute sound plays.
        TorokkoSound.PlayCommandExecuteSe(m_CommandId, GetPosition());
    }
}
