/*
 * An effect group that loops the poison effect on the afflicted team, sets the vehicle's poison
 * state and shows badge icon_st_01, with a sound outside sync. On removal it stops the loop, adds
 * a recovery effect, clears poison and plays the recovery sound. It also overrides SetVisible to
 * drive the loop invoker directly.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class EffectGroup101003 : BaseEffectGroupAction
{
    private EffectInvoker m_Invoker;

    public override string iconName { get { return "icon_st_01"; } }

    /// <summary>
    /// The loop is registered with the base list and kept in m_Invoker; the vehicle's poison flag
    /// is set with it.
    /// </summary>
    protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
    {
        // HACK: 一時的にループ再生に変更
        m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode((int)eEffectCd.Poison)
                .SetSortLayer(eEffectSortLayer.Permanent)
                .SetRelativePosition(team.transform, TorokkoConst.STATE_POISON_2D_POSITION_OFFSET)
                .SetLoop(true)
        );
        AddEffectInvoker(m_Invoker);

        team.Vehicle.SetPoison(true);

        // Sound only plays when isSync is false.
        if (!isSync)
        {
            TorokkoSound.PlayEffectSe(EffectGroupID.POISON_DEBUFF, team.Position);
        }
    }

    /// <summary>
    /// Stops the loop and takes it out of the base list.
    /// </summary>
    protected override void Remove(EffectData data, bool isForce)
    {
        if (m_Invoker != null)
        {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(m_Invoker);
            this.RemoveEffectInvoker(m_Invoker);
        }

        // Only when the team is known: the recovery effect joins the base list, so later
        // visibility changes reach it, and then poison is cleared.
        if (m_EffectTeam != null)
        {
            this.AddEffectInvoker(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                        .SetCode((int)eEffectCd.StatusRecovery)
                        .SetRelativePosition(m_EffectTeam.transform, TorokkoConst.RECOVERY_2D_POSITION_OFFSET)
                        .SetScale(new Vector3(1.3f, 1.3f, 1f))
                )
            );

            m_EffectTeam.Vehicle.SetPoison(false);
            TorokkoSound.PlayRecoverSe(m_EffectTeam.Position);
        }
    }

    /// <summary>
    /// Runs the base pass over the list first, then sends the same value to m_Invoker directly.
    /// </summary>
    protected override void SetVisible(bool isVisible)
    {
        base.SetVisible(isVisible);

        if (m_Invoker != null)
        {
            m_Invoker.SetVisible(isVisible);
        }
    }
}
