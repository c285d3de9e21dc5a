/*
 * Success or miss mark for promotion results. Each Play method stores the finish callback first
 * and then records the trigger. The callback is therefore in place whether the animation ends
 * normally or Skip runs it early.
 */
using UnityEngine;

public class PromotionResultMark : ResultAnimatorMediation
{
    /// <summary>
    /// 成功ステータスへのトランジションに使用するアニメーションキー
    /// </summary>
    private static int SUCCESS_ANIMATION_HASH = Animator.StringToHash("Success");

    /// <summary>
    /// 不合格ステータスへのトランジションに使用するアニメーションキー
    /// </summary>
    private static int MISS_ANIMATION_HASH = Animator.StringToHash("Miss");
    /// <summary>
    /// 合格演出を再生する
    /// </summary>
    /// <param name="onFinished">再生終了時</param>
    public void PlaySuccessAnimation(System.Action onFinished)
    {
        this.m_OnFinishedAnimation = onFinished;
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
