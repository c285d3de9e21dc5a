/*
 * Stare attack that tracks one effect across calls. CreateHitArea starts the stare effect on the
 * hit area and keeps its invoker; Hit or Miss then stops that effect and plays a hit or miss
 * effect at its position. If no stare effect was recorded, the position falls back to the target
 * or to the miss position, plus the stare offset. A hit also adds a target effect 0.07 s later and
 * plays the hit sound. Activation plays Unique1 and the activation sound.
 */
using ASBattleMasterData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 蛇の睨み
/// </summary>
public class Command000131 : BaseCommandAction
{
    private const int SNAKE_STARE_EFFECT_ID = 13101; // 攻撃エフェクト
    private const int SNAKE_STARE_HIT_EFFECT_ID = 13102; // ヒット時エフェクト
    private const int SNAKE_STARE_TARGET_EFFECT_ID = 13103; // ヒット時锔飾エフェクト
    /// <summary>
    /// Played only from Miss, relative to the player's team transform.
    /// </summary>
    private const int SNAKE_STARE_FAIL_EFFECT_ID = 13104; // 外れた時エフェクト
    /// <summary>
    /// Delay of the target effect after the hit effect, both started in the same Hit call.
    /// </summary>
    private const float SNAKE_STARE_TARGET_EFFECT_DELAY_TIME = 0.07f; // 对象的演出させるディレー

    /// <summary> 飛ばしていいかエフェクト </summary>
    private EffectInvoker m_SnakeStareInvoker = null;

    /// <summary>攻撃エフェクトのオフセット座標</summary>
    readonly Vector3 SNAKE_STARE_2D_POSITION_OFFSET = new Vector3(2.6f, 0, -1.3f);
    /// <summary> 攻撃エフェクトのオフセット座標 </summary>
    readonly Vector3 SNAKE_STARE_TARGET_2D_POSITION_OFFSET = new Vector3(0f, 1.07f, -1.3f);

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectDataDic = new Dictionary<int, string>();
        effectDataDic.Add(SNAKE_STARE_EFFECT_ID, "ef_snakeStare");
        effectDataDic.Add(SNAKE_STARE_HIT_EFFECT_ID, "ef_snakeStare_hit");
        effectDataDic.Add(SNAKE_STARE_TARGET_EFFECT_ID, "ef_snakeStare_gakuburu");
        effectDataDic.Add(SNAKE_STARE_FAIL_EFFECT_ID, "ef_snakeStare_fail");
        return effectDataDic;
    }

    /// <summary>
    /// 発動.
    /// </summary>
    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false);

        // SEを再生
        TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
    }
    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // Base hit-area setup runs before the stare effect is attached and its invoker is kept.
        base.CreateHitArea(hitArea);
        // 睨みエフェクトを生成する
        m_SnakeStareInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(SNAKE_STARE_EFFECT_ID)
            .SetRelativePosition(hitArea.CachedTransform, SNAKE_STARE_2D_POSITION_OFFSET));
    }

    /// <summary>
    /// Hit does not call base.Hit here; it plays the hit effect, the delayed target effect and the
    /// hit sound at GetPosition().
    /// </summary>
    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        Vector3 snakeStareOffset;
        Vector3 snakeStarePosition = Vector3.zero;
        // With no recorded stare effect, the hit effect is anchored on the target's position and
        // the stare offset is applied.
        if (m_SnakeStareInvoker == null)
        {
            snakeStareOffset = target.Position;
            snakeStarePosition = SNAKE_STARE_2D_POSITION_OFFSET;
        }
        else
        {
            // Otherwise the hit effect takes the stare effect's current position with a zero
            // offset, and the stare effect is stopped.
            snakeStareOffset = m_SnakeStareInvoker.Position;
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(m_SnakeStareInvoker);
        }

        // 睨みヒットエフェクトを生成する
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(SNAKE_STARE_HIT_EFFECT_ID)
            .SetRelativePosition(target.CachedTransform, snakeStareOffset, snakeStarePosition)
        );

        // 睨みの标的エフェクトを生成する
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(SNAKE_STARE_TARGET_EFFECT_ID)
            .SetDelay(SNAKE_STARE_TARGET_EFFECT_DELAY_TIME)
            .SetRelativePosition(target.CachedTransform, SNAKE_STARE_TARGET_2D_POSITION_OFFSET)
        );

        // SEを再生
        TorokkoSound.PlayCommandHitSe(m_CommandId, GetPosition());
    }
    /// <summary>
    /// Runs on a miss with the miss position and plays the fail effect; no sound is played here.
    /// </summary>
    protected override void Miss(Vector3 position)
    {
        Vector3 snakeStareOffset;
        Vector3 snakeStarePosition = Vector3.zero;
        // Makes the same choice as Hit, but the fallback anchor is the miss position and the
        // effect is placed relative to the player's team.
        if (m_SnakeStareInvoker == null)
        {
            snakeStareOffset = position;
            snakeStarePosition = SNAKE_STARE_2D_POSITION_OFFSET;
        }
        else
        {
            // The recorded stare effect supplies the position and is then stopped.
            snakeStareOffset = m_SnakeStareInvoker.Position;
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(m_SnakeStareInvoker);
        }

        // 睨みのMissエフェクトを生成する
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(SNAKE_STARE_FAIL_EFFECT_ID)
            .SetRelativePosition(m_Player.Team.CachedTransform, snakeStareOffset, snakeStarePosition)
        );
    }
}
