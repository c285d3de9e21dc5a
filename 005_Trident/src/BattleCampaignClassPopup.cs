/*
 * Shows a campaign class change as an animation. Initialize fills six class images around the
 * starting class and sets its text. Start attaches a receiver to the Animator's object and makes
 * sure the up and down clips carry the text-change and finished events. When showing completes,
 * the wrapped show listener starts PlayAnimation, which waits briefly and then triggers the up or
 * down clip. The clip's events swap the text to the new class and reveal the close button; the
 * skip button speeds the clip through.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityUI;
using UnityEngine.UI;

public class BattleCampaignClassPopup : Popup
{
    /// <summary>
    /// Animation events call methods by name on components of the Animator's object; this receiver
    /// turns those calls into the popup's callbacks.
    /// </summary>
    public class CallbackReceiver : MonoBehaviour
    {
        /// <summary>
        /// These names must match the private methods below, since the events are added with these
        /// strings.
        /// </summary>
        internal static readonly string FINISHED_FUNC_NAME = "OnFinished";

        internal static readonly string CHANGE_TEXT_FUNC_NAME = "OnChangeClassText";

        private Action m_OnFinished;

        private Action m_OnChangeClassText;

        public void Initialize(Action onChangeClassText, Action onFinished)
        {
            this.m_OnChangeClassText = onChangeClassText;
            this.m_OnFinished = onFinished;
        }

        private void OnFinished()
        {
            if (this.m_OnFinished != null)
            {
                this.m_OnFinished();
            }
        }

        private void OnChangeClassText()
        {
            if (this.m_OnChangeClassText != null)
            {
                this.m_OnChangeClassText();
            }
        }
    }

    private static readonly int CLASS_UP_ANIMATION_HASH = Animator.StringToHash("StartClassUp");

    private static readonly int CLASS_DOWN_ANIMATION_HASH = Animator.StringToHash("StartClassDown");

    /// <summary>
    /// Time passed to AddEvent for the text-change event on both clips.
    /// </summary>
    private static readonly float CHANGE_CLASS_TEXT_TIME = 0.5f;

    [SerializeField]
    private Animator m_ClassAnimator;

    [SerializeField]
    private AlphaSplitImage m_BeforeEvenClass;

    [SerializeField]
    private AlphaSplitImage m_BeforeClass;

    [SerializeField]
    private AlphaSplitImage m_CurrentClass;

    [SerializeField]
    private AlphaSplitImage m_NextClass;

    [SerializeField]
    private AlphaSplitImage m_HighlightClass;

    [SerializeField]
    private AlphaSplitImage m_AfterNextClass;

    [SerializeField]
    private Button m_CloseButton;

    [SerializeField]
    private Button m_SkipButton;

    [SerializeField]
    private GameObject m_TapToNextText;

    [SerializeField]
    private Text m_ClassText;

    private BattleCampaignPointData m_CampaignPointData;

    /// <summary>
    /// Set by the finished event or by skip; either one ends the start wait early.
    /// </summary>
    private bool m_IsAnimationFinished;

    [SerializeField]
    private float m_StartWaitTime = 1f;

    /// <summary>
    /// Zero durations remove the timed open and close transition for this popup.
    /// </summary>
    public override float ClosingDuration
    {
        get
        {
            return 0f;
        }
    }

    public override float OpeningDuration
    {
        get
        {
            return 0f;
        }
    }

    private void Start()
    {
        // Each clip is looked up by name; a missing clip is skipped and gets no events added here.
        AnimationClip classUpClip = AnimationUtility.GetAnimationClip(this.m_ClassAnimator, "BattleCampaignClassUp");
        if (classUpClip != null)
        {
            BattleCampaignClassPopup.CallbackReceiver callbackReceiver = this.m_ClassAnimator.gameObject.AddComponent<BattleCampaignClassPopup.CallbackReceiver>();
            callbackReceiver.Initialize(new Action(this.OnChangeClassText), new Action(this.OnAnimationFinished));
            // Events are only added when the clip has none with that function name, so an event
            // already on the clip is not added twice.
            if (UtilList.Find<AnimationEvent, string>(classUpClip.events, BattleCampaignClassPopup.CallbackReceiver.FINISHED_FUNC_NAME, delegate(AnimationEvent e, string funcName)
            {
                return funcName.Equals(e.functionName);
            }) == null)
            {
                AnimationUtility.AddEventOnFinished(classUpClip, BattleCampaignClassPopup.CallbackReceiver.FINISHED_FUNC_NAME);
            }
            if (UtilList.Find<AnimationEvent, string>(classUpClip.events, BattleCampaignClassPopup.CallbackReceiver.CHANGE_TEXT_FUNC_NAME, delegate(AnimationEvent e, string funcName)
            {
                return funcName.Equals(e.functionName);
            }) == null)
            {
                AnimationUtility.AddEvent(classUpClip, BattleCampaignClassPopup.CallbackReceiver.CHANGE_TEXT_FUNC_NAME, BattleCampaignClassPopup.CHANGE_CLASS_TEXT_TIME);
            }
        }
        AnimationClip classDownClip = AnimationUtility.GetAnimationClip(this.m_ClassAnimator, "BattleCampaignClassDown");
        if (classDownClip != null)
        {
            BattleCampaignClassPopup.CallbackReceiver callbackReceiver = this.m_ClassAnimator.gameObject.AddComponent<BattleCampaignClassPopup.CallbackReceiver>();
            callbackReceiver.Initialize(new Action(this.OnChangeClassText), new Action(this.OnAnimationFinished));
            if (UtilList.Find<AnimationEvent, string>(classDownClip.events, BattleCampaignClassPopup.CallbackReceiver.FINISHED_FUNC_NAME, delegate(AnimationEvent e, string funcName)
            {
                return funcName.Equals(e.functionName);
            }) == null)
            {
                AnimationUtility.AddEventOnFinished(classDownClip, BattleCampaignClassPopup.CallbackReceiver.FINISHED_FUNC_NAME);
            }
            if (UtilList.Find<AnimationEvent, string>(classDownClip.events, BattleCampaignClassPopup.CallbackReceiver.CHANGE_TEXT_FUNC_NAME, delegate(AnimationEvent e, string funcName)
            {
                return funcName.Equals(e.functionName);
            }) == null)
            {
                AnimationUtility.AddEvent(classDownClip, BattleCampaignClassPopup.CallbackReceiver.CHANGE_TEXT_FUNC_NAME, BattleCampaignClassPopup.CHANGE_CLASS_TEXT_TIME);
            }
        }
    }

    /// <summary>
    /// Lower neighbours are clamped at 0 because uint subtraction would wrap. For class 3 the six
    /// images get 5, 4, 3, 2, 2 and 1; for class 0 or 1 both lower slots get 0.
    /// </summary>
    public void Initialize(BattleCampaignPointData data)
    {
        this.m_CampaignPointData = data;
        uint beforeClass = data.beforeClass;
        uint upperClass = beforeClass + 1u;
        uint topClass = upperClass + 1u;
        uint lowerClass = ((beforeClass != 0u) ? (beforeClass - 1u) : 0u);
        uint bottomClass = ((lowerClass != 0u) ? (lowerClass - 1u) : 0u);
        this.SetClassSprite(this.m_BeforeEvenClass, topClass);
        this.SetClassSprite(this.m_BeforeClass, upperClass);
        this.SetClassSprite(this.m_CurrentClass, beforeClass);
        this.SetClassSprite(this.m_NextClass, lowerClass);
        this.SetClassSprite(this.m_HighlightClass, lowerClass);
        this.SetClassSprite(this.m_AfterNextClass, bottomClass);
        this.m_HighlightClass.gameObject.SetActive(true);
        this.SetClassText(beforeClass);
    }

    /// <summary>
    /// Images whose class has no letter are hidden; the others load a sprite named from the class
    /// prefix plus the letter.
    /// </summary>
    private void SetClassSprite(AlphaSplitImage image, uint classKind)
    {
        string classLetter = BattleCampaignPointData.GetClassLetter(classKind);
        if (string.IsNullOrEmpty(classLetter))
        {
            image.gameObject.SetActive(false);
        }
        else
        {
            image.gameObject.SetActive(true);
            image.SetSprite(TorokkoConst.CLASS_SPRITE_PREFIX + classLetter, false);
        }
    }

    /// <summary>
    /// Runs from the clip's text-change event, switching the label from the before class to the
    /// after class mid-animation.
    /// </summary>
    private void OnChangeClassText()
    {
        uint afterClass = this.m_CampaignPointData.afterClass;
        this.SetClassText(afterClass);
    }

    private void SetClassText(uint classKind)
    {
        this.m_ClassText.text = BattleCampaignPointData.GetClassLetter(classKind) + TextGetter.Get("Common_Class");
        Debug.LogWarning("set class:" + classKind);
    }

    private IEnumerator PlayAnimation()
    {
        float elapsedTime = 0f;
        // Waits up to m_StartWaitTime seconds of TimeManager time, or less if skip was pressed
        // first.
        while (elapsedTime < this.m_StartWaitTime && !this.m_IsAnimationFinished)
        {
            yield return null;
            elapsedTime += TimeManager.deltaTime;
        }
        // Rebind resets the Animator before the trigger so the clip starts from its initial state.
        this.m_ClassAnimator.Rebind();
        // Equal points count as a class up.
        if (this.m_CampaignPointData.beforePoint <= this.m_CampaignPointData.afterPoint)
        {
            this.m_ClassAnimator.SetTrigger(BattleCampaignClassPopup.CLASS_UP_ANIMATION_HASH);
        }
        else
        {
            this.m_ClassAnimator.SetTrigger(BattleCampaignClassPopup.CLASS_DOWN_ANIMATION_HASH);
        }
    }

    /// <summary>
    /// Finished-event handler: swaps skip for close and shows the tap prompt.
    /// </summary>
    private void OnAnimationFinished()
    {
        this.m_CloseButton.gameObject.SetActive(true);
        this.m_SkipButton.gameObject.SetActive(false);
        this.m_TapToNextText.SetActive(true);
        this.m_IsAnimationFinished = true;
    }

    public void OnClickSkipButton()
    {
        // At this speed the running clip reaches its end almost at once. If skip is pressed during
        // the start wait, the trigger still fires afterwards at the same speed.
        this.m_ClassAnimator.speed = 100000f;
        this.m_IsAnimationFinished = true;
    }

    public override void Show()
    {
        // Points the inherited dialog transform at the popup itself, so the base show code scales
        // and fades the whole popup. The buttons start in their pre-animation state.
        this.m_Dialog = base.transform;
        this.m_CloseButton.gameObject.SetActive(false);
        this.m_SkipButton.gameObject.SetActive(true);
        this.m_TapToNextText.SetActive(false);
        base.Show();
    }

    public override void SetOnShowListener(Action<Dialog> onShowListener)
    {
        // Wraps the caller's listener so the class animation starts first when showing completes.
        base.SetOnShowListener(delegate(Dialog d)
        {
            this.OnPostShow();
            if (onShowListener != null)
            {
                onShowListener(d);
            }
        });
    }

    public void OnPostShow()
    {
        base.StartCoroutine(this.PlayAnimation());
    }
}
