/*
 * An effect group that loops the ice effect on the afflicted team, sets the team vehicle's frost
 * state and shows badge icon_st_03, with a sound outside sync. On removal it stops the loop with
 * StopEffectImmediate, unlike the other groups here that use StopEffect, then clears frost and
 * plays a recovery effect and sound.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class EffectGroup101002 : BaseEffectGroupAction
{
    private EffectInvoker m_Invoker;

    public override string iconName { get { return "icon_st_03"; } }

    /// <summary>
    /// The loop is registered with the base so it follows visibility, and the vehicle's frost flag
    /// is set together with it.
    /// </summary>
    protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
    {
        // HACK: 一時的にループ再生に変更
        m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode((int)eEffectCd.Ice)
                .SetSortLayer(eEffectSortLayer.Permanent)
                .SetRelativePosition(team.transform, TorokkoConst.ICE_2D_POSITION_OFFSET)
                .SetLoop(true)
        );
        AddEffectInvoker(m_Invoker);

        team.Vehicle.SetFrost(true);

        // Sound only plays when isSync is false.
        if (!isSync)
        {
            TorokkoSound.PlayEffectSe(EffectGroupID.FROST_DEBUFF, team.Position);
        }
    }

    /// <summary>
    /// The loop is stopped, unregistered and cleared.
    /// </summary>
    protected override void Remove(EffectData data, bool isForce)
    {
        if (m_Invoker != null)
        {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffectImmediate(m_Invoker);
            this.RemoveEffectInvoker(m_Invoker);
            m_Invoker = null;
        }

        // Frost is turned off before the recovery effect plays. That effect is only added to the
        // base list, not to m_Invoker, so a later Remove does not touch it.
        if (m_EffectTeam != null)
        {
            m_EffectTeam.Vehicle.SetFrost(false);
            this.AddEffectInvoker(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                        .SetCode((int)eEffectCd.StatusRecovery)
                        .SetRelativePosition(m_EffectTeam.transform, TorokkoConst.RECOVERY_2D_POSITION_OFFSET)
                        .SetScale(new Vector3(1.3f, 1.3f, 1f))
                )
            );
            TorokkoSound.PlayRecoverSe(m_EffectTeam.Position);
        }
    }
}
