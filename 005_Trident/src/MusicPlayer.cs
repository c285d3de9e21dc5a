/*
 * Wraps one CriAtomSource on behalf of Music. Initialize must run before Play: it stores the
 * owner, cue, sheet and volume. Play starts a coroutine that waits while the owner's bind is Set,
 * waits out the delay, and then plays the cue. The effective volume is always mVolume ×
 * mVolumeRate. The end callback runs once through CalcCallback, triggered by Update on PlayEnd, by
 * Stop, or by OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    public enum eState
    {
        Init,
        Play,
        Stop,
        Pause,
        FadeOut,
        FadeIn
    }

    [SerializeField]
    private CriAtomSource mAtomSource;
    private Music mParent;
    private string mCue;
    private SoundManager.PlayEnd mEndCallback;
    private bool isPlayStart;

    /// <summary>
    /// Written by Music to drive crossfades; nothing in this class changes it.
    /// </summary>
    public eState state = eState.Init;
    private float mVolume = 1.0f;
    private float mVolumeRate = 1.0f;

    //-----------------------------
    // property
    //-----------------------------
    public string cue { get { return mCue; } }
    /// <summary>
    /// Reports Stop when no source is attached yet, so Music can poll it safely.
    /// </summary>
    public CriAtomSource.Status status
    {
        get
        {
            if (null == mAtomSource)
            {
                return CriAtomSource.Status.Stop;
            }
            return mAtomSource.status;
        }
    }
    public bool loop
    {
        get
        {
            if (null == mAtomSource)
            {
                return false;
            }
            return mAtomSource.loop;
        }
    }

    //---------------------------------------------
    // MonoBehaviourParams
    //---------------------------------------------
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // The serialized source is cleared here, and Initialize fetches it again with
        // GetComponent.
        mParent = null;
        mCue = string.Empty;
        mAtomSource = null;
        mEndCallback = null;
    }

    private void Update()
    {
        if (mEndCallback != null)
        {
            // isPlayStart prevents a PlayEnd status left from before the coroutine started from
            // firing the callback early.
            if (mAtomSource.status == CriAtomSource.Status.PlayEnd)
            {
                if (isPlayStart)
                {
                    CalcCallback();
                }
            }
        }
    }

    private void OnDestroy()
    {
        CalcCallback();
    }

    public void Initialize(Music music, string cue, string sheet, float volume = 1.0f, float volumeRate = 1.0f)
    {
        mParent = music;
        mCue = cue;
        mVolume = volume;
        mVolumeRate = volumeRate;

        if (mAtomSource == null)
        {
            mAtomSource = gameObject.GetComponent<CriAtomSource>();
        }

        mAtomSource.cueSheet = sheet;
        mAtomSource.volume = volume * volumeRate;
    }

    public void Play(bool isLoop)
    {
        Play(isLoop, null, 0);
    }

    public void Play(bool isLoop, SoundManager.PlayEnd _callback, float _delay)
    {
        isPlayStart = false;

        if (_callback != null)
        {
            mEndCallback = _callback;
        }

        StartCoroutine(PlayCoroutine(isLoop, _delay));
    }

    private IEnumerator PlayCoroutine(bool _isLoop, float _delay)
    {
        // Uses wall-clock time, so the delay ignores Time.timeScale and counts the bind wait too.
        System.DateTime startTime = System.DateTime.Now;

        // Prepareが終わってたら飛ばす
        while(mParent.bindState == Music.BindState.Set) yield return null;

        // ディレイ計算
        System.TimeSpan timeSpan = System.DateTime.Now - startTime;
        while (timeSpan.TotalSeconds < _delay)
        {
            yield return null;
            timeSpan = System.DateTime.Now - startTime;
        }

        // Loop is set on the source right before playing the cue.
        mAtomSource.loop = _isLoop;
        mAtomSource.Play(mCue);

        isPlayStart = true;
    }

    // 再生中のBGMを指定したBGMに変更する
    public void Change(string cue, bool isLoop = false)
    {
        mAtomSource.Stop();
        mCue = cue;
        StartCoroutine(PlayCoroutine(isLoop, 0));
    }

    public void Stop()
    {
        if (mAtomSource.status == CriAtomSource.Status.Playing)
        {
            mAtomSource.Stop();
            CalcCallback();
        }
    }

    public void Pause()
    {
        if (mAtomSource.status == CriAtomSource.Status.Playing)
        {
            mAtomSource.Pause(true);
        }
    }

    public void Resume()
    {
        if (mAtomSource.status == CriAtomSource.Status.Playing)
        {
            mAtomSource.Pause(false);
        }
    }

    public void SetVolume(float volume)
    {
        mVolume = volume;
        // Stores the base volume and applies it multiplied by the current rate.
        mAtomSource.volume = mVolume * mVolumeRate;
    }

    public float GetVolume()
    {
        return mAtomSource.volume;
    }

    public void SetVolumeRate(float volumeRate)
    {
        // Keeps the base volume and reapplies it with the new rate.
        mVolumeRate = volumeRate;
        mAtomSource.volume = mVolume * mVolumeRate;
    }

    public void Pitch(float pitch)
    {
        mAtomSource.pitch = pitch;
    }

    //---------------------------------------------
    void CalcCallback()
    {
        if (mEndCallback != null)
        {
            // Cleared after the call so the callback runs at most once.
            mEndCallback();
            mEndCallback = null;
        }
    }
}
