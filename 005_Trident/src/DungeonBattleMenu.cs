/*
 * Normal-dungeon battle menu that fills itself from one server request. OnStart downloads the
 * dungeon battle info, and its success callback stores the response in m_data and draws everything
 * from it: the dungeon and emblem icons from the symbol master entry, the background texture, the
 * enemy and reward lists, the rare-treasure countdown, the map name and the side marks. Most
 * display methods read m_data, so they depend on that download having succeeded first. The solo
 * and multi buttons create, join or auto-match a team over the network. Each success goes through
 * OnTransitionGrouping to the grouping menu, and each error closes the tap guard and shows an
 * alert. The icon and background resources are kept in fields and released in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// バトルモードメニュー画面(通常ダンジョン)
/// </summary>
public class DungeonBattleMenu : TorokkoBaseMenu
{
    /// <summary>
    /// 敵表示GridLayout
    /// </summary>
    [Header("----- DungeonBattleMenu -----------------")]
    [SerializeField]
    private GridLayoutGroup m_EnemyGridLayout;

    /// <summary>
    /// 報酬品表示GridLayout
    /// </summary>
    [SerializeField]
    private GridLayoutGroup m_RewardGridLayout;
    /// <summary>
    /// 敵1体を表示するPrefab
    /// </summary>
    [SerializeField]
    private EnemyListItem m_EnemyListItemPrefab;

    /// <summary>
    /// 報酬品1個を表示するPrefab
    /// </summary>
    [SerializeField]
    private ResultRewardItem m_RewardListItemPrefab;

    [SerializeField]
    private GameObject m_objFairyLanthanum;
    [SerializeField]
    private Text m_textFairyLanthanumEndLimit;
    [SerializeField]
    private TimerView m_TimeView;
    [SerializeField]
    private ArenaRankBadgeComponent m_RankBadge;
    [SerializeField]
    private ArenaRankGaugeComponent m_BAGaugeComponent;
    [SerializeField]
    private Text m_UserGold;
    [SerializeField]
    private GraphicFontText m_ArenaPointText;
    [SerializeField]
    private GraphicFontText m_ArenaRankingText;
    [SerializeField]
    private Text m_ArenaNextClassupText;
    [SerializeField]
    private Text m_BattleArenaEndTimeText;
    [SerializeField]
    private Text m_StaminaHealingTimeText;
    [SerializeField]
    private List<GameObject> m_ActiveStaminaObjectList;

    [SerializeField]
    private Button m_BtnSoloBattle;
    [SerializeField]
    private AlphaSplitImage m_ImgBtnSoloBattle;


    [SerializeField]
    private Button m_BtnMultiBattle;
    [SerializeField]
    private AlphaSplitImage m_ImgBtnMultiBattle;

    [SerializeField]
    private Text m_TextContinuousLimit;

    [SerializeField]
	private AlphaSplitImage m_DungeonIcon;
	[SerializeField]
	private AlphaSplitImage m_DungeonEmblemIcon;

    [SerializeField]
    private GameObject m_RootFriendIcon;
	[SerializeField]
	private GameObject m_RootGuildIcon;
	[SerializeField]
	private GameObject m_RootLineFriendIcon;

    [SerializeField]
	private Text m_TextMapName;
	[SerializeField]
	private AlphaSplitImage m_ImgDungeonMarkLeft;
	[SerializeField]
	private AlphaSplitImage m_ImgDungeonMarkRight;

    [SerializeField]
	private RawImage m_Background;


    /// <summary>
    /// Caps the enemy slots at 3, even when the server sends more enemies.
    /// </summary>
    private static readonly int MAX_COUNT_ENEMY_DISPLAY = 3;

    /// <summary>
    /// 選択中のマップ情報
    /// </summary>
    private BaseMapData m_SelectMapData;

    bool IsInitList = false;

    /// <summary>
    //　自分のマップ一覧で使った
    /// </summary>
    List<UserMapData> m_UserDisplayMap = new List<UserMapData>();

    List<BaseMapData> m_DisplayMapList = new List<BaseMapData>();

    TorokkoConst.eSelectMode m_Mode;
    eBattleKind m_BattleKind;
    Action m_Callback;

    private TeamSelectView m_TeamSelectView;

    /// <summary>
    /// Pools of instantiated list items that are reused on each refresh. Items are added but never
    /// removed, only hidden.
    /// </summary>
    private List<EnemyListItem> m_EnemyItemList = new List<EnemyListItem>();
    private List<ResultRewardItem> m_RewardItemList = new List<ResultRewardItem>();

	private bool m_IsBattleArena = true;

    BattleModeSelectNormalDungeonInfo m_data;

    /// <summary>
    /// Created on first use by SetDungeonIcon and SetEmblemIcon, reused by later calls, and
    /// released in OnDestroy.
    /// </summary>
    private IconResource m_DungeonResource;
    private IconResource m_EmblemResource;
    /// <summary>
    /// The latest names passed to SetDungeonIcon and SetEmblemIcon are kept here, so the resource
    /// load callback can call the method again with them.
    /// </summary>
    private string m_DungeonIconName;
    private string m_DungeonSymbolName;
    private string m_DungeonAtlasName;
    private string m_EmblemIconName;
    private string m_EmblemSymbolName;
    private string m_EmblemAtlasName;
    /// <summary>
    /// Set by the background load callback, which gives this menu ownership of the texture resource
    /// until OnDestroy.
    /// </summary>
    protected ResourceTextures m_BgRes;


	/// <summary> 
	/// シンボルダンジョンの情報 
	/// </summary> 
	private MasterDungeonSymbol.MasterDungeonSymbolData m_SymbolData;

    private UInt32 m_BattleMode;

	/// <summary>
	/// Each resource may still be null if its load never started, so each is checked before
	/// Release.
	/// </summary>
	void OnDestroy()
    {
		if (m_DungeonResource != null)
		{
			m_DungeonResource.Release();
		}
		if (m_EmblemResource != null) 
		{
			m_EmblemResource.Release();
		}

        if (m_BgRes != null)
        {
            m_BgRes.Release();
        }
    }

    /// <summary>
	/// 初期化.
	/// </summary>
	public override void OnAwake()
	{
	}

	/// <summary>
	/// 開始時処理.
	/// </summary>
	public override void OnStart()
	{
		// Only starts the request. All UI filling happens in OnSuccessDownloadDungeonBattleInfo.
		DownloadDungeonBattleInfo();
	}

    /// <summary>
    /// 更新.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_data == null)
        {
            return;
        }
    }

    /// <summary>
    /// 各UI更新
    /// </summary>
    void Reflesh()
    {
        // SetFriendIcon reads m_data.NormalDungeonData without a null check, so Reflesh must only
        // run after m_data is set, as the success callback does.
        SetEnemyData();
        SetRewardData();

        SetFriendIcon();
    }

    #region Info

    private void DownloadDungeonBattleInfo()
    {
        NetworkAPI_DungeonBattleInfo api = new NetworkAPI_DungeonBattleInfo();
        api.Run(OnSuccessDownloadDungeonBattleInfo, OnErrorDownloadDungeonBattleInfo);
    }

    private void OnSuccessDownloadDungeonBattleInfo(NetworkAPI_BaseType<BattleModeSelectNormalDungeonInfo> api)
    {
		Debug.Log("OnSuccessDownloadDungeonBattleInfo");
		// Stored first because every later step in this callback reads m_data.
		m_data = api.Response;

		// The master table is keyed by the dungeon kind number as a string. The entry found
		// supplies dungeonKind and atlasName for the icons and the background.
		m_SymbolData = MasterBase<global::MasterDungeonSymbol, global::MasterDungeonSymbol.MasterDungeonSymbolData>.Get(m_data.NormalDungeonData.DungeonKind.ToString());

		// The icon and the emblem use the same symbol-name format and atlas. They differ only in
		// the icon-name format.
		SetDungeonIcon(string.Format(TorokkoConst.DUNGEON_ICON_NAME, m_SymbolData.dungeonKind),
							  string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, m_SymbolData.dungeonKind),
							  m_SymbolData.atlasName);
        SetEmblemIcon(string.Format(TorokkoConst.DUNGEON_EMBLEM_NAME, m_SymbolData.dungeonKind),
							   string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, m_SymbolData.dungeonKind),
							   m_SymbolData.atlasName);

        //背景
        if (m_Background != null)
        {
            // The coroutine runs on TorokkoManager rather than on this menu, so it can finish
            // after this menu has been destroyed. "this == null" uses Unity's destroyed-object
            // equality to catch that case, and the loaded resource is then released because
            // nothing else would own it.
            TorokkoManager.Instance.StartCoroutine(TorokkoResource.LoadDungeonBackground(m_SymbolData.dungeonKind, (res) =>
            {
                //loadビューから直接シーンを切り替えたときにここの関数が実行される。reterunをしないとUnityが落ちる
                if (this == null || res == null)
                {
                    if (res != null)
                    {
                        res.Release();
                    }
                    return;
                }

                m_BgRes = res as ResourceTextures;

                // The texture name is "bg" plus the dungeon kind, for example kind 4 gives "bg4".
                // If no such texture exists, the background keeps its current texture.
                Texture2D tex = m_BgRes.GetTexture(string.Format("bg{0}", m_SymbolData.dungeonKind));
                if (tex != null) 
                {
                    m_Background.texture = tex;
                }
            }));
        }


        Reflesh();

        //レアトレジャーイベント残存時間表示
        PlayerManager.Instance.SetFairyLanthanumData(m_data.RareTresultChallengeEndTime, NetworkAPI.GetServerTime());
        SetRareTreasureTime();


        //ダンジョン名表示
        m_TextMapName.text = m_data.NormalDungeonData.MapName;
        // Both marks always get the same sprite. A dungeon kind not listed here leaves the sprites
        // as they already are.
        switch (m_data.NormalDungeonData.DungeonKind) 
        {
			case (int)BattleModeSelectMenu.CONST_BATTLEARENA_ID:
				m_ImgDungeonMarkLeft.SetSprite("BattleMode_dungeon01", false);
                m_ImgDungeonMarkRight.SetSprite("BattleMode_dungeon01", false);
				break;
			case (int)BattleModeSelectMenu.CONST_BATTLECAMPAIGN_ID:
                m_ImgDungeonMarkLeft.SetSprite("BattleMode_dungeon02", false);
				m_ImgDungeonMarkRight.SetSprite("BattleMode_dungeon02", false);
				break;
			case (int)BattleModeSelectMenu.CONST_GUILD_ID:
				m_ImgDungeonMarkLeft.SetSprite("BattleMode_dungeon03", false);
                m_ImgDungeonMarkRight.SetSprite("BattleMode_dungeon03", false);
				break;
			case (int)BattleModeSelectMenu.CONST_NORMAL_ID:
				m_ImgDungeonMarkLeft.SetSprite("BattleMode_dungeon04", false);

				m_ImgDungeonMarkRight.SetSprite("BattleMode_dungeon04", false);
				break;
        }
    }

    private void OnErrorDownloadDungeonBattleInfo(NetworkAPI_BaseType<BattleModeSelectNormalDungeonInfo> api)
    {
		Debug.Log("OnErrorDownloadDungeonBattleInfo");
		PopupData popupData = api.GetPopupData();

        // On a failed info download the alert's button dismisses it and leaves this screen through
        // ScreenTransitionPreMainMenuBack, since the menu has nothing to show.
        MenuManager.Instance.OpenAPIErrorAlert(api, (alert, which) =>
        {
            alert.Dismiss();
			SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreMainMenuBack();
        });
	}

	/// <summary>
	/// バトル・アリーナ情報を取得
	/// </summary>
	private void DownloadBattleArenaInfo()
	{
		NetworkAPI_BattleArenaInfo api = new NetworkAPI_BattleArenaInfo();
		api.Run(OnSuccessDownloadInfo, OnErrorDownloadInfo);
	}

	/// <summary>
	/// API成功
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessDownloadInfo(NetworkAPI_BaseType<BattleArenaInfoData> api)
	{
		Debug.Log("OnSuccessDownloadInfo");
	}

	/// <summary>
	/// APIエラー
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorDownloadInfo(NetworkAPI_BaseType<BattleArenaInfoData> api)
	{
		Debug.Log("OnErrorDownloadInfo");
		PopupData popupData = api.GetPopupData();

		MenuManager.Instance.OpenAPIErrorAlert(api, (alert, which) =>
		{
			alert.Dismiss();
			SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreMainMenuBack();
		});
	}

	/// <summary>
	/// BA クラスアップ情報取得
	/// </summary>
	private void OpenBattleArenaClassChangeInfo()
	{
		// The tap guard opened here is closed in both the success and the error callback.
		MenuManager.OpenTapGuard();
		NetworkAPI_BattleArenaClassChangeInfo api = new NetworkAPI_BattleArenaClassChangeInfo();
		api.Run(OnSuccessDownloadClassupInfo, OnErrorDownloadClassupInfo);
	}

	/// <summary>
	/// BA クラスアップ情報取得成功
	/// </summary>
	/// <param name="_baseApi">Base A p.</param>
	private void OnSuccessDownloadClassupInfo(NetworkAPI_Base _baseApi)
	{
		MenuManager.CloseTapGuard();

		var data = _baseApi.responce.GetResult();
		var result = new BattleArenaClassChangeInfoData(data);

		// The popup cannot be cancelled. Dismissing it triggers a fresh DownloadBattleArenaInfo.
		MenuManager.OpenPopup<BAClassChangePopup>(
			onInit: (view) =>
			{
				view.Init(result);
			}, onDismissListener: (dialog) =>
	        {   //戻ってきたら更新する
				DownloadBattleArenaInfo();
            })
	        .SetCancelable(false);
	}

	/// <summary>
	/// BA クラスアップ情報取得失敗
	/// </summary>
	/// <param name="_baseApi">Base A p.</param>
	private void OnErrorDownloadClassupInfo(NetworkAPI_Base _baseApi)
	{
		// The popup data is read before the alert opens, so the dismiss callback can use its
		// leftBtnUrl. It only moves to that app layer when the URL is non-empty.
		var popupData = _baseApi.GetPopupData(true);

		MenuManager.CloseTapGuard();
		MenuManager.Instance.OpenAPIErrorAlert(_baseApi,
											   onClickPositive: (alert, which) =>
		{
			alert.Dismiss();
		},
		onDissmiss: (d) =>
		{
			if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
			{
				SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
			}
		});

	}

	/// <summary>
	/// BA 最終結果情報を取得
	/// </summary>
	private void OpenBattleArenaResult()
	{
		NetworkAPI_BattleArenaResult api = new NetworkAPI_BattleArenaResult();
		api.Run(OnSuccessDownloadBattleArenaResult, OnErrorDownloadBattleArenaResult);
	}

	/// <summary>
	/// BA 最終結果取得成功
	/// </summary>
	/// <param name="_baseApi">Base A p.</param>
	private void OnSuccessDownloadBattleArenaResult(NetworkAPI_Base _baseApi)
	{
		MenuManager.CloseTapGuard();

		var data = _baseApi.responce.GetResult();
		// The raw result is wrapped in BattleArenaFinalResultData before it is handed to the
		// popup's Init.
		var resultData = new BattleArenaFinalResultData(data);

		MenuManager.OpenPopup<BAFinalResultPopup>(
			onInit: (view) => 
			{
				view.Init(resultData);
			}, onDismissListener: (dialog) =>
			{   //戻ってきたら更新する
				DownloadBattleArenaInfo();
            })
	        .SetCancelable(false);
	}

	/// <summary>
	/// BA 最終結果取得失敗
	/// </summary>
	/// <param name="_baseApi">Base A p.</param>
	private void OnErrorDownloadBattleArenaResult(NetworkAPI_Base _baseApi)
	{
		// As with the class-up error, the transition to leftBtnUrl happens only after the alert is
		// dismissed and only when a URL is present.
		var popupData = _baseApi.GetPopupData(true);

		MenuManager.CloseTapGuard();
		MenuManager.Instance.OpenAPIErrorAlert(_baseApi,
											   onClickPositive: (alert, which) =>
		{
			alert.Dismiss();
		},
		onDissmiss: (d) =>
		{
			if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
			{
				SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
			}
		});
	}

	#endregion

	/// <summary>
	/// シンボルダンジョンの絵柄
	/// </summary>
	private void SetEmblemIcon(string dungeonIconName, string dungeonSymbolName, string dungeonAtlasName)
	{
		// The resource is created once and reused. Its callback calls this method again with the
		// latest names, so a second pass can show the icon once the atlas becomes available.
		m_EmblemIconName = dungeonIconName;
		m_EmblemSymbolName = dungeonSymbolName;
		m_EmblemAtlasName = dungeonAtlasName;
		if (m_EmblemResource == null)
		{

			m_EmblemResource = new IconResource(
				eAssetType.DungeonAtlas,
				SingletonMonoBehaviour<TorokkoManager>.Instance,
				() =>
				{
					SetEmblemIcon(m_EmblemIconName, m_EmblemSymbolName, m_EmblemAtlasName);
				}, null, this.gameObject
			);
		}

		var cache = m_EmblemResource.LoadAtlas(dungeonAtlasName);

		if (cache == null)
		{
			m_DungeonEmblemIcon.gameObject.SetActive(false);
			return;
		}

		m_DungeonEmblemIcon.Atlas = cache;
		m_DungeonEmblemIcon.SetSprite(dungeonIconName, false);
		m_DungeonEmblemIcon.gameObject.SetActive(true);
	}

	/// <summary>
	/// マップアイコン
	/// </summary>
	private void SetDungeonIcon(string dungeonIconName, string dungeonSymbolName, string dungeonAtlasName)
	{
		// Same pattern as SetEmblemIcon. The names are stored before anything else, so a later
		// callback redraws with the most recent names.
		m_DungeonIconName = dungeonIconName;
		m_DungeonSymbolName = dungeonSymbolName;
		m_DungeonAtlasName = dungeonAtlasName;
		if (m_DungeonResource == null)
		{

			// Only one IconResource is ever created. Its callback re-enters this method with the
			// stored names rather than with the arguments of the first call.
			m_DungeonResource = new IconResource(
				eAssetType.DungeonAtlas,
				SingletonMonoBehaviour<TorokkoManager>.Instance,
				() =>
				{
					SetDungeonIcon(m_DungeonIconName, m_DungeonSymbolName, m_DungeonAtlasName);
				}, null, this.gameObject
			);
		}

		var cache = m_DungeonResource.LoadAtlas(dungeonAtlasName);

		// With no atlas yet, the icon is hidden rather than left showing a stale sprite.
		if (cache == null)
		{
			m_DungeonIcon.gameObject.SetActive(false);
			return;
		}

		m_DungeonIcon.Atlas = cache;
		m_DungeonIcon.SetSprite(dungeonIconName, false);
		m_DungeonIcon.gameObject.SetActive(true);
	}

	/// <summary>
	/// 敵の情報を設定
	/// </summary>
	void SetEnemyData()
    {

        // The prefab is only a template and is kept hidden. Visible items are clones parented
        // under the grid.
        m_EnemyListItemPrefab.gameObject.SetActive(false);
        Transform parent = m_EnemyGridLayout.transform;

        int i;
        if (m_data != null)
        {
			// Stops at whichever comes first, the enemy count or the cap. For example, with 5
			// enemies and 2 pooled items, indexes 0 and 1 are reused, index 2 is instantiated, and
			// the loop ends at 3.
			for (i = 0; i < m_data.NormalDungeonData.EnemyList.Count && i < MAX_COUNT_ENEMY_DISPLAY; i++)
            {
                EnemyListItem item;

                if (i < m_EnemyItemList.Count)
                {
                    item = m_EnemyItemList[i];
                }
                else
                {
                    item = Instantiate(m_EnemyListItemPrefab, parent);
                    m_EnemyItemList.Add(item);
                }
				item.gameObject.SetActive(true);

				item.Initialize(new EnemyData(m_data.NormalDungeonData.EnemyList[i]));
            }
        }
        else
        {
            // With no data, i starts at 0 so the loop below hides every pooled enemy item.
            i = 0;
        }
		// On entry i equals the number of enemies shown, so only the leftover pooled items from an
		// earlier, longer list are hidden.
		for (; i < m_EnemyItemList.Count; i++)
        {
			m_EnemyItemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 報酬の情報を設定
    /// </summary>
    void SetRewardData()
    {

        m_RewardListItemPrefab.gameObject.SetActive(false);
        Transform parent = m_RewardGridLayout.transform;

        int i;
        if (m_data != null)
        {
			List<NewRewardData> rewardList = m_data.NormalDungeonData.RewardList;
			// There is no cap here. The pool grows to the largest reward count seen.
			for (i = 0; i < rewardList.Count; i++)
			{
				ResultRewardItem item;

				if (i < m_RewardItemList.Count)
				{
					item = m_RewardItemList[i];
				}
				else
				{
					item = Instantiate(m_RewardListItemPrefab, parent);
					m_RewardItemList.Add(item);
				}
                //UserのGoldならItemImgを変更
                if(rewardList[i].RewardId == TorokkoConst.ITEM_FREE_GOLD_ID && rewardList[i].RewardKind == (int)TorokkoConst.eRewardType.ITEM )
                {
                    rewardList[i].SetRewardImgName("item_gold_l");
                }
				item.gameObject.SetActive(true);

				item.Initialize(rewardList[i], null, true);
			}
		}
        else
        {
            // Only in the no-data case is every pooled reward item hidden.
            i = 0;
            for (; i < m_RewardItemList.Count; i++)
            {
                m_RewardItemList[i].gameObject.SetActive(false);
            }
        }

    }

    private void SetRareTreasureTime()
    {
        // The TimeSpan returned here is positive while the rare-treasure event is still running.
        TimeSpan diff = PlayerManager.Instance.CheckFairyLanthanumExpired();

        if (diff.TotalSeconds > 0)
        {
            m_objFairyLanthanum.SetActive(true);

            // レアトレジャーイベント終了時刻を画面表示する
            m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(
                PlayerManager.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);

            m_TimeView.Pause();
            // The countdown length is the remaining seconds. Each callback rebuilds the label from
            // the stored end time rather than from t.
            m_TimeView.StartTimer((float)diff.TotalSeconds, 1.0f,
                                t =>
                                {
                                    // レアトレジャーイベント終了時刻を画面表示する
                                    m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(
                                        PlayerManager.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);
                                });
        }
        else
        {
            // After the event has expired, the timer is paused and the label is still refreshed.
            // m_objFairyLanthanum is not touched in this branch.
            m_TimeView.Pause();
            // レアトレジャーイベント終了時刻を画面表示する
            m_textFairyLanthanumEndLimit.text = UtilTime.MakeRemainingTimeString(
                PlayerManager.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);
        }
    }

    //フレンドの種類のアイコンを
    private void SetFriendIcon()
	{
		//フレンド
		m_RootFriendIcon.SetActive(false);
		m_RootGuildIcon.SetActive(false);
		m_RootLineFriendIcon.SetActive(false);
        // All three roots are hidden first, so at most one is shown. An unknown kind shows none.
        // m_data must not be null here.
        switch ((Friend.FriendKindValue)m_data.NormalDungeonData.FriendOfferKind)
		{
			case Friend.FriendKindValue.GAME_FRIEND:
                m_RootFriendIcon.SetActive(true);
				break;
			case Friend.FriendKindValue.MY_PAGE_FRIEND:
				m_RootGuildIcon.SetActive(true);
				break;
			case Friend.FriendKindValue.LINE_APP_FRIEND:
				m_RootLineFriendIcon.SetActive(true);
				break;
			default:
				break;
		}
	}

    #region Operation

    public void OnClickBattleSolo()
    {
        // The guard stays up during the request. OnErrorAPI closes it on failure, and success
        // leaves the screen.
        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_TeamCreate api = new NetworkAPI_TeamCreate();
        // Solo uses MapIdSolo, while every multi path uses MapIdMulti.
        api.Run(m_data.NormalDungeonData.MapIdSolo , 0, 1, OnSuccessCreateTeam, OnError);
    }

    public void OnClickBattleMulti()
    {
        // Prevents a second popup while one is open. The dismiss callback clears this field again.
        if (m_TeamSelectView != null)
        {
            return;
        }

        m_TeamSelectView = MenuManager.OpenPopup<TeamSelectView>((view) =>
        {
            // The three callbacks are: create a new team, join a team picked from the list, and
            // join a random team through auto-matching.
            view.Initialize(m_data.NormalDungeonData.MapIdMulti,
            () =>
            {
                NetworkAPI_TeamCreate api = new NetworkAPI_TeamCreate();
                api.Run(m_data.NormalDungeonData.MapIdMulti, 
                        0, 
                        0, 
                        OnSuccessCreateTeam, OnError);
            }
            , (team, teamErrorCallback) =>
            {
                OnEntryTeam(team);
            }
            , (randomTeamErrorCallback) =>
            {
                EntryRandomTeam();
            });
        }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, (dialog) =>
        {
            m_TeamSelectView = null;
        });
    }

    private void EntryRandomTeam()
    {
        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_TeamAutoMatching api = new NetworkAPI_TeamAutoMatching();
        api.Run(m_data.NormalDungeonData.MapIdMulti, OnSuccessEntryRandom, OnErrorEntryRandom);
    }

    private void OnSuccessEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
    {
        OnTransitionGrouping();
    }

    private void OnErrorEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
    {
        OnErrorAPI(api);
    }

    private void OnEntryTeam(OfferTeamListData teamData)
    {
        EntryTeam(teamData);
    }

    private void EntryTeam(OfferTeamListData teamData)
    {
        // Only the team id is sent to the entry API.
        ulong teamId = teamData.TeamId;

        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_TeamEntry api = new NetworkAPI_TeamEntry();
        api.Run(teamId, OnSuccessEntry, OnErrorEntry);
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
    /// Calls with a NetworkAPI_Base bind to this overload. It uses a literal title and "OK", while
    /// the generic overload below takes both from TextGetter.
    /// </summary>
    private void OnErrorAPI(NetworkAPI_Base api)
    {
		Debug.Log("OnErrorAPI");
		MenuManager.CloseTapGuard();

        MenuManager.Instance.OpenAlert("エラー", api.GetResCodeMsg(), "OK");
    }

	/// <summary>
	/// OnErrorEntryRandom passes a NetworkAPI_BaseType&lt;T&gt;, so its call binds here rather than
	/// to the NetworkAPI_Base overload.
	/// </summary>
	private void OnErrorAPI<T>(NetworkAPI_BaseType<T> api) where T : BaseResponseData
	{
		Debug.Log("OnErrorAPI<T>");
		MenuManager.CloseTapGuard();

		MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), 
                                       api.GetResCodeMsg(), 
                                       TextGetter.Get("Popup_Ok"));
	}

	private void OnTransitionGrouping()
    {
		Debug.Log("OnTransitionGrouping");
		// Stored before the transition so the grouping menu can find which screen to return to.
		SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_GROUPING_BACKMENU", eScreenId.DungeonBattleMenu);
        ScreenTransitions(eScreenId.GroupingMenu, true, false);
    }

    public override void OnClickBack()
    {
		// The kind handed over from the battle mode select is read here and passed back under the
		// reverse key. This lets the select screen restore its state.
		uint kind = (uint)SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_FROM_BATTLEMODESELECT_TO_BATTLEARENA, true);

		// The transition waits for the fade callback, while the cancel sound plays at once.
		MenuManager.OpenFadeView(() =>
		{
			MenuManager.CloseTapGuard();
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FROM_BATTLEARENA_TO_BATTLEMODESELECT, kind);
			ScreenTransitions(eScreenId.BattleModeSelectMenu, true, false);
		});
        TorokkoSound.PlayCancelSe();
    }

    #endregion
}
