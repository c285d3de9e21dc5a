/*
 * Shows one mission row on the battle result screen (mission text, reward icon, name and count)
 * and plays its success animation through an Animator. Awake builds an icon resource whose
 * callbacks either rebuild the reward icon from the current mission data or switch to the
 * text-only display. Start makes sure the Animator's GameObject has a CallbackReceiver and that
 * the "Success" clip has an "OnFinished" event, so the end of the clip reaches
 * OnFinishedAnimation. Initialize must run before PlayAnimation, and PlayAnimation fires the Start
 * trigger at most once per Initialize.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 依頼の各達成Info.
/// </summary>
public class BattleResultMissionListItem : MonoBehaviour
{
    //// Inspectorで設定するもの ////

    [SerializeField]
    private Text m_MissionText;
    [SerializeField]
    private ItemIconComponent m_RewardIconComponent;
    [SerializeField]
    private Text m_RewardNameText;

    [SerializeField]
    private Text m_RewardText;

    [SerializeField]
    private Text m_RewardCountText;

    [SerializeField]
    private GameObject m_RootNoImageText;

    [Header("---Success Animation---")]
    [SerializeField]
    private Transform m_SuccessTrans;

    [SerializeField]
    private Graphic m_AnimationTarget;
    /// <summary>
    /// Start and end values that PlaySuccessAnimation blends between for m_SuccessTrans's scale and
    /// m_AnimationTarget's color.
    /// </summary>
    [SerializeField]
    private Vector3 m_StartScale;
    [SerializeField]
    private Vector3 m_EndScale = new Vector3(1.0f, 1.0f, 1.0f);
    [SerializeField]
    private Color m_StartColor;
    [SerializeField]
    private Color m_EndColor = new Color32(255, 255, 255, 149);
    [SerializeField]
    private float m_AnimationTime = 0.2f;

    [SerializeField]
    private Animator m_Animator;

    private ResultMissionData m_MissionData = null;

    private bool m_SkipAnimationFlag;
    private Action m_OnFinishedAnimation;

    private IconResource m_IconResource;

    /// <summary>
    /// Trigger hashes are computed once and shared by every row, which avoids hashing the string on
    /// each SetTrigger call.
    /// </summary>
    private static readonly int ANIMATION_TRIGGER_HASH = Animator.StringToHash("Start");
    private static readonly int ANIMATION_CLEARED_TRIGGER_HASH = Animator.StringToHash("AlreadySuccessed");

    /// <summary>
    /// Set by PlayAnimation and cleared by Initialize, so calling PlayAnimation again before the
    /// next Initialize does not restart the animation.
    /// </summary>
    private bool m_IsAnimationed;

    // ===============================================

    private void Awake()
    {
        // The first callback rebuilds the reward icon from m_MissionData and the second falls back
        // to SetNoIcon. Both read the mission data, so they rely on Initialize having set it.
        m_IconResource = new IconResource(
            3,
            this,
            () => {
                m_RewardIconComponent.Initialize(
                    new RewardData(m_MissionData.rewardKind, m_MissionData.rewardId, m_MissionData.rewardCount,m_MissionData.rewardImg),
                    SetNoIcon,
                    false,
                    null
                );
            }, 
            SetNoIcon, 
            this.gameObject);
    }

    private void Start()
    {
        // An existing receiver is reused and only added if missing, so one Animator object never
        // carries two receivers. Initialize then replaces its callback.
        var receiver = m_Animator.gameObject.GetComponent<CallbackReceiver>();
        if (receiver == null)
        {
            receiver = m_Animator.gameObject.AddComponent<CallbackReceiver>();
        }

        receiver.Initialize(OnFinishedAnimation);

        var sucecssAnimationClip = AnimationUtility.GetAnimationClip(m_Animator, "Success");
        if (sucecssAnimationClip != null)
        {
            // Checking for an existing "OnFinished" event before adding one keeps the event from
            // being added more than once when Start runs again on the same clip.
            var onFinishEvent = UtilList.Find(sucecssAnimationClip.events, "OnFinished", (AnimationEvent e, string funcName) =>
            {
                return funcName.Equals(e.functionName);
            });

            if (onFinishEvent == null)
            {
                AnimationUtility.AddEventOnFinished(sucecssAnimationClip, "OnFinished");
            }
        }

    }

    private void OnDestroy()
    {
        // Frees the icon resource created in Awake when the row is destroyed.
        m_IconResource.Release();
    }


    // ===============================================


    public void Initialize(ResultMissionData data)
    {
        m_MissionData = data;
        m_SkipAnimationFlag = false;
        m_IsAnimationed = false;

        // Already-cleared missions get the AlreadySuccessed trigger right away, so they show the
        // cleared state without waiting for PlayAnimation.
        if (m_MissionData.clearKind == ResultMissionData.eClearKind.AlreadyCleared)
        {
            m_Animator.SetTrigger(ANIMATION_CLEARED_TRIGGER_HASH);
        }

        m_RewardIconComponent.gameObject.SetActive(true);
        m_MissionText.text = m_MissionData.description;
        // Hidden again here because an earlier SetNoIcon on a reused row may have left it visible.
        m_RootNoImageText.SetActive(false);

        // A rewardId of 0 means no reward: the icon and name are hidden and the reward text shows
        // the Common_Hyphen string.
        if (m_MissionData.rewardId  == 0)
        {
            m_RewardIconComponent.gameObject.SetActive(false);

            m_RewardNameText.gameObject.SetActive(false);
            m_RewardText.text = TextGetter.Get("Common_Hyphen");
        }
        else
        {
            m_RewardIconComponent.gameObject.SetActive(true);
            m_RewardCountText.text = m_MissionData.rewardCount.ToString();
            m_RewardText.text = RewardData.GetRewardName(m_MissionData.rewardKind, m_MissionData.rewardId, (uint)m_MissionData.rewardCount);

            // SetNoIcon is passed as the fallback in case the icon cannot be shown.
            m_RewardIconComponent.Initialize(new RewardData(m_MissionData.rewardKind, m_MissionData.rewardId, m_MissionData.rewardCount, m_MissionData.rewardImg), SetNoIcon, false, null);
        }
    }

    /// <summary>
    /// アイコンを使わない表示に変更
    /// </summary>
    public void SetNoIcon()
    {
        // Switches to text-only mode, naming the reward from its kind and id without the count.
        m_RewardIconComponent.gameObject.SetActive(false);
        m_RootNoImageText.SetActive(true);
        m_RewardNameText.text = RewardData.GetRewardNameOnly(m_MissionData.rewardKind, m_MissionData.rewardId);
    }

    public void SkipAnimation()
    {
        // Only the loop in PlaySuccessAnimation reads this flag. It ends the loop early and snaps
        // to the final state. Initialize resets it.
        m_SkipAnimationFlag = true;
    }

    public void PlayAnimation(Action onFinishedAnimation = null)
    {
        // The callback is replaced even when the animation has already played, so the next
        // OnFinished event from the clip calls the newest callback.
        m_OnFinishedAnimation = onFinishedAnimation;

        if (!m_IsAnimationed)
        {
            m_IsAnimationed = true;

            // Rebind returns the Animator to its default state, so the Start trigger plays from
            // the beginning.
            m_Animator.Rebind();
            m_Animator.SetTrigger(ANIMATION_TRIGGER_HASH);
        }
    }

    private void OnFinishedAnimation()
    {
        if (m_OnFinishedAnimation != null)
        {
            m_OnFinishedAnimation();
        }
    }


    // ==============================

    private IEnumerator PlaySuccessAnimation(Action onFinishedAnimation)
    {
        // 達成時のアニメーションがゴチャゴチャする可能性があるので以下のように直書き

        Action<float> targetAnim = (rate) =>
        {
            // Squaring the rate eases in; for example, a rate of 0.5 becomes 0.25, so the color
            // and scale move only a quarter of the way to their end values.
            rate = rate * rate;

            m_AnimationTarget.color = rate * m_EndColor + (1.0f - rate) * m_StartColor;
            m_SuccessTrans.localScale = rate * m_EndScale + (1.0f - rate) * m_StartScale;
        };

        targetAnim(0.0f);

        var elapsedTime = 0.0f;
        while (elapsedTime < m_AnimationTime && !m_SkipAnimationFlag)
        {
            yield return null;

            var rate = elapsedTime / m_AnimationTime;
            targetAnim(rate);

            elapsedTime += TimeManager.deltaTime;
        }

        // The end state is always applied, whether the loop timed out or was skipped.
        targetAnim(1.0f);

        if (onFinishedAnimation != null)
        {
            onFinishedAnimation();
        }
    }

    /// <summary>
    /// Animator遷移のコールバック受け取り用コンポーネント
    /// </summary>
    public class CallbackReceiver : MonoBehaviour
    {
        //// private ////

        /// <summary>
        /// Animator遷移完了コールバック.
        /// </summary>
        private Action m_OnFinished = null;

        // ===============================================

        public void Initialize(Action onFinished)
        {
            m_OnFinished = onFinished;
        }

        // コールバック ====================

        /// <summary>
        /// アニメーション完了のコールバック.
        /// </summary>
        private void OnFinished()
        {
            // Animation events call methods by name on components of the Animator's GameObject,
            // which is how this private method is reached.
            if (m_OnFinished != null)
            {
                m_OnFinished();
            }
        }
    }
}
