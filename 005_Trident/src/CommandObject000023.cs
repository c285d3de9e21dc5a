/*
 * Manages an ice field at a target in three stages: an activate effect, a looping effect, and a
 * remove effect played when the command ends. The activate effect either comes from outside
 * through SetActivateInvoker or is played by Create itself, and that choice sets how long the loop
 * waits. When the loop starts, a child named wp_1400 is moved from the activate effect onto the
 * loop effect. End, also reached through Hide, plays the remove effect and stops the loop.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;

[System.Serializable]
public class CommandObject000023 : BaseCommandObjectAction
{
    private const int IceFieldLoop = 23000001;
    private const int IceFieldRemove = 23000002;
    /// <summary>
    /// Loop delay used when the activate effect was supplied from outside.
    /// </summary>
    private const float SHIELD_FREEZING_ZONE_LOOP_EFFECT_DELAY_TIME = 1.6f;

    EffectInvoker m_ActivateInvoker;
    EffectInvoker m_LoopEffectInvoker;

    private readonly Vector3 SHIELD_FREEZING_ZONE_REMOVE_2D_POSITION_OFFSET = new Vector3(0, 4.82f, -6.0f);

    public CommandObject000023()
    {
    }

    public override bool DoLoadFromResources()
    {
        // Returns true here, and the paths below are folder paths rather than the bare names used
        // by the other commands.
        return true;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectPaths = new Dictionary<int, string>();
        // Keyed by Command000129.IceField, the same code Create uses when it plays the activate
        // effect itself.
        effectPaths.Add(Command000129.IceField, "Effects/SingleEffects/ef_iceField/Prefab/ef_iceField");
        effectPaths.Add(IceFieldLoop, "Effects/SingleEffects/ef_iceField/Prefab/ef_iceField_loop");
        effectPaths.Add(IceFieldRemove, "Effects/SingleEffects/ef_iceField/Prefab/ef_iceField_end");

        return effectPaths;
    }

    protected override void Create(GameObject target, Vector3 position)
    {
        float loopEffectDelay = SHIELD_FREEZING_ZONE_LOOP_EFFECT_DELAY_TIME;
        // With no supplied invoker, the activate effect is played here and the loop starts with no
        // delay. With one supplied, the loop waits 1.6 seconds.
        if (m_ActivateInvoker == null)
        {
            m_ActivateInvoker = BattleEffectManager.Instance.PlayEffect(
                BattleEffectManager.Instance.GetBuilder()
                .SetCode(Command000129.IceField)
                .SetRelativePosition(target.transform, TorokkoConst.SHIELD_FREEZING_ZONE_2D_POSITION_OFFSET)
                .SetUvAnimation(true)
                .SetAnimStartTimeRate(0.99f)
            );

            loopEffectDelay = 0.0f;
        }

        bool isLoopStart = true;
        // Declared before the PlayEffect call so the listener can refer to it. The null check
        // inside covers a listener call that comes before the assignment.
        EffectInvoker iceField = null;
        iceField = BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder()
            .SetCode(IceFieldLoop)
            .SetDelay(loopEffectDelay)
            .SetRelativePosition(target.transform, TorokkoConst.SHIELD_FREEZING_ZONE_2D_POSITION_OFFSET)
            .SetLoop(true)
            .AddOnDelayListener(0.01f, () =>
            {
                // isLoopStart limits the reparenting to the first time the listener runs.
                if (isLoopStart)
                {
                    isLoopStart = false;
                    var wp1400 = m_ActivateInvoker.transform.FindChildByName("wp_1400");
                    if(iceField != null)
                    {
                        // wp_1400 is taken off the activate effect and placed at the loop effect's
                        // origin, then UV animation is turned on for the loop.
                        wp1400.SetParent(iceField.transform);
                        wp1400.SetPos(Vector3.zero);
                        iceField.SetUvAnimation(true);
                    }
                }
            })
        );
        m_LoopEffectInvoker = iceField;
    }

    protected override void Hide()
    {
        End();
    }

    protected override void End()
    {
        if (m_LoopEffectInvoker != null)
        {
            // The remove effect is placed at the loop effect's current position plus a fixed
            // offset. It is not tracked afterward.
            BattleEffectManager.Instance.PlayEffect(
                BattleEffectManager.Instance.GetBuilder()
                .SetCode(IceFieldRemove)
                .SetAbsolutePosition(m_LoopEffectInvoker.Position, SHIELD_FREEZING_ZONE_REMOVE_2D_POSITION_OFFSET)
                );

            BattleEffectManager.Instance.StopEffect(m_LoopEffectInvoker);
        }
    }

    /// <summary>
    /// When called before Create, this stops Create from playing its own activate effect. The
    /// wp_1400 lookup uses whichever invoker is held at the time the loop listener runs.
    /// </summary>
    public void SetActivateInvoker(EffectInvoker invoker)
    {
        m_ActivateInvoker = invoker;
    }
}
