/*
 * Shows the pass or fail banner for a promotion exam. Each Play method stores the finish callback,
 * swaps the image to the matching sprite and records the trigger. The base class then fires that
 * trigger from Update.
 */
using UnityEngine;
using UnityUI;


public class PromotionExamResultText : ResultAnimatorMediation
{
    #region SerializeField

    [SerializeField]
    private AlphaSplitImage m_Image = null;

    #endregion

    /// <summary>アニメーター遷移時に使用するハッシュキー</summary>
    private static readonly int EXAM_PASS_TRIGGER = Animator.StringToHash("Pass");
    /// <summary>アニメーター遷移時に使用するハッシュキー</summary>
    private static readonly int EXAM_FAILED_TRIGGER = Animator.StringToHash("Failed");

    public void PlayPass(System.Action onFinished)
    {
        //遷移後の処理を保存
        this.m_OnFinishedAnimation = onFinished;

        //合格時の画像に変更
        m_Image.SetSprite("mark_passed", true);

        //指定ステータスへ遷移
        SetTrigger(EXAM_PASS_TRIGGER);
    }

    public void PlayFailed(System.Action onFinished)
    {
        //遷移後の処理を保存
        this.m_OnFinishedAnimation = onFinished;

        //不合格時の画像に変更
        m_Image.SetSprite("mark_failed", true);

        //指定ステータスへ遷移
        SetTrigger(EXAM_FAILED_TRIGGER);
    }
}
