/*
 * Runs the free-battle waiting room on top of BaseGroupingMenu: it turns each polling response
 * into grouping data, other-team balloon panels and the per-team ready panels, then redraws
 * members and the ready button from that data. GetGroupingData refills m_OtherTeamList and
 * m_OtherTeamDataList. OnSetGroupingInfo and the team-info click handlers read those lists.
 * Actions that call the server (select unit, set ready, leave) switch polling off, open a tap
 * guard and enqueue their request on m_QuAPICallbacks. Their callbacks close the guard and either
 * restore polling or leave the screen through GoBackPrevScreen, which clears team data and picks
 * the target screen and fade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityUI;

/// <summary>
/// フリーバトルのグルーピングメニュー
/// </summary>
public class FreeBattleGroupingMenu : BaseGroupingMenu
{
    /// <summary>チーム当たりの最大人数</summary>
    private const int TEAM_MAX_USERS = 2;

    /// <summary>背景の横幅(ソロ)</summary>
    private const float BG_WIDTH_SOLO = 141f;
    /// <summary>背景の横幅(マルチ)</summary>
    private const float BG_WIDTH_MULTI = 138f;

    /// <summary>チーム背景の画像名(オフ)</summary>
    private const string OFF_FRAME_NAME = "info_Frame_mini_off";
    /// <summary>チーム背景の画像名(オン)</summary>
    private const string ON_FRAME_NAME = "info_Frame_mini_B7885D";
    /// <summary>チームアイコンの画像名(オフ)</summary>
    private const string OFF_ICON_NAME = "icon_freeBattle_off";
    /// <summary>チームアイコンの画像名(オン)</summary>
    private const string ON_ICON_NAME = "icon_freeBattle";
    /// <summary>各ユーザー枠の画像名(オフ)</summary>
    private const string OFF_BG_NAME = "info_mini_BG_half_off";
    /// <summary>各ユーザー枠の画像名(オン)</summary>
    private const string ON_BG_NAME = "info_mini_BG_half_on";

    /// <summary>
    /// Team slot count used when not in multi play: Num (2) caps how many IsReadyKind entries
    /// OnSetGroupingInfo applies to member items.
    /// </summary>
    private enum eOtherTeam
    {
        TeamOne = 0,
        TeamTwo,
        Num,
    };

    /// <summary>
    /// UI references for one other-team panel with two user slots. Slot 0 is the left half and
    /// every other index is the right half. The per-slot arrays are indexed by slot number, so each
    /// needs at least TEAM_MAX_USERS entries.
    /// </summary>
    [Serializable]
    public class BattleTeamData
    {
        public GameObject m_ObjRoot;
        [SerializeField]
        private AlphaSplitImage m_ImgFrameLT;
        [SerializeField]
        private AlphaSplitImage m_ImgFrameLB;
        [SerializeField]
        private AlphaSplitImage m_ImgFrameRT;
        [SerializeField]
        private AlphaSplitImage m_ImgFrameRB;
        /// <summary>
        /// Left and right slot backgrounds are public because OnSetGroupingInfo reaches them
        /// through SetBGColor and SetBGWidth.
        /// </summary>
        public AlphaSplitImage m_ImgTeamLeftBG;
        public AlphaSplitImage m_ImgTeamRightBG;
        [SerializeField]
        private Text m_TxtTeam;
        [SerializeField]
        private AlphaSplitImage m_ImgIconLeft;
        [SerializeField]
        private AlphaSplitImage m_ImgIconRight;
        [SerializeField]
        private GameObject[] m_ObjUserRoot;
        [SerializeField]
        private GameObject[] m_UserNone;
        [SerializeField]
        private GameObject[] m_UserJoin;
        /// <summary>
        /// Icon, name and status arrays are written directly by OnSetGroupingInfo with the slot
        /// index, 0 or 1.
        /// </summary>
        public IconComponent[] m_IconOtherTeamUsers;
        public Text[] m_TxtOtherTeamUserNames;
        public Text[] m_TxtOtherTeamUserStatus;

        public void SetTeamText(string _name)
        {
            m_TxtTeam.text = _name;
        }

        /// <summary>
        /// レディ状態による現在のカラーを変更
        /// </summary>
        /// <param name="_isReady">true = レディ</param>
        public void SetReadyColor(bool _isReady)
        {
            // All four frame corners, the team label colour and both icons switch together, so the
            // whole panel reads as one ready or not-ready state.
            m_ImgFrameLT.SetSprite(_isReady ? ON_FRAME_NAME : OFF_FRAME_NAME);
            m_ImgFrameLB.SetSprite(_isReady ? ON_FRAME_NAME : OFF_FRAME_NAME);
            m_ImgFrameRT.SetSprite(_isReady ? ON_FRAME_NAME : OFF_FRAME_NAME);
            m_ImgFrameRB.SetSprite(_isReady ? ON_FRAME_NAME : OFF_FRAME_NAME);
            m_TxtTeam.color = _isReady ? UtilColor.FreeTeamGoFontColor : UtilColor.GroupingReadyFontColor;
            m_ImgIconLeft.SetSprite(_isReady ? ON_ICON_NAME : OFF_ICON_NAME);
            m_ImgIconRight.SetSprite(_isReady ? ON_ICON_NAME : OFF_ICON_NAME);
        }

        /// <summary>
        /// 参加してるユーザー枠の背景色を変更
        /// </summary>
        /// <param name="_active">true = オン</param>
        /// <param name="_index">子番号</param>
        public void SetBGColor(bool _active, int _index)
        {
            // Only index 0 maps to the left background, so any non-zero index, not just 1,
            // recolours the right one.
            if (_index == 0)
            {
                m_ImgTeamLeftBG.SetSprite(_active ? ON_BG_NAME : OFF_BG_NAME);
            }
            else
            {
                m_ImgTeamRightBG.SetSprite(_active ? ON_BG_NAME : OFF_BG_NAME);
            }
        }

        /// <summary>
        /// ユーザー枠の背景を非表示に
        /// </summary>
        /// <param name="_active">true = active</param>
        /// <param name="_index">除外番号</param>
        public void SetUserActive(bool _active, int _index)
        {
            // Indexes the array directly with no bounds check, so callers must pass an index below
            // the array length.
            m_ObjUserRoot[_index].gameObject.SetActive(_active);
        }

        /// <summary>
        /// ユーザー参加ステータスを切り替え
        /// </summary>
        /// <param name="_join">true = 参加中</param>
        /// <param name="_index">除外番号</param>
        public void SetUserJoinStatus(bool _join, int _index)
        {
            // The joined and empty objects are always set to opposite states, so exactly one of
            // the two shows for the slot.
            m_UserJoin[_index].gameObject.SetActive(_join);
            m_UserNone[_index].gameObject.SetActive(!_join);
        }

        /// <summary>
        /// 背景の横幅変更
        /// </summary>
        /// <param name="_width">横幅</param>
        public void SetBGWidth(float _width)
        {
            // Both halves get the same width; OnSetGroupingInfo passes BG_WIDTH_MULTI or
            // BG_WIDTH_SOLO depending on the map's multiFlag.
            m_ImgTeamLeftBG.GetRectTransform().SetWidth(_width);
            m_ImgTeamRightBG.GetRectTransform().SetWidth(_width);
        }
    }
    [Header("----- FreeBattleGroupingMenu -----------------")]
    [SerializeField]
    private Button m_BattleReadyButton;
    /// <summary>
    /// One panel per entry of m_OtherTeamList, matched by index. Teams beyond this array's length
    /// are not drawn.
    /// </summary>
    [SerializeField]
    private BattleTeamData[] m_ObjOtherTeamInfo;

    [SerializeField]
    private GameObject m_ObjReadyTxt;

    [SerializeField]
    private GameObject m_OtherTeamInfoRootObj;

    // 敵チームの情報
    [SerializeField]
    private GameObject[] m_OtherTeamInfoObj;

    /// <summary>
    /// Balloon panel parts: background, tag and status arrays are indexed by team position i. Icon
    /// and name arrays hold two slots per team at i*2 and i*2+1.
    /// </summary>
    [SerializeField]
    private AlphaSplitImage[] m_OtherTeamBackgroundImg;
    [SerializeField]
    private AlphaSplitImage[] m_OtherTeamTagImg;
    [SerializeField]
    private IconComponent[] m_OtherTeamPlayerIcon;
    [SerializeField]
    private Text[] m_OtherTeamPlayerNameText;
    [SerializeField]
    private Text[] m_OtherTeamStatusText;

    /// <summary>
    /// Rebuilt on every GetGroupingData call from the "otherTeamList" entry. OnSetGroupingInfo and
    /// the four team-info click handlers read it.
    /// </summary>
    private List<OtherTeamData> m_OtherTeamList = new List<OtherTeamData>();

    /// <summary>
    /// Four entries, one per balloon position, alternating right and left tails. The mono arrays
    /// below give the same positions for teams that are not ready, chosen by ReadyOtherTeam.
    /// </summary>
    private readonly string[] m_arTeamBalloonBackgroundImgName = new string[] { "balloon_team_R", "balloon_team_L", "balloon_team_R", "balloon_team_L" };
    
    private readonly string[] m_arTeamBalloonBackgroundImgMonoName = new string[] { "balloon_team_R_mono", "balloon_team_L_mono", "balloon_team_R_mono", "balloon_team_L_mono" };

    private readonly string[] m_arTeamBalloonTeamTagImgName = new string[] { "balloon_team_text", "balloon_team_text", "balloon_team_text", "balloon_team_text" };

    private readonly string[] m_arTeamBalloonTeamTagImgMonoName = new string[] { "balloon_team_text_mono", "balloon_team_text_mono", "balloon_team_text_mono", "balloon_team_text_mono" };

    /// <summary>
    /// Replaced only when the response contains "otherTeamDataList". If the key is missing, the
    /// previous list stays and is drawn again.
    /// </summary>
    private List<OtherTeamDataList> m_OtherTeamDataList = new List<OtherTeamDataList>();

    public override void OnAwake()
    {
        base.OnAwake();
        // GoBackPrevScreen() passes this value on, and the overload rewrites FreeBattleRoomMenu
        // into a faded return to BattleFrontTopMenu.
        m_ePrevBackMenu = eScreenId.FreeBattleRoomMenu;
    }

    public override void OnStart()
    {
        base.OnStart();

        // Each panel starts hidden until OnSetGroupingInfo has data for it. Labels use keys built
        // from the index, e.g. panel 1 reads "FreeBattle_Grouping_Team1".
        for (int i = 0; i < m_ObjOtherTeamInfo.Length; ++i)
        {
            m_ObjOtherTeamInfo[i].m_ObjRoot.gameObject.SetActive(false);

            string key = string.Format("FreeBattle_Grouping_Team{0}", i);
            m_ObjOtherTeamInfo[i].SetTeamText(TextGetter.Get(key));
        }

        m_ObjReadyTxt.SetActive(false);
    }

    /// <summary>
    /// 他のプレイヤー情報の設定
    /// </summary>
    protected override void OnSetGroupingInfo()
    {
        // Each ready entry i covers two 1-based member numbers, 2i+1 and 2i+2. For i = 1 these are
        // users 3 and 4, and each is updated only if MaxUnitCount reaches it. Outside multi play,
        // entries from index 2 on are skipped.
        for (var i = 0; i < this.GroupingData.IsReadyKind.Length; ++i)
        {
            if (!this.IsMultiPlay && i >= (int)eOtherTeam.Num)
            {
                continue;
            }

            var leftUserNo = (i * TEAM_MAX_USERS) + 1;
            if (this.MaxUnitCount >= leftUserNo)
            {
                this.GetMemberItem((byte)leftUserNo).SetLoading(this.GroupingData.IsReadyKind[i]);
            }

            var rightUserNo = (i * TEAM_MAX_USERS) + 2;
            if (this.MaxUnitCount >= rightUserNo)
            {
                this.GetMemberItem((byte)rightUserNo).SetLoading(this.GroupingData.IsReadyKind[i]);
            }
        }

        // The ready button is refreshed on every grouping update so its sprite and text follow
        // IAmReadyKind.
        this.SetReadyButton();

        // Stops at the number of panels, so extra teams in the list are ignored instead of
        // indexing past the array.
        for (int indexTeam = 0; indexTeam < m_OtherTeamList.Count; ++indexTeam)
        {
            if (m_ObjOtherTeamInfo.Length <= indexTeam)
            {
                break;
            }

            // Starts true and is cleared by any member that is not ready or any shown empty slot.
            // It decides the panel's final colour.
            bool isReady = true;
            
            // 他のチーム情報関係
            m_ObjOtherTeamInfo[indexTeam].m_ObjRoot.gameObject.SetActive(true);

            m_ObjOtherTeamInfo[indexTeam].
                SetBGWidth(this.mMasterMapData.multiFlag ? BG_WIDTH_MULTI : BG_WIDTH_SOLO);

            int index = 0;
            // index is declared outside so the next loop continues from the first slot with no
            // member. Members beyond TEAM_MAX_USERS are not shown.
            for (; index < m_OtherTeamList[indexTeam].memberList.Count && index < TEAM_MAX_USERS; ++index)
            {
                uint iconId = m_OtherTeamList[indexTeam].memberList[index].iconId;
                // Icon sprite comes from the master icon table by the member's iconId and is
                // loaded through the shared user-icon atlas callback.
                m_ObjOtherTeamInfo[indexTeam].m_IconOtherTeamUsers[index].Initialize(
                        MasterUserIcons.GetIconName(iconId),
                        MasterUserIcons.GetAtlasName(),
                        false,
                        GetUserIconAtlas);

                m_ObjOtherTeamInfo[indexTeam].SetUserActive(true, index);
                m_ObjOtherTeamInfo[indexTeam].SetUserJoinStatus(true, index);

                // 名前
                m_ObjOtherTeamInfo[indexTeam].m_TxtOtherTeamUserNames[index].text =
                    m_OtherTeamList[indexTeam].memberList[index].userName;
                // ステータス
                if (m_OtherTeamList[indexTeam].memberList[index].IsReady())
                {
                    m_ObjOtherTeamInfo[indexTeam].m_TxtOtherTeamUserStatus[index].text =
                        TextGetter.Get("FreeBattle_GroupingMenu_TeamStatusReady");

                    m_ObjOtherTeamInfo[indexTeam].m_TxtOtherTeamUserStatus[index].color =
                        UtilColor.FontYellow;

                    m_ObjOtherTeamInfo[indexTeam].SetBGColor(true, index);
                    // Ready members skip the not-ready styling below and leave isReady untouched.
                    continue;
                }

                m_ObjOtherTeamInfo[indexTeam].m_TxtOtherTeamUserStatus[index].text =
                    TextGetter.Get("FreeBattle_GroupingMenu_TeamStatusPre");

                m_ObjOtherTeamInfo[indexTeam].m_TxtOtherTeamUserStatus[index].color = UtilColor.GroupingReadyFontColor;

                m_ObjOtherTeamInfo[indexTeam].SetBGColor(false, index);
                isReady = false;
            }

            // Fills the slots left after the members. With no multiFlag, an odd (right) slot is
            // hidden and does not clear isReady, so a solo team with one ready member still gets
            // the ready colours. Shown empty slots clear isReady.
            for (; index < TEAM_MAX_USERS; ++index)
            {
                // 味方はそもそも余分な枠は非表示に
                if (!this.mMasterMapData.multiFlag && index % 2 == 1)
                {
                    m_ObjOtherTeamInfo[indexTeam].SetUserActive(false, index);
                    continue;
                }

                // レイアウトの確保
                m_ObjOtherTeamInfo[indexTeam].SetUserActive(true, index);

                // 参加していない状態に
                m_ObjOtherTeamInfo[indexTeam].SetUserJoinStatus(false, index);
                isReady = false;
            }

            // 全員がReady状態になってたらオレンジ色に
            m_ObjOtherTeamInfo[indexTeam].SetReadyColor(isReady);
        }
    }

    private void ReadyActive(bool _isActive)
    {
        m_ObjReadyTxt.SetActive(_isActive);
    }

    /// <summary>
    /// ボタンテキストと背景の設定
    /// </summary>
    private void SetReadyButton()
    {
        // The player counts as ready only when IAmReadyKind equals OK, which picks the cancel
        // label and sprite; any other value shows start.
        var isReady = (this.mGroupingData.IAmReadyKind == (int)eReadyKind.OK);
        var spName = isReady ? "button_type_07_D8BC9E" : "button_type_07_F0FF5C";

        // Three button sets exist, and only one is updated per call: solo when the map has no
        // multiFlag, leader when this player is the team leader, otherwise member. Spacing is 750
        // when ready and 0 otherwise.
        if (!this.mMasterMapData.multiFlag)
        {
            // ソロ
            m_ImgSoloReadyButton.SetSprite(spName);
            m_TxtSoloReadyButton.text = isReady ? TextGetter.Get("Grouping_ReadyButton_Cancel") : TextGetter.Get("Grouping_ReadyButton_Start");
            m_SpaceSoloReadyButton.spacing = isReady ? 750: 0;

            return;
        }

        if (this.mGroupingData.LeaderUserId == PlayerManager.UserId)
        {
            // リーダー
            m_ImgLeaderReadyButton.SetSprite(spName);
            m_TxtLeaderReadyButton.text = isReady ? TextGetter.Get("Grouping_ReadyButton_Cancel") : TextGetter.Get("Grouping_ReadyButton_Start");
            m_SpaceLeaderReadyButton.spacing = isReady ? 750 : 0;

            return;
        }

        // メンバー
        m_ImgMemberReadyButton.SetSprite(spName);
        m_TxtMemberReadyButton.text = isReady ? TextGetter.Get("Grouping_ReadyButton_Cancel") : TextGetter.Get("Grouping_ReadyButton_Start");
        m_SpaceMemberReadyButton.spacing = isReady ? 750 : 0;
    }


    /// <summary>
    /// ダンジョン名の設定
    /// </summary>
    /// <param name="name"></param>
	protected override void SetDungeonName(string name)
    {
        // The title is built from the grouping data's room number formatted into the localized
        // room-name template.
        m_DungeonName.text = string.Format(TextGetter.Get("FreeBattle_GroupingMenu_RoomName"), this.mGroupingData.roomNo.ToString());
    }

    /// <summary>
    /// 準備完了のステータスを切り替えるAPIの取得
    /// </summary>
    /// <returns>API</returns>
    protected override NetworkAPI_BaseTeamSetReadyFlag GetBattleReadyApi()
    {
        // Free battle supplies its own ready-flag API to the base class.
        return new NetworkAPI_TeamSetReadyFlag();
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public override void GoBackPrevScreen()
    {
        // After the base handling, the overload runs with m_ePrevBackMenu, which normally rewrites
        // the return into BattleFrontTopMenu.
        base.GoBackPrevScreen();
        this.GoBackPrevScreen(m_ePrevBackMenu);
    }

    /// <summary>
    /// 指定した画面へ遷移
    /// </summary>
    /// <param name="_prevScreen">遷移先画面</param>
    public void GoBackPrevScreen(eScreenId _prevScreen)
    {
        // Team data is cleared before any transition so the next screen does not see this room's
        // team.
        SingletonMonoBehaviour<PlayerManager>.Instance.SetTeamData(null);

        bool fade = true;
        this.mIsTranslating = true;
        // FreeBattleRoomMenu is replaced by BattleFrontTopMenu with transfer data for the
        // free-battle top and a show-popup flag of 1, with a fade. A direct BattleFrontTopMenu
        // target sets no popup flag and skips the fade. Any other screen keeps its target and
        // fades.
        switch (_prevScreen)
        {
            case eScreenId.FreeBattleRoomMenu:// 戻るの差し替え
                {
                    _prevScreen = eScreenId.BattleFrontTopMenu;

                    SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA,
                        new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleTop));
                    SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FREEBATTLE_SHOW_POPUP, 1);

                    fade = true;
                }
                break;

            case eScreenId.BattleFrontTopMenu:
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA,
                        new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleTop));
                    fade = false;
                }
                break;
            default:
                break;
        }

        // The fade opens only if one is not already open; otherwise the transition runs at once.
        // Team chat is cleared after the transition in both branches.
        if (fade && !MenuManager.FadeIsOpen())
        {
            MenuManager.OpenFadeView
            (() =>
            {
                this.ScreenTransitions(_prevScreen, true, false);
                this.m_ChatMenu.Clear(BaseChatMenu.eChatKind.Team);
            }, 0.5f, true);
        }
        else
        {
            this.ScreenTransitions(_prevScreen, true, false);
            this.m_ChatMenu.Clear(BaseChatMenu.eChatKind.Team);
        }
    }

    /// <summary>
    /// ユーザーのユニットを表示
    /// </summary>
    /// <param name="data">ユニットデータ</param>
    /// <param name="userId">ユーザーのID</param>
    /// <param name="userName">ユーザーの名前</param>
    /// <param name="isChangeUnitMode">編成合わせモードか？</param>
    /// <param name="isLoading">save anim</param>
    protected override void ShowUnitDetail(UserUnitData data, uint userId, string userName, bool isChangeUnitMode, bool isLoading)
    {
        // The list stays empty, so the detail view is shown with no action buttons.
        var buttonDatas = new List<ButtonData>();

        Action dismissCallback = () =>
        {
            this.isDetailOpend = false;
            m_UnitDetailView = null;
        };

        // ユーザーのユニット詳細
        if (m_UnitDetailView == null)
        {
            // The first call opens the popup. Later calls while it exists re-initialise the same
            // view. The dismiss callback clears the reference so the next call opens a new popup.
            this.m_UnitDetailView = MenuManager.OpenPopup<UnitDetailView>((v) =>
            {
                v.Init(data, userId, userName, buttonDatas.ToArray(), isLoading, false, false, false);
            }, Vector3.zero, 0.8f, MenuManager.eAnimType.FadeOnly, (d) =>
            {
                dismissCallback();
            });

            return;
        }

        this.m_UnitDetailView.Init(data, userId, userName, buttonDatas.ToArray(), isLoading, false, false, false);
    }

    /// <summary>
    /// 編成変更時にゲームデータを送信
    /// </summary>
    private void PostSelectUnit()
    {
        // Polling stays off until the select-unit request finishes. Success leaves it off while
        // the unit popup is open, and failure turns it back on.
        this.SetPollingEnable(false);

        // Tap Guard
        MenuManager.OpenTapGuard(0.5f, false);

        this.m_QuAPICallbacks.Enqueue(() =>
        {
            var API = new NetworkAPI_FreeBattleSelectUnit();
            API.Run(
                (ret) =>
                {
                    this.OpenSuccessSelectUnit(ret);
                },
                (ret) =>
                {
                    this.OpenErrorSelectUnit(ret);
                });
        }
        );
    }

    /// <summary>
    /// 放置で抜ける
    /// </summary>
    public override void OnPersonalLeave()
    {
        // Ignored while the torokko animation plays. Otherwise the current polling state is saved
        // so a failed leave can restore it.
        if (m_IsTorokkoAnimation)
        {
            return;
        }

        var prevPollingEnable = this.PollingEnable;
        this.SetPollingEnable(false);

        // Tap Guard
        MenuManager.OpenTapGuard(0.5f, false);

        this.m_QuAPICallbacks.Enqueue(() =>
        {
            var api = new NetworkAPI_FreeBattleLeaveTeam();
            api.Run(
                (ret) =>
                {

                    // On success the guard closes, any open unit-select popup is dismissed, and
                    // the FreeBattleRoomMenu path sends the player back to the battle-front top
                    // with a fade.
                    MenuManager.CloseTapGuard();


                    if (this.m_SelectPopupView != null)
                    {
                        this.m_SelectPopupView.Dismiss();
                        this.m_SelectPopupView = null;
                    }

                    this.GoBackPrevScreen(eScreenId.FreeBattleRoomMenu);
                },
                (ret) =>
                {
                    // On failure, after the error popup, ServerErrorScreenBack decides between
                    // leaving for the battle-front top and restoring polling to its earlier state.
                    this.OpenErrorPopup(ret, () =>
                    {
                        if (this.ServerErrorScreenBack(api))
                        {
                            this.GoBackPrevScreen(eScreenId.BattleFrontTopMenu);
                        }
                        else
                        {
                            this.SetPollingEnable(prevPollingEnable);
                            this.SetConnectingEnable(false);
                        }
                    });
                });
        });
    }

    /// <summary>
    /// ユニットの編成変更成功時
    /// </summary>
    /// <param name="api"></param>
    private void OpenSuccessSelectUnit(NetworkAPI_Base api)
    {
        // isPopupOpend stops a second unit popup from opening. Member animations paused here are
        // resumed by the popup's close callback in OpenUnitSelectPopup.
        MenuManager.CloseTapGuard();
        if (!this.isPopupOpend)
        {
            this.isPopupOpend = true;
            this.SetPollingEnable(false);
            for (int i = 0; i < this.mMemberItemList.Count; i++)
            {
                this.mMemberItemList[i].PauseAnimation();
            }
            this.OpenUnitSelectPopup();
        }

        this.SetConnectingEnable(false);
    }

    /// <summary>
    /// ユニットの編成変更失敗時
    /// </summary>
    /// <param name="api"></param>
    private void OpenErrorSelectUnit(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        // The alert's button only dismisses it. The follow-up choice runs in the dismiss callback,
        // so it also runs when the alert closes another way.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert
        (TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), TextGetter.Get("Popup_Yes"), (alert, which) =>
        {
            alert.Dismiss();
        }, (d) =>
        {
            if (this.ServerErrorScreenBack(api))
            {
                this.GoBackPrevScreen(eScreenId.BattleFrontTopMenu);
            }
            else
            {
                // Polling is switched on here regardless of its state before the request.
                this.SetPollingEnable(true);
                this.SetConnectingEnable(false);
            }
        });
    }

    /// <summary>
    /// ポーリングAPIのエラー時
    /// </summary>
    /// <param name="api"></param>
    protected override void OnErrorPollingApi(NetworkAPI_Base api)
    {
        // The time and flag are reset first so the next polling cycle is timed from this failure.
        mLastPollingExecTime = Time.realtimeSinceStartup;
        mPollingExecFlag = false;
        var prevPollingEnable = this.PollingEnable;
        this.SetPollingEnable(false);
        
        // An error popup appears unless this is a server error during normal polling. In that case
        // tips close and polling resumes silently.
        if (api.GetResCode() != (int)ResponseData.eApiResponseCode.ServerError || mIsFastPollingFlag)
        {
            this.OpenErrorPopup(api, () =>
            {
                if (this.ServerErrorScreenBack(api))
                {
                    MenuManager.CloseTips();
                    this.GoBackPrevScreen(eScreenId.BattleFrontTopMenu);
                }
                else if (api.responce.HttpStatus == 999)
                {
                    this.SetPollingEnable(prevPollingEnable);
                }
                else
                {
                    MenuManager.CloseTips();
                    // A failure during fast polling leaves through the pre-main-menu back
                    // transition and does not resume polling.
                    if (this.mIsFastPollingFlag)
                    {
                        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreMainMenuBack();
                        return;
                    }

                    this.SetPollingEnable(prevPollingEnable);
                }
            });
        }
        else
        {
            MenuManager.CloseTips();

            this.SetPollingEnable(prevPollingEnable);
        }

        // Runs straight away on every path, before any error popup is closed.
        this.SetConnectingEnable(false);
    }

    /// <summary>
    /// 戻るボタン処理
    /// </summary>
    public override void OnClickBack()
    {
        // Back posts the unit selection, and its success path opens the unit-select popup.
        if (m_IsTorokkoAnimation)
        {
            return;
        }

        this.PostSelectUnit();
    }

    /// <summary>
    /// ユニット編成画面の戻るボタン処理
    /// </summary>
    public void OnClickBackUnitSelect()
    {
        this.PostSelectUnit();
    }

    /// <summary>
    /// 編成変更ポップを開く
    /// </summary>
    protected override void OpenUnitSelectPopup(Action onShow = null)
    {
        // The popup's close callback clears isPopupOpend, turns polling back on and resumes member
        // animations, undoing OpenSuccessSelectUnit. Its second callback leaves the room through
        // OnClickClose. The factory supplies the free-battle set-unit API, and onShow runs after
        // the popup is shown.
        this.m_SelectPopupView = MenuManager.OpenPopup<UnitListView>((view) =>
        {
            view.Init(this.m_SelectUnitIds, this.mGroupingData, () =>
                {
                    this.isPopupOpend = false;
                    this.SetPollingEnable(true);
                    this.m_SelectPopupView = null;
                    for (int i = 0; i < this.mMemberItemList.Count; i++)
                    {
                        this.mMemberItemList[i].ResumeAnimation();
                    }
                }, () =>
                {
                    this.OnClickClose();
                }, this, false, TextGetter.Get("Grouping_ReturnBack_FreeBattle"), this.MasterMapData.limitedKinds, eGroupingType.FreeBattle,
                () =>
                {
                    return new NetworkAPI_FreeBattleSetUnit();
                });
        },
            Vector3.zero,
            0.9f,
            MenuManager.eAnimType.FadeOnly,
            null,
            (d) =>
            {
                if (onShow != null)
                {
                    onShow();
                }
            });
    }

    /// <summary>
    /// 準備完了ボタンの処理
    /// </summary>
    public void OnClickFreeBattleReady()
    {
        // The cancel sound plays when un-readying and the submit sound when readying, before the
        // request is sent.
        var isReady = (mGroupingData.IAmReadyKind == (int)eReadyKind.OK);
        if (isReady)
        {
            TorokkoSound.PlayCancelSe();
        }
        else
        {
            TorokkoSound.PlaySubmitSe();
        }

        var prevPollingEnable = this.PollingEnable;
        this.SetPollingEnable(false);

        // Tap Guard
        MenuManager.OpenTapGuard(0.0f, false);

        this.m_QuAPICallbacks.Enqueue(() =>
        {
            var api = new NetworkAPI_FreeBattleSetReady();
            api.Run(
            (ret) =>
            {
                // Only even member positions (left slot of each team) are checked; teamIndex = i /
                // 2. With MaxUnitCount 4, positions 0 and 2 map to teams 0 and 1. If that member
                // is this player, the team entry flips from Ready to OK, and any other value
                // becomes Ready.
                for (var i = 0; i < this.MaxUnitCount; i++)
                {
                    if (i % TEAM_MAX_USERS == 1)
                    {
                        continue;
                    }

                    var teamIndex = i / TEAM_MAX_USERS;
                    var teamData = this.mGroupingData.MemberList[i];
                    if (teamData.userId == SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId)
                    {
                        this.mGroupingData.IsReadyKind[teamIndex] = (this.mGroupingData.IsReadyKind[teamIndex] == (int)eReadyKind.Ready) ?
                                                                    (int)eReadyKind.OK : (int)eReadyKind.Ready;
                    }
                }
                // Members are redrawn before the button so both reflect the updated ready entries.
                this.SetMembers();
                this.SetReadyButton();
                this.SetPollingEnable(prevPollingEnable);
                this.SetConnectingEnable(false);
                MenuManager.CloseTapGuard();
            }, (ret) =>
            {
                this.OpenErrorPopup(ret, () =>
                {
                    if (this.ServerErrorScreenBack(api))
                    {
                        this.GoBackPrevScreen(eScreenId.BattleFrontTopMenu);
                    }
                    else
                    {
                        this.SetPollingEnable(prevPollingEnable);
                        this.SetConnectingEnable(false);
                    }
                });
            });
        });
    }

    // チーム情報をクリック　相手チームに表示
    public void OnClickTeamALeftUserInfo()
    {
        // The four handlers differ only in team (A = list entry 0, B = 1) and slot (left = member
        // 0, right = 1). Each plays the cancel sound and returns when that team or member is
        // missing or the userId is not positive.
        if (m_OtherTeamList.Count <= 0 || m_OtherTeamList[0].memberList == null
            || m_OtherTeamList[0].memberList.Count <= 0
            || m_OtherTeamList[0].memberList[0].userId <= 0)
        {
            TorokkoSound.PlayCancelSe();
            return;
        }

        TorokkoSound.PlaySubmitSe();

        MenuManager.OpenPopup<UserDetailView>((v) =>
        {
            UserDetailView.eUserDetailType type = UserDetailView.eUserDetailType.Information;
            v.Initialize(m_OtherTeamList[0].memberList[0].userId, false, type);
        }, UnityEngine.Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
    }
    /// <summary>
    /// Same as the team A left handler but for team A's second member.
    /// </summary>
    public void OnClickTeamARightUserInfo()
    {
        if (m_OtherTeamList.Count <= 0 || m_OtherTeamList[0].memberList == null
            || m_OtherTeamList[0].memberList.Count <= 1
            || m_OtherTeamList[0].memberList[1].userId <= 0)
        {
            TorokkoSound.PlayCancelSe();
            return;
        }

        TorokkoSound.PlaySubmitSe();

        MenuManager.OpenPopup<UserDetailView>((v) =>
        {
            UserDetailView.eUserDetailType type = UserDetailView.eUserDetailType.Information;
            v.Initialize(m_OtherTeamList[0].memberList[1].userId, false, type);
        }, UnityEngine.Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
    }
    /// <summary>
    /// Same check for team B, list entry 1, member 0.
    /// </summary>
    public void OnClickTeamBLeftUserInfo()
    {
        if (m_OtherTeamList.Count <= 1 || m_OtherTeamList[1].memberList == null
                       || m_OtherTeamList[1].memberList.Count <= 0
                       || m_OtherTeamList[1].memberList[0].userId <= 0)
        {
            TorokkoSound.PlayCancelSe();
            return;
        }

        TorokkoSound.PlaySubmitSe();

        MenuManager.OpenPopup<UserDetailView>((v) =>
        {
            UserDetailView.eUserDetailType type = UserDetailView.eUserDetailType.Information;
            v.Initialize(m_OtherTeamList[1].memberList[0].userId, false, type);
        }, UnityEngine.Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
    }

    /// <summary>
    /// Same check for team B's second member.
    /// </summary>
    public void OnClickTeamBRightUserInfo()
    {
        if (m_OtherTeamList.Count <= 1 || m_OtherTeamList[1].memberList == null
                       || m_OtherTeamList[1].memberList.Count <= 1
                       || m_OtherTeamList[1].memberList[1].userId <= 0)
        {
            TorokkoSound.PlayCancelSe();
            return;
        }

        TorokkoSound.PlaySubmitSe();
        MenuManager.OpenPopup<UserDetailView>((v) =>
        {
            UserDetailView.eUserDetailType type = UserDetailView.eUserDetailType.Information;
            v.Initialize(m_OtherTeamList[1].memberList[1].userId, false, type);
        }, UnityEngine.Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
    }

    /// <summary>
    /// 閉じるボタンの処理
    /// </summary>
    public override void OnClickClose()
    {
        // Closing the screen leaves the room through OnClickPersonalLeave.
        this.OnClickPersonalLeave();
    }

    /// <summary>
    /// クエストの部屋作成通知か
    /// </summary>
    protected override void QuestReadyRoomCreate(eBattleStatus status)
    {
        // Only QuestRoomCreate is passed on to the base; other statuses are ignored here.
        if (status == eBattleStatus.QuestRoomCreate)
        {
            base.QuestReadyRoomCreate(status);
        }
    }

    /// <summary>
    /// A team counts as ready when every shown slot has an icon. If viewFlag2 is 1, both iconId1
    /// and iconId2 must be non-zero; otherwise only iconId1 is checked.
    /// </summary>
    private bool ReadyOtherTeam(OtherTeamDataList team)
    {
        if (team.viewFlag2 == 1)
        {
            if (team.iconId1 != 0 && team.iconId2 != 0)
            {
                return true;
            }
        }
        else
        {
            if (team.iconId1 != 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// ポーリングのAPIを取得
    /// </summary>
    /// <returns>API</returns>
    protected override NetworkAPI_BaseTeamInfo GetPollingApi()
    {
        // Polling uses the free-battle team-info API, whose response GetGroupingData parses.
        return new NetworkAPI_FreeBattleTeamInfo();
    }

    /// <summary>
    /// グルーピングデータの取得
    /// </summary>
    /// <param name="data">JSONから取得したデータ</param>
    /// <returns>グルーピングデータ</returns>
    protected override BaseGroupingData GetGroupingData(Dictionary<string, object> data)
    {
        // 他のチームの情報を取得
        this.m_OtherTeamList.Clear();
        // "otherTeamList" is read without a ContainsKey check, unlike "otherTeamDataList" below,
        // and each entry is cast to a dictionary for OtherTeamData.
        var otherTeamList = data["otherTeamList"] as List<object>;
        for (var i = 0;i < otherTeamList.Count;++i)
        {
            this.m_OtherTeamList.Add(new OtherTeamData(otherTeamList[i] as Dictionary<string,object>));
        }

        // The player's own team comes from the "teamData" dictionary.
        var groupingData = new GroupingData(
            DataGetter.GetDictData<Dictionary<string, object>>(data, "teamData"));

        // Every member that has unit data gets isLevelFix set.
        for (int i = 0; i < groupingData.MemberList.Count; i++)
        {
            if (groupingData.MemberList[i].UserUnitData != null)
            {
                groupingData.MemberList[i].UserUnitData.isLevelFix = true;
            }
        }

        if (data.ContainsKey("otherTeamDataList") == true)
        {
            List<object> tmpOtherTeamDataObject = data["otherTeamDataList"] as List<object>;

            m_OtherTeamDataList.Clear();

            for (int i = 0; i < tmpOtherTeamDataObject.Count; ++i)
            {
                m_OtherTeamDataList.Add(new OtherTeamDataList(tmpOtherTeamDataObject[i] as Dictionary<string, object>));
            }
        }

        // チームの情報を切る
        for (int i = 0; i < 4; ++i)
        {
            // All four balloons are hidden first, and only those with an entry in
            // m_OtherTeamDataList are shown again below.
            m_OtherTeamInfoObj[i].SetActive(false);
        }

        // チーム情報をセット
        for (int i = 0; i < m_OtherTeamDataList.Count; ++i)
        {
            // Team i uses position i of every balloon array, so the list must not exceed the four
            // image names or the serialized array lengths.
            if (ReadyOtherTeam(m_OtherTeamDataList[i]))
            {
                m_OtherTeamBackgroundImg[i].SetSprite(m_arTeamBalloonBackgroundImgName[i]);
                m_OtherTeamTagImg[i].SetSprite(m_arTeamBalloonTeamTagImgName[i]);
            }
            else
            {
                m_OtherTeamBackgroundImg[i].SetSprite(m_arTeamBalloonBackgroundImgMonoName[i]);
                m_OtherTeamTagImg[i].SetSprite(m_arTeamBalloonTeamTagImgMonoName[i]);
            }

            // Pairs each slot's view flag, icon and name so the loop below can treat slots 0 and 1
            // the same way.
            uint[] viewFlag = new uint[] { m_OtherTeamDataList[i].viewFlag1, m_OtherTeamDataList[i].viewFlag2 };
            uint[] iconId = new uint[] { m_OtherTeamDataList[i].iconId1, m_OtherTeamDataList[i].iconId2 };
            string[] name = new string[] { m_OtherTeamDataList[i].name1, m_OtherTeamDataList[i].name2 };

            for (int index = 0; index < 2; ++index)
            {
                // A slot shows its icon and name only when its view flag is 1 and its icon is
                // non-zero; otherwise the icon hides and a waiting placeholder is shown. Team 2's
                // slot 1 uses element 2*2+1 = 5.
                if (viewFlag[index] == 1 && iconId[index] != 0)
                {
                    m_OtherTeamPlayerIcon[i * 2 + index].Initialize(
                                    MasterUserIcons.GetIconName(iconId[index]),
                                    MasterUserIcons.GetAtlasName(),
                                    false,
                                    GetUserIconAtlas);

                    m_OtherTeamPlayerIcon[i * 2 + index].gameObject.SetActive(true);
                    m_OtherTeamPlayerNameText[i * 2 + index].text = name[index];
                }
                else
                {
                    m_OtherTeamPlayerIcon[i * 2 + index].gameObject.SetActive(false);
                    m_OtherTeamPlayerNameText[i * 2 + index].text = "ＷＡＩＴ...";
                }
            }

            // Ready teams get white names and a yellow status; other teams are greyed to 192.
            if (ReadyOtherTeam(m_OtherTeamDataList[i]))
            {
                m_OtherTeamPlayerNameText[i * 2].color = new Color32(255, 255, 255, 255);
                m_OtherTeamPlayerNameText[i * 2 + 1].color = new Color32(255, 255, 255, 255);
                m_OtherTeamStatusText[i].color = new Color32(255, 243, 128, 255);
            }
            else
            {
                m_OtherTeamPlayerNameText[i * 2].color = new Color32(192, 192, 192, 255);
                m_OtherTeamPlayerNameText[i * 2 + 1].color = new Color32(192, 192, 192, 255);
                m_OtherTeamStatusText[i].color = new Color32(192, 192, 192, 255);
            }


            // Status text is the server-supplied team status name.
            m_OtherTeamStatusText[i].text = m_OtherTeamDataList[i].teamStatusName;

            m_OtherTeamInfoObj[i].SetActive(true);
        }

        //ソロ、ストーリーバトルは非表示
        if (PlayerManager.BattleKind == eBattleKind.BattleCampaign ||
           PlayerManager.BattleKind == eBattleKind.TutorialBattle)
        {
            // The other-team area is hidden for campaign and tutorial battles and shown for all
            // other battle kinds.
            m_OtherTeamInfoRootObj.SetActive(false);
        }
        else
        {
            m_OtherTeamInfoRootObj.SetActive(true);
        }

        Debug.Log("リクエストがありました。");
        // The parsed grouping data goes back to the base class, with both other-team lists already
        // refilled.
        return groupingData;
    }

    /// <summary>
    /// バトル開始時に呼ばれる
    /// </summary>
    /// <param name="baseGroupingData">グルーピングデータ</param>
    protected override void OnBattleStart(BaseGroupingData baseGroupingData)
    { 
    }

    /// <summary>
    /// API通信（マップ詳細
    /// </summary>
    protected NetworkAPI_BaseMapDetail GetMapDetailAPI()
    {
        // Free battle uses its own map-detail API.
        return new NetworkAPI_FreeBattleMapDetail();
    }

    /// <summary>
    /// チャットサーバ側の初期化
    /// </summary>
    protected override void InitChat()
    {
        base.InitChat();

        // The first team-chat batch only clears isFirstRecieveChat and is not shown on members.
        // For example, batch one (team) just clears the flag, and from batch two on each team
        // message in the batch is shown on its member.
        this.m_ChatMenu.OnSuccessGetChatAPI = (groupId, chatDataList) =>
        {
            // 初回のチャット受信の時はプライベート
            if (!this.isFirstRecieveChat)
            {
                for (var i = 0; i < chatDataList.Count; ++i)
                {
                    if (this.m_ChatMenu.IsChatKind(chatDataList[i].ChatGroupId, BaseChatMenu.eChatKind.Team))
                    {
                        this.ShowChatOnMember(chatDataList[i]);
                    }
                }
            }

            if (this.isFirstRecieveChat && this.m_ChatMenu.IsChatKind(groupId, BaseChatMenu.eChatKind.Team))
            {
                this.isFirstRecieveChat = false;
            }
        };

        // Pushed messages are shown on members at once if they belong to team chat, whatever the
        // first-receive flag is.
        this.m_ChatMenu.OnRecieveChatDataByPush = (chatData) =>
        {
            if (this.m_ChatMenu.IsChatKind(chatData.ChatGroupId, BaseChatMenu.eChatKind.Team))
            {
                this.ShowChatOnMember(chatData);
            }
        };
    }

    /// <summary>
    /// チャットサーバ側の破棄
    /// </summary>
    protected override void DestroyChatCallback()
    {
        base.DestroyChatCallback();

        // Both callbacks set in InitChat are cleared so the chat menu no longer calls into this
        // screen.
        this.m_ChatMenu.OnSuccessGetChatAPI = null;
        this.m_ChatMenu.OnRecieveChatDataByPush = null;
    }
}
