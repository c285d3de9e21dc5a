/*
 * Shows the player's own standing in the current guild competition and lets them start a battle
 * from it. Initialize receives a GuildCompetitionMyInfoData that holds the result data and two
 * callbacks. It then picks one of three states: no guild, no competition, or full info. For the
 * full state, SetParam fills in the map, enemies, class, points, ranking and battle button. After
 * Initialize, Update polls the competition's bonus-time state and toggles the bonus labels when it
 * changes. Pressing battle leads to team creation, joining or random matching through network
 * calls; every success, and the listed "already created/joined" error codes, end in
 * OnTransitionGrouping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class GuildCompetitionMyInfoMenu : BaseBattleFrontSubMenu
{
    public delegate void CharaSelectTransition();

    /// <summary>
    /// Bundle handed to Initialize as its object argument; the properties are set only through the
    /// constructor.
    /// </summary>
    public class GuildCompetitionMyInfoData
    {
        public GuildCompetitionResultData CompetitionData { get; private set; }
        public System.Action CharacterSelectTransitionCallback { get; private set; }
        /// <summary>
        /// Invoked with true when the class-up popup is scheduled in Initialize, and with false
        /// from that popup's close callback.
        /// </summary>
        public System.Action<bool> TapGuardCallback { get; private set; }

        public GuildCompetitionMyInfoData(GuildCompetitionResultData _competitionData, System.Action _characterSelectTransitionCallback, System.Action<bool> _tapGuardCallback)
        {
            CompetitionData = _competitionData;
            CharacterSelectTransitionCallback = _characterSelectTransitionCallback;
            TapGuardCallback = _tapGuardCallback;
        }
    }
    /// <summary>
    /// Assigned only in Initialize; Update, SetParam and every network handler read through it, so
    /// none of them may run before Initialize.
    /// </summary>
    private GuildCompetitionMyInfoData m_CompetitionMyInfoData;

    private const string CONST_BATTLE_BUTTON_BATTLE = "button_type_07_Bf";
    private const string CONST_BATTLE_BUTTON_CLOSE_BATTLE = "button_type_23_C6B6B1";

    /// <summary>
    /// Upper bound on enemy list items shown, however many enemies the map data lists.
    /// </summary>
    private const int MAX_COUNT_ENEMY_DISPLAY = 3;

    private const string CONST_S_IMAGE = "classS_text";
    private const string CONST_A_IMAGE = "classA_text";
    private const string CONST_B_IMAGE = "classB_text";
    private const string CONST_C_IMAGE = "classC_text";
    private const string CONST_D_IMAGE = "classD_text";

    /// <summary>
    /// Seconds SetClassUp waits before opening the class-up popup.
    /// </summary>
    private const float CONST_EFFECT_WAIT_TIME = 0.5f;

    [Header("----- GuildCompetitionMyInfoMenu -----------------")]
    [SerializeField] private Text m_txtGuildCompetitionName = null;     // バトルキャンペーン名

    // 入手情報
    [SerializeField] private GameObject m_objInfoRoot = null;           // 情報表示ルート
    /// <summary>
    /// Shown in place of m_objInfoRoot when there is no guild or no competition; its text is chosen
    /// in Initialize.
    /// </summary>
    [SerializeField] private Text m_txtNoneInfo = null;
    [SerializeField] private AlphaSplitImage m_DungeonIcon = null;      // ダンジョンアイコン
    [SerializeField] private Text m_txtBattleKindName = null;           // バトル種類名
    [SerializeField] private Text m_EnemyText;                          // 出現する敵テキスト
    [SerializeField] private GridLayoutGroup m_EnemyGridLayout;
    [SerializeField] private EnemyListItem m_EnemyListItemPrefab;
    [SerializeField] private Text m_PointUpperText;
    [SerializeField] private GameObject m_RankingObj;
    [SerializeField] private GuildRankIconComponent m_GuildRankIcon;    // そんランク
    [SerializeField] private Text m_GuildRankText;                      // そんランクテキスト
    [SerializeField] private Text m_txtCurrentPoint = null;             // 現在のポイント
    [SerializeField] private Text m_txtCurrentRanking = null;           // 現在のランキング
    [SerializeField] private Text m_txtOutsideRanking = null;           // ランキング圏外
    [SerializeField] private Button m_btnBattleStart = null;            // 挑戦ボタン
    [SerializeField] private AlphaSplitImage m_imgButtonBG = null;      // ボタンの背景
    [SerializeField] private Text m_BattleButtonText = null;            // ボタン表示テキスト
    [SerializeField] private GameObject m_objButtonIcon = null;         // ボタンアイコン
    [SerializeField] private Text m_GPBounsTimeText;                    // GPボーナスタイム
    [SerializeField] private Text m_GetGPDoubleText;                    // GPが2倍で獲得できます
    [SerializeField] private Text m_ResultCommitText;                   // 結果発表まで挑戦できません

    /// <summary>
    /// Set in SetParam and read by OnClickBattleStart to decide between the team-select popup and
    /// direct team creation.
    /// </summary>
    private GuildCompetitionMapData m_MapData;                          // 自分のマップ情報
    /// <summary>
    /// Created on the first SetDungeonIcon call, reused afterwards and released in OnDestroy.
    /// </summary>
    protected IconResource m_DungeonIconResource;
    /// <summary>
    /// The icon and atlas names are kept so the atlas-loaded callback can repeat the last
    /// SetDungeonIcon request.
    /// </summary>
    private string m_DungeonIconName;
    private string m_DungeonAtlasName;
    private uint m_DungeonKind;                                         // ダンジョンの種類

    private TeamSelectView m_TeamSelectView;
    /// <summary>
    /// Pool of enemy items cloned from the prefab. It only grows; surplus entries are hidden
    /// instead of destroyed.
    /// </summary>
    private List<EnemyListItem> m_EnemyItemList = new List<EnemyListItem>();

    /// <summary>
    /// Reference width for ResolutionChange; the info root is scaled by the actual width divided by
    /// this value, capped at 1.
    /// </summary>
    private const float CONST_DELTASIZE_X = 886f;        // このサイズ以下になると縮小する

    /// <summary>
    /// Keeps Update idle until Initialize has stored the data it polls.
    /// </summary>
    private bool m_IsEnableUpdate = false;
    /// <summary>
    /// Last bonus state pushed to the labels, so SetBonusEnable runs only when the polled value
    /// changes.
    /// </summary>
    private bool m_IsBonusTime = false;

    // テキストの設定
    protected override void OnStart()
    {
        m_EnemyText.text = TextGetter.Get("BattleCampaign_MyInfo_Enemy");
        m_GuildRankText.text = TextGetter.Get("GuildCompetition_MyInfo_GuildRank");
        m_GPBounsTimeText.text = TextGetter.Get("GuildCompetition_MyInfo_GPBonusTime");
        m_GetGPDoubleText.text = TextGetter.Get("GuildCompetition_MyInfo_GetGPDouble");
        m_ResultCommitText.text = TextGetter.Get("GuildCompetition_MyInfo_Note");
    }

    //スクリプトが有効になったらボーナスタイム中かどうかの判定を更新する
    private void Update()
    {
        // Polled every frame, so the bonus labels appear or disappear while the menu stays open
        // without reinitializing.
        if (m_IsEnableUpdate == true)
        {
            bool isNowBonusTime = m_CompetitionMyInfoData.CompetitionData.GuildCompetitionData.IsBonusTime();
            if(m_IsBonusTime != isNowBonusTime)
            {
                m_IsBonusTime = isNowBonusTime;
                SetBonusEnable(m_IsBonusTime);
            }
        }
    }

    // 破棄
    void OnDestroy()
    {
        // Releasing once and nulling the field keeps a second destroy path from releasing the
        // resource again.
        if (m_DungeonIconResource != null)
        {
            m_DungeonIconResource.Release();
            m_DungeonIconResource = null;
        }
    }

    /// <summary>
    /// ヘルプID
    /// </summary>
    public override int HelpId { get { return eMenuHelp.MenuHelp10360; } }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_navi">BattleFrontTopMenu</param>
    /// <param name="_obj">_naviのデータ</param>
    public override void Initialize(BattleFrontTopMenu _navi, object _obj)
    {
        // The object must be a GuildCompetitionMyInfoData; every later step dereferences this
        // field.
        m_CompetitionMyInfoData = _obj as GuildCompetitionMyInfoData;

        // Resetting to false and hiding the labels makes the next Update see a change if bonus
        // time is active, e.g. stored false vs polled true, so the labels are shown one frame
        // later.
        m_IsEnableUpdate = true;
        m_IsBonusTime = false;
        SetBonusEnable(false);

        // The class-up popup is scheduled regardless of which of the three display states below is
        // chosen.
        if(m_CompetitionMyInfoData.CompetitionData.ClassUpFlag == true)
        {
            StartCoroutine(SetClassUp());
            // Raised here and lowered only by the class-up popup's close callback in SetClassUp.
            m_CompetitionMyInfoData.TapGuardCallback(true);
        }

        // The no-guild check comes first, so a player without a guild sees that message even if a
        // competition exists.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GuildId == 0)
        {
            m_objInfoRoot.SetActive(false);
            m_txtNoneInfo.gameObject.SetActive(true);
            m_txtNoneInfo.text = TextGetter.Get("GuildCompetition_MyInfo_NotAffiliationGuild");
        }
        else if (m_CompetitionMyInfoData.CompetitionData.GuildCompetitionData.GuildCompetitionId == 0)
        {
            // A competition id of 0 is treated as no running competition.
            m_objInfoRoot.SetActive(false);
            m_txtNoneInfo.gameObject.SetActive(true);
            m_txtNoneInfo.text = TextGetter.Get("GuildCompetition_MyInfo_None");
        }
        else
        {
            // Only this branch calls SetParam, so m_MapData and the button state stay unset in the
            // other two states.
            m_objInfoRoot.SetActive(true);
            m_txtNoneInfo.gameObject.SetActive(false);

            SetParam();
        }
    }

    /// <summary>
    /// 各種項目を設定する。
    /// </summary>
    private void SetParam()
    {
        // 会期名称設定
        m_txtGuildCompetitionName.text = m_CompetitionMyInfoData.CompetitionData.GuildCompetitionData.Name;

        // Kept for OnClickBattleStart, which reads it when the battle button is pressed.
        m_MapData = m_CompetitionMyInfoData.CompetitionData.MapData;

        // マップ名称設定
        m_txtBattleKindName.text = m_CompetitionMyInfoData.CompetitionData.GuildCompetitionData.MapName;

        m_DungeonKind = m_CompetitionMyInfoData.CompetitionData.MapData.DungeonKind;
        // The master entry keyed by the dungeon kind as a string supplies the atlas name. The
        // sprite name is formatted from the same kind with TorokkoConst.DUNGEON_ICON_NAME.
        MasterDungeonSymbol.MasterDungeonSymbolData master = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(m_DungeonKind.ToString());
        // ダンジョンアイコンセット
        SetDungeonIcon(string.Format(TorokkoConst.DUNGEON_ICON_NAME, m_DungeonKind), master.atlasName);

        SetEnemyList(m_CompetitionMyInfoData.CompetitionData.MapData);

        // そんランク設定
        uint classNum = m_CompetitionMyInfoData.CompetitionData.UserGuildCompetitionData.Class;
        // Class 1 is the only class that shows a numeric ranking; every other class shows the
        // out-of-ranking label and the points needed for the next class.
        if(classNum == 1)
        {
            // A ranking of 0 counts as not ranked, so the out-of-ranking label replaces the
            // number.
            if(m_CompetitionMyInfoData.CompetitionData.UserGuildCompetitionData.Ranking > 0)
            {
                // ランキングの表示
                m_txtCurrentRanking.gameObject.SetActive(true);
                m_txtOutsideRanking.gameObject.SetActive(false);

                // 順位さの描画
                m_txtCurrentRanking.text = m_CompetitionMyInfoData.CompetitionData.UserGuildCompetitionData.Ranking.ToString();
            }
            else
            {
                // ランキングの表示
                m_txtCurrentRanking.gameObject.SetActive(false);
                m_txtOutsideRanking.gameObject.SetActive(true);
            }

            // 通常はどうあがると次のランクに上がるか
            m_PointUpperText.text = TextGetter.Get("BattleCampaign_MyInfo_Ranking_Description_S");
        }
        else
        {
            // ランキングの表示
            m_txtCurrentRanking.gameObject.SetActive(false);
            m_txtOutsideRanking.gameObject.SetActive(true);

            // 通常はどうあがると次のランクに上がるか
            m_PointUpperText.text = string.Format(TextGetter.Get("GuildCompetition_MyInfo_NextRankUp"), m_CompetitionMyInfoData.CompetitionData.UserGuildCompetitionData.ClassUpPoint);
        }

        m_txtCurrentPoint.text = m_CompetitionMyInfoData.CompetitionData.UserGuildCompetitionData.GuildPoint.ToString();
        // The badge receives the class with a ranking of 0.
        m_GuildRankIcon.Initialize((int)classNum, 0);

        // ボタンの設定
        SetButton();

        // 解像度に応じて拡縮
        ResolutionChange();
    }

    /// <summary>
    /// 倍プッシュの表示の設定
    /// </summary>
    /// <param name="isBonusTime"></param>
    private void SetBonusEnable(bool isBonusTime)
    {
        // Both bonus labels always share one visibility state.
        m_GPBounsTimeText.gameObject.SetActive(isBonusTime);
        m_GetGPDoubleText.gameObject.SetActive(isBonusTime);
    }

    //
    // Dungeon Icon
    //
    private void SetDungeonIcon(string dungeonIconName, string dungeonAtlasName)
    {
        // Stored in fields because the load callback reads the fields when it fires, so the newest
        // names win if this is called again before loading finishes.
        m_DungeonIconName = dungeonIconName;
        m_DungeonAtlasName = dungeonAtlasName;
        // アトラス読み込み
        if (m_DungeonIconResource == null)
        {
            // Created once and reused. When the atlas finishes loading, the callback calls this
            // method again with the latest names, so the second pass finds the atlas and sets the
            // sprite.
            m_DungeonIconResource = new IconResource(eAssetType.DungeonAtlas, SingletonMonoBehaviour<TorokkoManager>.Instance, () =>
            {
                this.SetDungeonIcon(m_DungeonIconName, m_DungeonAtlasName);
            }, null, this.gameObject);
        }
        // When the atlas is not ready yet, the icon is hidden. The load callback calls this method
        // again, and the second pass finds the atlas and shows it.
        AlphaSplitAtlas atlas = m_DungeonIconResource.LoadAtlas(dungeonAtlasName);
        if (atlas == null)
        {
            m_DungeonIcon.gameObject.SetActive(false);
            return;
        }

        m_DungeonIcon.Atlas = atlas;
        m_DungeonIcon.SetSprite(dungeonIconName, false);
        m_DungeonIcon.gameObject.SetActive(true);
    }


    private void SetEnemyList(GuildCompetitionMapData _mapData)
    {
        // Hides the template itself; clones copy its inactive state, so each used clone is
        // activated explicitly below.
        m_EnemyListItemPrefab.gameObject.SetActive(false);

        Transform trans = m_EnemyGridLayout.transform;

        int count = 0;
        // Stops at the shorter of the enemy list and the cap. For example, with 5 enemies and 2
        // pooled items, items 0–1 are reused, item 2 is cloned, and enemies 3–4 are not shown.
        for (; count < _mapData.EnemyList.Count && count < MAX_COUNT_ENEMY_DISPLAY; count++)
        {

            EnemyListItem EnemyItem;
            // Pooled items are reused in index order before any new clone is made.
            if (count < m_EnemyItemList.Count)
            {
                EnemyItem = m_EnemyItemList[count];
            }
            else
            {
                EnemyItem = Instantiate(m_EnemyListItemPrefab, trans);
                m_EnemyItemList.Add(EnemyItem);
            }

            EnemyItem.gameObject.SetActive(true);
            EnemyItem.Initialize(_mapData.EnemyList[count]);
        }

        // Continues from where the first loop stopped and hides leftover pooled items. For
        // example, with 1 enemy and 3 pooled items, items 1 and 2 are hidden.
        for(;count < m_EnemyItemList.Count; count++)
        {
            m_EnemyItemList[count].gameObject.SetActive(false);
        }
    }

    private void SetButton()
    {
        System.DateTime serverTime = NetworkAPI.GetServerTime();
        // The comparison is inclusive, so a server time exactly equal to EndTime still enables the
        // button. Any later time shows the closed sprite, the closed text and the results note.
        if (serverTime <= m_CompetitionMyInfoData.CompetitionData.GuildCompetitionData.EndTime)
        {
            // バトルスタート可能
            m_btnBattleStart.interactable = true;
            m_imgButtonBG.SetSprite(CONST_BATTLE_BUTTON_BATTLE, false);
            m_BattleButtonText.text = TextGetter.Get("BattleCampaign_Go_Battle");
            m_objButtonIcon.SetActive(true);
            m_ResultCommitText.gameObject.SetActive(false);
        }
        else
        {
            // バトルスタート不可能
            m_btnBattleStart.interactable = false;
            m_imgButtonBG.SetSprite(CONST_BATTLE_BUTTON_CLOSE_BATTLE, false);
            m_BattleButtonText.text = TextGetter.Get("BattleCampaign_Close_Battle");
            m_objButtonIcon.SetActive(false);
            m_ResultCommitText.gameObject.SetActive(true);
        }
    }


    public void OnClickBattleStart()
    {
        // Multi-player maps open the create/join/random popup; other maps create a team straight
        // away.
        if (m_MapData.MstMapData.multiFlag)
        {
            OpenTeamSelect(m_MapData);
        }
        else
        {
            TeamCreate(m_MapData);
        }
    }

    /// <summary>
    /// チーム部屋に入るか作るか選択するダイアログ
    /// </summary>
    /// <param name="mapData"></param>
    private void OpenTeamSelect(GuildCompetitionMapData mapData)
    {
        // Guards against a second popup while one is open; the field is cleared again in the
        // popup's close callback.
        if (m_TeamSelectView != null)
        {
            return;
        }

        m_TeamSelectView = MenuManager.OpenPopup<TeamSelectView>(delegate (TeamSelectView view)
        {
            // The three delegates map the popup's create, join and random choices onto TeamCreate,
            // EntryTeam and OnEntryRandomTeam.
            view.Initialize(mapData.MstMapData, delegate ()
            {
                TeamCreate(mapData);

            }, delegate (OfferTeamListData team, System.Action teamErrorCallback)
            {
                EntryTeam(team);

            }, delegate (System.Action randomTeamErrorCallback)
            {
                OnEntryRandomTeam(mapData);
            });
        }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, delegate (Dialog dialog)
        {
            m_TeamSelectView = null;
        });
    }

    /// <summary>
    /// ランダムチーム
    /// </summary>
    /// <param name="mapData"></param>
    private void OnEntryRandomTeam(GuildCompetitionMapData mapData)
    {
        this.EntryRandomTeam(mapData);
    }

    /// <summary>
    /// ランダムチーム参加(してみる)
    /// </summary>
    /// <param name="quest"></param>
    private void EntryRandomTeam(GuildCompetitionMapData mapData)
    {
        // Input stays blocked until an error path closes the guard, or until OnTransitionGrouping
        // closes it when it has no transition callback.
        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_TeamAutoMatching api = new NetworkAPI_TeamAutoMatching();
        api.Run(mapData.MapId, OnSuccessEntryRandom, OnErrorEntryRandom);
    }

    /// <summary>
    /// ランダムチーム参加成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
    {
        OnTransitionGrouping();
    }

    /// <summary>
    /// ランダムチーム参加失敗
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
    {
        // Both the create and the join error code are accepted here, because auto-matching can hit
        // either one.
        if (api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamCreateErrorBattleCampain || api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamJoinErrorBattleCampain)
        {
            // すでにパーティ作成済み
            // すでにパーティ参加済み は正常系として扱う
            MenuManager.CloseTapGuard();
            // The flag lets the close callback tell an OK tap, which has already transitioned,
            // from a dismissal by other means, so OnTransitionGrouping runs exactly once either
            // way.
            bool isBackKey = true;     // OKボタンでもバックキーとして扱われるため、Alertのコールバック対策
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Common_MapSelect"), TextGetter.Get("DungeonList_AlreadyCreateTeam"), TextGetter.Get("Popup_Ok"), delegate (AlertDialog alert, AlertDialog.eButton which)
            {
                isBackKey = false;
                alert.Dismiss();
                OnTransitionGrouping();
            }, delegate (Dialog d)
            {
                if (isBackKey)
                {
                    OnTransitionGrouping();
                }
            });
        }
        else
        {
            // Any other response code gets the generic error alert, which also closes the tap
            // guard.
            OnErrorAPI(api);
        }
    }

    /// <summary>
    /// チーム作成
    /// </summary>
    /// <param name="quest"></param>
    private void TeamCreate(GuildCompetitionMapData data)
    {
        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_TeamCreate api = new NetworkAPI_TeamCreate();
        api.Run(data.MapId, 0, OnSuccessCreateTeam, OnError);
    }

    /// <summary>
    /// チーム作成成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessCreateTeam(NetworkAPI_Base api)
    {
        OnTransitionGrouping();
    }

    /// <summary>
    /// チーム作成失敗
    /// </summary>
    /// <param name="api"></param>
    private void OnError(NetworkAPI_Base api)
    {
        // Only the create error code counts as a success here; every other code goes to the
        // generic error alert.
        if (api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamCreateErrorBattleCampain)
        {
            // すでにパーティ作成済み
            // すでにパーティ参加済み は正常系として扱う
            MenuManager.CloseTapGuard();
            bool isBackKey = true;     // OKボタンでもバックキーとして扱われるため、Alertのコールバック対策
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Common_MapSelect"), TextGetter.Get("DungeonList_AlreadyCreateTeam"), "OK", delegate (AlertDialog alert, AlertDialog.eButton which)
            {
                isBackKey = false;
                alert.Dismiss();
                OnTransitionGrouping();
            }, delegate (Dialog d)
            {
                if (isBackKey)
                {
                    OnTransitionGrouping();
                }
            });
        }
        else
        {
            OnErrorAPI(api);
        }
    }

    /// <summary>
    /// チーム参加
    /// </summary>
    /// <param name="quest"></param>
    private void EntryTeam(OfferTeamListData teamData)
    {
        // The team id from the selected list entry is passed to the join API as the party id.
        ulong partyId = teamData.TeamId;
        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_TeamEntry api = new NetworkAPI_TeamEntry();
        api.Run(partyId, OnSuccessEntry, OnErrorEntry);
    }


    /// <summary>
    /// チーム参加成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessEntry(NetworkAPI_Base api)
    {
        OnTransitionGrouping();
    }

    /// <summary>
    /// チーム参加失敗
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorEntry(NetworkAPI_Base api)
    {
        // Only the join error code counts as a success here; other codes show the generic alert.
        if (api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamJoinErrorBattleCampain)
        {
            // すでにパーティ作成済み
            // すでにパーティ参加済み は正常系として扱う
            MenuManager.CloseTapGuard();
            bool isBackKey = true;     // OKボタンでもバックキーとして扱われるため、Alertのコールバック対策
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Common_MapSelect"), TextGetter.Get("DungeonList_AlreadyCreateTeam"), "OK", delegate (AlertDialog alert, AlertDialog.eButton which)
            {
                isBackKey = false;
                alert.Dismiss();
                OnTransitionGrouping();
            }, delegate (Dialog d)
            {
                if (isBackKey)
                {

                    OnTransitionGrouping();
                }
            });
        }
        else
        {
            OnErrorAPI(api);
        }
    }

    /// <summary>
    /// エラー処理が未定義の API レスポンス通知
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorAPI(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        // Closes the tap guard first so the alert can be operated; the alert has no button
        // callback.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert("エラー", api.GetResCodeMsg(), "OK", null);
    }

    /// <summary>
    /// エラー処理が未定義の API ( Generics ) レスポンス通知
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorAPI<T>(NetworkAPI_BaseType<T> api) where T : BaseResponseData
    {
        MenuManager.CloseTapGuard();

        // Same as the non-generic overload, but the title and button labels come from TextGetter.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), TextGetter.Get("Popup_Ok"), null);
    }

    /// <summary>
    /// グルーピング画面への遷移演出
    /// </summary>
    private void OnTransitionGrouping()
    {
        
        // With no callback there is nowhere to go, so the only action is releasing the input guard
        // and staying on this menu.
        if (m_CompetitionMyInfoData.CharacterSelectTransitionCallback != null)
        {
            // Both transfer entries are stored before the callback runs, so they are in place when
            // the transition starts; they record the return screen and the GuildCompetition tab.
            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_GROUPING_BACKMENU", eScreenId.BattleFrontTopMenu);
            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.GuildCompetition));
            m_CompetitionMyInfoData.CharacterSelectTransitionCallback();
        }
        else
        {
            MenuManager.CloseTapGuard();
        }
    }

    /// <summary>
    /// ランクアップ演出
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetClassUp()
    {
        // The delay runs before the popup opens; the tap guard raised in Initialize blocks input
        // meanwhile.
        yield return new WaitForSeconds(CONST_EFFECT_WAIT_TIME);

        // Closing this popup is the only shown place where TapGuardCallback(false) lowers the
        // guard.
        var classUpPopup = MenuManager.OpenPopup<GCClassUpGuildPopup>(delegate (GCClassUpGuildPopup view)
        {
            view.Init(m_CompetitionMyInfoData.CompetitionData.UserGuildCompetitionData);
        },
        delegate (Dialog dialog)
        {
            m_CompetitionMyInfoData.TapGuardCallback(false);
        });

        // The popup can't be cancelled, so it closes only through its own flow and the close
        // callback always runs.
        classUpPopup.SetCancelable(false);

        yield break;
    }

    private void ResolutionChange()
    {
        var objRect = RectTransformExtension.GetRectTransform(m_objInfoRoot);
        RectTransform rootRect = RectTransformExtension.GetRectTransform(this);
        // Scale is this menu's width divided by 886, capped at 1. For example, a width of 708.8
        // gives 0.8, and a width of 1000 stays at 1. Z is left at 1.
        var scale = rootRect.rect.size.x / CONST_DELTASIZE_X;
        if (scale > 1.0f)
        {
            scale = 1.0f;
        }
        objRect.localScale = new Vector3(scale, scale, 1.0f);
    }
}
