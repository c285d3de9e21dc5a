/*
 * Keeps a looping charge effect and sound on the player's right-hand weapon while the command
 * waits to fire. While the player's team is invisible, both are hidden from other teams. Activate
 * and the resync coroutine each start the effect, subscribe to the team's visibility event and
 * apply the current invisibility; SetInvisible then decides whether the effect is shown and
 * whether the sound runs. m_ChargeSe is the shared sound handle: zero means no sound, and it is
 * cleared only after a fade ends, so no second sound starts during a fade. Remove undoes all of
 * this.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using System.Collections;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// 輝きの刃
/// </summary>
public class Command000095 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 9501; // エフェクト


    /// <summary>
    /// Handle of the looping charge sound; 0 means no sound is tracked.
    /// </summary>
    private uint m_ChargeSe;
    private EffectInvoker m_Invoker;
    /// <summary>
    /// The last invisibility state applied; the play listeners read it to decide whether to start
    /// the sound.
    /// </summary>
    private bool m_IsInvisible;

    // 補助効果をコマンド用の処理で使う.
    public override CommandID subCommandId {
        get {
            return CommandID.HOLYBLADE_SUB;
        }
    }

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectDataDic = new Dictionary<int, string>();
        effectDataDic.Add(KEY_EFFECT_ID, "ef_holyBlade_power");
        return effectDataDic;
    }

    public override bool IsRelevantEffectGroupId(EffectGroupID effectGroupId)
    {
        // Only the INVISIBLE effect group concerns this command.
        return effectGroupId == EffectGroupID.INVISIBLE;
    }

    private void OnChangeTeamVisibleStatus(bool isVisible)
    {
        // The event reports visibility, so the value is inverted into the invisible flag.
        SetInvisible(!isVisible);
    }

    private void SetInvisible(bool isInvisible)
    {
        // The flag is stored before the null check, so the play listeners still see it when no
        // effect exists yet.
        m_IsInvisible = isInvisible;

        if(m_Invoker == null)
        {
            return;
        }

        // Players on the own team always see the effect; other players see it only while the team
        // is visible.
        m_Invoker.SetVisible(!m_IsInvisible || m_Player.Team.IsMyTeam);

        if(m_IsInvisible && !m_Player.Team.IsMyTeam)
        {
            // When the effect is hidden from this client, the sound is cut at once, without the
            // fade used elsewhere.
            if(m_ChargeSe != 0)
            {
                SoundManager.StopSEDirect(m_ChargeSe);
                m_ChargeSe = 0;
            }
        }
        else
        {
            // When the team is visible again, the sound restarts only if none is tracked and
            // m_Invoker.IsFired is true; otherwise the play listener is left to start it.
            if(m_ChargeSe == 0 && m_Invoker.IsFired)
            {
                m_ChargeSe = TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
            }
        }
    }

    /// <summary>
    /// 発動.
    /// </summary>
    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false);

        // Remove unsubscribes this handler. Activate and the resync coroutine each add it again;
        // the coroutine removes any earlier subscription first.
        m_Player.Team.OnChangedVisibleStatus += OnChangeTeamVisibleStatus;

        // 剣の飛ばすエフェクトを生成する
        m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetRelativePosition(m_Player.RightHandWeapon, new Vector3(-0.46f, 2f, 0.16f))
            .SetDelay(0.2f)
            .SetOnPlayListener(()=>
            {
                // Nothing starts while a sound is still tracked, including one that is still
                // fading out.
                if(m_ChargeSe == 0)
                {
                    // This applies the same visibility rule as SetInvisible, so opponents do not
                    // hear the charge of an invisible team.
                    if(!m_IsInvisible || m_Player.Team.IsMyTeam)
                    {
                        m_ChargeSe = TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
                    }
                }
            })
            .SetOnDestroyListener(()=>
            {
                if(m_ChargeSe != 0)
                {
                    // Fades the sound out; m_ChargeSe is set to zero only when the fade coroutine
                    // finishes.
                    TorokkoManager.Instance.StartCoroutine(StopLoopSeCoroutine(m_ChargeSe, ()=>
                    {
                        m_ChargeSe = 0;
                    }));
                }
            })
         );

        // Applies the team's current state, because the visibility event would not cover a team
        // that is already invisible.
        bool isInvisible = m_Player.Team.IsInvisible;
        SetInvisible(isInvisible);
    }

    protected override void SyncCommandReservation(CommandReservation cmdRes)
    {
        base.SyncCommandReservation(cmdRes);
        MstCommandInfo dat = MstCommandData.Instance.GetData(CommandID.HOLYBLADE);
        // Computes charge progress. Example: with ActivateWaitTimeMs 2000 and 500 ms left, t = 1 -
        // 500/2000 = 0.75, so the effect resumes three quarters of the way through.
        float t = 1f - cmdRes.ActivateCountdownMs / (float)dat.ActivateWaitTimeMs;
        // Clamped only from above: a countdown of 0 or less gives 1.
        t = t > 1f ? 1f : t;
        TorokkoManager.Instance.StartCoroutine(PlayChargeEffectAnimCoroutine(t));
    }

    // 呼び出した後の1フレームだけ、atkIgnoreTimeMsの想定していないアニメーションが再生されてしまうのを防ぐためにnullを返す
    private IEnumerator PlayChargeEffectAnimCoroutine(float animStartTime)
    {
        yield return null;

        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false);

        m_Player.Team.OnChangedVisibleStatus -= OnChangeTeamVisibleStatus;
        m_Player.Team.OnChangedVisibleStatus += OnChangeTeamVisibleStatus;

        // 剣の飛ばすエフェクトを生成する
        m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetRelativePosition(m_Player.RightHandWeapon, new Vector3(-0.46f, 2f, 0.16f))
            .SetAnimStartTimeRate(animStartTime)
            .SetOnPlayListener(()=>
            {
                if(m_ChargeSe == 0)
                {
                    if(!m_IsInvisible || m_Player.Team.IsMyTeam)
                    {
                        m_ChargeSe = TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
                    }
                }
            })
            .SetOnDestroyListener(()=>
            {
                if(m_ChargeSe != 0)
                {
                    TorokkoManager.Instance.StartCoroutine(StopLoopSeCoroutine(m_ChargeSe, ()=>
                    {
                        m_ChargeSe = 0;
                    }));
                }
            })
        );

        bool isInvisible = m_Player.Team.IsInvisible;
        SetInvisible(isInvisible);
    }

    public override void Remove(RemoveCondition removeCon = RemoveCondition.NONE)
    {
        // The animation is reset first, then the handler is removed and the effect and sound are
        // torn down.
        m_Player.SetAnimationToDefault();
        m_Player.Team.OnChangedVisibleStatus -= OnChangeTeamVisibleStatus;
        if(m_Invoker != null)
        {
            // まだエフェクトが存在している場合
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(m_Invoker);
        }

        if(m_ChargeSe != 0)
        {
            // The fade continues after Remove returns; its callback sets m_ChargeSe to zero when
            // it ends.
            TorokkoManager.Instance.StartCoroutine(StopLoopSeCoroutine(m_ChargeSe, ()=>
            {
                m_ChargeSe = 0;
            }));
        }
    }

    private IEnumerator StopLoopSeCoroutine(uint seId, System.Action onEnd)
    {
        // Fades from the current volume at 1 unit per second; starting from 1.0, it takes about
        // 0.9 s to reach 0.1, and then the sound is stopped.
        float volume = SoundManager.GetVolumeSEDirect(seId);
        while(volume > 0.1f)
        {
            volume -= Time.deltaTime * 1f;
            SoundManager.SetVolumeSEDirect(seId, volume);
            yield return null;
        }
        SoundManager.StopSEDirect(seId);

        yield return null;
        // onEnd runs one frame after the stop, so m_ChargeSe stays nonzero until then.
        if(onEnd != null) onEnd();
    }
}
