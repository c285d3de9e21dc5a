/*
 * Plays the hyperdimension command. Activate starts the Action1 animation, plays the activate
 * sound and spawns the cast effect at the player's team after 0.24 seconds. On a miss, after the
 * base handling, a set circle appears at 0.1 seconds. A failure effect then starts at 0.32
 * seconds, and its play listener stops the set circle, so the circle shows for about 0.22 seconds
 * before the failure effect takes its place. All three effects share one offset on the Oneshot
 * layer.
 */
using ASBattleMasterData;

// 【000119】超次元
public class Command000119 : BaseCommandAction
{
    private const int ACTIVATE_KEY_EFFECT_ID = 11901;  // 発動エフェクト
    private const int FAIL_KEY_EFFECT_ID = 11902;  // 失敗エフェクト

    // エフェクト再生までの遅延秒数
    private const float ACTIVATE_EFFECT_DELAY = 0.24f;
    /// <summary>
    /// The set circle must start before FAIL_EFFECT_DELAY: the failure effect's listener stops it,
    /// and that gap of 0.32 - 0.1 = 0.22 seconds is how long the circle is seen.
    /// </summary>
    private const float SET_EFFECT_DELAY = 0.1f;
    private const float FAIL_EFFECT_DELAY = 0.32f;

    // 超次元のエフェクト位置補正
    private readonly UnityEngine.Vector3 MANIPULATE_EFFECT_OFFSET = new UnityEngine.Vector3(0, 0.22f, -1.6f);

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        // The set circle key belongs to EffectGroup201030; registering it here makes its path
        // available to this command's Miss.
        dictionary.Add(EffectGroup201030.SET_KEY_EFFECT_ID, "ef_manipulate_set");
        dictionary.Add(ACTIVATE_KEY_EFFECT_ID, "ef_manipulate");
        dictionary.Add(FAIL_KEY_EFFECT_ID, "ef_manipulate_fail");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメーション再生
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action1);

        // チーム側で喋る
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
            SetCode(ACTIVATE_KEY_EFFECT_ID).
            SetSortLayer(eEffectSortLayer.Oneshot).
            SetDelay(ACTIVATE_EFFECT_DELAY).
            SetRelativePosition(m_Player.Team.CachedTransform, MANIPULATE_EFFECT_OFFSET));

        // 発動SE再生
        TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
    }

    /// <summary>
    /// The failure effect's listener closes over the invoker returned for the set circle. That
    /// invoker is assigned before the failure effect is requested, so the listener can stop the
    /// circle when it runs.
    /// </summary>
    protected override void Miss(UnityEngine.Vector3 position)
    {
        // Base miss handling runs before this command's own effects are spawned.
        base.Miss(position);

        // 設置魔方陣
        var invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
                SetCode(EffectGroup201030.SET_KEY_EFFECT_ID).
                SetSortLayer(eEffectSortLayer.Oneshot).
                SetDelay(SET_EFFECT_DELAY).
                SetRelativePosition(m_Player.Team.CachedTransform, MANIPULATE_EFFECT_OFFSET));

        // 対象がいないので失敗演出
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
            SetCode(FAIL_KEY_EFFECT_ID).
            SetSortLayer(eEffectSortLayer.Oneshot).
            SetDelay(FAIL_EFFECT_DELAY).
            SetRelativePosition(m_Player.Team.CachedTransform, MANIPULATE_EFFECT_OFFSET).
            SetOnPlayListener(() =>
            {
                // 設置エフェクトを再生終了
                SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(invoker);
            }));
    }
}
