/*
 * An effect group that loops the paralysis effect in front of the afflicted team and shows badge
 * icon_st_02, with a sound outside sync. On removal it stops the loop and plays a one-shot
 * recovery effect and recovery sound at the team.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class EffectGroup101001 : BaseEffectGroupAction
{
    private EffectInvoker m_Invoker;

    public override string iconName { get { return "icon_st_02"; } }

    /// <summary>
    /// The looping invoker is kept in m_Invoker so Remove can stop it, and it is registered with
    /// the base so it follows visibility changes.
    /// </summary>
    protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
    {
        // HACK: 一時的にループ再生に変更
        m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode((int)eEffectCd.Paralysis)
                .SetSortLayer(eEffectSortLayer.Permanent)
                .SetRelativePosition(team.transform, TorokkoConst.FRONT_2D_POSITION_OFFSET)
                .SetLoop(true)
        );
        AddEffectInvoker(m_Invoker);

        // Sound only plays when isSync is false.
        if (!isSync)
        {
            TorokkoSound.PlayEffectSe(EffectGroupID.BLOOD_BUFF, team.Position);
        }
    }

    /// <summary>
    /// m_Invoker is cleared only after the loop is stopped and unregistered.
    /// </summary>
    protected override void Remove(EffectData data, bool isForce)
    {
        if (m_Invoker != null)
        {
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(m_Invoker);
            this.RemoveEffectInvoker(m_Invoker);
            m_Invoker = null;
        }

        // Only when the team is known. m_Invoker then holds the recovery effect, so that is what a
        // later Remove would stop.
        if (m_EffectTeam != null)
        {
            // HACK: エフェクト色変更に伴う一時的な処置
            m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                    .SetCode((int)eEffectCd.StatusRecovery)
                    .SetRelativePosition(m_EffectTeam.transform, TorokkoConst.RECOVERY_2D_POSITION_OFFSET)
                    .SetScale(new Vector3(1.3f, 1.3f, 1f))
            );
            AddEffectInvoker(m_Invoker);
            TorokkoSound.PlayRecoverSe(m_EffectTeam.Position);
        }
    }
}
