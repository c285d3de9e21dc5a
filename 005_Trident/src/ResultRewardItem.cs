/*
 * Shows one reward on the result screen as an icon with a count, or as a name-only panel when the
 * icon component calls back for a missing image, and runs a one-shot "get" animation that reports
 * its end. Either Initialize overload resets the state to Initialized, fills the count text and
 * hands the icon component a fallback method. PlayGetAnimation fires the Get trigger and stores
 * the caller's callback. The clip event added in Start calls OnFinishedAnimation, which sets
 * OnFinish. The next Update then runs the callback once and sets Finished, while SkipAnimation
 * runs the callback immediately instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 報酬アイテム
/// </summary>
public class ResultRewardItem : MonoBehaviour
{
    //===================================================
    // 定数
    //===================================================

    /// <summary>
    /// 輝きアニメーションのスケール
    /// </summary>
    private const float GLITTER_SCALE = 100f;

    /// <summary>
    /// アニメーションの名前
    /// </summary>
    private static readonly string ANIMATION_GET_REWARD_NAME = "GetRewardItem";
    /// <summary>
    /// アニメーションのプロパティ名
    /// </summary>
    private static readonly int ANIMATION_TRIGGER_GET = Animator.StringToHash("Get");


    /// <summary>
    /// アニメーションの状態.
    /// </summary>
    private enum eAnimStatus
    {
        /// <summary>
        /// Status moves Initialized → Playing → OnFinish → Finished; only OnFinish is acted on, by
        /// Update, which turns it into Finished after running the stored callback.
        /// </summary>
        None = 0,
        Initialized,
        Playing,
        OnFinish,
        Finished,
    }


    //===================================================
    // private 変数
    //===================================================
    [SerializeField]
    private Animator m_Animation;
    [SerializeField]
    private ItemIconComponent m_IconComponent;
    [SerializeField]
    private GameObject m_RootItem;
    [SerializeField]
    private GameObject m_RootNoItemImage;
    [SerializeField]
    private Text m_RewardNameText;
    [SerializeField]
    private Text m_RewardCountText;

    /// <summary>
    /// 終了コールバック
    /// </summary>
    private Action m_OnFinished = null;

    /// <summary>
    ///表示するリソースマネージャー
    /// </summary>
    private IconResource m_IconResource = null;

    /// <summary>
    /// Caller's load callback from the latest Initialize, forwarded by OnLoadedIcon when the
    /// IconResource reports a finished load.
    /// </summary>
    private Action m_OnLoadedIcon;

    /// <summary>
    /// Set only by the RewardData overload, so Data and NoIconImage keep whatever it held before
    /// when the NewRewardData overload is used.
    /// </summary>
    private RewardData m_RewardData;

    private NewRewardData m_NewRewardData;

    /// <summary>
    /// アニメーションの状態.
    /// </summary>
    private ResultRewardItem.eAnimStatus m_Status;

    /// <summary>
    /// 輝いているアニメーション
    /// </summary>
    private Animator m_GlitterAnimator;

    /// <summary>
    /// アニメーションが終了が終了したかどうか.
    /// </summary>
    public bool IsAnimationFinished { get { return this.m_Status == eAnimStatus.Finished; } }

    /// <summary>
    /// 報酬データ.
    /// </summary>
    public RewardData Data { get { return this.m_RewardData; } }

    /// <summary>
    /// 自分の RectTransform を保持します.
    /// </summary>
    public RectTransform CachedTransform { get; private set; }

    /// <summary>
    /// Awake で必要なものを取得.
    /// </summary>
    private void Awake()
    {
        // Transform を取得しておく
        if (this.CachedTransform == null)
            this.CachedTransform = this.GetRectTransform();
    }


    /// <summary>
    /// 開始を行います
    /// </summary>
    private void Start()
    {
        // Without an Animator no end event is added, so the status can reach Finished only through
        // SkipAnimation followed by Update.
        if (m_Animation != null)
        {
            // 獲得確定アニメーションに終了コールバック追加
            RuntimeAnimatorController controller = m_Animation.runtimeAnimatorController;
            // Looks up the get-clip by name among the controller's clips; if no clip has that
            // name, nothing is added and only SkipAnimation can finish the item.
            AnimationClip clip = controller.animationClips.Find(ANIMATION_GET_REWARD_NAME, (anim, animName) => { return anim.name.Equals(animName); });
            if (clip != null)
            {
                AnimationEvent findEvent = clip.events.Find("OnFinishedAnimation", (e, funcName) => { return e.functionName.Equals(funcName); });
                // The Find check stops a second OnFinishedAnimation event from being added when
                // the clip already has one, for example from another item using the same
                // controller.
                if (findEvent == null)
                {
                    // The event sits at clip.length, so it fires when the clip reaches its last
                    // frame.
                    AnimationUtility.AddEvent(clip, "OnFinishedAnimation", clip.length);
                }
            }
        }
    }

    /// <summary>
    /// 更新を行います
    /// </summary>
    private void Update()
    {
        // The callback is run here instead of inside the animation event. As a result it fires on
        // the next frame's Update after the event, and only once, because it is cleared straight
        // after the call.
        switch (this.m_Status)
        {
            case eAnimStatus.OnFinish:
                {
                    if (this.m_OnFinished != null)
                    {
                        this.m_OnFinished();
                        this.m_OnFinished = null;
                    }
                    // Finished is final: OnFinishedAnimation and SkipAnimation both leave it
                    // unchanged, so IsAnimationFinished stays true until the next Initialize.
                    this.m_Status = eAnimStatus.Finished;
                    break;
                }
            default: { break; }
        }
    }

    /// <summary>
    /// 破棄されたとき
    /// </summary>
    private void OnDestroy()
    {
        // Releases the icon resource created on the first Initialize; items that were never
        // initialized have none to release.
        if (this.m_IconResource != null)
        {
            this.m_IconResource.Release();
        }
    }

    /// <summary>
    /// 初期化を行います
    /// </summary>
    public void Initialize(RewardData rewardData, Action onLoadedIcon = null, bool isDisplayCount = true)
    {
        this.m_RewardData = rewardData;
        this.m_OnLoadedIcon = onLoadedIcon;
        // Resetting the status lets a finished item be reused: IsAnimationFinished reads false
        // again after re-initialization.
        this.m_Status = eAnimStatus.Initialized;
        this.m_RootItem.SetActive(true);
        this.m_RootNoItemImage.SetActive(false);

        // The IconResource is created once per item and kept across later Initialize calls; its
        // load callback is OnLoadedIcon, which forwards to the newest m_OnLoadedIcon.
        if (this.m_IconResource == null)
        {
            this.m_IconResource = new IconResource(11u, this, this.OnLoadedIcon, this.gameObject);
        }

        if (this.m_RewardData != null)
        {
            if (isDisplayCount)
            {
                // The localized template gets the count as argument {0}; for example, rewardCount
                // 5 puts 5 wherever the template has {0}.
                this.m_RewardCountText.text = string.Format(TextGetter.Get("Battle_Result_Mission_Reward_Count"), this.m_RewardData.rewardCount);
            }
            else
            {
                this.m_RewardCountText.text = string.Empty;
            }

            // NoIconImage is handed over as a callback; when called it hides the icon root and
            // shows the reward name instead.
            this.m_IconComponent.Initialize(
                this.m_RewardData,
                NoIconImage,
                false,
                null
                );
        }
        else
        {
            // With null data only the count is cleared; the icon component keeps whatever it
            // showed before.
            this.m_RewardCountText.text = string.Empty;
        }

        // Also cached here because Initialize can run before Awake, for example on an object that
        // has not yet been active.
        if (this.CachedTransform == null)
            this.CachedTransform = this.GetRectTransform();

        // 輝き初期化
        this.m_GlitterAnimator = null;
    }

    /// <summary>
    /// 初期化を行います
    /// </summary>
    public void Initialize(NewRewardData rewardData, Action onLoadedIcon = null, bool isDisplayCount = true)
    {
        this.m_NewRewardData = rewardData;
        this.m_OnLoadedIcon = onLoadedIcon;
        this.m_Status = eAnimStatus.Initialized;
        this.m_RootItem.SetActive(true);
        this.m_RootNoItemImage.SetActive(false);

        if (this.m_IconResource == null)
        {
            this.m_IconResource = new IconResource(11u, this, this.OnLoadedIcon, this.gameObject);
        }

        if (this.m_NewRewardData != null)
        {
            if (isDisplayCount)
            {
                this.m_RewardCountText.text = string.Format(TextGetter.Get("Battle_Result_Mission_Reward_Count"), this.m_NewRewardData.RewardCount);
            }
            else
            {
                this.m_RewardCountText.text = string.Empty;
            }

            this.m_IconComponent.Initialize(
                this.m_NewRewardData,
                NewNoIconImage,
                false,
                null
                );
        }
        else
        {
            this.m_RewardCountText.text = string.Empty;
        }

        if (this.CachedTransform == null)
            this.CachedTransform = this.GetRectTransform();

        // 輝き初期化
        this.m_GlitterAnimator = null;
    }

    /// <summary>
    /// 輝き設定
    /// </summary>
    public void SetGlitter(Animator openGlitter, float scale = GLITTER_SCALE)
    {
        // Passing null clears the glitter; OnPlayGlitter then does nothing.
        this.m_GlitterAnimator = openGlitter;
        float workScale = scale;

        if (this.m_GlitterAnimator != null)
        {
            // Kept hidden until OnPlayGlitter turns it on.
            this.m_GlitterAnimator.gameObject.SetActive(false);

            Transform glitterTransform = this.m_GlitterAnimator.transform;
            // worldPositionStays false keeps the glitter's local position and rotation relative to
            // this item rather than its world placement.
            glitterTransform.SetParent(this.transform, false);
            // The default scale is GLITTER_SCALE (100) unless the caller passes another value.
            glitterTransform.SetScale(workScale);
        }
    }

    /// <summary>
    /// 獲得アニメーションを再生を行います
    /// </summary>
    public void PlayGetAnimation(Action onFinished = null)
    {
        // Replaces any callback from an earlier call; requires m_Animation to be assigned, since
        // the trigger is set on it unconditionally.
        this.m_OnFinished = onFinished;
        this.m_Status = eAnimStatus.Playing;
        this.m_Animation.SetTrigger(ANIMATION_TRIGGER_GET);
    }
    /// <summary>
    /// アニメーションをスキップを行います
    /// </summary>
    public void SkipAnimation()
    {
        // When the item is already Finished the status is left alone. Otherwise it becomes
        // OnFinish, and the next Update sees the cleared callback and only sets Finished.
        if (this.m_Status != eAnimStatus.Finished)
        {
            this.m_Status = eAnimStatus.OnFinish;
        }
        if (this.m_OnFinished != null)
        {
            // Runs at once, so a skip reports completion in the same frame; clearing it keeps
            // Update and the later animation event from running it again.
            this.m_OnFinished();
            this.m_OnFinished = null;
        }
    }
    /// <summary>
    /// 再生終了時に呼ばれるコールバック
    /// </summary>
    private void OnFinishedAnimation()
    {
        // Reached through the clip event added in Start; the guard keeps a late event after a skip
        // from moving Finished back to OnFinish.
        if (this.m_Status != eAnimStatus.Finished)
        {
            this.m_Status = eAnimStatus.OnFinish;
        }
    }


    /// <summary>
    /// 輝き再生時に呼ばれるコールバック
    /// </summary>
    private void OnPlayGlitter()
    {
        // Turns on the glitter hidden by SetGlitter; does nothing if no glitter was set since the
        // last Initialize.
        if (this.m_GlitterAnimator != null)
        {
            this.m_GlitterAnimator.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 画像なしにする
    /// </summary>
    private void NoIconImage()
    {
        // Swaps the item root for the name-only panel.
        this.m_RootItem.SetActive(false);
        this.m_RootNoItemImage.SetActive(true);

        if (m_RewardData != null)
        {
            // Takes the name from the RewardData fields; an item set up through the NewRewardData
            // overload uses NewNoIconImage instead.
            this.m_RewardNameText.text = RewardData.GetRewardNameOnly(m_RewardData.rewardKind, m_RewardData.rewardId);
        }
        else
        {
            this.m_RewardNameText.text = string.Empty;
        }
    }

    /// <summary>
    /// 画像なしにする(新ver)
    /// </summary>
    private void NewNoIconImage()
    {
        this.m_RootItem.SetActive(false);
        this.m_RootNoItemImage.SetActive(true);

        if (m_NewRewardData != null)
        {
            this.m_RewardNameText.text = NewRewardData.GetRewardNameOnly(m_NewRewardData.RewardKind, m_NewRewardData.RewardId);
        }
        else
        {
            this.m_RewardNameText.text = string.Empty;
        }
    }

    /// <summary>
    /// リソースロード成功時
    /// </summary>
    private void OnLoadedIcon()
    {
        if (m_OnLoadedIcon != null)
        {
            m_OnLoadedIcon();
        }
    }

    /// <summary>
    /// グレーにする.
    /// </summary>
    public void SetIconDisableColor()
    {
        this.m_IconComponent.SetIconDisableColor();
    }

    /// <summary>
    /// 通常カラーに戻す.
    /// </summary>
    public void SetIconDefaultColor()
    {
        this.m_IconComponent.SetIconDefaultColor();
    }
}
