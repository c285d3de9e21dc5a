/*
 * Song-area placed-object behaviour. Create starts three looping effects attached to the object
 * along its Z axis and a looping song sound effect. Hide and End both reserve the loop effects to
 * finish and fade the sound out through a coroutine on TorokkoManager. OnDestroy stops that fade
 * and the sound if they are still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;

/// <summary>
/// コマンドオブジェクト 歌エリア（設置オブジェクト）
/// </summary>
public class CommandObject000016 : BaseCommandObjectAction
{
    private const int DrawSongArea = 16000001;
    
    private const int DrawSongAreaCenter = 16000002;
    
    private readonly List<EffectInvoker> mEffectList = new List<EffectInvoker>();
    private Coroutine m_SeEndCoroutine;

    private uint m_SongSe;

    public override bool DoLoadFromResources()
    {
        return false;
    }

    /// <summary>
    /// The keys are the two code constants used in Create. Two of the three effects in Create share
    /// the first entry.
    /// </summary>
    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> result = new Dictionary<int, string>();
        result.Add(DrawSongArea, "ef_drawSong_area");
        result.Add(DrawSongAreaCenter, "ef_drawSong_area2");

        return result;
    }

    /// <summary>
    /// 生成時の処理
    /// </summary>
    /// <param name="target">ターゲットゲームオブジェクト</param>
    /// <param name="position">基準地点</param>
    protected override void Create(GameObject target, Vector3 position)
    {
        // The three effects sit at Z offsets 1.55, -1.41 and -4.37 at height 1.7. Only the middle
        // one uses the centre variant, and it starts 0.2 s later.
        EffectInvoker invoker = BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder()
                .SetCode(DrawSongArea)
                .SetRelativePosition(target.transform, new Vector3( 0f, 1.7f, 1.55f) )
                .SetLoop(true)
        );
        mEffectList.Add(invoker);

        invoker = BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder()
                .SetCode(DrawSongAreaCenter)
                .SetRelativePosition(target.transform, new Vector3(0f, 1.7f, -1.41f))
                .SetLoop(true)
                .SetDelay(0.2f)
        );
        mEffectList.Add(invoker);

        invoker = BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder()
                .SetCode(DrawSongArea)
                .SetRelativePosition(target.transform, new Vector3( 0f, 1.7f, -4.37f))
                .SetLoop(true)
        );
        mEffectList.Add(invoker);

        // The returned sound handle is kept so it can be faded and stopped later. A value of 0 is
        // treated as no sound.
        m_SongSe = TorokkoSound.PlayCommandExecuteSe(CommandID.SONG_PAINT_ID, position);
    }

    /// <summary>
    /// 非表示時の処理
    /// </summary>
    protected override void Hide()
    {
        // Hiding uses the same path as ending.
        End();
    }

    /// <summary>
    /// 終了時の処理
    /// </summary>
    protected override void End()
    {
        for (int i = 0; i < mEffectList.Count; ++i)
        {
            // Each loop is asked to finish rather than being stopped at once. The list is then
            // cleared, so a second End reserves nothing.
            BattleEffectManager.Instance.ReserveLoopFinish(mEffectList[i], null);
        }

        mEffectList.Clear();

        // This guard keeps a second Hide or End from starting another fade while one is tracked.
        if (m_SeEndCoroutine == null)
        {
            m_SeEndCoroutine = SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(StopLoopSeCoroutine(m_SongSe, () =>
            {
                m_SongSe = 0;
                m_SeEndCoroutine = null;
            }));
        }
    }
    
    private IEnumerator StopLoopSeCoroutine(uint seId, Action onEnd)
    {
        // The volume drops by 1 per second of Unity's Time.deltaTime, not battle time. Starting at
        // 1.0, it reaches 0.1 after about 0.9 s, and then the sound is stopped.
        float volume = SoundManager.GetVolumeSEDirect(seId);

        while (volume > 0.1f)
        {
            volume -= Time.deltaTime * 1.0f;
            SoundManager.SetVolumeSEDirect(seId, volume);
            yield return null;
        }
        
        SoundManager.StopSEDirect(seId);

        yield return null;
    }
    
    /// <summary>
    /// 破棄時の処理
    /// </summary>
    protected override void OnDestroy()
    {
        // If the object is destroyed mid-fade, the coroutine is halted so it stops touching the
        // sound, and the sound is stopped directly.
        if (m_SeEndCoroutine != null)
        {
            SingletonMonoBehaviour<TorokkoManager>.Instance.StopCoroutine(m_SeEndCoroutine);
            m_SeEndCoroutine = null;
        }
        
        if (m_SongSe != 0)
        {
            SoundManager.StopSEDirect(m_SongSe);
        }
    }
}
