/*
 * Keeps two looping area effects attached to a target and turned to match the player's vehicle,
 * and manages one fire sound that starts once and fades out when the command ends. Create starts
 * both effects and records them in m_InvokerDict, and Update reorients them. End, also reached
 * through Hide, asks the effects to finish and starts the fade coroutine. OnDestroy stops any fade
 * still running and then the sound itself; m_FireSe and m_SeEndCoroutine carry the state between
 * these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CommandObject000021 : BaseCommandObjectAction
{
    private const int KEY_EFFECT_ID1 = 21000001;
    private const int KEY_EFFECT_ID2 = 21000003;

    bool m_IsFirePlaySe = true;
    /// <summary>
    /// Sound handle returned by the execute sound call; 0 means no sound is held.
    /// </summary>
    uint m_FireSe;

    /// <summary>
    /// Handle of the running fade coroutine, or null. End checks it so that only one fade runs at a
    /// time.
    /// </summary>
    Coroutine m_SeEndCoroutine;

    public CommandObject000021()
    {
    }

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectPaths = new Dictionary<int, string>();

        effectPaths.Add(KEY_EFFECT_ID1, "ef_salaMandala_area_ground");
        effectPaths.Add(KEY_EFFECT_ID2, "ef_salaMandala_area_fire");

        return effectPaths;
    }

    /// <summary>
    /// Effects keyed by their effect code. Indexer assignment replaces any earlier invoker stored
    /// under the same key.
    /// </summary>
    Dictionary<int,EffectInvoker> m_InvokerDict = new Dictionary<int,EffectInvoker>();


    protected override void Create(GameObject target, Vector3 position)
    {
        // Reset so that each Create lets the play listener start the fire sound again.
        m_IsFirePlaySe = true;

        var invoker = BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID1)
            .SetRelativePosition(target.transform,new Vector3(0.0f,0.2f,0.0f))
            .SetLoop(true)
            .SetDelay(0.37f)
            .SetOnPlayListener(() =>
            {
                // ループなのでエフェクト中に何度もPlayEffectが呼ばれるが、1回だけ鳴らすようにしている
                if (m_IsFirePlaySe)
                {
                    m_FireSe = TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.STE_KARIKARI, position);
                    m_IsFirePlaySe = false;
                }
            })
        );

        m_InvokerDict[KEY_EFFECT_ID1] = invoker;
        
        invoker = BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID2)
            .SetRelativePosition(target.transform, new Vector3(0.0f, 0.2f, 0.0f))
            .SetLoop(true)
            .SetDelay(0.37f)
        );

        m_InvokerDict[KEY_EFFECT_ID2] = invoker;
    }

    protected override void Update(Transform transform)
    {
        // Both effects take the vehicle's Euler angles on each call. They stay placed relative to
        // the target but face the way the vehicle faces.
        var qua = m_Player.Team.Vehicle.transform.eulerAngles;

        foreach (var keyValuePair in m_InvokerDict)
        {
            keyValuePair.Value.transform.SetRot(qua);
        }
    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo,Vector3 position)
    {
        base.Hit(target, hitInfo,position);
        TorokkoSound.PlayCommandHitSe(ASBattleMasterData.CommandID.STE_KARIKARI,target.Position);
    }

    protected override void Hide()
    {
        End();
    }
    protected override void End()
    {
        foreach (var keyValuePair in m_InvokerDict)
        {
            BattleEffectManager.Instance.ReserveLoopFinish(keyValuePair.Value);
        }
        // Clearing stops Update from rotating effects that were told to finish, and it keeps a
        // second End from reserving them again.
        m_InvokerDict.Clear();

        if (m_SeEndCoroutine == null)
        {
            // The fade runs on TorokkoManager rather than on this object. Its callback zeroes
            // m_FireSe and the handle, which tells OnDestroy there is nothing left to stop.
            m_SeEndCoroutine = TorokkoManager.Instance.StartCoroutine(StopLoopSeCoroutine(m_FireSe, () =>
            {
                m_FireSe = 0;
                m_SeEndCoroutine = null;
            }));
        }
    }

    IEnumerator StopLoopSeCoroutine(uint seId,System.Action onEnd)
    {
        float volume = SoundManager.GetVolumeSEDirect(seId);
        while (volume > 0.1f) //TORocco効果音で「決定音」が小さくなり、聴こえなくなるため目視で調整
        {
            // Volume drops by 1.0 per second of frame time. Starting from 1.0, it crosses 0.1
            // after about 0.9 seconds, and then the sound is stopped.
            volume -= Time.deltaTime * 1.0f;
            SoundManager.SetVolumeSEDirect(seId, volume);
            yield return null;
        }

        SoundManager.StopSEDirect(seId);

        yield return null;

        if (onEnd != null)
        {
            onEnd();
        }
    }

    protected override void OnDestroy()
    {
        // Stopping the coroutine here skips its callback, so m_FireSe stays nonzero and the sound
        // is stopped directly below.
        if (m_SeEndCoroutine != null)
        {
            TorokkoManager.Instance.StopCoroutine(m_SeEndCoroutine);
            m_SeEndCoroutine = null;
        }

        if (m_FireSe != 0)
        {
            SoundManager.StopSEDirect(m_FireSe);
        }
    }
}
