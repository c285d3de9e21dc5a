/*
 * Plays the high kick command. Activate starts the Action2 animation and calls PlayEffect, which
 * attaches the kick effect to the player after 0.4 seconds and plays the activate sound when it
 * appears. Execute plays the impact effect at the resolved position, raised by HIT_OFFSET,
 * together with the HighKick execute sound. Hit only adds the hit sound at the target team. The
 * command jumps and sets its landing delay to 0.2 seconds.
 */
using ASBattleMasterData;

// 【000054】ハイキック
public class Command000054 : BaseCommandAction
{
    private const int KEY_EFFECT_ID1 = 5401;  // 脚エフェクト
    private const int KEY_EFFECT_ID2 = 5402;  // 着弾エフェクト

    protected override bool isJump
    {
        get { return true; }
    }

    /// <summary>
    /// Overrides the base landing delay with a fixed 0.2 seconds.
    /// </summary>
    protected override float landDelay
    {
        get { return 0.2f; }
    }

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        // A fresh dictionary is built on every call, with the kick effect under the first key and
        // the impact effect under the second.
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID1, "ef_kick");
        dictionary.Add(KEY_EFFECT_ID2, "ef_kick_hit");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメーション再生
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action2);

        // ハイキックエフェクト再生
        PlayEffect();
    }

    // エフェクト再生
    private void PlayEffect()
    {
        // Uses the Attach sort layer and an offset of (0, 0, -1.3) from the player's transform;
        // the activate sound waits for the 0.4 second delay.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID1)
                .SetSortLayer(eEffectSortLayer.Attach)
                .SetRelativePosition(m_Player.CachedTransform, new UnityEngine.Vector3(0, 0, -1.3f))
                .SetDelay(0.4f)
                .SetOnPlayListener(() =>
                {
                    TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
                })
        );
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, UnityEngine.Vector3 position)
    {
        // Hit plays no effect of its own; the impact effect comes from Execute.
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // 結果となるターゲットにエフェクト再生
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID2).
            SetAbsolutePosition(resultData.position, HIT_OFFSET).
            SetOnPlayListener(() =>
            {
                // Uses the fixed HighKick command ID rather than m_CommandId, at the resolved
                // position captured by the closure.
                TorokkoSound.PlayCommandExecuteSe(CommandID.HighKick, resultData.position);
            }));
    }

    /// <summary>
    /// This static readonly field is declared below its use. Static initializers run before any
    /// instance method, so Execute always sees the set offset of (0, 2.5, -1.3).
    /// </summary>
    private static readonly UnityEngine.Vector3 HIT_OFFSET = new UnityEngine.Vector3(0f, 2.5f, -1.3f);
}
