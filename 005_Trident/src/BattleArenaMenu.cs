/*
 * Drives the battle arena menu screen from one server response. OnStart requests arena info. The
 * success handler fills the dungeon icon, background, rank badge and gauge, enemy and reward rows,
 * season countdown, stamina pips and battle buttons. It then opens a class-change or final-result
 * popup, and closing either popup downloads the info again. While m_data exists, OnUpdate ticks
 * the stamina and season countdown from locally held times. The solo and multi buttons first check
 * stamina, sending the player through a stamina purchase that retries the click, and then call
 * team APIs whose successes all lead to the grouping screen.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// バトルアリーナメニュー
/// </summary>
public class BattleArenaMenu : TorokkoBaseMenu
{
    /// <summary>
    /// 最大数敵表示数
    /// </summary>
    static private readonly int MAX_COUNT_ENEMY_DISPLAY = 3;

    /// <summary>
    /// Most of the references below are used without null checks once the download succeeds; only
    /// m_Background is tested before use.
    /// </summary>
    [Header("----- BattleArenaMenu -----------------")]
    //インスペクタ設定項目-----

    [SerializeField]
    private GridLayoutGroup m_EnemyGridLayout;     // 敵キャラ一覧表示リスト			

    [SerializeField]
    private GridLayoutGroup m_RewardGridLayout;    // 戦利品一覧表示リスト			
    /// <summary>
    /// SetEnemyData deactivates this template and clones it under m_EnemyGridLayout; the clones are
    /// kept in m_EnemyItemList and reused on later refreshes.
    /// </summary>
    [SerializeField]
    private EnemyListItem m_EnemyListItemPrefab;
    /// <summary>
    /// Template for reward rows, cloned under m_RewardGridLayout by SetRewardData and pooled in
    /// m_RewardItemList.
    /// </summary>
    [SerializeField]
    private ResultRewardItem m_RewardListItemPrefab;
    /// <summary>
    /// Activated by SetRareTreasureTime when PlayerManager reports the fairy lanthanum still has
    /// time remaining.
    /// </summary>
    [SerializeField]
    private GameObject m_objFairyLanthanum;
    [SerializeField]
    private Text m_textFairyLanthanumEndLimit;
    /// <summary>
    /// Restarted by SetRareTreasureTime with a one-second tick that rewrites
    /// m_textFairyLanthanumEndLimit from PlayerManager's end time.
    /// </summary>
    [SerializeField]
    private TimerView m_TimeView;

    [SerializeField]
    private ArenaRankBadgeComponent m_RankBadge;
    /// <summary>
    /// Configured in OnSuccessDownloadInfo: both threshold sides from the class-up data, then
    /// overridden for the Gold second-class-1 and Training cases, then filled via SetGauge and
    /// SetRankPoint.
    /// </summary>
    [SerializeField]
    private ArenaRankGaugeComponent m_BAGaugeComponent;
    [SerializeField]
    private Text m_UserGold;
    [SerializeField]
    private GraphicFontText m_ArenaPointText;
    [SerializeField]
    private GraphicFontText m_ArenaRankingText;
    [SerializeField]
    private Text m_ArenaRankingInfoText;
    /// <summary>
    /// Shown in place of both numeric ranking texts when the user's Ranking is above MaxRanking.
    /// </summary>
    [SerializeField]
    private UnityUI.AlphaSplitImage m_ArenaRankingTextImage;
    [SerializeField]
    private Text m_ArenaNextClassupText;
    [SerializeField]
    private Text m_BattleArenaEndTimeText;
    [SerializeField]
    private Text m_StaminaHealingTimeText;
    /// <summary>
    /// Stamina pips; UpdateStamina activates the first m_nowStamina entries, e.g. stamina 2 with
    /// five objects lights indices 0 and 1 and hides 2 to 4.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_ActiveStaminaObjectList;
    [SerializeField]
    private Button m_BtnSoloBattle;
    /// <summary>
    /// SetBattleButton swaps this between an enabled and a disabled sprite name, in step with
    /// m_BtnSoloBattle.interactable.
    /// </summary>
    [SerializeField]
    private UnityUI.AlphaSplitImage m_ImgBtnSoloBattle;
    [SerializeField]
    private Button m_BtnMultiBattle;
    [SerializeField]
    private UnityUI.AlphaSplitImage m_ImgBtnMultiBattle;

    [SerializeField]
    private Text m_TextContinuousLimit;
    /// <summary>
    /// SetBattleButton shows this and hides the season countdown once server time reaches the
    /// season EndTime.
    /// </summary>
    [SerializeField]
    private Text m_TextEndMessage;

    [SerializeField]
    private UnityUI.AlphaSplitImage m_DungeonIcon;
    /// <summary>
    /// Exactly one of these three icon roots is shown per FriendOfferKind (1, 2 or 5); any other
    /// kind leaves all three hidden.
    /// </summary>
    [SerializeField]
    private GameObject m_RootFriendIcon;
    [SerializeField]
    private GameObject m_RootGuildIcon;
    [SerializeField]
    private GameObject m_RootLineFriendIcon;

    [SerializeField]
    private Text m_TopLeftText;

    [SerializeField]
    private Text m_TopRightText;

    /// <summary>
    /// Receives a texture loaded asynchronously in OnSuccessDownloadInfo; stays unchanged if the
    /// texture isn't found.
    /// </summary>
    [SerializeField]
    private RawImage m_Background;

    //チュートリアルデバッグ
    [SerializeField]
    private eTutorialMenuStep m_DebugTutorialMenuStep = eTutorialMenuStep.None;

    //インスペクタ設定項目-----

    private bool IsInitList = false;


    private BaseMapData m_SelectMapData = null;

    private TorokkoConst.eSelectMode m_Mode;
    private eBattleKind m_BattleKind;

    // 決定時に呼び出すコールバック
    private System.Action m_Callback;

    //チーム選択VIEW
    private TeamSelectView m_TeamSelectView;

    //自身が持っているリスト
    private List<UserMapData> m_UserDisplayMap = new List<UserMapData>();    // ユーザが実際にプレイする用のマップデータリスト
    private List<BaseMapData> m_DisplayMapList = new List<BaseMapData>();
    /// <summary>
    /// Pool of enemy row clones indexed by position; it only grows, and entries past the displayed
    /// count are deactivated rather than destroyed.
    /// </summary>
    private List<EnemyListItem> m_EnemyItemList = new List<EnemyListItem>(); // 敵一覧項目のリスト
    /// <summary>
    /// Pool of reward row clones, reused by index across refreshes.
    /// </summary>
    private List<ResultRewardItem> m_RewardItemList = new List<ResultRewardItem>(); // 戦利品アイテムリスト

    /// <summary>
    /// Latest arena info response; null until the first download succeeds. OnUpdate, UpdateStamina
    /// and UpdateSeasonTime return early while it is null.
    /// </summary>
    private BattleArenaInfoData m_data = null;

    /// <summary>
    /// Local stamina count. Reflesh seeds it from the response, UpdateStamina adds one per elapsed
    /// recovery time, and a successful charge sets it to MaxStamina.
    /// </summary>
    private uint m_nowStamina = 0;
    /// <summary>
    /// Season phase chosen by SetSeasonInfo: 1 before start, 2 while running, 3 after end (0 only
    /// before the first call). UpdateSeasonTime redraws the text for the stored phase without
    /// recomputing it, so the phase only changes on the next Reflesh.
    /// </summary>
    private uint m_SeasonInfoType = 0;

    /// <summary>
    /// Created on the first SetDungeonIcon call, reused afterwards and released in OnDestroy.
    /// </summary>
    private IconResource m_DungeonResource;
    /// <summary>
    /// The last requested names; the IconResource load callback reads these fields, so it applies
    /// the newest request rather than the one that created the resource.
    /// </summary>
    private string m_DungeonIconName;
    private string m_DungeonSymbolName;
    private string m_DungeonAtlasName;

    /// <summary>
    /// Background texture resource, assigned by the load callback only if this menu still exists
    /// and released in OnDestroy.
    /// </summary>
    protected ResourceTextures m_BgRes;
    /// <summary>
    /// Master row for the arena's dungeon kind; its dungeonKind formats the icon, symbol and
    /// background names.
    /// </summary>
    private MasterDungeonSymbol.MasterDungeonSymbolData m_SymbolData;

    private uint m_BattleMode;

    private bool m_IsBattleArena = true;

    /// <summary>
    /// Kept so OnDestroy can stop the tutorial coroutine if the menu is destroyed before it
    /// finishes.
    /// </summary>
    private Coroutine m_CorWaitTutorial;

    /// <summary>
    /// Releases the icon and background resources and stops the tutorial coroutine. The background
    /// load runs on TorokkoManager, not here, so it can finish after this point; its callback
    /// handles that by releasing the result itself.
    /// </summary>
    private void OnDestroy()
    {
        if (m_DungeonResource != null)
        {
            m_DungeonResource.Release();
        }

        if (m_CorWaitTutorial != null)
        {
            StopCoroutine(m_CorWaitTutorial);
            m_CorWaitTutorial = null;
        }

        if (m_BgRes != null)
        {
            m_BgRes.Release();
        }
    }

    public override void OnAwake()
    {
    }

    /// <summary>
    /// The tutorial coroutine starts without waiting for the download; StepTutorial only touches
    /// m_BtnSoloBattle, not m_data.
    /// </summary>
    public override void OnStart()
    {
        DownloadBattleArenaInfo();

        // Replaces the inspector value with the controller's live step, so the field reflects the
        // actual tutorial step at start.
        m_DebugTutorialMenuStep = TutorialController.Instance.GetCurrentStep();

        m_CorWaitTutorial = StartCoroutine(WaitTutorialStart());
    }

    /// <summary>
    /// Nothing is ticked until the first info download has filled m_data.
    /// </summary>
    public override void OnUpdate()
    {
        if(m_data == null) { return; }

        UpdateStamina();
        UpdateSeasonTime();
    }

    /// <summary>
    /// Redraws everything that depends on m_data and requires it to be non-null. It also resets
    /// m_nowStamina from the response, discarding any local increments made by UpdateStamina or a
    /// stamina charge.
    /// </summary>
    private void Reflesh()
    {
        SetEnemyData();
        SetRewardData();

        SetSeasonInfo();

        m_nowStamina = m_data.UserBattleArenaData.NowStamina;

        // A Ranking of 0 shows "-". A nonzero ranking up to MaxRanking is printed, e.g. Ranking 42
        // with MaxRanking 100 shows "42". Ranking 120 with MaxRanking 100 hides both texts and
        // shows the image instead.
        if(m_data.UserBattleArenaData.Ranking != 0)
        {
            if (m_data.UserBattleArenaData.Ranking <= m_data.UserBattleArenaData.MaxRanking)
            {
                m_ArenaRankingText.text = string.Format("{0}", m_data.UserBattleArenaData.Ranking);
                m_ArenaRankingInfoText.text = string.Format("{0}", m_data.UserBattleArenaData.Ranking);
            }
            else
            {
                m_ArenaRankingText.gameObject.SetActive(false);
                m_ArenaRankingInfoText.gameObject.SetActive(false);
                m_ArenaRankingTextImage.gameObject.SetActive(true);
            }
        }
        else
        {
            m_ArenaRankingText.text = "-";
            m_ArenaRankingInfoText.text = "-";
        }

        m_ArenaPointText.text = string.Format("{0}", m_data.UserBattleArenaData.NowPoint);

        // A null class-up name clears the text instead of printing nothing from string.Format.
        if (m_data.UserBattleArenaData.ClassupData.ClassupName != null)
        {
            m_ArenaNextClassupText.text = string.Format("{0}", m_data.UserBattleArenaData.ClassupData.ClassupName);
        }
        else
        {
            m_ArenaNextClassupText.text = string.Empty;
        }

        SetBattleButton();

        SetTournamentInfo();
        SetFriendIcon();
    }

    #region　BattleArenaInfo Event
    /// <summary>
    /// Each call builds a new API object. It runs at start and again when the class-change or
    /// final-result popup closes, so each of those rereuns the full success handler.
    /// </summary>
    private void DownloadBattleArenaInfo()
    {
        NetworkAPI_BattleArenaInfo api = new NetworkAPI_BattleArenaInfo();
        api.Run(OnSuccessDownloadInfo, OnErrorDownloadInfo);
    }
    /// <summary>
    /// Order matters here. The gauge is initialized before Reflesh, PlayerManager receives the
    /// lanthanum end time before SetRareTreasureTime reads it back, and result popups open only
    /// after the screen is filled.
    /// </summary>
    private void OnSuccessDownloadInfo(NetworkAPI_BaseType<BattleArenaInfoData> api)
    {
        m_data = api.Response;

        m_BAGaugeComponent.DispRankPoint(true, true);

        // The master lookup key is the text form of the response's DungeonKind.
        m_SymbolData =  MasterDungeonSymbol.Get(m_data.BattleArenaData.DungeonKind.ToString());

        SetDungeonIcon(string.Format(TorokkoConst.DUNGEON_ICON_NAME, m_SymbolData.dungeonKind), string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, m_SymbolData.dungeonKind), m_SymbolData.atlasName);

        // The load runs as a coroutine on TorokkoManager, so it keeps going even if this menu is
        // destroyed first.
        if (m_Background != null)
        {
            SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(TorokkoResource.LoadDungeonBackground(m_SymbolData.dungeonKind, res =>
            {
                // Unity's overloaded equality makes this null check true once the menu object has
                // been destroyed.
                if (this == null || res == null)
                {
                    // Objectが削除済みならTextureは参照されてないのでここで解放する
                    if (res != null)
                    {
                        res.Release();
                    }
                    return;
                }

                m_BgRes = res as ResourceTextures;
                // Texture names are "bg" followed by the dungeon kind, e.g. kind 3 looks up "bg3".
                Texture2D tex = m_BgRes.GetTexture(string.Format("bg{0}", m_SymbolData.dungeonKind));

                if (tex != null)
                {
                    m_Background.texture = tex;
                }
            }));
        }

        // "#,0" prints whole numbers with group separators, e.g. 1234567 becomes "1,234,567" in a
        // culture using commas.
        m_UserGold.text = PlayerManager.Instance.myData.gold.ToString("#,0");

        // ランクバッジ設定
        m_RankBadge.Initialize(m_data.UserBattleArenaData.FirstClass, m_data.UserBattleArenaData.SecondClass);

        // 現在のクラスがランクアップするのに必要なポイント
        m_BAGaugeComponent.Initialize(m_data.UserBattleArenaData.ClassupData.MinFirstClass, m_data.UserBattleArenaData.ClassupData.MinSecondClass, true, true);

        // 現在のクラスがランクダウンするのに必要なポイント
        m_BAGaugeComponent.Initialize(m_data.UserBattleArenaData.ClassupData.MaxFirstClass, m_data.UserBattleArenaData.ClassupData.MaxSecondClass, false, true);

        // ゴールドランク2ならマックス1万
        if (m_data.UserBattleArenaData.FirstClass == ArenaRankBadgeComponent.eClass.Class_Gold && m_data.UserBattleArenaData.SecondClass == 1)
        {
            // Runs after the generic Initialize calls so that, for Gold second class 1, the
            // rank-down side is replaced with a fixed 10000; the Training branch below replaces
            // the rank-up side the same way.
            m_BAGaugeComponent.Initialize(ArenaRankBadgeComponent.eClass.Class_Gold, 10000, false, true);
            m_BAGaugeComponent.DispRankPoint(true, false);
        }
        else if(m_data.UserBattleArenaData.FirstClass == ArenaRankBadgeComponent.eClass.Class_Training)
        {
            m_BAGaugeComponent.Initialize(ArenaRankBadgeComponent.eClass.Class_Training, 10000, true, true);
            m_BAGaugeComponent.DispRankPoint(false, false);
        }

        // Gauge values are relative to the rank-down threshold. NowPoint 1500, RankdownPoint 1000
        // and RankupPoint 2000 give SetGauge(500, 1000), a half-full gauge.
        m_BAGaugeComponent.SetGauge(m_data.UserBattleArenaData.NowPoint - m_data.UserBattleArenaData.ClassupData.RankdownPoint, m_data.UserBattleArenaData.ClassupData.RankupPoint - m_data.UserBattleArenaData.ClassupData.RankdownPoint);
        m_BAGaugeComponent.SetRankPoint(m_data.UserBattleArenaData.ClassupData.RankdownPoint, m_data.UserBattleArenaData.ClassupData.RankupPoint);

        Reflesh();
        SingletonMonoBehaviour<PlayerManager>.Instance.SetFairyLanthanumData(m_data.RareTresultChallengeEndTime, NetworkAPI.GetServerTime());
        SetRareTreasureTime();
        
        // The class-change popup takes precedence, so at most one result popup opens per download.
        // Closing it downloads again, which opens the final result then if the server still sets
        // that flag.
        if(m_data.BattleArenaClassupResultFlag != 0)
        {
            OpenBattleArenaClassChangeInfo();
        }
        else if(m_data.BattleArenaResultFlag != 0)
        {
            OpenBattleArenaResult();
        }

        // Every entry opens its own non-cancelable alert; the two-character sequence backslash-n
        // in the message becomes a real line break. These alerts reopen on every download,
        // including refreshes after result popups.
        if (m_data.CommonPopupData.Count > 0)
        {
            for (int i = 0; i < m_data.CommonPopupData.Count; i++)
            {
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, m_data.CommonPopupData[i].Message.Replace("\\n", "\n"), m_data.CommonPopupData[i].BtnName, (dialog, button) =>
                {
                    dialog.Dismiss();
                }).SetCancelable(false);
            }
        }
    }
    /// <summary>
    /// Without m_data the menu can't work, so the alert's button sends the player back to the
    /// previous main menu screen.
    /// </summary>
    private void OnErrorDownloadInfo(NetworkAPI_BaseType<BattleArenaInfoData> api)
    {
        PopupData popupData = api.GetPopupData();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert
            (
                api,
                (alert, btn) =>
                {
                    alert.Dismiss();
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreMainMenuBack();
                }
                ,
                null
            );
    }

    #endregion
    #region　BattleArenaClassup Event
    private void OpenBattleArenaClassChangeInfo()
    {
        // A zero-delay tap guard blocks input while class-change data loads; both callbacks close
        // it.
        MenuManager.OpenTapGuard(0.0f, true, null);

        NetworkAPI_BattleArenaClassChangeInfo api = new NetworkAPI_BattleArenaClassChangeInfo();
        api.Run(OnSuccessDownloadClassupInfo, OnErrorDownloadClassupInfo);
    }
    private void OnSuccessDownloadClassupInfo(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();
 
        var result = _baseApi.responce.GetResult();

        // Takes the "battleArenaClassupData" sub-dictionary from the raw result; if that key's
        // value isn't a dictionary, the constructor receives null.
        var resultClassupData = result["battleArenaClassupData"] as Dictionary<string, object>;

        BattleArenaClassChangeInfoData data = new BattleArenaClassChangeInfoData(resultClassupData);

        MenuManager.OpenPopup<BAClassChangePopup>(view =>
        {
            view.Init(data);
        }, dialog =>
        {
            // 情報を更新する(リザルトアニメーションを抜けた後に情報を更新する)
            DownloadBattleArenaInfo();
        }).SetCancelable(false);
    }
    private void OnErrorDownloadClassupInfo(NetworkAPI_Base _baseApi)
    {
        // popupData is read before the alert opens so the second callback can jump to its
        // leftBtnUrl when one is given.
        PopupData popupData = _baseApi.GetPopupData(true);
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert
            (
                _baseApi,
                (alert, button) =>
                {
                    alert.Dismiss();
                }
                ,
                d =>
                {
                    if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                    {
                        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                    }
                }
            );
    }
    #endregion
    #region　BattleArenaResult Event
    /// <summary>
    /// Fetches the season's final result; as with class change, closing the popup refreshes the
    /// arena info.
    /// </summary>
    private void OpenBattleArenaResult()
    {
        NetworkAPI_BattleArenaResult api = new NetworkAPI_BattleArenaResult();
        api.Run(OnSuccessDownloadBattleArenaResult, OnErrorDownloadBattleArenaResult);
    }
    private void OnSuccessDownloadBattleArenaResult(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();

        BattleArenaFinalResultData resultData = new BattleArenaFinalResultData(_baseApi.responce.GetResult());
        
        MenuManager.OpenPopup<BAFinalResultPopup>(view =>
        {
            view.Init(resultData);
        }, dialog =>
        {
            // 情報を更新する(リザルトアニメーションを抜けた後に情報を更新する)
            DownloadBattleArenaInfo();
        }).SetCancelable(false);
    }
    private void OnErrorDownloadBattleArenaResult(NetworkAPI_Base _baseApi)
    {
        PopupData popupData = _baseApi.GetPopupData(true);
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert
            (
                _baseApi,
                (alert, button) =>
                {
                    alert.Dismiss();
                }
                ,
                d =>
                {
                    if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                    {
                        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                    }
                }
            );
    }
    #endregion

    private void SetDungeonIcon(string dungeonIconName, string dungeonSymbolName, string dungeonAtlasName)
    {
        m_DungeonIconName = dungeonIconName;
        m_DungeonSymbolName = dungeonSymbolName;
        m_DungeonAtlasName = dungeonAtlasName;
        if (m_DungeonResource == null)
        {
            // IconResource calls back when the atlas finishes loading, and the callback re-runs
            // this method with the latest names. The resource is created only once, so later calls
            // reuse it.
            m_DungeonResource = new IconResource(eAssetType.DungeonAtlas, SingletonMonoBehaviour<TorokkoManager>.Instance, () =>
            {
                SetDungeonIcon(m_DungeonIconName, m_DungeonSymbolName, m_DungeonAtlasName);
            }, null, gameObject);
        }

        var dungeonAtlas = m_DungeonResource.LoadAtlas(dungeonAtlasName);

        // A null atlas hides the icon; per the comment above, the IconResource callback reruns
        // this method with the stored names once the atlas is ready.
        if (dungeonAtlas == null)
        {
            m_DungeonIcon.gameObject.SetActive(false);
            return;
        }

        m_DungeonIcon.Atlas = dungeonAtlas;
        m_DungeonIcon.SetSprite(dungeonIconName, false);
        m_DungeonIcon.gameObject.SetActive(true);
    }

    /// <summary>敵情報セット</summary>
    private void SetEnemyData()
    {
        // Keeps the template hidden so only clones appear in the grid.
        m_EnemyListItemPrefab.gameObject.SetActive(false);

        var trans = m_EnemyGridLayout.transform;

        int i;

        if (m_data != null)
        {
            // The loop stops at the enemy count or the display cap, whichever is smaller, leaving
            // i at the number of rows filled. For example, 2 enemies with 3 pooled rows fill
            // indices 0 and 1.
            for (i = 0; i < m_data.BattleArenaData.EnemyList.Count && i < MAX_COUNT_ENEMY_DISPLAY; i++)
            {
                EnemyListItem item;

                if (i < m_EnemyItemList.Count)
                {
                    item = m_EnemyItemList[i];
                }
                else
                {
                    item = Instantiate(m_EnemyListItemPrefab, trans);
                    m_EnemyItemList.Add(item);
                }

                item.gameObject.SetActive(true);
                item.Initialize(new EnemyData(m_data.BattleArenaData.EnemyList[i]));
            }
        }
        else
        {
            // null 時は下でクリア
            i = 0;
        }


        // Hides every pooled row from i onwards; in the example above that is index 2, and with
        // null data it is all of them.
        for (; i < m_EnemyItemList.Count; i++)
        {
            m_EnemyItemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>報酬情報セット</summary>
    private void SetRewardData()
    {
        m_RewardListItemPrefab.gameObject.SetActive(false);

        var trans = m_RewardGridLayout.transform;

        if (m_data != null)
        {
            for (int i = 0; i < m_data.BattleArenaData.RewardList.Count; i++)
            {
                ResultRewardItem item;

                // Existing clones are reused by position; a new one is instantiated only when the
                // list is longer than any seen before.
                if (i < m_RewardItemList.Count)
                {
                    item = m_RewardItemList[i];
                }
                else
                {
                    item = Instantiate(m_RewardListItemPrefab, trans);
                    m_RewardItemList.Add(item);
                }

                // サーバから来る画像名がf_item_gold_lになっているので
                // 画像名設定する前に上書きすることで対応する
                if(m_data.BattleArenaData.RewardList[i].RewardId == 100
                    && m_data.BattleArenaData.RewardList[i].RewardKind == (int)eReward.Gold)
                {
                    m_data.BattleArenaData.RewardList[i].SetRewardImgName("item_gold_l");
                }

                item.gameObject.SetActive(true);
                item.Initialize(m_data.BattleArenaData.RewardList[i], null, true);
            }
        }
        else
        {
            // With no data, every pooled reward row is hidden.
            for (int i = 0; i < m_RewardItemList.Count; i++)
            {
                m_RewardItemList[i].gameObject.SetActive(false);

            }
        }
    }

    /// <summary>妖精ランタンの期限メッセージを更新</summary>
    private void SetRareTreasureTime()
    {
        // もう使用不可だが残っているかどうか
        TimeSpan expired = PlayerManager.Instance.CheckFairyLanthanumExpired();

        // A positive remaining time shows the lanthanum panel and restarts the timer for that many
        // seconds; Pause is called first so a refresh doesn't leave an earlier timer running.
        if (expired.TotalSeconds > 0)
        {
            // 使用不可
            m_objFairyLanthanum.SetActive(true);
            // The same English-locale remaining-time text is written immediately, on each timer
            // tick, and in the expired branch.
            m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(PlayerManager.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);

            m_TimeView.Pause();
            m_TimeView.StartTimer((float)expired.TotalSeconds, 1.0f, t =>
            {
                m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(PlayerManager.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);
            }, null, true);
        }
        else
        {
            // 受け取れない
            m_TimeView.Pause();
            m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(PlayerManager.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);
        }
    }

    private void SetTournamentInfo()
    {
        // A null MaxWinName clears the text.
        if(m_data.UserBattleArenaData.MaxWinName != null)
        {
            m_TextContinuousLimit.text = m_data.UserBattleArenaData.MaxWinName;
        }
        else
        {
            m_TextContinuousLimit.text = string.Empty;
        }
    }

    private void SetFriendIcon()
    {
        m_RootFriendIcon.SetActive(false);
        m_RootGuildIcon.SetActive(false);
        m_RootLineFriendIcon.SetActive(false);

        // All three roots were hidden first, so switching kinds on a refresh never leaves two
        // icons visible.
        switch (m_data.BattleArenaData.FriendOfferKind)
        {
            case 1:     // フレンド
                m_RootFriendIcon.SetActive(true);
                break;
            case 2:     // ギルド
                m_RootGuildIcon.SetActive(true);
                break;
            case 5:     // Lineフレンド
                m_RootLineFriendIcon.SetActive(true);
                break;
            case 0:     // その他
            default:
                break;
        }
    }

    /// <summary>
    /// Picks the season phase from server time against the parsed start and end. With start 10:00,
    /// end 20:00 and now 15:00 the phase is 2 and the text counts down to the end. DateTime.Parse
    /// uses the current culture.
    /// </summary>
    private void SetSeasonInfo()
    {
        var now = NetworkAPI.GetServerTime();

        DateTime statTime = DateTime.Parse(m_data.BattleArenaData.StartTime);
        DateTime endTime = DateTime.Parse(m_data.BattleArenaData.EndTime);

        m_SeasonInfoType = 0;

        if (now < statTime)
        {
            m_BattleArenaEndTimeText.text = string.Format("シーズン開始まで\n{0}", UtilTime.MakeRemainingTimeString(statTime, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
            m_SeasonInfoType = 1;
        }
        else if (now < endTime)
        {
            m_BattleArenaEndTimeText.text = string.Format("シーズン終了まで\n{0}", UtilTime.MakeRemainingTimeString(endTime, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
            m_SeasonInfoType = 2;
        }
        else
        {
            m_BattleArenaEndTimeText.text =string.Format("集計中...");
            m_SeasonInfoType = 3;
        }

        Debug.Log("m_SeasonInfoType : " + m_SeasonInfoType);
    }

    /// <summary>
    /// The buttons depend only on EndTime, so they are enabled before the season starts as well as
    /// during it. At or after EndTime both buttons are disabled and the end message replaces the
    /// countdown.
    /// </summary>
    private void SetBattleButton()
    {
        var now = NetworkAPI.GetServerTime();
        if (now < DateTime.Parse(m_data.BattleArenaData.EndTime))
        {
            m_BtnSoloBattle.interactable = true;
            m_BtnMultiBattle.interactable = true;
            m_ImgBtnSoloBattle.SetSprite("button_type_11_F0FF5C", false);
            m_ImgBtnMultiBattle.SetSprite("button_type_11_F0FF5C", false);
            m_BattleArenaEndTimeText.gameObject.SetActive(true);
            m_TextEndMessage.gameObject.SetActive(false);
        }
        else
        {
            m_BtnSoloBattle.interactable = false;
            m_BtnMultiBattle.interactable = false;
            m_ImgBtnSoloBattle.SetSprite("button_type_07_C6B6B1", false);
            m_ImgBtnMultiBattle.SetSprite("button_type_07_C6B6B1", false);
            m_BattleArenaEndTimeText.gameObject.SetActive(false);
            m_TextEndMessage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each frame compares the server-adjusted clock with the first recovery time and adds at most
    /// one stamina per frame. A list [12:00, 12:30] checked at 12:05 gives +1 stamina and leaves
    /// [12:30].
    /// </summary>
    private void UpdateStamina()
    {
        if (m_data == null) { return; }

        if(m_data.UserBattleArenaData.StaminaRecoverTimeList.Count > 0)
        {
            DateTime now = DateTime.Now + NetworkAPI.GetDiffTimeFromServer();
            DateTime mindte = DateTime.Parse(m_data.UserBattleArenaData.StaminaRecoverTimeList[0]);

            TimeSpan subtime = mindte - now;

            if (now > mindte)
            {
                m_nowStamina += 1;
                m_data.UserBattleArenaData.StaminaRecoverTimeList.RemoveAt(0);
            }
        }

        // Pip i is lit when its index is below the current stamina, so the pips always mirror
        // m_nowStamina after any increment above.
        for (int i = 0; i < m_ActiveStaminaObjectList.Count; i++)
        {
            if (i < m_nowStamina)
            {
                m_ActiveStaminaObjectList[i].SetActive(true);
            }
            else
            {
                m_ActiveStaminaObjectList[i].SetActive(false);
            }
        }

        // At max stamina the countdown is hidden; otherwise it shows the time until the first
        // remaining recovery entry.
        if(m_nowStamina >= m_data.UserBattleArenaData.MaxStamina)
        {
            m_StaminaHealingTimeText.gameObject.SetActive(false);
        }
        else
        {
            if (m_data.UserBattleArenaData.StaminaRecoverTimeList != null && m_data.UserBattleArenaData.StaminaRecoverTimeList.Count > 0)
            {
                m_StaminaHealingTimeText.gameObject.SetActive(true);
                m_StaminaHealingTimeText.text = string.Format("{0}でスタミナ1回復", UtilTime.MakeRemainingTimeString(DateTime.Parse(m_data.UserBattleArenaData.StaminaRecoverTimeList[0]), UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
            }
            else
            {
                Debug.Log("スタミナ回復情報が正常に取得できませんでした。");
            }
        }
    }

    /// <summary>
    /// Redraws only the text for the phase stored by SetSeasonInfo, reparsing both times every
    /// frame.
    /// </summary>
    private void UpdateSeasonTime()
    {
        if (m_data == null) { return; }

        var now = NetworkAPI.GetServerTime();

        DateTime statTime = DateTime.Parse(m_data.BattleArenaData.StartTime);
        DateTime endTime = DateTime.Parse(m_data.BattleArenaData.EndTime);

        if (m_SeasonInfoType == 1)
        {
            m_BattleArenaEndTimeText.text = string.Format("シーズン開始まで\n{0}", UtilTime.MakeRemainingTimeString(statTime, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
        }
        else if(m_SeasonInfoType == 2)
        {
            m_BattleArenaEndTimeText.text = string.Format("シーズン終了まで\n{0}", UtilTime.MakeRemainingTimeString(endTime, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
        }
        else if (m_SeasonInfoType == 3)
        {
            m_BattleArenaEndTimeText.text = string.Format("集計中...");
        }
    }

    #region 課金回収Event
    public void OnTouchAddStamina()
    {
        AddStamina();
    }
    /// <summary>
    /// Recovery is offered only at zero stamina. The gold amount is captured when the popup opens
    /// and compared with StaminaRecoverCost when Yes is pressed. The callback is stored so a
    /// successful charge can resume the action that needed stamina.
    /// </summary>
    private void AddStamina(System.Action _callback = null)
    {
        uint nowStamina = m_nowStamina;
        int nowGold = PlayerManager.Instance.myData.gold;
        m_Callback = _callback;

        // 挑戦権が0の場合は回復用のPOPUP
        if (nowStamina == 0)
        {
            string addStaminaMei = string.Format("{0}ゴールドを消費してアリーナ挑戦権を完全回復しますか？", m_data.UserBattleArenaData.StaminaRecoverCost);

            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            string.Empty,
            addStaminaMei,
            TextGetter.Get("Popup_Yes"), (alert, which) =>
            {
                alert.Dismiss();

                if (nowGold >= m_data.UserBattleArenaData.StaminaRecoverCost)
                {
                    NetworkAPI_StaminaCharge api = new NetworkAPI_StaminaCharge();
                    api.Run(OnSuccessStaminaCharge, OnErrorStaminaCharge);
                }
                else
                {
                    SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                    string.Empty,
                    "ゴールドが足りません。",
                    TextGetter.Get("Popup_Yes"), (_alert, _which) =>
                    {
                        _alert.Dismiss();

                    });
                }
            },
            TextGetter.Get("Popup_No"), (alert, which) =>
            {
                alert.Dismiss();

            });
        }
        else
        {
            //  回復できないPOPUP
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            string.Empty,
            "アリーナ挑戦権が0のときだけ回復できます",
            TextGetter.Get("Popup_Yes"), (alert, which) =>
            {
                alert.Dismiss();

            });
        }
    }
    /// <summary>
    /// Stamina and recovery times are updated locally instead of downloading again; the gold text
    /// is reread from PlayerManager.
    /// </summary>
    private void OnSuccessStaminaCharge(NetworkAPI_Base _baseApi)
    {
        m_nowStamina = m_data.UserBattleArenaData.MaxStamina;
        m_data.UserBattleArenaData.StaminaRecoverTimeList.Clear();

        m_UserGold.text = PlayerManager.Instance.myData.gold.ToString("#,0");

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            string.Empty,
            "スタミナが回復しました",
            TextGetter.Get("Popup_Yes"), (alert, which) =>
            {
                alert.Dismiss();
                // The stored callback runs once and is cleared. For example, tapping Solo at zero
                // stamina, charging and pressing OK calls OnClickBattleSolo again, now with full
                // stamina.
                if (m_Callback != null)
                {
                    m_Callback();
                    m_Callback = null;
                }

            });
    }
    /// <summary>
    /// The second callback may jump to the popup URL and then calls Reflesh, which resets stamina
    /// from the last downloaded data.
    /// </summary>
    private void OnErrorStaminaCharge(NetworkAPI_Base _baseApi)
    {
        PopupData popupData = _baseApi.GetPopupData(true);
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert
            (
                _baseApi,
                (alert, button) =>
                {
                    alert.Dismiss();
                }
                ,
                d =>
                {
                    if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                    {
                        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                    }

                    Reflesh();
                }
            );
    }
    #endregion


    #region　View Event
    public void OnClickSeasonInfo()
    {
        MenuManager.OpenPopup<BattleArenaInfoPopup>(view =>
        {
            view.Init(m_data);
        }, dialog =>
        {

        }).SetCancelable(false);
    }
    public void OnClickRanking()
    {
        MenuManager.OpenPopup<BARankingPopup>(view =>
        {
            view.Init(m_data.BattleArenaData);
        }, dialog =>
        {

        }).SetCancelable(false);
    }
    #endregion

    /// <summary>
    /// At zero stamina the click goes through the purchase flow, with itself as the retry;
    /// otherwise it creates a solo team on MapIdSolo behind a half-second tap guard.
    /// </summary>
    public void OnClickBattleSolo()
    {
        if(m_nowStamina == 0)
        {
            AddStamina(OnClickBattleSolo);
            return;
        }

        MenuManager.OpenTapGuard(0.5f);
        NetworkAPI_TeamCreate api = new NetworkAPI_TeamCreate();
        api.Run(m_data.BattleArenaData.MapIdSolo, 0, 1, OnSuccessCreateTeam, OnError);
    }

    /// <summary>
    /// The non-null view check stops a second team selector from opening; the selector's close
    /// callback clears it.
    /// </summary>
    public void OnClickBattleMulti()
    {
        if (m_TeamSelectView != null) return;

        if (m_nowStamina == 0)
        {
            AddStamina(OnClickBattleMulti);
            return;
        }

        // The selector's three callbacks cover creating a multi team (last argument 0, where solo
        // passes 1), joining a listed team, and random matching.
        m_TeamSelectView = MenuManager.OpenPopup<TeamSelectView>(view =>
        {
            view.Initialize(m_data.BattleArenaData.MapIdMulti,
                    () =>
                    {
                        NetworkAPI_TeamCreate api = new NetworkAPI_TeamCreate();
                        api.Run(m_data.BattleArenaData.MapIdMulti, 0, 0, OnSuccessCreateTeam, OnError);
                    }
                    ,
                    (team, teamErrorCallback) =>
                    {
                        OnEntryTeam(team);
                    }
                    ,
                    (randomTeamErrorCallback) =>
                    {
                        EntryRandomTeam();
                    });
        }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, dialog =>
        {
            m_TeamSelectView = null;
        });
    }

    /// <summary>
    /// Auto-matching on the multi map; on success it goes to the grouping screen the same way as
    /// create and join.
    /// </summary>
    private void EntryRandomTeam()
    {
        MenuManager.OpenTapGuard(0.5f);
        NetworkAPI_TeamAutoMatching api = new NetworkAPI_TeamAutoMatching();
        api.Run(m_data.BattleArenaData.MapIdMulti, OnSuccessEntryRandom, OnErrorEntryRandom);
    }
    private void OnSuccessEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
    {
        OnTransitionGrouping();
    }

    private void OnErrorEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
    {
        OnErrorAPI<AutoMatchingData>(api);
    }

    private void OnEntryTeam(OfferTeamListData teamData)
    {
        EntryTeam(teamData);
    }

    /// <summary>
    /// Only the team id is sent to the entry API, behind a half-second tap guard.
    /// </summary>
    private void EntryTeam(OfferTeamListData teamData)
    {
        ulong targetTeamId = teamData.TeamId;
        MenuManager.OpenTapGuard(0.5f);
        NetworkAPI_TeamEntry api = new NetworkAPI_TeamEntry();
        api.Run(targetTeamId, OnSuccessEntry, OnErrorEntry);
    }
    private void OnSuccessEntry(NetworkAPI_Base api)
    {
        OnTransitionGrouping();
    }

    private void OnErrorEntry(NetworkAPI_Base api)
    {
        OnErrorAPI(api);
    }

    private void OnSuccessCreateTeam(NetworkAPI_Base api)
    {
        OnTransitionGrouping();
    }

    private void OnError(NetworkAPI_Base api)
    {
        Debug.Log("OnError");
        OnErrorAPI(api);
    }

    /// <summary>
    /// Both error overloads close the tap guard. This one uses a literal title and "OK", while the
    /// generic one below uses localized strings.
    /// </summary>
    private void OnErrorAPI(NetworkAPI_Base api)
    {
        Debug.Log("OnErrorAPI");
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert("エラー", api.GetResCodeMsg(), "OK");
    }

    private void OnErrorAPI<T>(NetworkAPI_BaseType<T> api)
        where T : BaseResponseData
    {
        Debug.Log("OnErrorAPI<T>");
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), TextGetter.Get("Popup_Ok"));
    }

    /// <summary>
    /// Every team path ends here. The grouping screen is told to come back to this menu, then the
    /// screen changes.
    /// </summary>
    private void OnTransitionGrouping()
    {
        Debug.Log("OnTransitionGrouping");
        // バトルメニューから戻るためにメニュー名保持させる
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_GROUPING_BACKMENU", eScreenId.BattleArenaMenu);
        ScreenTransitions(eScreenId.GroupingMenu, true);
    }
    /// <summary>戻るボタン押下</summary>
    public override void OnClickBack()
    {
        // The value from the mode-select screen is read now and passed back under the reverse key
        // inside the fade callback, so it is in place before the transition. The cancel sound
        // plays right away, before the fade finishes.
        object nightKind = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_FROM_BATTLEMODESELECT_TO_BATTLEARENA, true);

        MenuManager.OpenFadeView(
             () =>
             {
                 MenuManager.CloseTapGuard();

                 if (nightKind != null)
                 {
                     SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FROM_BATTLEARENA_TO_BATTLEMODESELECT, nightKind);
                 }

                 ScreenTransitions(eScreenId.BattleModeSelectMenu, true, false);

             }, 0.5f, true);

        // キャンセルボタン音
        TorokkoSound.PlayCancelSe();
    }

    #region TUTORIAL

    /// <summary>
    /// The mask is set at once; StepTutorial runs one frame later.
    /// </summary>
    private IEnumerator WaitTutorialStart()
    {
        SetTutorialMask();

        yield return null;

        // チュートリアル開始
        StepTutorial();
    }

    /// <summary>
    /// チュートリアルマスク設定
    /// </summary>
    private void SetTutorialMask()
    {
        // チュートリアル中のみ処理
        var tutorialStep = TutorialController.Instance.GetCurrentStep();
        // The current step is read before this check, but nothing happens outside the tutorial.
        if (TutorialController.Instance.IsTutorial == false) { return; }

        //確認後に次の処理でクリアする
        if (tutorialStep == eTutorialMenuStep.DungeonInfo_1_1 )
        {
            TutorialController.Instance.ShowMask(MenuManager.RootUI);
        }
    }

    /// <summary>
    /// チュートリアルステップ実行
    /// </summary>
    private void StepTutorial()
    {
        var tutorialStep = TutorialController.Instance.GetCurrentStep();

        TutorialController tc = TutorialController.Instance;

        Transform target = null;

        // Only DungeonInfo_1_1 is handled. It points a balloon above the solo button (80 units
        // up), masks around that button and adds an arrow offset 45 units to the side; any other
        // step does nothing.
        switch(tutorialStep)
        {
            case eTutorialMenuStep.DungeonInfo_1_1:
                target = m_BtnSoloBattle.transform;
                tc.ShowBalloon(tutorialStep, eTutorialBalloonPosition.Top, 0.5f, target.GetRectTransform(), new Vector3(0, 80, 0), 0f);
                tc.ShowMask(MenuManager.RootUI, 0f, null, target);
                tc.ShowArrow(tutorialStep, target.GetRectTransform(), new Vector3(45, 0, 0), true);
                break;
        }
    }


    #endregion
}
