/*
 * Plays the palm strike command. Activate starts the Action1 animation and spawns the palm effect
 * beside the player 0.3 seconds later; the activate sound plays when that effect appears. A hit or
 * a guard plays the impact effect at the target team through PlayHitTeamEffect, and only a hit
 * also plays the hit sound. A miss plays the same impact effect at the resolved position instead.
 * On every path the impact effect plays the PalmStrike execute sound when it starts.
 */
using System.Collections.Generic;
using UnityEngine;
using ASBattleMasterData;

// 【000053】掌破
public class Command000053 : BaseCommandAction
{
    // テスト用エフェクトID
    private const int EFFECT_PALM_KEY = 5301;
    private const int EFFECT_PALM_HIT_KEY = 5302;

    /// <summary>
    /// This single static map is returned as-is by GetEffectPaths, so every instance and every call
    /// shares it; changing it would change the paths for all of them.
    /// </summary>
    private static readonly Dictionary<int, string> EFFECT_PATHS = new Dictionary<int, string>()
    {
        { EFFECT_PALM_KEY, "ef_palmStrike" },
        { EFFECT_PALM_HIT_KEY, "ef_palmStrike_hit" }
    };
    /// <summary>
    /// Offset from the player's transform for the palm effect spawned in Activate.
    /// </summary>
    private static readonly Vector3 PALM_OFFSET = new Vector3(1.09f, 1.07f, -0.81f);

    private const float PALM_DELAY = 0.3f;

    /// <summary>
    /// Offset added to the absolute position for the impact effect on hit, guard and miss alike.
    /// </summary>
    private static readonly Vector3 PALM_HIT_OFFSET = new Vector3(-1.3f, 2f, -1.6f);

    /// <summary>
    /// A zero delay lets the impact effect start as soon as it is requested.
    /// </summary>
    private const float PALM_HIT_DELAY = 0f;

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        return EFFECT_PATHS;
    }

    protected override bool isJump
    {
        get { return true; }
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action1);

        // 掌破を出現させる
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(EFFECT_PALM_KEY)
                .SetRelativePosition(m_Player.CachedTransform, PALM_OFFSET)
                .SetDelay(PALM_DELAY)
                .SetOnPlayListener(() =>
                {
                    // GetPosition is read when the delayed palm effect starts, 0.3 seconds after
                    // Activate, not when Activate runs.
                    TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
                })
        );
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, UnityEngine.Vector3 position)
    {
        // A hit shares the impact effect with a guard and adds the hit sound below.
        PlayHitTeamEffect(target);

        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }

    protected override void Guard(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, UnityEngine.Vector3 position)
    {
        // A guard gets the impact effect and the execute sound it triggers, but no hit sound.
        PlayHitTeamEffect(target);
    }

    protected override void Miss(Vector3 position)
    {
        // 結果となる位置にエフェクト再生
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(EFFECT_PALM_HIT_KEY)
                .SetAbsolutePosition(position, PALM_HIT_OFFSET)
                .SetDelay(PALM_HIT_DELAY)
                .SetOnPlayListener(() =>
                {
                    // Uses the fixed PalmStrike command ID rather than m_CommandId, with the miss
                    // position captured by the closure.
                    TorokkoSound.PlayCommandExecuteSe(CommandID.PalmStrike, position);       
                })
        );
    }

    private void PlayHitTeamEffect(BattleTeam target)
    {
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(EFFECT_PALM_HIT_KEY)
                .SetAbsolutePosition(target.Position, PALM_HIT_OFFSET)
                .SetDelay(PALM_HIT_DELAY)
                .SetOnPlayListener(() =>
                {
                    // target.Position is read again when the effect starts, while the effect
                    // itself was placed at the position read when it was built.
                    TorokkoSound.PlayCommandExecuteSe(CommandID.PalmStrike, target.Position);
                })
        );
    }
}
