/*
 * Shows a free-battle room (room number, battle type, dungeon art and a grid of team member
 * buttons) and keeps it current by polling the server every two seconds. Update drives everything.
 * When no error alert is up, CheckExecPolling queues a room-info request once the interval has
 * passed, and CheckBattleStatus redraws the teams from the latest m_RoomInfo. ConnectAPIs then
 * runs one queued request at a time; m_IsConnectingAPI blocks the next until a handler clears it.
 * Leaving, joining or viewing a member pauses polling while a dialog is open. Finding the local
 * player entered, a successful join, or OK moves to the grouping screen, with m_IsGoGrouping
 * stopping repeat transitions from SetTeamInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

// *************************************************************************************
// FreeBattleRoomPopup.cs
//
// FreeBattleRoomPopup : フリーバトル :ルーム - ポップアップ
//
// ルーム情報ポップアップ.
// *************************************************************************************

/// <summary>
/// フリーバトル :チーム選択 - ポップアップ
/// </summary>
public class FreeBattleRoomPopup : BasePopupView
{
    /// <summary>
    /// ユーザ数
    /// </summary>
    private enum eUserType : int
    {
        /// <summary>
        /// Six member slots, 0 to 5; Num evaluates to 6, which matches three teams of
        /// MAX_TEAMMEMBER_COUNT members each.
        /// </summary>
        UserOne = 0,
        UserTwo,
        UserThree,
        UserFour,
        UserFive,
        UserSix,

        Num,
    }

    /// <summary>
    /// チーム数
    /// </summary>
    private enum eTeamType : int
    {
        /// <summary>
        /// TeamThree (2) indexes the third-team root in m_ObjTeamRoot, which SetInitTeamItem shows
        /// only for three-team maps; Num (3) sizes that array.
        /// </summary>
        TeamOne = 0,
        TeamTwo,
        TeamThree,

        Num
    }

    /// <summary>
    /// ポーリングインターバル
    /// </summary>
    private const float                     INTERVAL_POLLING = 2f;

    /// <summary>
    /// チームの最大メンバー数
    /// </summary>
    private const int                       MAX_TEAMMEMBER_COUNT = 2;

    /// <summary>
    /// 戻るテキスト.
    /// </summary>
    [Header("----- FreeBattleRoomPopup -----------------")]
    [SerializeField]
    private Text                        m_TxtBack = null;

    /// <summary>
    /// 見出し(日本語)テキスト.
    /// </summary>
    [SerializeField]
    private Text                        m_TxtJpTitle = null;

    /// <summary>
    /// 見出し(左)テキスト.
    /// </summary>
    [SerializeField]
    private Text                        m_TxtLeftTitle = null;

    /// <summary>
    /// 見出し(右)テキスト.
    /// </summary>
    [SerializeField]
    private Text                        m_TxtRigthTitle = null;

    /// <summary>
    /// ルームNoテキスト.
    /// </summary>
    [SerializeField]
    private Text                        m_TxtRoomNo = null;

    /// <summary>
    /// ルームNo([0-9]{4})テキスト.
    /// </summary>
    [SerializeField]
    private Text                        m_TxtRoomNoSub = null;

    /// <summary>
    /// ルームNo入力テキスト.
    /// </summary>
    [SerializeField]
    private Text                        m_ValueRoomNo = null;


    /// <summary>
    /// ユーザ項目ボタン(3人数用).
    /// </summary>
    [SerializeField]
    private GameObject                  m_ObjItemsThree = null;

    /// <summary>
    /// ユーザ項目ボタン(2人数用).
    /// </summary>
    [SerializeField]
    private GameObject                  m_ObjItemsTwo = null;

    /// <summary>
    /// ユーザ項目ボタンリスト.(3人数用).
    /// </summary>
    [SerializeField]
    private List<FreeBattleRoomBtnItem> m_UserButtonItemsThree = new List<FreeBattleRoomBtnItem>();

    /// <summary>
    /// ユーザ項目ボタンリスト.(2人数用).
    /// </summary>
    [SerializeField]
    private List<FreeBattleRoomBtnItem> m_UserButtonItemsTwo = new List<FreeBattleRoomBtnItem>();


    /// <summary>
    /// マッチングボタン(ダンジョン名).
    /// </summary>
    [SerializeField]
    private Text                        m_TxtDungeonName = null;

    /// <summary>
    /// マッチングボタン(ダンジョン名英語).
    /// </summary>
    [SerializeField]
    private Text                        m_TxtDungeonNameEN = null;

    /// <summary>
    /// マッチングボタン(ダンジョンアイコン).
    /// </summary>
    [SerializeField]
    private AlphaSplitImage             m_ImgDungeonIcon = null;

    /// <summary>
    /// マッチングボタン(マップアイコン).
    /// </summary>
    [SerializeField]
    private AlphaSplitImage             m_ImgDungeonSymbol = null;

    /// <summary>
    /// マッチング方式テキスト
    /// </summary>
    [SerializeField]
    private Text                        m_TxtBattleType = null;

    /// <summary>
    /// API通信中か(対戦相手検索).
    /// </summary>
    protected bool                      m_IsConnectingAPI = false;

    /// <summary>
    /// 初回表示時にAPI完了が必要な場合.
    /// </summary>
    private bool                        m_FirstPollingRequied = false;

    /// <summary>
    /// 現在の「友達対戦画面」に使われているユーザ項目リスト.
    /// </summary>
    private List<FreeBattleRoomBtnItem> m_UserButtonItemsCurrent = null;

    /// <summary>
    /// 制限バトルチック
    /// </summary>
    private LimitedModeJsonData         mLimitedModeJsonData = null;

    /// <summary>
    /// フリールーム遷移管理
    /// </summary>
    private bool m_IsGoGrouping = false;

    /// <summary>
    /// プロパティ - フリールーム遷移管理プロパティ
    /// </summary>
    public bool IsGoGrouping
    {
        // SetTeamInfo, OnSuccessEntryTeam and OnClickOk all set the backing field true before
        // calling GoGrouping.
        get{ return m_IsGoGrouping; }
    }

    // アプリケーション支配下時のコールバック
    void Update()
    {
        // Polling and redraws stop while IsPause reports an error alert, but ConnectAPIs below
        // still runs, so a request already queued can still start.
        if (!IsPause())
        {
            CheckExecPolling();
            CheckBattleStatus();
        }

        ConnectAPIs();
    }

    // 削除
    void OnDestroy()
    {
        Release();
    }

    /// <summary>
    /// API通信処理
    /// </summary>
    private void ConnectAPIs()
    {
        // A callback is taken only when m_IsConnectingAPI is false, and the flag is set before the
        // call, so later frames wait until a success or error handler calls
        // SetConnectingEnable(false). A null entry is dequeued and dropped without setting the
        // flag, so the next entry is tried on the following frame.
        if (!m_IsConnectingAPI && m_QuAPICallbacks.Count > 0)
        {
            Action apiCallback = m_QuAPICallbacks.Dequeue();
            if (apiCallback != null)
            {
                SetConnectingEnable(true);
                apiCallback();
            }
        }
    }

    /// <summary>
    /// ポーリング実行
    /// </summary>
    private void CheckExecPolling()
    {
        // Polling is skipped while disabled by a dialog or a leave/join request, and while a
        // room-info request is already queued or running, so at most one poll is pending at a
        // time.
        if (mPollingEnable == false)
        {
            return;
        }

        if (mPollingExecFlag == true)
        {
            return;
        }
        float now = Time.realtimeSinceStartup;
        // realtimeSinceStartup ignores time scale; for example, if the last poll finished at
        // 10.0s, the next request is queued on the first frame at or after 12.0s.
        if (now - mLastPollingExecTime >= INTERVAL_POLLING)
        {
            FreeBattleRoomInfoAPI();
        }
    }

    /// <summary>
    /// ルーム情報の取得
    /// </summary>
    private void CheckBattleStatus()
    {
        // Nothing is drawn until room data exists, either passed to Initialize or delivered by the
        // first successful poll.
        if (m_RoomInfo == null)
        {
            return;
        }

        // チーム情報の更新
        SetTeamInfo();

        // mIsFirstFadeOut starts true and is cleared here, so the static room info is drawn once,
        // on the first frame with room data, while SetTeamInfo above runs every frame.
        if (mIsFirstFadeOut == true)
        {
            m_ObjUserInfosRoot.SetActive(true);

            // 初期情報を表示
            SetInitInfo();
            mIsFirstFadeOut = false;

            // 初回表示に完了が必要.
            if (m_FirstPollingRequied)
            {
                // When Initialize received no room data, the open fade view is closed here once
                // the first polled data has been shown.
                if (MenuManager.FadeIsOpen())
                {
                    m_FirstPollingRequied = false;
                    MenuManager.CloseFadeView(null, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// ポップアップ表示開始前のコールバック.
    /// </summary>
    public override void OnPreShow()
    {
    }

    /// <summary>
    /// ポップアップ表示後のコールバック.
    /// </summary>
    public override void OnPostShow()
    {
        // チャットメニューの表示.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenChatMenu(false, (int)eScreenId.BattleFrontTopMenu, eCanvasType.Popup);
    }

    /// <summary>
    /// ポップアップ非表示前のコールバック.
    /// </summary>
    public override void OnPreClose()
    {
        // チャットメニューの表示.
        SingletonMonoBehaviour<MenuManager>.Instance.CloseChatMenu(false);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(FreeBattleRoomData _data)
    {
        // バックコール格納
        m_RoomInfo = _data;

        // フリールーム遷移管理の初期化
        m_IsGoGrouping = false;

        // The dungeon icon stays hidden unless a sprite is already set; SetDungeonIcon shows it
        // once an atlas is returned.
        m_ImgDungeonIcon.gameObject.SetActive(m_ImgDungeonIcon.CurrentSprite != null);
        // GetUserIconAtlas, which SetTeamInfo hands to every member button, loads atlases through
        // this resource, and Release frees it in OnDestroy.
        m_UserIconRes = new IconResource(14u, this, null, this.gameObject);

        // Stays true only when no room data is given below; CheckBattleStatus then closes the fade
        // after the first poll's data is displayed.
        m_FirstPollingRequied = true;

        // Defaults to the three-team list; SetInitTeamItem swaps in the two-team list for Normal,
        // Limited and Single maps.
        m_UserButtonItemsCurrent = m_UserButtonItemsThree;

        mPollingExecFlag = false;
        mLastPollingExecTime = Time.realtimeSinceStartup; // いきなりRoomInfoに行くので、初回は初期化時、次回は終了時間を基準時刻とする

        // With data given, static info is shown at once; mIsFirstFadeOut is still true, so
        // CheckBattleStatus calls SetInitInfo again on the next frame.
        if (m_RoomInfo != null)
        {
            // 初期情報を表示
            SetInitInfo();
            m_FirstPollingRequied = false;
        }
        // ロードが終了している場合はルーム情報は上がってる状態なので、初期情報反映
    }

    /// <summary>
    /// Chooses the button layout from the map kind. Three-team maps use m_UserButtonItemsThree and
    /// show the third team root, while Normal, Limited and Single use the two-team list and hide
    /// it. Single also hides slots 1, 3 and 5, leaving one member per team. Any other kind leaves
    /// the layout as it was and keeps isTwo true.
    /// </summary>
    private void SetInitTeamItem( MasterMap.MasterMapData mapData )
    {
        bool isTwo = true;
        switch (mapData.mapKind)
        {
        case (int)eMapKind.Three:
            m_ObjItemsThree.SetActive(true);
            m_ObjItemsTwo.SetActive(false);
            m_UserButtonItemsCurrent = m_UserButtonItemsThree;
            m_ObjTeamRoot[(int)eTeamType.TeamThree].SetActive(true);
            break;
        case (int)eMapKind.Normal:
        case (int)eMapKind.Limited:
            m_ObjItemsThree.SetActive(false);
            m_ObjItemsTwo.SetActive(true);
            m_UserButtonItemsCurrent = m_UserButtonItemsTwo;
            m_ObjTeamRoot[(int)eTeamType.TeamThree].SetActive(false);
            break;
        case (int)eMapKind.Single:
            m_ObjItemsThree.SetActive(false);
            m_ObjItemsTwo.SetActive(true);
            m_UserButtonItemsCurrent = m_UserButtonItemsTwo;
            m_ObjTeamRoot[(int)eTeamType.TeamThree].SetActive(false);
            isTwo = false;
            break;

        default:
            break;
        }

        // Odd slots hold each team's second member, because SetTeamInfo puts team i, member j in
        // slot i*2+j; the count checks keep a shorter list from being indexed out of range.
        if( m_UserButtonItemsCurrent.Count >= 2 ) {
            m_UserButtonItemsCurrent[1].gameObject.SetActive(isTwo);
        }
        if (m_UserButtonItemsCurrent.Count >= 4) {
            m_UserButtonItemsCurrent[3].gameObject.SetActive(isTwo);
        }
        if (m_UserButtonItemsCurrent.Count >= 6) {
            m_UserButtonItemsCurrent[5].gameObject.SetActive(isTwo);
        }
    }

    /// <summary>
    /// Stores the names so the atlas load callback can reapply them. When no atlas is returned,
    /// only the dungeon icon is hidden, and the symbol keeps whatever state it had.
    /// </summary>
    private void SetDungeonIcon( string dungeonIconName, string dungeonSymbolName, string dungeonAtlasName )
    {
        m_DungeonIconName = dungeonIconName;
        m_DungeonSymbolName = dungeonSymbolName;
        m_DungeonAtlasName = dungeonAtlasName;
        if (m_DungeonIconRes == null)
        {
            // Created only once. Its callback calls this method again with the latest names, so the
            // icon is applied once the atlas finishes loading.
            m_DungeonIconRes = new IconResource(eAssetType.DungeonAtlas, TorokkoManager.Instance, () => { SetDungeonIcon(m_DungeonIconName, m_DungeonSymbolName, m_DungeonAtlasName); }, null, this.gameObject);
        }

        AlphaSplitAtlas dungeonIconAtlas = GetDungeonIconAtlas(dungeonAtlasName);

        if( dungeonIconAtlas == null ) {
            m_ImgDungeonIcon.gameObject.SetActive(false);
            return;
        }
        
        m_ImgDungeonIcon.Atlas = dungeonIconAtlas;
        m_ImgDungeonIcon.SetSprite(dungeonIconName);
        m_ImgDungeonIcon.gameObject.SetActive(true);

        m_ImgDungeonSymbol.Atlas = dungeonIconAtlas;
        m_ImgDungeonSymbol.SetSprite(dungeonSymbolName);
        m_ImgDungeonSymbol.gameObject.SetActive(true);
    }

    /// <summary>
    /// バトル開始情報表示
    /// </summary>
    private void SetInitInfo()
    {
        // ルーム情報
        MasterMap.MasterMapData mapData = MasterMap.Get(m_RoomInfo.MapId.ToString());
        
        // 見出しテキストの設定
        m_TxtBack.text          = TextGetter.Get("Back_Button_BattleFront");
        // Heading and label texts are looked up by key on every call, so they follow the current
        // TextGetter language.
        m_TxtJpTitle.text       = TextGetter.Get("FreeBattle_BattleRoom_Title");
        m_TxtLeftTitle.text     = TextGetter.Get("FreeBattle_BattleRoom_LeftTitleEN");
        m_TxtRigthTitle.text    = TextGetter.Get("FreeBattle_BattleRoom_RightTitleEN");

        m_TxtRoomNo.text        = TextGetter.Get("FreeBattle_BattleRoom_RoomNo");
        m_TxtRoomNoSub.text     = TextGetter.Get("FreeBattle_BattleRoom_RoomNo_Sub");

        // Limited maps append each limited kind's name after the map kind label, separated by
        // spaces. For example, limitedKinds {3, 5} gives "<kind label> <name of 3> <name of 5>",
        // and an unknown kind adds a space and an empty name.
        if( mapData.mapKind == (int)eMapKind.Limited ) {
            // 制限あり事前ルーム
            StringBuilder builder = new StringBuilder();

            builder.Append(TextGetter.Get("Map_Kind_" + mapData.mapKind));
            for (int i = 0; i < mapData.limitedKinds.Length; i++)
            {
                builder.Append(" ");
                builder.Append(GetLimitedBattleName(mapData.limitedKinds[i]));
            }
            m_TxtBattleType.text = builder.ToString();
        } else {
            // その他
            m_TxtBattleType.text    = TextGetter.Get("Map_Kind_" + mapData.mapKind);
        }

        // ルームNo
        m_ValueRoomNo.text      = m_RoomInfo.RoomNo.ToString();

        // ダンジョン情報
        MasterDungeonSymbol.MasterDungeonSymbolData dungeonSymbolData = MasterDungeonSymbol.Get(mapData.dungeonKind.ToString());
        // Both sprite names are formatted from the dungeon kind using TorokkoConst patterns; the
        // atlas name comes from the dungeon symbol master row.
        SetDungeonIcon( 
                        string.Format( TorokkoConst.DUNGEON_ICON_NAME, dungeonSymbolData.dungeonKind ),
                        string.Format( TorokkoConst.DUNGEON_SYMBOL_NAME, dungeonSymbolData.dungeonKind ),
                        dungeonSymbolData.atlasName
                      );

        m_TxtDungeonName.text   = dungeonSymbolData.name;
        m_TxtDungeonNameEN.text = dungeonSymbolData.nameEn;

        // チームデータの初期化
        SetInitTeamItem(mapData);
    }

    /// <summary>
    /// チーム情報更新
    /// </summary>
    private void SetTeamInfo()
    {
        // チーム情報
        List<FreeBattleTeamListData> teamList = m_RoomInfo.TeamList;

        // メンバーの人数
        if (m_NPreMemberCount != m_RoomInfo.EntryCount)
        {
            // The stored count is written only here and is not read in the shown methods.
            m_NPreMemberCount = m_RoomInfo.EntryCount;
        }

        // メンバー情報設定
        for (int i = 0; i < teamList.Count; ++i)
        {
            // チーム情報
            FreeBattleTeamListData teamList_Low = teamList[i];

            // 所属しているメンバー情報
            List<BaseMemberData> members = teamList_Low.MemberList;

            // Each team always updates exactly MAX_TEAMMEMBER_COUNT buttons. Members beyond the
            // second are not shown, and a missing member passes null for that slot.
            for (int j = 0; j < MAX_TEAMMEMBER_COUNT; ++j)
            {
                // メンバー用導線
                StandardUserData roomMember = null;

                // メンバー
                if (members.Count > j)
                {
                    // Member ids from the team list are resolved to full user data through the
                    // room info.
                    roomMember = m_RoomInfo.GetUserData(members[j].UserId);
                }


                // For example, team 1, member 0 updates slot 2. Every button gets the same click
                // handler and icon-atlas loader.
                m_UserButtonItemsCurrent[i * MAX_TEAMMEMBER_COUNT + j].UserInfoUpdate(teamList_Low.TeamId, roomMember, OnClickUserItem, GetUserIconAtlas);
            }
        }

        // Recomputed on every call. The local player counts as entered if any current button is an
        // entry with their user id, and the first such match starts the grouping transition only
        // once, guarded by m_IsGoGrouping.
        m_IsMyEntry = false;
        for (int i = 0; i < m_UserButtonItemsCurrent.Count; i++)
        {
            FreeBattleRoomBtnItem item = m_UserButtonItemsCurrent[i];
            if (item.isEntry == true &&
                item.UserId == SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId)
            {
                m_IsMyEntry = true;

                // フリールーム遷移管理
                if (!m_IsGoGrouping)
                {
                    m_IsGoGrouping = true;

                    this.GoGrouping();
                }
                break;
            }
        }
    }

    /// <summary>
    /// 制限バトル名取得
    /// </summary>
    private string GetLimitedBattleName( int _limitedBattleKind )
    {
        // The limited-mode table is loaded on first use and cached. If loading returns null, it is
        // retried on the next call and the name is empty.
        if( mLimitedModeJsonData == null ) {
            mLimitedModeJsonData = LimitedModeJsonData.Load();
            if( mLimitedModeJsonData == null ) {
                return string.Empty;
            }
        }

        IList<LimitedModeJsonData.LimitedModeData> dataList = mLimitedModeJsonData.LimitedModeList;
        // Linear search returns the first entry with a matching kind; no match yields an empty
        // string.
        for( int i = 0; i < dataList.Count; i++ ) {
            if( dataList[i].LimitedKind == _limitedBattleKind ) {
                return dataList[i].Name;
            }
        }
        return string.Empty;
    }


    /// <summary>
    /// 広場に戻る
    /// </summary>
    public override void OnClickClose()
    {
        // ポーリング停止
        SetPollingEnable(false);

        // 選択して起動したアラートで戻るバトルを抑止する
        bool isBackKey = true;

        // MENU
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("FreeBattle_BattleRoom_LeaveRoom"),
            m_RoomInfo.LeaderUserId == SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId ?
                                                     TextGetter.Get("FreeBattle_BattleRoom_Leader_LeaveRoomMessage")
                                                     : TextGetter.Get("FreeBattle_BattleRoom_Member_LeaveRoomMessage"), //あなたはリーダーのため、ルームを解散します。\nよろしいですか？
                            TextGetter.Get("Popup_Yes"),
                            (AlertDialog alert, AlertDialog.eButton which) =>
                            {
                                // Clearing isBackKey tells the dismiss callback that a button
                                // handled the dialog. Yes leaves polling off while the leave
                                // request waits in the queue.
                                isBackKey = false;
                                alert.Dismiss();

                                // ルームから部屋を離れる
                                FreeBattleLeaveRoomAPI();
                            },
                            TextGetter.Get("Popup_No"),
                            (AlertDialog alert, AlertDialog.eButton which) =>
                            {
                                // No resumes polling itself; the dismiss callback then sees
                                // isBackKey false and does nothing more.
                                isBackKey = false;
                                SetPollingEnable(true);
                                alert.Dismiss();
                            },
                            (dialog) =>
                            {
                                // Reached when the dialog closes without Yes or No, so polling is
                                // resumed here instead.
                                if (isBackKey)
                                {
                                    // ポーリング再開
                                    SetPollingEnable(true);
                                }
                            }
            );
    }

    /// <summary>
    /// クリック時
    /// </summary>
    /// <param name="_param"></param>
    private void OnClickUserItem( object _param )
    {
        // 対象のメンバー取得
        FreeBattleRoomBtnItem btnItem = _param as FreeBattleRoomBtnItem;

        // キャラクター情報の参照
        if (btnItem.isEntry)
        {
            // Viewing an entered member's details pauses polling until that popup closes.
            SetPollingEnable(false);

            MenuManager.OpenPopup<UserDetailView>
            (
                (v) => { v.Initialize(btnItem.UserId); },
                Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly,
                (dialog) =>
                {
                    // ポーリング再開
                    SetPollingEnable(true);
                }
            );
        }
        // 共通チームに加入処理
        else
        {
            // An empty slot offers to join its team. The same isBackKey pattern as OnClickClose
            // decides which callback resumes polling.
            SetPollingEnable(false);

            // 選択して起動したアラートで戻るバトルを抑止する
            bool isBackKey = true;

            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                TextGetter.Get("FreeBattle_BattleRoom_JoinTeam"),
                TextGetter.Get("FreeBattle_BattleRoom_JoinTeamMessage"), //この部屋のチームメンバーに加入しますか？
                TextGetter.Get("Popup_Yes"),
                (AlertDialog alert, AlertDialog.eButton which) =>
                {
                    // Polling stays off while the join request is queued. On success the popup
                    // moves to grouping; on failure OnErrorEntryTeam decides whether polling
                    // resumes.
                    isBackKey = false;
                    alert.Dismiss();

                    // チーム加入
                    FreeBattleEntryTeamAPI(btnItem.TeamId);
                },
                TextGetter.Get("Popup_No"),
                (AlertDialog alert, AlertDialog.eButton which) =>
                {
                    isBackKey = false;
                    SetPollingEnable(true);

                    alert.Dismiss();
                },
                (dialog) =>
                {
                    if (isBackKey)
                    {
                        // ポーリング再開
                        SetPollingEnable(true);
                    }
                }
            );
        }
    }


    /// <summary>
    /// 非同期API設定処理
    /// </summary>
    /// <param name="_apiCallback"></param>
    /// <param name="_isTapGuard"></param>
    private void SetAPIQueue(Action _apiCallback, bool _isTapGuard = true)
    {
        //操作中にポーリング停止とかするので追加
        if (_isTapGuard)
        {
            // The tap guard blocks input for user-triggered requests. Room-info polling passes
            // false, so background refreshes do not block taps. Leave and join handlers close the
            // guard with CloseTapGuard.
            MenuManager.OpenTapGuard(0.5f, false);
        }

        // 非同期用設定
        m_QuAPICallbacks.Enqueue(_apiCallback);
    }

    /// <summary>
    /// ルーム情報(更新)
    /// </summary>
    private void FreeBattleRoomInfoAPI()
    {
        // Set before queuing so CheckExecPolling cannot queue a second request while this one
        // waits or runs; the success and error handlers clear it.
        mPollingExecFlag = true;

        // 非同期用設定
        SetAPIQueue( () => m_RoomInfoApi.Run(OnSuccessRoomInfo, OnErrorRoomInfo), false );
    }

    /// <summary>
    /// API応答後
    /// </summary>
    private void OnSuccessRoomInfo(NetworkAPI_BaseType<FreeBattleRoomData> _api)
    {
        // 値をサーバーと合わせる
        m_RoomInfo = _api.Response;

        // Clearing both flags lets ConnectAPIs start the next queued request and lets the next
        // poll be queued INTERVAL_POLLING seconds from now.
        mPollingExecFlag = false;
        SetConnectingEnable(false);
        mLastPollingExecTime = Time.realtimeSinceStartup; // 次回ポーリング時間

        m_PollingErrorCount = 0;
    }

    /// <summary>
    /// API失敗
    /// </summary>
    private void OnErrorRoomInfo(NetworkAPI_BaseType<FreeBattleRoomData> _api)
    {
        MenuManager.CloseTapGuard();

        // For room-ended codes (see ServerErrorScreenBack), polling stops and the popup closes
        // after the alert. mPollingExecFlag stays true, so no retry is queued.
        if (ServerErrorScreenBack(_api.GetResCode()))
        {
            SetPollingEnable(false);

            //メンテメッセージ
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<FreeBattleRoomData>
            (
                _api,
                (alert, which) => { alert.Dismiss(); },
                (dialog) =>
                {
                    MenuManager.CloseFadeView(null, 0.5f);

                    GoBackPrevScreen();
                }
            );
        }
        else if (mIsFirstFadeOut)
        {
            // Before the first display, other errors show an alert and then allow a retry.
            // mLastPollingExecTime is not updated, so the next poll is queued as soon as the
            // interval from the previous baseline has passed.
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<FreeBattleRoomData>
                (
                    _api,
                    (alert, which) => { alert.Dismiss(); },
                    (dialog) =>
                    {
                        // 再試行.
                        mPollingExecFlag = false;
                        SetConnectingEnable(false);
                    }
                );
        }
        else
        {
            // After the first display, other errors show no alert, and the next poll waits the
            // full interval from now.
            mPollingExecFlag = false;
            SetConnectingEnable(false);
            mLastPollingExecTime = Time.realtimeSinceStartup; // 次回ポーリング時間
        }
    }

    /// <summary>
    /// ルーム情報(削除)
    /// </summary>
    private void FreeBattleLeaveRoomAPI()
    {
        // The request object is created now, but it runs only when ConnectAPIs dequeues the
        // lambda. Disabling polling at run time keeps CheckExecPolling from queuing room-info
        // requests while this one is in flight.
        NetworkAPI_FreeBattleLeaveRoom api = new NetworkAPI_FreeBattleLeaveRoom();

        // 非同期用設定
        SetAPIQueue(() =>
            {
                SetPollingEnable(false);
                api.Run(OnSuccessLeaveRoom, OnErrorLeaveRoom);
            });
    }

    /// <summary>
    /// メンバー加入(更新)
    /// </summary>
    private void FreeBattleEntryTeamAPI(ulong _teamId)
    {
        // _teamId is captured by the lambda and sent when ConnectAPIs runs it; polling is disabled
        // at that moment, as with leaving.
        NetworkAPI_FreeBattleEntryTeam api = new NetworkAPI_FreeBattleEntryTeam();

        // 非同期用設定
        SetAPIQueue(() =>
            {
                SetPollingEnable(false);
                api.Run(_teamId, OnSuccessEntryTeam, OnErrorEntryTeam);
            });
    }

    /// <summary>
    /// API通信後(部屋を出る)
    /// </summary>
    private void OnSuccessLeaveRoom(NetworkAPI_BaseType<NoneResponseData> _api)
    {
        // A successful leave only closes the guard and dismisses the popup.
        MenuManager.CloseTapGuard();
        GoBackPrevScreen();
    }

    /// <summary>
    /// API通信失敗(部屋に入る)
    /// </summary>
    private void OnErrorEntryTeam(NetworkAPI_BaseType<NoneResponseData> _api)
    {
        PopupData ppd = _api.GetPopupData();

        MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<NoneResponseData>
        (
            _api,
            (alert, which) => { alert.Dismiss(); },
            (dialog) =>
            {
                // After the alert, room-ended codes close the popup. Any other code resumes
                // polling and frees the request slot, so the player can try joining again.
                if (ServerErrorScreenBack(_api.GetResCode()))
                {
                    SetPollingEnable(false);
                    GoBackPrevScreen();
                }
                else
                {
                    SetPollingEnable(true);
                    SetConnectingEnable(false);
                }
            }
        );
    }

    /// <summary>
    /// API応答後(部屋に入る)
    /// </summary>
    private void OnSuccessEntryTeam(NetworkAPI_BaseType<NoneResponseData> _api)
    {
        // A successful join moves straight to grouping. Polling and the connecting flag are left
        // as they are, so this popup starts no further request.
        MenuManager.CloseTapGuard();

        // フリールーム遷移管理
        m_IsGoGrouping = true;

        GoGrouping();
        // SetPollingEnable(true)は呼ばない
    }

    /// <summary>
    /// API失敗(部屋を出る)
    /// </summary>
    private void OnErrorLeaveRoom(NetworkAPI_BaseType<NoneResponseData> _api)
    {
        PopupData ppd = _api.GetPopupData();

        MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<NoneResponseData>
        (
            _api,
            (alert, which) => { alert.Dismiss(); },
            (dialog) =>
            {
                // The branch here differs from the join error. Any code other than ServerError
                // closes the popup, and only ServerError resumes polling and frees the request
                // slot.
                if (_api.GetResCode() != (int)ResponseData.eApiResponseCode.ServerError)
                {
                    SetPollingEnable(false);
                    GoBackPrevScreen();
                }
                else
                {
                    SetPollingEnable(true);
                    SetConnectingEnable(false);
                }
            }
        );
    }

    /// <summary>
    /// 画面戻しのエラーコードの判定
    /// </summary>
    /// <param name="_resCode"></param>
    /// <returns></returns>
    protected bool ServerErrorScreenBack(int _resCode)
    {
        // True only for the three room-ended codes; room-info and join errors use it to choose
        // between leaving the popup and carrying on.
        return (_resCode == (int)ResponseData.eApiResponseCode.FreeBattleRoomAutoDissolution ||
                _resCode == (int)ResponseData.eApiResponseCode.FreeBattleRoomNoneJoin ||
                _resCode == (int)ResponseData.eApiResponseCode.FreeBattleRoomDissolution);
    }

    /// <summary>
    /// ボタン入力(OK)
    /// </summary>
    public void OnClickOk()
    {
        /* フリールーム遷移管理 */
        m_IsGoGrouping = true;

        // OK moves to grouping without checking room state. Setting m_IsGoGrouping first keeps
        // SetTeamInfo from starting a second transition.
        GoGrouping();
    }

    /// <summary>
    /// 前の画面に戻る
    /// </summary>
    private void GoBackPrevScreen()
    {
        // Returning to the previous screen here means only dismissing this popup.
        this.Dismiss();
    }

    /// <summary>
    /// バトルホームに戻る
    /// </summary>
    private void GoBackMain()
    {
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack
        (
                (int)eScreenId.MainMenu, true
        );
    }

    /// <summary>
    /// 次の画面に移行
    /// </summary>
    private void GoGrouping()
    {
        // With no fade open, the screen change runs in the callback of a new fade (0.5 passed as
        // its time). With a fade already open, it runs at once.
        if (!MenuManager.FadeIsOpen())
        {
            MenuManager.OpenFadeView(() =>
            {
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward((int)eScreenId.FreeBattleGroupingMenu, true);
            }, 0.5f);
        }
        else
        {
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward((int)eScreenId.FreeBattleGroupingMenu, true);
        }
    }

    /// <summary>
    /// ポーリングの有効化
    /// </summary>
    /// <param name="enable"></param>
    private void SetPollingEnable(bool enable)
    {
        // Only controls whether new room-info polls are queued; a request already queued or
        // running still completes.
        mPollingEnable = enable;
    }

    /// <summary>
    /// メニューが被っている時のポーリング停止
    /// </summary>
    /// <returns></returns>
    private bool IsPause()
    {
        // Returns true while mErrorAlert holds an alert; Update then skips both polling and
        // redraws.
        bool IsPauseByAlert_A = false;
        //ここにIsOpenAlert等、メニューが被っている時に停止する内容を記入
        if (mErrorAlert != null)
        {
            IsPauseByAlert_A = true;
        }

        return IsPauseByAlert_A;
    }

    /// <summary>
    /// 通信中か設定(呼び出し元が変なところに居るケースで使うかも)
    /// </summary>
    /// <param name="enable"></param>
    public void SetConnectingEnable(bool enable)
    {
        // ConnectAPIs sets this before each request, and handlers clear it so the next queued
        // request can start.
        m_IsConnectingAPI = enable;
    }

    // Release
    private void Release()
    {
        // Each resource is released once and nulled, so a second call does nothing.
        if( m_UserIconRes != null ) {
            m_UserIconRes.Release();
            m_UserIconRes = null;
        }

        if (m_DungeonIconRes != null)
        {
            m_DungeonIconRes.Release();
            m_DungeonIconRes = null;
        }
    }

    // ユーザアイコンアトラスの取得
    private AlphaSplitAtlas GetUserIconAtlas(string _atlasName)
    {
        // Handed to each user button; it depends on m_UserIconRes, which Initialize creates.
        return m_UserIconRes.LoadAtlas(_atlasName, eAssetType.UserIcon);
    }

    // ダンジョンアイコンアトラスの取得
    private AlphaSplitAtlas GetDungeonIconAtlas(string _atlasName)
    {
        // Its only caller is SetDungeonIcon, which creates m_DungeonIconRes first, so the resource
        // exists here.
        return m_DungeonIconRes.LoadAtlas(_atlasName, eAssetType.DungeonAtlas);
    }
    
    private IconResource m_UserIconRes;
    /// <summary>
    /// Created on the first SetDungeonIcon call and reused afterwards.
    /// </summary>
    private IconResource m_DungeonIconRes;
    /// <summary>
    /// The latest requested sprite and atlas names, kept so the atlas load callback can reapply
    /// them.
    /// </summary>
    private string m_DungeonIconName;
    private string m_DungeonSymbolName;
    private string m_DungeonAtlasName;

    /// <summary>
    /// One request object is reused for every poll.
    /// </summary>
    private NetworkAPI_FreeBattleRoomInfo m_RoomInfoApi = new NetworkAPI_FreeBattleRoomInfo();                                     //ルーム情報
    /// <summary>
    /// First-in, first-out list of pending requests, run one at a time by ConnectAPIs.
    /// </summary>
    protected Queue<Action>             m_QuAPICallbacks = new Queue<Action>();                                                     // API通信コールバック用キュー
    private int m_NPreMemberCount = 0;
    /// <summary>
    /// Reset to zero on each successful poll; no shown code increments it.
    /// </summary>
    protected int                       m_PollingErrorCount = 0;                                                                      //ポーリングで発生する連続エラーカウント

    /// <summary>
    /// Indexed by eTeamType; SetInitTeamItem toggles only the TeamThree entry.
    /// </summary>
    [SerializeField]
    private GameObject[]                m_ObjTeamRoot = new GameObject[(int)eTeamType.Num];                                 // 制限解除しないオブジェ格納群

    /// <summary>
    /// ユーザ情報ルート
    /// </summary>
    [SerializeField]
    private GameObject                  m_ObjUserInfosRoot = null;

    /// <summary>
    /// ルーム情報
    /// </summary>
    private FreeBattleRoomData          m_RoomInfo = null;

    /// <summary>
    /// ポーリング実行中か
    /// </summary>
    protected bool                      mPollingExecFlag = false;

    /// <summary>
    /// 最終ポーリング実行時間
    /// </summary>
    protected float                     mLastPollingExecTime = 0f;

    /// <summary>
    /// エラーアラート
    /// </summary>
    private AlertDialog                 mErrorAlert = null;

    /// <summary>
    /// Starts true, so polling begins as soon as Update runs, with no explicit enable.
    /// </summary>
    private bool mPollingEnable = true;

    /// <summary>
    /// True until the first frame with room data is drawn; OnErrorRoomInfo also reads it to choose
    /// between an alerted retry and a silent one.
    /// </summary>
    private bool mIsFirstFadeOut = true;

    /// <summary>
    /// 自身の入室判定
    /// </summary>
    private bool m_IsMyEntry = false;
}
