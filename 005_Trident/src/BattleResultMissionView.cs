/*
 * Shows the battle result missions sorted by difficulty and plays a stamp animation on each
 * cleared mission in turn. Initialize fills a reusable pool of list items and collects the cleared
 * ones. OnPostShow waits before starting the chain, and each finished stamp waits
 * m_AnimationInterval before PlayAnimation moves on to the next item. Skipping during stamping
 * jumps the remaining items to their end state, and the OK button only appears, and tap or close
 * only dismisses, once the status is Finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class BattleResultMissionView : BasePopupView
{
    private enum eAnimationStatus
    {
        None,
        Prepare,
        Stamp,
        StampFinished,
        Finished,
    }

    /// <summary>
    /// At this many pooled items or fewer, the scroll rect is disabled.
    /// </summary>
    private const int NOT_SCROLL_COUNT = 3;

    //--------------------------------------------
    // Inspector
    //--------------------------------------------
    [SerializeField]
    ScrollRect m_ScrollRect;
    [SerializeField]
    private BattleResultMissionListItem m_PrefabMission;
    [SerializeField]
    private Transform m_RootMission;
    [SerializeField]
    private Button m_AnimationSkipButton;
    [SerializeField]
    private Button m_OkButton;

    [SerializeField]
    private float m_AnimationStartWaitTime = 1.0f;
    [SerializeField]
    private float m_AnimationInterval = 0.5f;

    private float m_MoveAnimationStartInterval = 0.3f;
    /// <summary>
    /// Index of the next cleared item to stamp; it is incremented as soon as an item's animation
    /// starts.
    /// </summary>
    private int m_SuccessAnimationIndex;
    private List<BattleResultMissionListItem> m_MissionItemList = new List<BattleResultMissionListItem>();
    private List<ResultMissionData> m_MissionDataList = new List<ResultMissionData>();
    private List<BattleResultMissionListItem> m_MissionSuccessAnimationList = new List<BattleResultMissionListItem>();
    private BattleResultMissionListItem m_CurrentAnimationMissionItem;
    /// <summary>
    /// Set by a skip and read by the StartAnimation wait loop to cut the wait short.
    /// </summary>
    private bool m_SkipAnimationFlag;
    private eAnimationStatus m_AnimationStatus;

    public void Initialize(IList<ResultMissionData> missionDataList)
    {
        m_AnimationStatus = eAnimationStatus.Prepare;
        m_MissionDataList.Clear();
        m_MissionDataList.AddRange(missionDataList);
        // Sorts ascending by difficulty: with a at 3 and b at 1 the result is 2, so b sorts first.
        m_MissionDataList.Sort((a, b) => 
        {
            return (int)(a.difficulty - b.difficulty);
        });
        m_MissionSuccessAnimationList.Clear();
        m_SuccessAnimationIndex = 0;

        int i = 0;
        // Items needed beyond the pool are instantiated and kept for later calls; surplus pooled
        // items are hidden by the next loop.
        for (; i < m_MissionDataList.Count; i++)
        {
            BattleResultMissionListItem item;
            if (i < m_MissionItemList.Count)
            {
                item = m_MissionItemList[i];
            }
            else
            {
                item = Instantiate(m_PrefabMission);
                item.transform.AttachParent(m_RootMission);
                m_MissionItemList.Add(item);
            }

            item.gameObject.SetActive(true);
            var missionData = m_MissionDataList[i];
            item.Initialize(missionData);
            if (missionData.clearKind == ResultMissionData.eClearKind.Clear)
            {
                m_MissionSuccessAnimationList.Add(item);
            }
        }
        for (; i < m_MissionItemList.Count; i++)
        {
            m_MissionItemList[i].gameObject.SetActive(false);
        }
        // Counts pooled items, hidden ones included.
        if (m_MissionItemList.Count <= NOT_SCROLL_COUNT)
        {
            m_ScrollRect.enabled = false;
        }

        m_OkButton.gameObject.SetActive(false);
        m_AnimationSkipButton.gameObject.SetActive(true);
    }

    public void SkipAnimation()
    {
        m_SkipAnimationFlag = true;
        m_AnimationSkipButton.gameObject.SetActive(false);
        // A skip is ignored until stamping has begun: Prepare and None restore the flag and the
        // button. In Stamp, every item from the current index on is skipped and played, then
        // Finished is set at once, so the pending wait coroutine sees Finished and never starts
        // another stamp. In any other state, the skip button simply stays hidden.
        switch (m_AnimationStatus)
        {
        case eAnimationStatus.Prepare:
        case eAnimationStatus.None:
            m_SkipAnimationFlag = false;
            m_AnimationSkipButton.gameObject.SetActive(true);
            break;
        case eAnimationStatus.Stamp:
            for (int i = m_SuccessAnimationIndex; i < m_MissionSuccessAnimationList.Count; i++)
            {
                BattleResultMissionListItem missionItem = m_MissionSuccessAnimationList[i];
                missionItem.SkipAnimation();
                missionItem.PlayAnimation();
            }
            m_SkipAnimationFlag = false;
            m_OkButton.gameObject.SetActive(false);
            m_AnimationSkipButton.gameObject.SetActive(true);
            m_AnimationStatus = eAnimationStatus.Finished;
            OnFinishedAllAnimation();
            break;
        }
    }

    void PlayAnimation()
    {
        // Reached after all cleared items have stamped, or immediately when none were cleared.
        if (m_SuccessAnimationIndex >= m_MissionSuccessAnimationList.Count)
        {
            OnFinishedAllAnimation();
            return;
        }

        SoundManager.PlaySE(SoundConst.GuildBingoStamp);

        m_CurrentAnimationMissionItem = m_MissionSuccessAnimationList[m_SuccessAnimationIndex];
        // The next stamp is chained from this item's completion callback.
        m_CurrentAnimationMissionItem.PlayAnimation(() =>
        {
            StartCoroutine(StartAnimation(m_AnimationInterval, PlayAnimation));
        });
        m_SuccessAnimationIndex++;
    }

    IEnumerator StartAnimation(float waitTime, System.Action onPlay)
    {
        // Because the flag is cleared when the wait starts, a skip made before this wait began
        // does not cut it short.
        m_SkipAnimationFlag = false;
        float elapsedTime = 0;
        while (elapsedTime < waitTime && !m_SkipAnimationFlag)
        {
            yield return null;
            elapsedTime += TimeManager.deltaTime;
        }

        if (!m_SkipAnimationFlag && m_AnimationStatus != eAnimationStatus.Finished && onPlay != null)
        {
            onPlay();
        }
    }

    void OnFinishedAllAnimation()
    {
        m_CurrentAnimationMissionItem = null;
        m_AnimationStatus = eAnimationStatus.Finished;
        m_AnimationSkipButton.gameObject.SetActive(false);
        m_OkButton.gameObject.SetActive(true);
    }

    public void OnClickSkipAnimation()
    {
        SkipAnimation();
    }

    public void OnClickTapToNext()
    {
        switch (m_AnimationStatus)
        {
        case eAnimationStatus.Prepare:
            break;
        case eAnimationStatus.Finished:
            Dismiss();
            break;
        }
    }

    public override void OnPreShow()
    {
        SetCancelable(true);
    }

    public override void OnPostShow()
    {
        // With no cleared missions there is no opening delay, and the chain finishes at once and
        // shows OK.
        float waitTime = (m_MissionSuccessAnimationList.Count <= 0) ? 0 : m_AnimationStartWaitTime;
        StartCoroutine(StartAnimation(waitTime, () =>
        {
            m_AnimationStatus = eAnimationStatus.Stamp;
            PlayAnimation();
        }));
    }

    public override void OnPreClose()
    {
    }

    public override void OnPostClose()
    {
    }

    public override void OnClickClose()
    {
        // Close only acts in Finished, where it plays the submit sound and dismisses through
        // OnClickTapToNext.
        switch (m_AnimationStatus)
        {
        case eAnimationStatus.Finished:
            TorokkoSound.PlaySubmitSe();
            OnClickTapToNext();
            break;
        }
    }
}
