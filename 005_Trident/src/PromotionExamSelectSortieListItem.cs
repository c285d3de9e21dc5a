/*
 * A course row in the promotion-exam sortie list that fills in the base row's widgets for the
 * exam. UpdateData fills the shared texts, then tests the course against the player's level and
 * the difficulty one above the player's current one. It then shows either the unlocked layout
 * (selection, OK button, background per difficulty, difficulty icons, clear stamp, member icon) or
 * the locked layout with its release condition. SetCallback must be called before UpdateData,
 * because the unlocked layout asks m_IsSelectedCallback whether the row is selected without a null
 * check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PromotionExamSelectSortieListItem : SelectSortieListItem
{
    private const float PROMOTION_EXAM_MIN_HEIGHT = 146f;
    private const float PROMOTION_EXAM_MAX_HEIGHT = 164f;

    /// <summary>
    /// Frame sprite used for unlocked exam rows in place of the base row's unlocked frame.
    /// </summary>
    protected const string UNLOCK_BG_FRAME_NAME02 = "courseSelect_Frame02";

    [Header("----- PromotionExam --------------")]
    [SerializeField] private GameObject m_ClearStamp = null;

    /// <summary>
    /// Supplied through SetCallback: selection query, course tap and OK tap, each receiving this
    /// row's map.
    /// </summary>
    private Func<BaseMapData, bool> m_IsSelectedCallback = null;
    private Action<BaseMapData> m_OnSelectCourse = null;
    private Action<BaseMapData> m_OnSelectConfirm = null;

    private int m_OpenLevel = 0;

    /// <summary> 内容データ更新処理 </summary>
    public override void UpdateData()
    {
        SetCommonDisp();

        // 開放済みの場合
        if (!base.m_MapData.IsLevelLocked(SingletonMonoBehaviour<PlayerManager>.Instance.myData.level, SingletonMonoBehaviour<PlayerManager>.Instance.myData.difficulty + 1u))
        {
            SetUnlockDisp();
        }
        // 未開放の場合
        else
        {
            SetLockedDisp();
        }
    }

    /// <summary> コールバック関数を設定 </summary>
    public void SetCallback(Func<BaseMapData, bool> _isSelectedCallback, Action<BaseMapData> _onSelectCourse, Action<BaseMapData> _onSelectConfirm)
    {
        m_IsSelectedCallback = _isSelectedCallback;
        m_OnSelectCourse = _onSelectCourse;
        m_OnSelectConfirm = _onSelectConfirm;
    }

    /// <summary> 共通表示 </summary>
    protected override void SetCommonDisp()
    {
        // The rank label comes from "Common_Difficulty{n}" for the course difficulty, and that
        // same text is cut out of the map name, so the name label shows the name without the rank
        // wording.
        string dungeonRankText = TextGetter.Get(string.Format("Common_Difficulty{0}", base.m_MapData.mstMapData.difficulty));
        string dungeonName = base.m_MapData.mstMapData.mapName.Replace(dungeonRankText, string.Empty);

        m_DungeonRankText.text = dungeonRankText;
        m_DungeonNameText.text = dungeonName;

        // Width and font sizes are reset here on every update, so a reused row does not keep
        // another row's sizes.
        m_StretchRect.SetWidth(192f);

        // フォントサイズをデフォルトに戻しておく
        m_DungeonNameText.fontSize = 18;
        m_DungeonRankText.fontSize = 18;

        m_OkButtonRoot.GetRectTransform().SetScale(1f);
    }

    /// <summary> 開放済み表示 </summary>
    protected override void SetUnlockDisp()
    {
        // 選択中_状態更新
        m_IsSelected = m_IsSelectedCallback(m_MapData);
        // Unselected rows collapse to the minimum height; a selected row keeps the m_SetHeight the
        // row already holds.
        if (!m_IsSelected)
        {
            m_SetHeight = GetMinHeight();
        }
        m_StretchRect.SetHeight(m_SetHeight);

        // 選択中_表示
        m_SelectedRoot.SetActive(m_IsSelected);

        // OKボタン_表示
        m_OkButtonRoot.SetActive(m_IsSelected);

        // [コース]エリア
        m_CourseRoot.SetActive(true);
        m_CourseButton.enabled = true;
        m_DungeonRankText.color = UtilColor.FontYellow;
        m_DungeonNameText.color = UtilColor.FontYellow;
        m_BackgroundFrameAlpha.SetSprite(UNLOCK_BG_FRAME_NAME02);
        // Difficulties 1 to 4 each have their own background; any other value only logs a warning
        // and leaves the previous sprite.
        switch (base.m_MapData.mstMapData.difficulty)
        {
            case 1:
                m_BackgroundColorAlpha.SetSprite(DIFFICULTY_1_BG_NAME);
                break;
            case 2:
                m_BackgroundColorAlpha.SetSprite(DIFFICULTY_2_BG_NAME);
                break;
            case 3:
                m_BackgroundColorAlpha.SetSprite(DIFFICULTY_3_BG_NAME);
                break;
            case 4:
                m_BackgroundColorAlpha.SetSprite(DIFFICULTY_4_BG_NAME);
                break;
            default:
                Debug.LogWarning(" Unexpected Paramater !!! ( SelectSortieListItem::UpdateData::Switch ) ");
                break;
        }
        // 難易度表示
        for (int i = 0; i < m_DifficultyIcons.Count; i++)
        {
            // The first difficulty − 1 icons are lit, e.g. difficulty 3 lights icons 0 and 1.
            m_DifficultyIcons[i].SetActive(i < (base.m_MapData.mstMapData.difficulty - 1u));
        }
        // [解放済み]エリア
        m_UnlockRoot.SetActive(true);
        m_LockedRoot.SetActive(false);
        // The stamp shows when the player's difficulty has reached this course's, i.e. the exam is
        // already passed.
        bool is_clear = base.m_MapData.mstMapData.difficulty <= SingletonMonoBehaviour<PlayerManager>.Instance.myData.difficulty;
        m_ClearStamp.SetActive(is_clear);

        // Exactly one of the friend, guild and LINE friend icons shows for those member kinds; any
        // other kind hides all three.
        if (m_MemberKind == eMemberKind.Friend)
        {
            m_FriendIcon.gameObject.SetActive(true);
            m_GuildIcon.gameObject.SetActive(false);
            m_LineFriendIcon.gameObject.SetActive(false);
        }
        else if (m_MemberKind == eMemberKind.Guild)
        {
            m_GuildIcon.gameObject.SetActive(true);
            m_FriendIcon.gameObject.SetActive(false);
            m_LineFriendIcon.gameObject.SetActive(false);
        }
        else if (m_MemberKind == eMemberKind.LineFriend)
        {
            m_GuildIcon.gameObject.SetActive(false);
            m_FriendIcon.gameObject.SetActive(false);
            m_LineFriendIcon.gameObject.SetActive(true);
        }
        else
        {
            m_FriendIcon.gameObject.SetActive(false);
            m_GuildIcon.gameObject.SetActive(false);
            m_LineFriendIcon.gameObject.SetActive(false);
        }
    }

    /// <summary> 未開放表示 </summary>
    protected override void SetLockedDisp()
    {
        // Locked rows cannot be selected and always sit at the minimum height, with the course
        // button disabled.
        m_IsSelected = false;
        m_SetHeight = GetMinHeight();
        m_StretchRect.SetHeight(m_SetHeight);

        m_BackgroundFrameAlpha.SetSprite(LOCK_BG_FRAME_NAME);
        m_BackgroundColorAlpha.SetSprite(DIFFICULTY_LOCK_BG_NAME);

        // 選択中_表示
        m_SelectedRoot.SetActive(false);

        // OKボタン_表示
        m_OkButtonRoot.SetActive(false);

        // [コース]エリア
        m_CourseRoot.SetActive(true);
        m_CourseButton.enabled = false;

        // [解放済み]エリア
        m_UnlockRoot.SetActive(false);
        m_LockedRoot.SetActive(true);
        m_DungeonRankText.color = UtilColor.FontGray;
        m_DungeonNameText.color = UtilColor.FontGray;
        string releaseCaseText = string.Empty;
        uint level = m_MapData.openLevel;
        // The previous difficulty is the one to clear first. For a course at 1 or below, only the
        // level requirement is shown; difficulty 0 would wrap around as unsigned.
        uint difficulty = m_MapData.mstMapData.difficulty - 1u;
        // For difficulty 3 the text names Common_Difficulty2 plus the open level; difficulty 1 or
        // lower uses the level-only text.
        if (m_MapData.mstMapData.difficulty > 1u)
        {
            string difficultyText = TextGetter.Get(string.Format("Common_Difficulty{0}", difficulty));
            releaseCaseText = string.Format(TextGetter.Get("BattleFront_Release_Case"), difficultyText, level);
        }
        else
        {
            releaseCaseText = string.Format(TextGetter.Get("BattleFront_Release_Case02"), level);
        }
        m_ReleaseCaseText.text = releaseCaseText;
    }

    /// <summary> [コース]ボタン押下時 </summary>
    public override void OnClickCourse()
    {
        if (m_OnSelectCourse != null)
        {
            m_OnSelectCourse(m_MapData);
        }
    }

    /// <summary> [OK]ボタン押下時 </summary>
    public override void OnClickOk()
    {
        if (m_OnSelectConfirm != null)
        {
            m_OnSelectConfirm(m_MapData);
        }
    }

    /// <summary> 開いた際の最小の高さを取得 </summary>
    protected override float GetMinHeight()
    {
        return PROMOTION_EXAM_MIN_HEIGHT;
    }

    /// <summary> 開いた際の最大の高さを取得 </summary>
    protected override float GetMaxHeight()
    {
        return PROMOTION_EXAM_MAX_HEIGHT;
    }
}
