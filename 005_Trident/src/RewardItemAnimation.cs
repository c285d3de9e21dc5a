/*
 * Shows a reward icon and count and plays a legacy Animation clip, "ResultGetAnimation", at 1.1×
 * speed, then reports its end. Initialize sets up the count text and the icon component, which is
 * given a sprite getter from an IconResource and NoIconImage as a fallback callback.
 * PlayGetAnimation makes sure the clip carries an OnFinishedAnimation event and starts playback.
 * That event calls the stored callback, marks the animation finished and hides the stars. Until
 * then Update disables and re-enables the treasure, icon and star images every frame, including
 * before the first play.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardItemAnimation : MonoBehaviour
{
    [SerializeField] private Animation m_Animation;
	[SerializeField] private GameObject m_RootStars;
    [SerializeField] private IconComponent m_IconComponent;
    [SerializeField] private GameObject m_RootItem;
    [SerializeField] private GameObject m_RootNoItemImage;
    [SerializeField] private Text m_RewardNameText;
    [SerializeField] private Text m_RewardCountText;
	[SerializeField] private Image m_TreasureImage;
	[SerializeField] private Image[] m_StarImageList;

    private static readonly string ANIMATION_NAME = "ResultGetAnimation";

	private Action m_OnFinished = null;
    private IconResource m_IconResource = null;
    private Action m_OnLoadedIcon;
    private RewardData m_RewardData;
    private bool m_IsAnimationFinished = false;

	private void Update()
	{
		if (m_IsAnimationFinished) return;

		// Each image ends the frame enabled, but it goes through its disable and enable handling
		// every frame while the animation is not finished.
		m_TreasureImage.enabled = false;
		m_TreasureImage.enabled = true;

		m_IconComponent.Icon.enabled = false;
		m_IconComponent.Icon.enabled = true;

		for (int i = 0; i < m_StarImageList.Length; i++)
		{
			m_StarImageList[i].enabled = false;
			m_StarImageList[i].enabled = true;
		}
	}

    private void OnDestroy()
    {
        if (m_IconResource != null)
        {
            m_IconResource.Release();
        }
    }

    public void Initialize(RewardData rewardData, Action onLoadedIcon = null)
    {
        m_RewardData = rewardData;
        m_OnLoadedIcon = onLoadedIcon;
        m_RootItem.SetActive(true);
        m_RootNoItemImage.SetActive(false);

        if (m_IconResource == null)
        {
            m_IconResource = new IconResource(11u, this, OnLoadedIcon, gameObject);
        }

        // Reads rewardCount without a null check, so rewardData must not be null here; NoIconImage
        // alone handles a null.
        m_RewardCountText.text = string.Format(TextGetter.Get("Battle_Result_Mission_Reward_Count"), m_RewardData.rewardCount);
        m_IconComponent.Initialize(string.Empty,
                                   string.Empty,
                                   m_IconResource.GetSprite,
                                   null,
                                   null,
                                   NoIconImage);
    }

    public void PlayGetAnimation(Action onFinished)
    {
        m_IsAnimationFinished = false;

        if (onFinished != null)
        {
            m_OnFinished = onFinished;
        }
        else
        {
            // An empty action lets OnFinishedAnimation call m_OnFinished without a null check.
            m_OnFinished = () => { };
        }

		m_RootStars.SetActive(true);

		AnimationState anim = m_Animation[ANIMATION_NAME];
		anim.speed = 1.1f;
		AnimationClip clip = anim.clip;
		// The event is added only if the clip has none yet, so replays do not stack duplicate
		// finish events.
		if (Array.FindIndex(clip.events, e => e.functionName == "OnFinishedAnimation") < 0)
		{
			AnimationUtility.AddEventOnFinished(clip, "OnFinishedAnimation");
		}
		m_Animation.Play();
    }

    public void SkipAnimation()
    {
        AnimationState anim = m_Animation[ANIMATION_NAME];
        // Moves the playing state to its end; the callback itself is not called here but left to
        // OnFinishedAnimation.
        anim.normalizedTime = 1f;
    }

    private void OnFinishedAnimation()
    {
        m_OnFinished();
        // The flag stops Update's per-frame image toggling; PlayGetAnimation clears it again for a
        // replay.
        m_IsAnimationFinished = true;
		m_RootStars.SetActive(false);
    }

    private void NoIconImage()
    {
        m_RootItem.SetActive(false);
        m_RootNoItemImage.SetActive(true);

        if (m_RewardData != null)
        {
            m_RewardNameText.text = RewardData.GetRewardNameOnly(m_RewardData.rewardKind, m_RewardData.rewardId);
        }
        else
        {
            // With no data the name text object is hidden rather than cleared.
            m_RewardNameText.gameObject.SetActive(false);
        }
    }

    private void OnLoadedIcon()
    {
        if (m_OnLoadedIcon != null)
        {
            m_OnLoadedIcon();
        }
    }
}
