/*
 * Base class for result animations driven by an Animator. Subclasses request a trigger with
 * SetTrigger. Update moves m_Status from Initialized to Reserved, fires the trigger and, once
 * OnFinishedAnimation has run, invokes the stored finish callback a single time. Skip speeds the
 * animator up and runs both callbacks directly, clearing them so they are not invoked again.
 */
using System;
using UnityEngine;

public class ResultAnimatorMediation : MonoBehaviour {

    [SerializeField]
    private Animator m_Animator = null;
    
    /// <summary>
    /// Order matters: OnFinishedAnimation treats every status up to Playing as still running.
    /// </summary>
    protected enum eStatus
    {
        None,
        Initialized,
        Reserved,
        Playing,
        PlayEnd,
        Finished,
    }

    /// <summary>
    /// 現状のステータス
    /// </summary>
    protected eStatus m_Status = eStatus.None;
    
    /// <summary>
    /// 勝利演出再生終了時の処理キャッシュ
    /// オブジェクトは残しておいて、任意のタイミングで再生する
    /// </summary>
    protected Action m_OnFinishedAnimation;
    
    /// <summary>
    /// 印で押されたタイミングの処理のキャッシュ
    /// </summary>
    protected Action m_OnStamped;

    /// <summary>
    /// 無効なHASHコード
    /// </summary>
    protected static readonly int INVALID_PLAY_HASH = Animator.StringToHash("zz8d1");

    /// <summary>
    /// Holds INVALID_PLAY_HASH until SetTrigger records a request.
    /// </summary>
    private int m_PlayHash = INVALID_PLAY_HASH;


    protected virtual void Start()
    {
        // Update does nothing before Start, so a trigger requested earlier waits for the first
        // Update after Start.
        m_Status = eStatus.Initialized;
    }

    void Update()
    {
        switch (m_Status)
        {
            case eStatus.Initialized:
                if (m_PlayHash != INVALID_PLAY_HASH)
                {
                    m_Status = eStatus.Reserved;
                }
                break;

            case eStatus.Reserved:
                // The trigger is set again on every frame the status stays Reserved; only
                // OnFinishedAnimation moves it on.
                m_Animator.SetTrigger(m_PlayHash);
                break;
            
            case eStatus.PlayEnd:
                // The status goes to Finished right after, so this path runs the callback at most
                // once.
                if (m_OnFinishedAnimation != null)
                {
                    m_OnFinishedAnimation.Invoke();
                }
                m_Status = eStatus.Finished;
                break;
        }
    }

    private void OnFinishedAnimation()
    {
        // Calls that arrive at PlayEnd or Finished are ignored.
        if (m_Status <= eStatus.Playing)
        {
            m_Status = eStatus.PlayEnd;
        }
    }
    private void OnStamped()
    {
        if (m_OnStamped != null)
        {
            m_OnStamped.Invoke();
        }
    }
    protected void SetTrigger(int hash)
    {
        this.m_PlayHash = hash;
    }
    public void Skip()
    {
        // A speed of 1000 plays the rest of the clip almost instantly.
        this.m_Animator.speed = 1000;
        
        if (m_OnStamped != null)
        {
            m_OnStamped.Invoke();
            m_OnStamped = null;
        }

        if (m_OnFinishedAnimation != null)
        {
            m_OnFinishedAnimation.Invoke();
            // Cleared after the call, so a later PlayEnd in Update finds nothing to run again.
            m_OnFinishedAnimation = null;
        }
    }
}
