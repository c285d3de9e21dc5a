/*
 * Success or miss mark for battle results. PlaySuccessAnimation also takes an optional callback
 * that runs when OnStamped fires or on Skip. Both Play methods store their callbacks before
 * recording the trigger, which the base class then fires.
 */
using UnityEngine;

public class ResultMark : ResultAnimatorMediation
{
    /// <summary>
    /// 勝利演出アニメーションキー
    /// </summary>
    private static int SUCCESS_ANIMATION_HASH = Animator.StringToHash("Success");
    
    /// <summary>
    /// 不合格演出アニメーションキー
    /// </summary>
    private static int MISS_ANIMATION_HASH = Animator.StringToHash("Miss");
    
    /// <summary>
    /// 勝利演出を演出を再生する
    /// </summary>
    /// <param name="onFinished">再生終了時</param>
    /// <param name="onStamped">印が押された時</param>
    public void PlaySuccessAnimation(System.Action onFinished, System.Action onStamped= null)
    {
        this.m_OnFinishedAnimation = onFinished;
        this.m_OnStamped = onStamped;
        SetTrigger(SUCCESS_ANIMATION_HASH);
    }

    /// <summary>
    /// 不合格演出を再生する
    /// </summary>
    /// <param name="onFinished">再生終了時</param>
    public void PlayMissAnimation(System.Action onFinished)
    {
        this.m_OnFinishedAnimation = onFinished;
        SetTrigger(MISS_ANIMATION_HASH);
    }
}
