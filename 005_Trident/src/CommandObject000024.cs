/*
 * Plays a wind-storm command on a target: a one-shot start effect, a looping effect that replaces
 * it, and six looping side effects in two rows of three. Create stores the target in m_TeamData
 * before calling PlayLoopEffect, which depends on it. When the loop effect starts, it stops the
 * start effect and starts the loop sound once. When the loop effect is destroyed, it begins fading
 * that sound. End, also reached through Hide, asks every looping effect to finish.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CommandObject000024 : BaseCommandObjectAction
{
    private const int KEY_EFFECT_ID_STORM_L = 13901;
    private const int KEY_EFFECT_ID_STORM_R = 13902;
    private const int KEY_EFFECT_ID_OWLWIND_START = 13911; 
    private const int KEY_EFFECT_ID_OWLWIND_LOOP = 13912; 
    private const int KEY_EFFECT_ID_OWLWIND_END = 13913;

    /// <summary>
    /// Delay for the start effect. The loop delay is 0.33 seconds longer, so the loop takes over
    /// shortly after the start effect begins.
    /// </summary>
    private const float SET_EFFECT_DELAY = 0.20f;
    private const float LOOP_EFFECT_DELAY = 0.53000003f;

    /// <summary>
    /// Invokers for the left and right side effects, one per row position. Create fills them and
    /// End reads them.
    /// </summary>
    private List<EffectInvoker> m_Storm_L = new List<EffectInvoker>();
    private List<EffectInvoker> m_Storm_R = new List<EffectInvoker>();

    EffectInvoker m_SetInvoker;
    EffectInvoker m_LoopInvoker;

    /// <summary>
    /// Target captured in Create. PlayLoopEffect positions the loop effect from it, so it must be
    /// set first.
    /// </summary>
    GameObject m_TeamData;

    /// <summary>
    /// Loop sound handle, where 0 means the sound has not played yet. The play listener checks it
    /// so the sound starts only once.
    /// </summary>
    private uint m_LoopSe;


    public CommandObject000024()
    {
    }
    public override bool DoLoadFromResources()
    {
        return false;
    }
    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectPaths = new Dictionary<int, string>();
        effectPaths.Add(KEY_EFFECT_ID_STORM_L, "ef_storm_L");
        effectPaths.Add(KEY_EFFECT_ID_STORM_R, "ef_storm_R");
        effectPaths.Add(KEY_EFFECT_ID_OWLWIND_START, "ef_owlWindstorm");
        effectPaths.Add(KEY_EFFECT_ID_OWLWIND_LOOP, "ef_owlWindstorm_loop");
        effectPaths.Add(KEY_EFFECT_ID_OWLWIND_END, "ef_owlWindstorm_end");
        return effectPaths;
    }
    protected override void Create(GameObject target, Vector3 position)
    {
        m_TeamData = target;

        // 効果の着弾エフェクト
        m_SetInvoker = BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID_OWLWIND_START)
            .SetSortLayer(eEffectSortLayer.Oneshot)
            .SetDelay(SET_EFFECT_DELAY)
            .SetRelativePosition(m_TeamData.transform, new Vector3(0, 2.0f, 7.64f))
            .SetScale(new Vector3(1.2f, 1.2f, 1.2f))
        );
        // 効果の着弾エフェクト後のループエフェクト
        PlayLoopEffect(LOOP_EFFECT_DELAY);
        // バリアの補助エフェクト
        Vector3[] positionArrayLeft = new Vector3[]
        {
            new Vector3(-7.00f,2.25f,1.55f),
            new Vector3(-7.00f,2.25f,-1.41f),
            new Vector3(-7.00f,2.25f,-4.37f)
        };

        // Start delays for each position, different on each side, so the six side effects begin at
        // staggered times between 0.15 and 0.60 seconds.
        float[] delayArrayLeft = new float[]
        {
            0.30f,
            0.50f,
            0.20f
        };

        // Mirror of the left row, with the same height and Z spacing but x at +7 instead of -7.
        Vector3[] positionArrayRight = new Vector3[]
        {
            new Vector3(7.00f,2.25f,1.55f),
            new Vector3(7.00f,2.25f,-1.41f),
            new Vector3(7.00f,2.25f,-4.37f)
            
        };

        float[] delayArrayRight = new float[]
        {
            0.60f,
            0.15f,
            0.53f
        };

        // Each pass adds one left and one right effect for the same row index, so both lists end
        // with three entries in position order.
        for (int i = 0; i < 3; i++)
        {
            m_Storm_L.Add(
                BattleEffectManager.Instance.PlayEffect(
                    BattleEffectManager.Instance.GetBuilder()
                    .SetCode( KEY_EFFECT_ID_STORM_L )
                    .SetRelativePosition(target.transform, positionArrayLeft[i])
                    .SetLoop(true)
                    .SetDelay(delayArrayLeft[i])));
            m_Storm_R.Add(
                BattleEffectManager.Instance.PlayEffect(
                    BattleEffectManager.Instance.GetBuilder()
                    .SetCode( KEY_EFFECT_ID_STORM_R )
                    .SetRelativePosition(target.transform, positionArrayRight[i])
                    .SetLoop(true)
                    .SetDelay(delayArrayRight[i])));
            
        }
    }

    private void PlayLoopEffect(float delayTime)
    {
        // Uses the same Oneshot sort layer as the start effect it replaces.
        m_LoopInvoker = BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID_OWLWIND_LOOP)
            .SetSortLayer(eEffectSortLayer.Oneshot)
            .SetLoop(true)
            .SetDelay(delayTime)
            .SetRelativePosition(m_TeamData.transform, new Vector3(0, 2.0f, -1.3f))
            .SetOnPlayListener(() =>
            {
                // The loop sound plays at the player's transform position rather than at the
                // target's.
                if (m_LoopSe == 0)
					m_LoopSe = TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.STE_OWLWIND, m_Player.CachedTransform.position);

                // Stopping the start effect here hands the visuals over from the start effect to
                // the loop.
                if(m_SetInvoker != null)
                {
                    BattleEffectManager.Instance.StopEffect(m_SetInvoker);
                }
            })
            .SetOnDestroyListener(() =>
            {
                // Fading starts only if a loop sound was played. The empty callback leaves
                // m_LoopSe unchanged.
                if (m_LoopSe != 0)
                    TorokkoManager.Instance.StartCoroutine(StopLoopSeCoroutine(m_LoopSe, () =>
                    {
                    }));
            })
        );
    }

    protected override void Hide()
    {
        End();
    }
    protected override void End()
    {
        foreach (var invoker in m_Storm_L)
        {
            BattleEffectManager.Instance.ReserveLoopFinish(invoker);
        }
        foreach (var invoker in m_Storm_R)
        {
            BattleEffectManager.Instance.ReserveLoopFinish(invoker);
        }

        // The loop sound is not touched here; its fade begins from the loop effect's destroy
        // listener.
        BattleEffectManager.Instance.ReserveLoopFinish(m_LoopInvoker);

    }

    /// <summary>
    /// Empty, because the loop sound is faded from the loop effect's destroy listener instead.
    /// </summary>
    protected override void OnDestroy()
    {
    }

    IEnumerator StopLoopSeCoroutine(uint seId, System.Action onEnd)
    {
        float volume = SoundManager.GetVolumeSEDirect(seId);
        while (volume > 0.1f) //TORocco効果音で「決定音」が小さくなり、聴こえなくなるため目視で調整
        {
            // Volume drops by 1.0 per second of frame time, so a sound starting at 1.0 is stopped
            // after about 0.9 seconds.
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
}
