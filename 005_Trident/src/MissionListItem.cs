/*
 * Fills one mission row of a list. Initialize(MissionData) looks up the mission's master entry and
 * then takes one of two paths. An invalid mission gets a placeholder row. A valid one shows its
 * description, a reward icon with its count, and the clear-state visuals. Initialize(string) is a
 * lighter variant that only sets a text and hides the reward area. The serialized fields are wired
 * in the Inspector, and m_ClearIcon is optional and null-checked at each use.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 各ミッションの表示コンポーネント
/// </summary>
public class MissionListItem : MonoBehaviour
{
    //==============================================================
    [SerializeField]
    private Text m_MissionText;

    [SerializeField]
    private Text m_RewardText;

    [SerializeField]
    private Text m_RewardCount;

    [SerializeField]
    private CommonItemIcon m_RewardIcon;

    [SerializeField]
    private GameObject m_ClearIcon;

    /// <summary>
    /// 報酬欄
    /// </summary>
    [SerializeField]
    private GameObject m_RewardObject;

    /// <summary>
    /// ミッション達成時、アイテムの色を変えるか
    /// </summary>
    [SerializeField]
    private bool m_IsClearItemFalse;

    /// <summary>
    /// アイテムの色を変える対象
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.MaskableGraphic[] m_ColorTarget;

    //==============================================================

    private MissionData m_MissionData;
    private MasterMission.MasterMissionData m_MissionMaster;

    //==============================================================

    /// <summary>
    /// ミッションデータから初期化
    /// </summary>
    /// <param name="mission"></param>
    public void Initialize( MissionData mission )
    {
        m_MissionData = mission;

        m_MissionMaster = MasterBase<MasterMission, MasterMission.MasterMissionData>.Get(m_MissionData.missionId.ToString());

        // Invalid missions get placeholder texts and a hidden reward icon, while m_RewardText and
        // the color targets keep whatever they showed before.
        if (m_MissionData.IsInvalid)
        {
            m_MissionText.text = TextGetter.Get("Mission_Nothing");
            m_RewardCount.text = TextGetter.Get("Common_Hyphen");
            m_RewardIcon.gameObject.SetActive(false);

            if (m_ClearIcon != null)
            {
                m_ClearIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            m_MissionText.text = m_MissionMaster.description;

            // Reward kind, id, count and image come from the player's mission data rather than the
            // master entry, and this one RewardData drives both the count text and the icon.
            var rewardData = new RewardData(m_MissionData.rewardKind, m_MissionData.rewardId, m_MissionData.rewardCount, m_MissionData.rewardImg);

            m_RewardCount.text = rewardData.rewardCount.ToString();
            m_RewardIcon.gameObject.SetActive(true);
            m_RewardIcon.Initialize(rewardData);

            if (m_MissionData.clearFlag)
            {
                if (m_ClearIcon != null)
                {
                    m_ClearIcon.gameObject.SetActive(true);
                }

                // The cleared and uncleared branches both set the tint explicitly, so calling
                // Initialize again on the same row replaces the earlier gray or white state. A
                // duration of 0 makes CrossFadeColor apply the color at once.
                if (m_IsClearItemFalse)
                {
                    for(int i = 0; i < m_ColorTarget.Length; i++)
                    {
                        m_ColorTarget[i].CrossFadeColor(UtilColor.GrayAlpha255, 0f, true, true);
                    }
                    m_RewardIcon.SetIconDisableColor();
                }
            }
            else
            {
                if (m_ClearIcon != null)
                {
                    m_ClearIcon.gameObject.SetActive(false);
                }

                if (m_IsClearItemFalse)
                {
                    for (int i = 0; i < m_ColorTarget.Length; i++)
                    {
                        m_ColorTarget[i].CrossFadeColor(UtilColor.White, 0f, true, true);
                    }
                    m_RewardIcon.SetIconDefaultColor();
                }
            }
        }
    }

    /// <summary>
    /// Shows just a name and hides the reward area. m_MissionData and m_MissionMaster are left
    /// untouched, and nothing here turns m_RewardObject back on.
    /// </summary>
    public void Initialize( string missionName )
    {
        m_MissionText.text = missionName;
        // 報酬をオフ
        m_RewardObject.SetActive(false);
    }
}
