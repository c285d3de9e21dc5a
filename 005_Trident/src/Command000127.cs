/*
 * Plays the long impact charge command. Activate starts the Action1 animation and, after 0.45
 * seconds, spawns a scaled and rotated effect beside the player, with the activate sound played
 * when it appears. Execute plays the front effect at the resolved position, with the execute sound
 * played at GetPosition. Hit runs the base handling and then plays the hit sound. The command
 * jumps and lands after 0.22 seconds.
 */
using UnityEngine;
using ASBattleMasterData;

// 【000127】ロングインパクト・チャージGO
// シューティングスターの時はこちら。
public class Command000127 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 12701;
    private const int KEY_HIT_EFFECT_ID = 12702;

    /// <summary>
    /// Delay before the Activate effect and its activate sound start.
    /// </summary>
    private const float FRONT_LONG_DISTANCE_IMPACT_EFFECT_DELAY_TIME = 0.45f;
    /// <summary>
    /// Offset from the player's transform for the Activate effect.
    /// </summary>
    private readonly Vector3 FRONT_LONG_DISTANCE_IMPACT_2D_POSITION_OFFSET = new Vector3(0.8f, 2, -1.3f);
    /// <summary>
    /// Offset added to the resolved position for the front effect in Execute.
    /// </summary>
    private readonly Vector3 FRONT_LONG_DISTANCE_ARROW_2D_POSITION_OFFSET = new Vector3(0, 0, -1.6f);
    /// <summary>
    /// Enlarges the Activate effect to 1.5 times on X and Y, leaving Z as it is.
    /// </summary>
    private readonly Vector3 FRONT_LONG_DISTANCE_IMPACT_2D_SCALE = new Vector3(1.5f, 1.5f, 1f);
    /// <summary>
    /// Rotates the Activate effect 30 degrees about Z.
    /// </summary>
    private readonly Vector3 FRONT_LONG_DISTANCE_IMPACT_2D_ROTATION = new Vector3(0f, 0f, 30f);

    protected override bool isJump
    {
        get { return true; }
    }

    protected override float landDelay
    {
        // Overrides the base landing delay with a fixed 0.22 seconds.
        get { return 0.22f; }
    }

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID, "ef_archer");
        dictionary.Add(KEY_HIT_EFFECT_ID, "ef_archerFront");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメーション再生
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action1);

        // エフェクト再生
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID).
            SetRelativePosition(m_Player.CachedTransform, FRONT_LONG_DISTANCE_IMPACT_2D_POSITION_OFFSET).
            SetDelay(FRONT_LONG_DISTANCE_IMPACT_EFFECT_DELAY_TIME).
            SetScale(FRONT_LONG_DISTANCE_IMPACT_2D_SCALE).
            SetRotation(FRONT_LONG_DISTANCE_IMPACT_2D_ROTATION).
            SetOnPlayListener(() =>
            {
                // GetPosition is read when the delayed effect starts, 0.45 seconds after Activate.
                TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
            }));
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // ターゲットにエフェクト再生
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
            SetCode(KEY_HIT_EFFECT_ID).
            SetAbsolutePosition(resultData.position, FRONT_LONG_DISTANCE_ARROW_2D_POSITION_OFFSET).
            SetOnPlayListener(() =>
            {
                // The execute sound is placed at GetPosition rather than at resultData.position,
                // where the effect appears.
                TorokkoSound.PlayCommandExecuteSe(m_CommandId, GetPosition());
            }));
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, UnityEngine.Vector3 position)
    {
        // Base handling runs first, then the sound for this command.
        base.Hit(target, hitInfo, position);
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }
}
