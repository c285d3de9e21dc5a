/*
 * Drives one row of a dungeon course list. The owner first calls Initialize with the row's index,
 * item count, select mode and member kind, then calls UpdateData with map data. UpdateData sets
 * the common name, width and font, then gives the row one of three looks: tutorial-only, unlocked
 * or locked. An unlocked row reads its selection from the owner, picks background and icon sprites
 * by mode and difficulty, shows either a new-map animation or at most one member badge, and starts
 * the rare-drop timer. Each frame, Update grows a selected row toward its maximum height and
 * refreshes the limited-time countdown. Taps on the course or OK button are passed to the owner
 * along with the row's map data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// 地下迷宮詳細 - 出撃リストアイテム
/// </summary>
public class SelectSortieListItem : MonoBehaviour, ListView.IListItem
{
    // Size
    private const float MIN_HEIGHT   = 156f;
    /// <summary>
    /// Height a selected row grows to. With the base GetMinHeight and GetMaxHeight, Update adds
    /// (180 - 156) * 10 = 240 units per second, so the 24-unit gap closes in about 0.1 s.
    /// </summary>
    private const float MAX_HEIGHT   = 180f;
    /// <summary>
    /// Width and font size for non-tutorial maps. SetCommonDisp gives tutorial maps the narrower
    /// 168 width and size-15 text instead.
    /// </summary>
    protected const float NORMAL_COURSEINFO_WIDTH  = 192f;
    private const float TUTORIAL_COURSEINFO_WIDTH  = 168f;
    protected const int NORMAL_FONTSIZE   = 18;
    private const int TUTORIAL_FONTSIZE   = 15;

    // background sprite
    protected const string UNLOCK_BG_FRAME_NAME   = "courseSelect_Frame";
    /// <summary>
    /// Frame sprite that SetLockedDisp uses in place of the unlocked frame.
    /// </summary>
    protected const string LOCK_BG_FRAME_NAME     = "courseSelect_Frame_off";
    /// <summary>
    /// Background sprites picked by mstMapData.difficulty 1 to 4. Any other value logs a warning
    /// and leaves the previous sprite in place.
    /// </summary>
    protected const string DIFFICULTY_1_BG_NAME   = "dot_F2AA36";
    protected const string DIFFICULTY_2_BG_NAME   = "dot_F2853B";
    protected const string DIFFICULTY_3_BG_NAME   = "dot_EF6737";
    protected const string DIFFICULTY_4_BG_NAME   = "dot_B121F4";
    protected const string DIFFICULTY_LOCK_BG_NAME = "dot_998E8E";
    /// <summary>
    /// Backgrounds picked by row index 0 to 3 in Tutorial and Training modes.
    /// </summary>
    private const string TRAINING_1_BG_NAME       = "dot_F23B3B";
    private const string TRAINING_2_BG_NAME       = "dot_29ABE2";
    private const string TRAINING_3_BG_NAME       = "dot_7B45FF";
    private const string TRAINING_4_BG_NAME       = "dot_AEE529";

    //Background Width
    private const float RELEASE_CASE_BG_NORMAL_WIDTH   = 203f; //開放条件の背景の幅通常
    private const float RELEASE_CASE_BG_TUTORIAL_WIDTH = 183f; //開放条件の背景の幅チュートリアル

    // ----- Base -----------------

    [Header("----- Base -----------------")]
    [SerializeField]
    UnityUIAtlas m_SourceAtlas;

    /// <summary>
    /// Receives the difficulty, training or lock background. When no case matches, it keeps
    /// whatever sprite it last had.
    /// </summary>
    [SerializeField]
    protected AlphaSplitImage m_BackgroundColorAlpha;

    [SerializeField]
    protected AlphaSplitImage m_BackgroundFrameAlpha;

    [SerializeField]
    protected TorokkoButton m_CourseButton;

    [SerializeField]
    protected Text m_DungeonRankText;

    [SerializeField]
    protected Text m_DungeonNameText;

    /// <summary>
    /// Its height follows the animated m_SetHeight, and its width switches between the tutorial and
    /// normal course-info widths.
    /// </summary>
    [SerializeField]
    protected RectTransform m_StretchRect;

    /// <summary>
    /// Active only while the owner reports this row's map as selected.
    /// </summary>
    [SerializeField]
    protected GameObject m_SelectedRoot;

    /// <summary>
    /// Shown only while the row is selected. It is scaled to 0.9 for tutorial maps.
    /// </summary>
    [SerializeField]
    protected GameObject m_OkButtonRoot;

    [SerializeField]
    Text m_OkButtonText;

    // ----- UnLock -----------------

    [Header("----- UnLock -----------------")]
    [SerializeField]
    protected GameObject m_UnlockRoot;

    /// <summary>
    /// For maps below difficulty 4 outside training, the first `difficulty` entries are shown and
    /// the rest hidden.
    /// </summary>
    [SerializeField]
    protected List<GameObject> m_DifficultyIcons;

    [SerializeField]
    protected AlphaSplitImage m_CourseIconAlpha;

    /// <summary>
    /// Course icon used in Tutorial and Training modes.
    /// </summary>
    [SerializeField]
    private AlphaSplitImage m_CourseIconTrainingAlpha;
    
    /// <summary>
    /// Course icon background, shown only for difficulty-4 maps outside Tutorial and Training
    /// modes.
    /// </summary>
    [SerializeField]
    private AlphaSplitImage m_CourseIconBg;

    /// <summary>
    /// Played when a new map of this dungeon kind shares the row's difficulty. While it is active,
    /// all member badges stay hidden.
    /// </summary>
    [SerializeField]
    private Animation m_NewIconAnim;

    [SerializeField]
    private GameObject m_NormalIconRoot;

    [SerializeField]
    private GameObject m_HardIconRoot;

    [SerializeField]
    protected GameObject m_CourseRoot;

    [SerializeField]
    private GameObject m_TorokkoIconRoot;

    [SerializeField]
    private GameObject m_RecommendRoot;

    [SerializeField]
    private Text m_RecommendText;

    [SerializeField]
    private Text m_RecommendLv;

    /// <summary>
    /// Holds the "position/count" text, which replaces the recommendation box in Tutorial and
    /// Training modes.
    /// </summary>
    [SerializeField]
    private GameObject m_CntIndexRoot;

    [SerializeField]
    private Text m_CntIndexText;

    /// <summary>
    /// Active only for limited maps. Its activeSelf flag gates the per-frame refresh in
    /// UpdateLimitTime.
    /// </summary>
    [SerializeField]
    private Text m_LimitDateTime;

    /// <summary>
    /// Rare-drop box. SetRareTreasureTime shows it while IsDisplayLanthanum holds, and the timer's
    /// end callback hides it.
    /// </summary>
    [SerializeField]
    private GameObject m_FairyLanthanum;

    [SerializeField]
    private Text m_textFairyLanthanumEndLimit;

    [SerializeField]
    private TimerView m_TimeView;

    [SerializeField]
    protected GameObject m_FriendIcon;

    [SerializeField]
    protected GameObject m_GuildIcon;

    [SerializeField]
    protected GameObject m_LineFriendIcon;

    // ----- Locked -----------------
    [Header("----- Locked -----------------")]
    [SerializeField]
    protected GameObject m_LockedRoot;

    /// <summary>
    /// Set to 183 wide for tutorial maps and 203 otherwise.
    /// </summary>
    [SerializeField]
    protected RectTransform m_ObjReleaseCaseRoot;

    [SerializeField]
    protected Text m_ReleaseCaseText;

    /// <summary>
    /// Set in Initialize. It supplies the selection state and receives both click callbacks.
    /// </summary>
    private DungeonDetailView m_Owner;

    /// <summary>
    /// UpdateData sets this before any display method runs, because those methods read it without a
    /// null check. MapId returns 0 while it is null.
    /// </summary>
    protected BaseMapData m_MapData;

    /// <summary>
    /// Tutorial and Training modes choose sprites by row position rather than by map data.
    /// </summary>
    private TorokkoConst.eSelectMode m_Mode;

    /// <summary>
    /// Zero-based position in the list. It picks the training sprite and is shown as m_Index + 1.
    /// </summary>
    private int m_Index;

    private int m_ItemCount;

    /// <summary>
    /// SetUnlockDisp refreshes this from the owner, and SetLockedDisp forces it to false.
    /// </summary>
    protected bool m_IsSelected;

    /// <summary>
    /// Current animated height. It is reset to the minimum on Initialize, when the row is
    /// unselected and when the row is locked.
    /// </summary>
    protected float m_SetHeight;

    protected eMemberKind m_MemberKind;

    #region MonoBehaviour
    /// <summary>
    /// マップID
    /// </summary>
    public uint MapId { get { return null != m_MapData ? m_MapData.mapId : 0; } }

    /// <summary>
    /// 開始時初期化
    /// </summary>
    void Start()
    {
        // If the row is already selected when Start runs, it is shown at full height at once
        // instead of growing from the minimum.
        if (m_IsSelected)
        {
            m_SetHeight = GetMaxHeight();
            m_StretchRect.SetHeight(m_SetHeight);
        }
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    void Update()
    {
        // The step scales with frame time. For example, at 60 fps each frame adds 24 * (1/60) * 10
        // = 4, so the row goes from 156 to 180 in six frames.
        if (m_IsSelected && m_SetHeight < GetMaxHeight())
        {
            m_SetHeight += (GetMaxHeight() - GetMinHeight()) * Time.deltaTime * 10;
            // Clamps the last step so the height never passes the maximum.
            if (m_SetHeight >= GetMaxHeight())
            {
                m_SetHeight = GetMaxHeight();
            }

            m_StretchRect.SetHeight(m_SetHeight);
        }

        // Runs every frame whatever the selection state. UpdateLimitTime returns early when the
        // countdown is hidden or there is no map data.
        UpdateLimitTime();
    }
    #endregion

    #region 初期化
    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(DungeonDetailView _owner, int _index, int _itemCount, TorokkoConst.eSelectMode _mode, eMemberKind _kind)
    {
        // Stores the row's context only. The visuals are built later by UpdateData, which needs
        // m_MapData.
        m_Owner = _owner;
        m_Index = _index;
        m_ItemCount = _itemCount;
        m_Mode = _mode;
        m_MemberKind = _kind;
        gameObject.SetActive(true);
        // Starts a reused row at the minimum height rather than at the height of the map it showed
        // before.
        m_SetHeight = GetMinHeight();
    }

    /// <summary>
    /// 表示OFF
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
    #endregion

    #region 表示
    /// <summary>
    /// 更新
    /// </summary>
    public void UpdateData(BaseMapData mapData)
    {
        // This overload keeps the current member kind.
        m_MapData = mapData;
        UpdateData();
    }

    public void UpdateData(BaseMapData mapData, eMemberKind _kind)
    {
        m_MapData = mapData;
        // This overload also replaces the member kind that decides which badge is shown.
        m_MemberKind = _kind;
        UpdateData();
    }

    /// <summary>
    /// 更新
    /// </summary>
    public virtual void UpdateData()
    {
        // Text, width and font are set first, whatever the lock state.
        SetCommonDisp();

        // During the tutorial, tutorial maps skip the lock check. Only TUTORIAL_5 is shown, with
        // the unlocked look, and every other tutorial map row is hidden.
        if (TutorialController.Instance.IsTutorial && TorokkoUtil.IsTutorialMap(m_MapData.mapId))
        {
            if (m_MapData.mapId == TorokkoConst.TUTORIAL_5_MAP_ID)
            {
                gameObject.SetActive(true);
                SetUnlockDisp();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else if (false == m_MapData.IsLocked(PlayerManager.Instance.myData.GetTrophyCount((eDifficulty)(int)m_MapData.mstMapData.difficulty),
                                        PlayerManager.Instance.myData.difficulty))
        {
            // The lock check takes the player's trophy count for this map's difficulty and the
            // player's own difficulty. A map that is not locked gets the unlocked look.
            SetUnlockDisp();
        }
        else
        {
            SetLockedDisp();
        }
    }

    /// <summary>
    /// 共通表示
    /// </summary>
    protected virtual void SetCommonDisp()
    {
        m_DungeonRankText.text = m_MapData.mstMapData.mapNameDifficulty;
        m_DungeonNameText.text = m_MapData.mstMapData.mapName;
        //チュートリアルならば
        if (TorokkoUtil.IsTutorialMap(m_MapData.mapId))
        {
            // Tutorial maps get the narrower width, smaller text and an OK button scaled to 0.9.
            m_StretchRect.SetWidth(TUTORIAL_COURSEINFO_WIDTH);
            m_DungeonNameText.fontSize = TUTORIAL_FONTSIZE;
            m_DungeonRankText.fontSize = TUTORIAL_FONTSIZE;
            m_OkButtonRoot.GetRectTransform().SetScale(0.9f);
        }
        else
        {
            m_StretchRect.SetWidth(NORMAL_COURSEINFO_WIDTH);
            m_DungeonNameText.fontSize = NORMAL_FONTSIZE;
            m_DungeonRankText.fontSize = NORMAL_FONTSIZE;
            m_OkButtonRoot.GetRectTransform().SetScale(1.0f);
        }
    }

    /// <summary>
    /// アンロック中表示
    /// </summary>
    protected virtual void SetUnlockDisp()
    {
        // Selection is read from the owner on each refresh. An unselected row drops to the minimum
        // height, while a selected row keeps its current height so Update can keep growing it.
        m_IsSelected = m_Owner.IsSelected(m_MapData);
        if (!m_IsSelected)
        {
            m_SetHeight = GetMinHeight();
        }
        m_StretchRect.SetHeight(m_SetHeight);

        m_SelectedRoot.SetActive(m_IsSelected);

        m_OkButtonRoot.SetActive(m_IsSelected);

        m_CourseRoot.SetActive(true);
        m_TorokkoIconRoot.SetActive(false);

        // Re-enabled here because SetLockedDisp disables it.
        m_CourseButton.enabled = true;

        m_DungeonRankText.color = UtilColor.FontYellow;
        m_DungeonNameText.color = UtilColor.FontYellow;

        m_BackgroundFrameAlpha.SetSprite(UNLOCK_BG_FRAME_NAME, false);

        // Both names stay null when no case below sets them. The null checks further down then
        // leave the icon sprites unchanged.
        string CourseIconName = null;
        string CourseIconBgName = null;

        // In Tutorial and Training modes, the row position picks both the background and the icon.
        if (m_Mode == TorokkoConst.eSelectMode.Tutorial || m_Mode == TorokkoConst.eSelectMode.Training)
        {
            m_RecommendRoot.SetActive(false);
            m_CntIndexRoot.SetActive(true);

            switch (m_Index)
            {
                case 0:
                    m_BackgroundColorAlpha.SetSprite(TRAINING_1_BG_NAME, false);
                    CourseIconName = "icon_tutorial_attack";
                    break;
                case 1:
                    m_BackgroundColorAlpha.SetSprite(TRAINING_2_BG_NAME, false);
                    CourseIconName = "icon_tutorial_shield";
                    break;
                case 2:
                    m_BackgroundColorAlpha.SetSprite(TRAINING_3_BG_NAME, false);
                    CourseIconName = "icon_tutorial_atSh";
                    break;
                case 3:
                    m_BackgroundColorAlpha.SetSprite(TRAINING_4_BG_NAME, false);
                    CourseIconName = "icon_tutorial_break";
                    break;
                // Index 4 sets only the icon and leaves the background sprite as it was.
                case 4:
                    CourseIconName = "icon_battle";
                    break;
                default:
                    Debug.LogWarning(" Unexpected Paramater !!! ( SelectSortieListItem::UpdateData::Switch ) ");
                    break;
            }
        }
        else
        {
            m_RecommendRoot.SetActive(true);
            m_CntIndexRoot.SetActive(false);

            // Other modes take the icon and its background from the map kind through TorokkoUtil.
            var mapKind = (eMapKind)(int)m_MapData.mstMapData.mapKind;
            CourseIconName = TorokkoUtil.GetSepcialMapIconSpriteName(mapKind);
            CourseIconBgName = TorokkoUtil.GetSepcialMapIconBgSpriteName(mapKind);

            switch (m_MapData.mstMapData.difficulty)
            {
                case 1:
                    m_BackgroundColorAlpha.SetSprite(DIFFICULTY_1_BG_NAME, false);
                    break;
                case 2:
                    m_BackgroundColorAlpha.SetSprite(DIFFICULTY_2_BG_NAME, false);
                    break;
                case 3:
                    m_BackgroundColorAlpha.SetSprite(DIFFICULTY_3_BG_NAME, false);
                    break;
                case 4:
                    m_BackgroundColorAlpha.SetSprite(DIFFICULTY_4_BG_NAME, false);
                    break;
                default:
                    Debug.LogWarning(" Unexpected Paramater !!! ( SelectSortieListItem::UpdateData::Switch ) ");
                    break;
            }
        }

        // Training rows use the hard icon root with the training icon and hide the map-kind icon
        // background.
        if (m_Mode == TorokkoConst.eSelectMode.Tutorial || m_Mode == TorokkoConst.eSelectMode.Training)
        {
            m_NormalIconRoot.SetActive(false);
            m_HardIconRoot.SetActive(true);

            m_CourseIconBg.gameObject.SetActive(false);
            m_CourseIconTrainingAlpha.gameObject.SetActive(true);
            if (CourseIconName != null)
            {
                m_CourseIconTrainingAlpha.SetSprite(CourseIconName, false);
            }
        }
        else if (m_MapData.mstMapData.difficulty == 4)
        {
            // Difficulty-4 maps use the hard root with the map-kind background and icon.
            m_NormalIconRoot.SetActive(false);
            m_HardIconRoot.SetActive(true);

            m_CourseIconBg.gameObject.SetActive(true);
            if (CourseIconBgName != null)
            {
                m_CourseIconBg.SetSprite(CourseIconBgName, true);
            }
            if (CourseIconName != null)
            {
                m_CourseIconAlpha.SetSprite(CourseIconName, true);
            }
        }
        else
        {
            // Lower difficulties show difficulty pips. For example, difficulty 2 activates pips 0
            // and 1 and hides the rest.
            m_NormalIconRoot.SetActive(true);
            m_HardIconRoot.SetActive(false);

            for (int i = 0; i < m_DifficultyIcons.Count; i++)
            {
                m_DifficultyIcons[i].SetActive(i < m_MapData.mstMapData.difficulty);
            }
        }

        // Swaps the root from the locked layout to the unlocked one.
        m_UnlockRoot.SetActive(true);
        m_LockedRoot.SetActive(false);

        // Reset before the search below so a reused row does not keep the animation from an
        // earlier map.
        m_NewIconAnim.gameObject.SetActive(false);
        m_NewIconAnim.enabled = false;
        SetRareTreasureTime();

        // Each new map id is looked up in MasterMap by its string form. The first one whose
        // difficulty matches this row starts the animation and ends the loop, so the animation
        // plays once even when several maps match.
        var newMapList = PlayerManager.Instance.GetNewMapIdList(m_MapData.mstMapData.dungeonKind);
        if(newMapList != null)
        {
            for (int i = 0 ; i < newMapList.Count; i++) { 
                if (MasterMap.Get(newMapList[i].ToString()).difficulty == this.m_MapData.mstMapData.difficulty)
                {
                    m_NewIconAnim.gameObject.SetActive(true);
                    m_NewIconAnim.enabled = true;
                    m_NewIconAnim.Play();
                    break;
                }
            }
        }

        // A badge is considered only when the new icon is not active in the hierarchy, which is
        // also the case when the row or one of its parents is inactive.
        if(!m_NewIconAnim.gameObject.activeInHierarchy)
        {
            // Each member kind shows its own badge. Any other kind hides all three.
            if(m_MemberKind == eMemberKind.Friend)
            {
                m_FriendIcon.gameObject.SetActive(true);
                m_GuildIcon.gameObject.SetActive(false);
                m_LineFriendIcon.gameObject.SetActive(false);
            }
            else if(m_MemberKind == eMemberKind.Guild)
            {
                m_GuildIcon.gameObject.SetActive(true);
                m_FriendIcon.gameObject.SetActive(false);
                m_LineFriendIcon.gameObject.SetActive(false);
            }
            else if(m_MemberKind == eMemberKind.LineFriend)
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
        else
        {
            m_FriendIcon.gameObject.SetActive(false);
            m_GuildIcon.gameObject.SetActive(false);
            m_LineFriendIcon.gameObject.SetActive(false);
        }

        // The recommended level range for the map's difficulty is formatted with "#0", which
        // prints at least one digit and no fractional part.
        m_RecommendText.text = TextGetter.Get("Dungeon_Detail_Reccomend_Text");
        m_RecommendLv.text = string.Format(TextGetter.Get("Dungeon_Detail_Reccomend_Lv"),
                                           TorokkoUtil.GetRecommendLvMin(m_MapData.mstMapData.difficulty).ToString("#0"),
                                           TorokkoUtil.GetRecommendLvMax(m_MapData.mstMapData.difficulty).ToString("#0")
                                           );
        // For example, m_Index 0 with m_ItemCount 5 shows "1/5".
        m_CntIndexText.text = string.Format("{0}/{1}", m_Index + 1, m_ItemCount);

        m_OkButtonText.text = TextGetter.Get("Common_Submit");

        // Limited maps get their countdown filled at once, and Update keeps it current after that.
        if (m_MapData.isLimited)
        {
            m_LimitDateTime.gameObject.SetActive(true);
            UpdateLimitTime();
        }
        else
        {
            m_LimitDateTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 限定クエストの終了日時の更新
    /// </summary>
    private void UpdateLimitTime()
    {
        // Also guards calls from Update that come before UpdateData or while the countdown is
        // hidden.
        if(m_LimitDateTime == null || m_LimitDateTime.gameObject.activeSelf == false || m_MapData == null)
        {
            return;
        }
        // Remaining time until limitDate, in the Japanese remaining-time format.
        m_LimitDateTime.text = UtilTime.MakeRemainingTimeString(m_MapData.limitDate, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining);
    }

    /// <summary>
    /// ロック中表示
    /// </summary>
    protected virtual void SetLockedDisp()
    {
        // A locked row cannot stay selected, and its height returns to the minimum so Update does
        // not grow it.
        m_IsSelected = false;

        m_SetHeight = GetMinHeight();
        m_StretchRect.SetHeight(m_SetHeight);
        m_BackgroundFrameAlpha.SetSprite(LOCK_BG_FRAME_NAME, false);
        m_BackgroundColorAlpha.SetSprite(DIFFICULTY_LOCK_BG_NAME, false);

        m_SelectedRoot.SetActive(false);

        m_OkButtonRoot.SetActive(false);

        m_CourseRoot.SetActive(true);
        m_TorokkoIconRoot.SetActive(false);

        // Disables the button component so a locked row does not react to taps.
        m_CourseButton.enabled = false;

        m_FriendIcon.gameObject.SetActive(false);
        m_GuildIcon.gameObject.SetActive(false);
        m_LineFriendIcon.gameObject.SetActive(false);

        m_UnlockRoot.SetActive(false);
        m_LockedRoot.SetActive(true);
        m_FairyLanthanum.gameObject.SetActive(false);

        m_DungeonRankText.color = UtilColor.FontGray;
        m_DungeonNameText.color = UtilColor.FontGray;

        // Filled by one of the three branches below, depending on whether the map is a tutorial
        // map, and on the previous dungeon and the difficulty.
        string releaseText = string.Empty;

        //前の地下迷宮の名前を取得する
        string beforeDungeonName = GetDungeonName(m_MapData.mstMapData.dungeonKind);

        // Tutorial maps name the tutorial map before them. TUTORIAL_1 has no predecessor, so its
        // name argument is empty.
        if (TorokkoUtil.IsTutorialMap(m_MapData.mapId))
        {
            string mapNameBefore = string.Empty;
            if (m_MapData.mstMapData.mapId == TorokkoConst.TUTORIAL_1_MAP_ID)
            {
                mapNameBefore = string.Empty;

            }
            else if (m_MapData.mstMapData.mapId == TorokkoConst.TUTORIAL_2_MAP_ID)
            {
                MasterMap.MasterMapData mapData = MasterMap.Get(TorokkoConst.TUTORIAL_1_MAP_ID.ToString());
                mapNameBefore = mapData.mapNameDifficulty;
            }
            else if (m_MapData.mstMapData.mapId == TorokkoConst.TUTORIAL_3_MAP_ID)
            {
                MasterMap.MasterMapData mapData = MasterMap.Get(TorokkoConst.TUTORIAL_2_MAP_ID.ToString());
                mapNameBefore = mapData.mapNameDifficulty;
            }
            else if (m_MapData.mstMapData.mapId == TorokkoConst.TUTORIAL_4_MAP_ID)
            {
                MasterMap.MasterMapData mapData = MasterMap.Get(TorokkoConst.TUTORIAL_3_MAP_ID.ToString());
                mapNameBefore = mapData.mapNameDifficulty;
            }
            else if (m_MapData.mstMapData.mapId == TorokkoConst.TUTORIAL_5_MAP_ID)
            {
                MasterMap.MasterMapData mapData = MasterMap.Get(TorokkoConst.TUTORIAL_4_MAP_ID.ToString());
                mapNameBefore = mapData.mapNameDifficulty;
            }

            m_ObjReleaseCaseRoot.SetWidth(RELEASE_CASE_BG_TUTORIAL_WIDTH);
            releaseText = string.Format(TextGetter.Get("Dungeon_Detail_Release_Case_Difficulty"), mapNameBefore, m_MapData.mstMapData.mapName);
        }
        else if(string.IsNullOrEmpty(beforeDungeonName) ||
                m_MapData.mstMapData.difficulty == 4)
        {
            // For the first dungeon (no previous name) or for difficulty 4, only the difficulty is
            // named.
            m_ObjReleaseCaseRoot.SetWidth(RELEASE_CASE_BG_NORMAL_WIDTH);
            // Builds the text key from the difficulty number. For example, difficulty 3 becomes
            // "Common_Difficulty3".
            string difficultyLangId = TextGetter.Get(string.Format("Common_Difficulty{0}", m_MapData.mstMapData.difficulty));
            releaseText = string.Format(TextGetter.Get("Dungeon_Detail_Release_Case_Difficulty_Only"), difficultyLangId);
        }
        else
        {
            // Any other locked map names both the previous dungeon and the difficulty.
            m_ObjReleaseCaseRoot.SetWidth(RELEASE_CASE_BG_NORMAL_WIDTH);
            string difficultyLangId = TextGetter.Get(string.Format("Common_Difficulty{0}", m_MapData.mstMapData.difficulty));
            releaseText = string.Format(TextGetter.Get("Dungeon_Detail_Release_Case_Difficulty"), beforeDungeonName, difficultyLangId);
        }

        m_ReleaseCaseText.text = releaseText;
    }

    /// <summary>
    /// True only when battleKind is 10, the fairy lanthanum time left is positive, and the player's
    /// difficulty equals the map's.
    /// </summary>
    private bool IsDisplayLanthanum()
    {
        TimeSpan expireLeft = PlayerManager.Instance.CheckFairyLanthanumExpired();
        return m_MapData.mstMapData.battleKind == 10 && expireLeft.TotalSeconds > 0 && PlayerManager.Instance.myData.difficulty == m_MapData.mstMapData.difficulty;
    }

    /// <summary>
    /// レアドロップ時間の設定
    /// </summary>
    private void SetRareTreasureTime()
    {
        // Time left is read once and becomes the timer's length in seconds.
        TimeSpan timeSpan = PlayerManager.Instance.CheckFairyLanthanumExpired();

        if (IsDisplayLanthanum())
        {
            m_FairyLanthanum.SetActive(true);
            m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(PlayerManager.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);
            // Pauses, then restarts, the timer. The tick callback rewrites the end-time text, and
            // the end callback hides the rare-drop box.
            m_TimeView.Pause();
            m_TimeView.StartTimer((float)timeSpan.TotalSeconds, 1, (t) =>
            {
                m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(PlayerManager.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);
            }, () =>
            {

                m_FairyLanthanum.SetActive(false);
            }, true);
        }
        else
        {
            // Otherwise the box is hidden and the timer paused, though the end-time text is still
            // refreshed.
            m_FairyLanthanum.SetActive(false);
            m_TimeView.Pause();
            m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(PlayerManager.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);
        }
    }

    /// <summary>
    /// 前の地下迷宮の名前を取得する
    /// </summary>
    /// <param name="_nowDungeonKind">現在の地下迷宮</param>
    private string GetDungeonName(uint _nowDungeonKind)
    {
        // Collects every MasterDungeonSymbol key that parses as a uint, skipping the others, and
        // sorts them. It returns the name stored under the key just before the given kind. For
        // example, keys 1, 2 and 5 with kind 5 give the name under key 2.
        List<uint> dungeonSymbol = new List<uint>();
        string[] keyList = MasterDungeonSymbol.ToArrayKey();
        for (int i = 0; i < keyList.Length; i++)
        {
            uint kind = 0;
            if (uint.TryParse(keyList[i], out kind))
            {
                dungeonSymbol.Add(kind);
            }
        }
        dungeonSymbol.Sort((a, b) => (int)(a - b));

        // The first kind, or a kind not in the list, returns an empty string, which SetLockedDisp
        // treats as the case that names only the difficulty.
        if (_nowDungeonKind == dungeonSymbol[0] || !dungeonSymbol.Contains(_nowDungeonKind))
        {
            return string.Empty;
        }

        MasterDungeonSymbol.MasterDungeonSymbolData beforeDungeonKind = MasterDungeonSymbol.Get(dungeonSymbol[dungeonSymbol.IndexOf(_nowDungeonKind) - 1].ToString());

        return beforeDungeonKind.name;
    }

    #endregion

    #region コールバック
    /// <summary>
    /// 「マップ選択」押下
    /// </summary>
    public virtual void OnClickCourse()
    {
        // Does nothing when the row has not been initialized with an owner.
        if (m_Owner != null)
        {
            m_Owner.OnSelectCourse(m_MapData);
        }
    }

    /// <summary>
    /// 「決定」押下
    /// </summary>
    public virtual void OnClickOk()
    {
        if (m_Owner != null)
        {
            m_Owner.OnSelectConfirm(m_MapData);
        }
    }
    #endregion

    #region Utility
    /// <summary>
    /// 高さ最小取得
    /// </summary>
    protected virtual float GetMinHeight()
    {
        // Virtual, so subclasses can change the animated range. Start, Update, Initialize and both
        // display methods all read it through these two methods.
        return MIN_HEIGHT;
    }

    /// <summary>
    /// 高さ最大取得
    /// </summary>
    protected virtual float GetMaxHeight()
    {
        return  MAX_HEIGHT;
    }
    #endregion
}
