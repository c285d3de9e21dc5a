/*
 * Drives a looping, horizontally scrolled dungeon selection menu. It builds one symbol per dungeon
 * kind parsed from the MasterDungeonSymbol keys, then gets world info from transfer data, from a
 * cached copy or from the server, and turns it into per-item init data: friend offers, extreme
 * dungeons, unlock lists, campaign data and guild bingo data. Each frame, OnUpdate derives the
 * centered index from the scroll position, scales and tints the items, swaps the large symbol
 * images and starts pending unlock productions once the scene is idle. A tap either scrolls to an
 * item through MoveIndex or opens DungeonDetailView, whose map, team and random-match callbacks
 * call network APIs and fade to the grouping screen. Atlases load through one IconResource, and
 * callers that find an atlas missing are queued to retry when loading finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The menu hooks OnAwake, OnStart and OnUpdate come from TorokkoBaseMenu, while LateUpdate and
/// OnDestroy are plain Unity messages on the same component.
/// </summary>
public class DungeonListMenu : TorokkoBaseMenu 
{
	/// <summary>
	/// Bit flags that GetDungeonFlag ORs together per dungeon kind. New is an alias of NewIcon, so
	/// both names stand for the same bit, 0x08.
	/// </summary>
	[System.Flags]
	public enum eDungeonFlag : byte
	{
		None		= 0x00,
		Quest		= 0x01,
		Friend		= 0x02,
		Guild		= 0x04,
		NewIcon		= 0x08,
		LineFriend	= 0x10,
		New			= NewIcon,
	}

	/// <summary>
	/// GetSymbolStatus produces only None, New or Locked. New means the kind is in the pending
	/// unlock list, and Locked means the player has too few trophies.
	/// </summary>
	public enum eDungeonStatus : byte
	{
		None,
		Unlocked,
		Locked,
		New,
	}

	/// <summary>
	/// Lower clamp for the distance-based item scale computed in OnUpdate, so far-away symbols
	/// shrink no smaller than half size.
	/// </summary>
	private float	CONST_ITEM_SCALE_SECURITY = 0.5f;

	/// <summary>
	/// Swapped into m_FixedScroll.nSpringPower while StartUnlockAnim scrolls to the unlocked
	/// dungeon; the previous value is restored after the move.
	/// </summary>
	private int     CONST_UNLOCKANIM_SPRING_POWER = 12;	// オートスクロール減衰率.
    /// <summary>
    /// Used both as the denominator of the bingo count text and as the count that DispBingoStatus
    /// treats as achieved.
    /// </summary>
    private int CONST_BINGO_CLEAR_COUNT = 1;           // ギルドビンゴ達成基準.

    /// <summary>
    /// Dungeon kinds in MasterDungeonSymbol key order. List positions here are the indices used by
    /// m_CurrentDungeonIdx, MoveIndex and the scroll offset formula.
    /// </summary>
    private List<uint>	m_DungeonKindList = new List<uint>();
	/// <summary>
	/// Recomputed every frame in OnUpdate from the scroll position; -1 only until the first update.
	/// </summary>
	private int			m_CurrentDungeonIdx = -1;
	/// <summary>
	/// Last index for which SetImages ran. Comparing against it limits the image swap to frames
	/// where the centered item changes.
	/// </summary>
	private int			m_OldCurrentDungeonIdx = -1;
	private List<FriendOfferData>	m_FriendOfferList = new List<FriendOfferData>();
	/// <summary>
	/// Keyed by dungeon kind and rebuilt on each SetWorldInfo call; if the response lists a kind
	/// twice, the later entry wins.
	/// </summary>
	private Dictionary<uint, ExtremeDungeonData>	m_DaillyExtremeDungeonDict	= new Dictionary<uint, ExtremeDungeonData>();
	private bool m_IsFirstOpenMap = true;
	private List<DungeonSymbolListItem>	m_ItemList		= new List<DungeonSymbolListItem>();

	/// <summary>
	/// Atlas name to loaded atlas. An entry may hold null while the load is still pending, so
	/// callers check both the key and the value.
	/// </summary>
	private Dictionary<string, UnityUI.AlphaSplitAtlas>	m_LoadDict = new Dictionary<string, UnityUI.AlphaSplitAtlas>();	// マップアトラスロード管理辞書
	/// <summary>
	/// Retry actions from callers that found their atlas missing; OnLoadedDungeonResource drains
	/// them when IconResource reports a load.
	/// </summary>
	private Queue<System.Action>						m_OnLoadedDungeonResource = new Queue<System.Action>();			// マップアトラスロードリクエストキュー.

	/// <summary>
	/// Per-kind toggle flipped by tapping a centered locked symbol; DungeonListSymbolUpdate feeds
	/// it back into the init data so the state survives list rebuilds.
	/// </summary>
	private Dictionary<uint, bool>	m_DicIsUnlockTextFind	= new Dictionary<uint, bool>();	// ダンジョン解放済みフラグ辞書

	/// <summary>
	/// Set from guildBingoOpenFlag in SetWorldInfo; when false, DispBingoStatus shows achieved or
	/// not-achieved text instead of the count.
	/// </summary>
	private bool	m_IsGuildBingoOpen = true;	// ギルドビンゴ有効フラグ.

	/// <summary>
	/// One instance reused for each weekly campaign button press.
	/// </summary>
	private NetworkAPI_UserCheckMaintenance	m_CheckMaintenance = new NetworkAPI_UserCheckMaintenance();	// メンテナンスチェック.

	[SerializeField]
	private DungeonSymbolListComponent	m_ListComponent;		// リスト本体.
	[SerializeField]
	private FixedScrollRect	m_FixedScroll;	// 固定スクロール用スクロール.
	[SerializeField]
	private LoopListView			m_LoopListView;			// ループリスト本体.
	[SerializeField]
	private Text				m_TxtDungeonNameEn;		// ダンジョン名(英語).
	[SerializeField]
	private UnityUI.AlphaSplitImage	m_imgDungeonSymbolLeft;
	[SerializeField]
	private UnityUI.AlphaSplitImage	m_imgDungeonSymbolRight;
	[SerializeField]
	private Text		m_textDungeonNameJp;	// ダンジョン名(日本語)
	[SerializeField]
	private GameObject	m_trainingButtonObj;	// 訓練場ボタン.
	[SerializeField]
	private Text		m_textBackText;			// 戻る文言.
	[SerializeField]
	private Text		m_textTraining;			// 訓練場ボタン文言.
	[SerializeField]
	private Text		m_textTrophyNum;		// トロフィー所持数.
	[SerializeField]
	private GameObject	m_objFairyLanthanum;	// フェアリーランタンオブジェクト.
	[SerializeField]
	private Text		m_textFairyLanthanumEndLimit;	// 期間限定ダンジョン終了表記.

	[SerializeField]
	private TimerView	m_TimeView;				// ダンジョン終了タイマー

	[SerializeField]
	private GameObject	m_ObjGuildBingo;		// ギルドビンゴのオブジェクト.
	[SerializeField]
	private Text		m_TextGuildBingoCount;	// ギルドビンゴ報酬回数表示.
	[SerializeField]
	private Text		m_TextGuildBingoNoCheck;	// ビンゴ未確認、ビンゴ達成有無.

	[SerializeField]
	private RectTransform m_BackBtnRect;		// 戻るボタンのRectTransform.

	[SerializeField]
	private GameObject m_ObjDebugBtn;		// デバッグモードチェンジボタン.

	[SerializeField]
	private GameObject	m_DungeonNameRoot;		// ダンジョン名表示ルート.

	[SerializeField]
	private Animator	m_TopRoot;				// 上側UIルート
	[SerializeField]
	private GameObject	m_LeftRoot;				// 左側UIルート(ビンゴ関係、任務関係)
	[SerializeField]
	private GameObject	m_TrainingButtonRoot;	// 訓練場ボタンルート
	[SerializeField]
	private GameObject	m_WeeklyCampaignButtonRoot;	// 祝祭チャレンジボタンルート
	[SerializeField]
	private GameObject	m_WeeklyCampaignButton;	// 祝祭チャレンジボタン
	[SerializeField]
	private GameObject	m_WeeklyCampaignText;	// 祝祭チャレンジ文言
	[SerializeField]
	private GameObject  m_CheckBalloon;			// 祝祭チャレンジボタンのチェック済みバルーン。
	[SerializeField]
	private GameObject	m_TargetMissionRoot;	// ミッションフキダシルート
	[SerializeField]
	private Text		m_TargetMissionText;	// ミッションフキダシ文言
	[SerializeField]
	private GameObject	m_GoldIconRoot;			// 金貨アイコンルート

	[Header("----- Chat Balloon -----------------")]
	[SerializeField] private ChatBalloon2[]	m_ChatBalloon;   // 修羅チャットウィンドウ.
	[SerializeField] private GameObject		m_ChatBalloonRoot;

	public static readonly string			CHATBALLOON_ROOT_OBJECT_NAME	= "CommonChatBalloonRoot";	// 吹き出しルート名.

	/// <summary>
	/// Static clones of m_ChatBalloon created in OnStart. LateUpdate reparents them onto the
	/// centered dungeon symbol each frame and mirrors data and active state from the sources.
	/// </summary>
	private static ChatBalloon2[]	m_TestChatObj	= new ChatBalloon2[2];

	/// <summary>
	/// Holds the world ids set in OnAwake; OnAwake fills it with a single entry.
	/// </summary>
	private uint[]	m_WorldIdList;	// 世界Idリスト（将来的に世界対応）
	private int		m_CurrentWorldIdIndex;

	/// <summary>
	/// Set by SetUnlockInfo when unlocked dungeons are pending. OnUpdate consumes it together with
	/// m_IsUnlockMap to start StartUnlockAnim once.
	/// </summary>
	private bool	m_IsUnlockDungeon;	// 新規ダンジョン解放ポップ表示フラグ.
	private bool    m_IsUnlockMap;
	/// <summary>
	/// Index into the PlayerManager unlock map list of the first map unlock whose dungeon kind has
	/// no pending dungeon unlock.
	/// </summary>
	private int     m_UnlockMapIdx;
	/// <summary>
	/// True from the start of StartUnlockAnim until OnCloseUnlockPopup finds nothing more to show.
	/// While it is set, item tinting, promotion popups, list updates and chat balloons are held
	/// back.
	/// </summary>
	private bool	m_IsUnlockDungeonProduction;	// ダンジョン開放演出フラグ.
	/// <summary>
	/// Set in the list's OnInitialized handler; StartUnlockAnim waits on it before scrolling.
	/// </summary>
	private bool	m_IsInitialized;	// 初期化済みフラグ.

	private IconResource	m_DungeonResource;	// アトラス管理.

	/// <summary>
	/// Kind to center on when the list initializes. Taken from PlayerManager and overridden by the
	/// transfer data in OnStart; StartUnlockAnim also writes the unlocked kind back to
	/// PlayerManager.
	/// </summary>
	private uint			m_StartDungeonKind;
	private bool			m_IsDetailPopup;
	private bool			m_IsTrainingPopup;
	private bool			m_IsDebugPopup;

	private Coroutine m_MoveCoroutine;

	private uint			m_PromotionExamMapId;
	/// <summary>
	/// Becomes true once world info has been applied; before that, DispBingoStatus hides both bingo
	/// texts unless a result check is pending.
	/// </summary>
	private bool			m_IsGuildBingoDisp;		// ギルドビンゴ関連の情報取得判定用.

	/// <summary>
	/// True once world info has been applied and the symbol list created. It chooses between
	/// creating and updating the list in SetWorldInfo, and it gates unlock handling in OnUpdate.
	/// </summary>
	private bool			m_IsWorldInfoCreateList;
	private uint			m_WeeklyCampaignId;
	/// <summary>
	/// Set only in FadeOut's fade-close callback; until then UpdateChatBalloon keeps both balloons
	/// hidden.
	/// </summary>
	private bool			m_IsOpenChatBalloon;

    private bool            m_IsInitChatBalloon;
    private bool            m_IsOnStartChatBalloon;
	/// <summary>
	/// Per-balloon shrink scale used by the fade-out in UpdateChatBalloon, reset to 1 whenever a
	/// balloon is visible or finishes hiding.
	/// </summary>
	private float[]			m_fScale	= { 1.0f, 1.0f };

	private readonly bool	FORCE_DISP_CHATBALLOON	= false;	// コメントを強制表示するかどうか.
	private static GameObject	m_TestObjRoot;						// チャットウィンドウのルートオブジェクト.

	/// <summary>
	/// Item list index that LateUpdate derives from the scroll position and uses to pick the symbol
	/// the balloon clones are attached to.
	/// </summary>
	private int m_SelectListIdx;

	/// <summary>
	/// Set true for the whole run of MoveIndex.
	/// </summary>
	private bool m_IsMoveIndex;	// ダンジョン移動中フラグ.

	public override bool IsAutoFadeOut
	{
		// Returns false; in this class the fade view is closed by the FadeOut coroutine after the
		// list, menus and chat are ready.
		get { return false; }
	}

	private bool IsPromotionExamMessage
	{
		// Nonzero while a promotion exam map id from the transfer data is waiting to be shown;
		// OpenPromotionExamPopup clears it so the popup opens once.
		get { return (m_PromotionExamMapId != 0); }
	}

	public override void OnAwake() 
    {
        // The debug mode button starts hidden; nothing in this class turns it back on.
        m_ObjDebugBtn.gameObject.SetActive(false);

		m_WorldIdList = new uint[]
		{
			1,
			// 拡張を行った際はここに世界Idを追加する.
		};

		// Only keys that parse as uint become dungeon kinds, and any other key is skipped. The
		// resulting order fixes both the scroll layout and every index comparison in this menu.
		m_DungeonKindList.Clear();
		string[] masterDungeonSymbol = MasterDungeonSymbol.ToArrayKey();
		if (masterDungeonSymbol != null)
		{
			for (int i = 0; i < masterDungeonSymbol.Length; i++)
			{
				uint kind = 0;
				if (uint.TryParse(masterDungeonSymbol[i], out kind))
				{
					m_DungeonKindList.Add(kind);
				}
			}
		}

		// Background 6 is selected while this menu is open; CompleteScreenInHandler applies it
		// again and OnDestroy resets the background to 0.
		MenuManager.SetBackground(6, true);
	}

	public override void OnStart()
	{
		// The IconResource is created once. Its load callback, OnLoadedDungeonResource, replays
		// the queued retry actions.
		if (m_DungeonResource == null)
		{
			m_DungeonResource = new IconResource(eAssetType.DungeonAtlas, this, new System.Action(OnLoadedDungeonResource), null, gameObject);
		}

		m_textBackText.text = TextGetter.Get("DungeonList_ReturnBack");
		m_textTraining.text = TextGetter.Get("Dungeon_Detail_Training");
		m_textTrophyNum.text = SingletonMonoBehaviour<PlayerManager>.Instance.myData.trophyCount.ToString();

		// 任意のダンジョン表示フラグ.
		m_StartDungeonKind = SingletonMonoBehaviour<PlayerManager>.Instance.GetStartDungeonKind();
		// The transfer value must be a boxed uint, because unboxing with a cast to another type
		// throws InvalidCastException. The popup flags further down must likewise be boxed ints.
		object startDungeonKind = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_WORLDMAP_SHOW_AREA_DUNGEON_KIND", true);
		if (startDungeonKind != null)
		{
			m_StartDungeonKind = (uint)startDungeonKind;
		}

		// ダンジョン詳細ポップアップ表示フラグ.
		object isDetailPopup = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_WORLDMAP_SHOW_AREA_DUNGEON_POPUP", true);
		m_IsDetailPopup = (isDetailPopup != null && (int)isDetailPopup == 1);

		// 訓練場ポップアップ表示フラグ.
		object isTrainingPopup = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_WORLDMAP_SHOW_AREA_TUTORIAL", true);
		m_IsTrainingPopup = (isTrainingPopup != null && (int)isTrainingPopup == 1);

		// 昇格チャレンジマップID.
		object promotionExamMapId = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_WORLDMAP_SHOW_PROMOTIONEXAM_MESSAGE_MAPID", true);
		if (promotionExamMapId != null)
		{
			m_PromotionExamMapId = (uint)promotionExamMapId;
		}

		// ギルドビンゴステータス初期設定.
		DispBingoStatus();

		// WorldInfo.
		object dungeonInfo = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_DUNGEON_INFO_DATA", true);
		object isPreDungeonListMenu = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData("KEY_PRE_DUNGEON_LIST_MENU", true);
		bool isPopPreDungeonListMenu = false;
		if (isPreDungeonListMenu != null)
		{
			isPopPreDungeonListMenu = (int)isPreDungeonListMenu == 1;
		}
		// World info comes from one of three sources: data passed by the previous screen, the copy
		// cached by OnSuccessGetWorldInfo when returning to this menu, or a fresh server call.
		// SetUnlockInfo must run before SetWorldInfo, because list creation reads the unlock lists
		// and SetWorldInfo checks m_IsUnlockDungeon.
		if (dungeonInfo != null)
		{
			Dictionary<string, object> result = dungeonInfo as Dictionary<string, object>;
			SetUnlockInfo(result);
			SetWorldInfo(result);
			// SetWorldInfo already created the list because this flag was still false; setting it
			// now makes the following update, and later refreshes, rebuild init data instead of
			// creating a new list.
			m_IsWorldInfoCreateList = true;
			DungeonListSymbolUpdate();
		}
		else if(isPopPreDungeonListMenu)
		{
			Dictionary<string, object> result = SingletonMonoBehaviour<PlayerManager>.Instance.preDungeonInfoData;
			SetUnlockInfo(result);
			SetWorldInfo(result);
			m_IsWorldInfoCreateList = true;
			DungeonListSymbolUpdate();
		}
		else
		{
			GetWorldInfo();
		}

		// チュートリアル中は訓練場ボタンを消す.
		m_trainingButtonObj.SetActive(TutorialController.Instance.IsTutorial ? false : true);
		m_textTraining.gameObject.SetActive(TutorialController.Instance.IsTutorial ? false : true);

		//------------------------------------
		// チャットパーティクル移動用の暫定コード.
		m_TestObjRoot					= Instantiate(m_ChatBalloonRoot);
		m_TestObjRoot.name				= CHATBALLOON_ROOT_OBJECT_NAME;
		m_TestObjRoot.transform.AttachParent(this.gameObject);

		m_TestChatObj[0]				= Instantiate(m_ChatBalloon[0]);
		m_TestChatObj[0].Initialize(this);
		m_TestChatObj[0].gameObject.transform.AttachParent(m_TestObjRoot);
		m_TestChatObj[0].gameObject.transform.localPosition = new Vector3(84.0f, 20.0f, 0.0f);

		m_TestChatObj[1]				= Instantiate(m_ChatBalloon[1]);
		m_TestChatObj[1].Initialize(this);
		m_TestChatObj[1].gameObject.transform.AttachParent(m_TestObjRoot);
		m_TestChatObj[1].gameObject.transform.localPosition = new Vector3(-84.0f, 20.0f, 0.0f);

		m_TestObjRoot.SetActive( true );
		if ( m_ItemList.Count > 0 )
		{
			m_TestObjRoot.transform.SetParent( m_ItemList[0].GetDungeonGameObject().transform, false ); // 初期化時にダンジョン初期化生成に削除が掛かり、チャットルートオブジェクトが削除されてしまう為、親設定に回避処理を入れる.
		}
		//------------------------------------

		m_IsOnStartChatBalloon = true;
	}

	public override void OnUpdate()
    {
		// 絵の角度計算.
		float moveX = m_FixedScroll.AnchoredPosition;
		float itemScale = m_LoopListView.ItemScale;
		// The scroll offset for item i is -i * ItemScale, so subtracting offset / scale from the
		// count and taking the remainder gives the centered index. With 5 kinds, scale 200 and
		// offset -400, this is round(5 + 2) % 5 = 2.
		m_CurrentDungeonIdx = (int)Mathf.Round(m_DungeonKindList.Count - (moveX / itemScale)) % m_DungeonKindList.Count; // 四捨五入で最寄りのインデックスを求める.
		// The C# remainder keeps the sign of the dividend. For an offset of 1400, the value is
		// round(5 - 7) % 5 = -2, which this step maps to 3.
		if (m_CurrentDungeonIdx < 0)
		{
			m_CurrentDungeonIdx = m_DungeonKindList.Count + m_CurrentDungeonIdx;
		}
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			if (m_ItemList[i] != null)
			{
				float itemPosX = m_ItemList[i].GetRectTransform().anchoredPosition.x;
				// Here d is the item's distance from the view center in item widths, and the scale
				// is 1 - d^0.9 / 4. With d = 0 the scale is 1, with d = 1 it is 0.75, and with d =
				// 2 it is about 0.53; with d = 3 it is about 0.33, which the clamp raises to 0.5.
				float imgScale = -Mathf.Pow(Mathf.Abs(((1 * -moveX) / itemScale) - itemPosX / itemScale), 0.9f) / 4f + 1;
				if (imgScale < CONST_ITEM_SCALE_SECURITY)
				{
					imgScale = CONST_ITEM_SCALE_SECURITY;
				}
				else if (imgScale > 1f)
				{
					imgScale = 1f;
				}
				m_ItemList[i].SetImgScale(imgScale);
				// While an unlock production runs, tinting is left to the item's own unlock
				// animation.
				if (!m_IsUnlockDungeonProduction)
				{
					if (m_ItemList[i].IsLock())
					{
						m_ItemList[i].SetImgColor(UtilColor.Gray80, false);
					}
					else if (m_CurrentDungeonIdx == m_ItemList[i].GetIndex())
					{
						m_ItemList[i].SetImgColor(UtilColor.White, false);
					}
					else
					{
						m_ItemList[i].SetImgColor(UtilColor.Gray30, false);
					}
				}

				// SetImages runs only on the frame where a different item becomes centered, so the
				// large left and right symbols and the name text change once per move.
				if (m_CurrentDungeonIdx == m_ItemList[i].GetIndex() && m_OldCurrentDungeonIdx != m_CurrentDungeonIdx)
				{
					// 新しい世界
					SetImages(i);
					m_OldCurrentDungeonIdx = m_CurrentDungeonIdx;
				}
			}
		}

		// Unlock productions wait until world info exists and no scene transition is running. The
		// flags are cleared right after, so one batch of unlocks starts once, and later batches
		// are chained by OnCloseUnlockPopup.
		if (m_IsWorldInfoCreateList && SingletonMonoBehaviour<SceneControlManager>.Instance.transState == SceneControlManager.eTransitionState.Idle)
		{
			if (m_IsUnlockDungeon || m_IsUnlockMap)
			{
				MenuManager.OpenTapGuard(0f);
                StartCoroutine(StartUnlockAnim(m_IsUnlockMap, m_UnlockMapIdx));
				// Reports the unlocks to the server; both result handlers are empty, so the
				// outcome does not change the menu.
				PostUnlockDungeon();
				m_IsUnlockDungeon = false;
                m_IsUnlockMap = false;
			}
			else if (!m_IsUnlockDungeonProduction && this.IsPromotionExamMessage)
			{
				OpenPromotionExamPopup();
			}
		}

		// 目的マスターのフキダシ更新.
		UpdateTargetMisson();

		// ここから修羅のコメント用フキダシの更新.
		UpdateChatBalloon();
    }

	/// <summary>
	/// Runs after OnUpdate and UpdateChatBalloon, so the clones receive the balloon data and
	/// visibility decided in the same frame.
	/// </summary>
	void LateUpdate()
	{
		if ( !m_IsOnStartChatBalloon || m_ItemList.Count == 0 )
		{
			return;
		}

		//------------------------------------
		// チャットパーティクル移動用の暫定コード.
		m_SelectListIdx = (int)Mathf.Round( -m_FixedScroll.AnchoredPosition / m_LoopListView.ItemScale ) % m_ItemList.Count;
		if( m_SelectListIdx < 0 )
		{
			m_SelectListIdx		+= m_ItemList.Count;
		}
		m_TestChatObj[0].SetChatData( m_ChatBalloon[0].GetChatData() );
		m_TestChatObj[1].SetChatData( m_ChatBalloon[1].GetChatData() );

		Vector3	backupScale				= m_ItemList[m_SelectListIdx].GetDungeonGameObject().transform.localScale;
		// The root is parented under the centered symbol with its world position kept, and it sits
		// at sibling index 2 so it layers among that symbol's children.
		m_TestObjRoot.transform.SetParent( m_ItemList[m_SelectListIdx].GetDungeonGameObject().transform, true );
		m_TestObjRoot.transform.SetSiblingIndex(2);
		// Inverting the parent's scale keeps the balloons at their own size. For a symbol scaled
		// 0.8 by OnUpdate, the root gets 1.25.
		m_TestObjRoot.transform.SetScale( new Vector3(1.0f/backupScale.x, 1.0f/backupScale.y, 1.0f/backupScale.z) );
		// The root is then pinned to the world position of the source balloon root, so the
		// balloons stay put while the symbol under them changes.
		m_TestObjRoot.transform.SetWorldPos( m_ChatBalloonRoot.transform.GetWorldPos() );

		m_TestChatObj[0].gameObject.SetActive(m_ChatBalloon[0].gameObject.activeSelf);
		m_TestChatObj[1].gameObject.SetActive(m_ChatBalloon[1].gameObject.activeSelf);
		//------------------------------------
	}

	void OnDestroy()
	{
		MenuManager.SetBackground(0, false);
		// Releases all dungeon atlases through the IconResource and forgets the cached atlas
		// references.
		Release();
	}

	protected override void CompleteScreenInHandler(OnComplete _callback)
	{
        base.CompleteScreenInHandler(_callback);
		// Background 6 is applied again each time the screen-in completes.
		MenuManager.SetBackground(6, true);
	}

    /// <summary>
    /// チーム参加
    /// </summary>
    /// <param name="teamData"></param>
    private void EntryTeam(OfferTeamListData teamData, System.Action teamErrorCallback)
    {
		// Joins a specific offered team. The tap guard opened here is closed by the error
		// handlers; on success, the fade to the grouping screen follows instead.
		ulong teamId = teamData.TeamId;
		MenuManager.OpenTapGuard(0.5f);
		NetworkAPI_TeamEntry api = new NetworkAPI_TeamEntry();
        api.Run(teamId, delegate (NetworkAPI_Base resultApi) { OnSuccessEntry(resultApi); },
            delegate (NetworkAPI_Base resultApi) { OnErrorEntry(resultApi, teamErrorCallback); });
    }

    /// <summary>
    /// ランダムチーム参加
    /// </summary>
    /// <param name="mapData"></param>
    private void EntryRandomTeam(BaseMapData mapData, System.Action randomErrorCallback)
    {
		// Asks the server to auto-match into a team for the map. The result is handled like a
		// direct entry, but with the generic typed error overload.
		MenuManager.OpenTapGuard(0.5f);
		NetworkAPI_TeamAutoMatching api = new NetworkAPI_TeamAutoMatching();
		api.Run(mapData.mapId, delegate (NetworkAPI_BaseType<AutoMatchingData> resultApi) { OnSuccessEntryRandom(resultApi); },
             delegate (NetworkAPI_BaseType<AutoMatchingData> resultApi) { OnErrorEntryRandom(resultApi, randomErrorCallback); });
    }

	/// <summary>
	/// 世界情報取得
	/// </summary>
	private void GetWorldInfo()
    {
		// Fetches world info from the server. Besides OnStart, it is called each time the detail
		// popup closes, to refresh the list.
		NetworkAPI_TeamWorld api = new NetworkAPI_TeamWorld();
        api.Run(new System.Action<NetworkAPI_Base>(this.OnSuccessGetWorldInfo),
		new System.Action<NetworkAPI_Base>(this.OnErrorGetWorldInfo));
    }

	/// <summary>
	/// ダンジョン開放、リトライビーコン等送信.
	/// </summary>
	private void PostUnlockDungeon()
    {
		NetWorkAPI_UserClearUnlockDungeon api = new NetWorkAPI_UserClearUnlockDungeon();
		api.Run(delegate (NetworkAPI_Base ret) { OpenSuccessPopup(ret); },
		delegate (NetworkAPI_Base ret) { OpenErrorPopup(ret); });
	}

	/// <summary>
	/// マップ情報格納.
	/// </summary>
	/// <param name="result"></param>
	private void SetWorldInfo(Dictionary<string, object> result)
	{
        // Marks world info as received, so DispBingoStatus at the end of this method shows bingo
        // details.
        m_IsGuildBingoDisp = true;

        // If the key is absent, the previous offer list is kept unchanged; if it is present, the
        // list is replaced.
        if (result.ContainsKey("friendOfferList"))
		{
			m_FriendOfferList.Clear();
			List<object> object_list = result["friendOfferList"] as List<object>;
			for (int i = 0; i < object_list.Count; i++)
			{
				m_FriendOfferList.Add(new FriendOfferData(object_list[i] as Dictionary<string, object>));
			}
		}
			
		m_DaillyExtremeDungeonDict.Clear();
		// The extreme dungeon list is read without a key check, so the response is expected to
		// contain it.
		List<object> arrayResult	= DataGetter.GetDictData<List<object>>(result, "extremeDungeonList");
		for( int i = 0, max = arrayResult.Count; i < max; ++ i )
		{
			Dictionary<string, object> iteResults	= arrayResult[i] as Dictionary<string, object>;
			ExtremeDungeonData iExtremeDungeonData	= new ExtremeDungeonData(iteResults);
			m_DaillyExtremeDungeonDict[iExtremeDungeonData.dungeonKind]	= iExtremeDungeonData;
		}

		SingletonMonoBehaviour<PlayerManager>.Instance.SetFairyLanthanumData( result, NetworkAPI.GetServerTime() );

		// 祝祭チャレンジボタン.
		if (result.ContainsKey("weeklyCampaignId"))
		{
			m_WeeklyCampaignId = DataGetter.GetDictData<uint>(result, "weeklyCampaignId");
			if (m_WeeklyCampaignId == 0)
			{
				m_WeeklyCampaignButton.SetActive(false);
				m_WeeklyCampaignText.SetActive(false);
			}
			else
			{
				if (m_WeeklyCampaignId != SingletonMonoBehaviour<PlayerManager>.Instance.GetCheckWeeklyCampaignId())
				{
					m_CheckBalloon.SetActive(true);
				}
				else
				{
					m_CheckBalloon.SetActive(false);
				}
			}
		}

		// ダンジョンのリスト作成.
		if (!m_IsWorldInfoCreateList)
		{
			DungeonListSymbolCreate();
		}
		else if (!m_IsUnlockDungeonProduction && !m_IsUnlockDungeon)
		{
			DungeonListSymbolUpdate();
		}

		SetRareTreasureTime();

		// ギルドビンゴ表示.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetGuildBingoData( result );

        // ギルドビンゴ有効かどうか.
        m_IsGuildBingoOpen   = DataGetter.GetDictData<int>( result, "guildBingoOpenFlag" ) == 1 ? true : false;

        DispBingoStatus();
    }

	/// <summary>
	/// 解放情報格納.
	/// </summary>
	/// <param name="result"></param>
	private void SetUnlockInfo(Dictionary<string, object> result)
	{
		// These calls store the server's unlock lists in PlayerManager. The queries below read
		// back what was just stored.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetUnlockDungeonList(result);
		SingletonMonoBehaviour<PlayerManager>.Instance.SetUnlockMapList(result);
		SingletonMonoBehaviour<PlayerManager>.Instance.SetNewMapList(result);

        IList<UnlockMapData> mapList = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockMapList();
        IList<UnlockDungeonData> dungeonList = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockDungeonList();

        // Finds the first map unlock whose dungeon kind has no pending dungeon unlock; that one is
        // shown as a map-only unlock. For example, with maps for kinds 4 and 7 and a dungeon
        // unlock for kind 7, map index 0 (kind 4) is chosen.
        if (mapList.Count > 0)
        {
            for(int i=0;i<mapList.Count;i++)
            {
                bool found = false;
                for(int j=0;j<dungeonList.Count;j++)
                {
                    if(dungeonList[j].dungeonKind == mapList[i].dungeonKind)
                    {
                        found = true;
                        break;
                    }
                }
                if(!found)
                {
                    m_IsUnlockMap = true;
                    m_UnlockMapIdx = i;
                    break;
                }
            }
        }

        // Any pending dungeon unlock requests a production, whether or not a map-only unlock was
        // found above.
        if(dungeonList.Count > 0)
		{
			m_IsUnlockDungeon = true;
		}
    }

	/// <summary>
	/// ダンジョン取得成功イベント.
	/// </summary>
	private void OnSuccessGetWorldInfo(NetworkAPI_Base api)
	{
        // Unity's overloaded == makes a destroyed component compare equal to null, so a response
        // arriving after the menu is gone is ignored.
        if (this == null) return;

        Dictionary<string, object> result	= api.responce.GetResult();
        // The response is cached so that a later return to this menu with
        // KEY_PRE_DUNGEON_LIST_MENU can rebuild without a request.
        SingletonMonoBehaviour<PlayerManager>.Instance.SetPreDungeonInfoData(result);
        SetUnlockInfo(result);
        SetWorldInfo(result);
        m_IsWorldInfoCreateList = true;
        DungeonListSymbolUpdate();

        // Each entry opens its own alert, which cannot be cancelled and is only dismissed by its
        // button; literal backslash-n sequences in the message become real line breaks.
        if (result.ContainsKey("commonPopupData"))
		{
			List<object> commonPopupData	= result["commonPopupData"] as List<object>;
			for (int i = 0; i < commonPopupData.Count; i++)
			{
				System.Collections.Generic.Dictionary<string, object> popuoDatas = commonPopupData[i] as System.Collections.Generic.Dictionary<string, object>;
				string message = DataGetter.GetDictData<string>(popuoDatas, "message");
				string btnName = DataGetter.GetDictData<string>(popuoDatas, "btnName");
				message = message.Replace("\\n", "\n");
				System.Action<AlertDialog, AlertDialog.eButton> alertCallback	= delegate(AlertDialog alert, AlertDialog.eButton button)
				{
					alert.Dismiss();
				};
				AlertDialog dialog = SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, message, btnName, alertCallback, null);
				dialog.SetCancelable(false);
			}
		}
	}

	/// <summary>
	/// ダンジョン取得失敗イベント.
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorGetWorldInfo(NetworkAPI_Base api)
	{
		// An error shows an alert and leaves for the previous main menu only if no list was ever
		// built; a failed refresh after a popup close is ignored.
		if(!m_IsWorldInfoCreateList)
		{
			PopupData popup = api.GetPopupData(true);
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, delegate (AlertDialog alert, AlertDialog.eButton which)
			{
				alert.Dismiss();
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreMainMenuBack();
			});
		}
	}

	/// <summary>
	/// ダンジョンアイコンタップ時イベント
	/// </summary>
	/// <param name="param"></param>
	private void OnSymbolTapCallback(object param)
	{
		DungeonSymbolListItem item = param as DungeonSymbolListItem;
		// A symbol that is not centered is scrolled to; any move still running is stopped first so
		// two moves do not fight over the scroll.
		if (m_CurrentDungeonIdx != item.GetIndex())
		{	// 移動
			if (m_MoveCoroutine != null) StopCoroutine(m_MoveCoroutine);
			StartCoroutine(TapMove(item));
		}
		else
		{	
			if (item.IsLock())
			{	// レベル足りていないのでここに入る.
				TorokkoSound.PlaySubmitSe();
				// Tapping the centered locked symbol flips its unlock-text state; after the item's
				// text animation, the list is rebuilt with the new flag.
				m_DicIsUnlockTextFind[item.GetDungeonKind()] = !item.IsUnlockTextFind;
				item.UnlockTextAnim( ()=>
				{
					DungeonListSymbolUpdate();
				});
			}
			else
			{	// ダンジョンメニュー表示.
				// チュートリアル中.
				if (TutorialController.Instance.IsTutorial && item.GetDungeonKind() == TorokkoConst.TUTORIAL_DUNGEON_KIND)
				{	// 訓練場呼び出し
					TorokkoSound.PlaySubmitSe();
					OnClickTraining();
				}
				else
				{
					// ダンジョン詳細ポップアップ表示
					MenuManager.OpenTapGuard(0f);
					TorokkoSound.PlaySubmitSe();
					OpenDetailPopup(item);
				}
			}
		}
	}

	/// <summary>
	/// 移動処理.
	/// </summary>
	/// <returns></returns>
	private IEnumerator TapMove(DungeonSymbolListItem item)
	{
		MenuManager.OpenTapGuard(0f);

		eRoundType type	= eRoundType.None;
		// -AnchoredPosition is the view center in item coordinates; a target to its right scrolls
		// Right, and any other target scrolls Left.
		if( (-m_FixedScroll.AnchoredPosition) < item.GetRectTransform().GetPosX() )
		{
			type	= eRoundType.Right;
		}
		else
		{
			type	= eRoundType.Left;
		}

		m_MoveCoroutine = StartCoroutine(MoveIndex(item.GetDungeonKind(), type));
		// The tap guard is lifted one frame after starting the move, while MoveIndex keeps
		// scrolling on its own.
		yield return null;

		MenuManager.CloseTapGuard();
	}

	/// <summary>
	/// ダンジョンメニュー表示.
	/// </summary>
	/// <param name="item"></param>
	private void OpenDetailPopup(DungeonSymbolListItem item, bool _isTraining = false, bool _isDebug = false)
	{
		// 予め選択モードを決定しておく.
		TorokkoConst.eSelectMode selectMode	= TorokkoConst.eSelectMode.Normal;
		// Training takes precedence if both flags are set.
		if( _isTraining )
		{
			selectMode	= TorokkoConst.eSelectMode.Training;
		}
		else if( _isDebug ) 
		{
			selectMode	= TorokkoConst.eSelectMode.Debug;
		}

		uint kind = item.GetDungeonKind();
		MasterDungeonSymbol.MasterDungeonSymbolData data = MasterDungeonSymbol.Get(kind.ToString());
		// If the atlas is missing, the whole call is queued to rerun when the atlas loads, and
		// this call returns.
		if (m_LoadDict.ContainsKey(data.atlasName) == false || m_LoadDict[data.atlasName] == null)
		{
			UnityUI.AlphaSplitAtlas atlas = LoadDungeonResource(data.atlasName, () => { OpenDetailPopup(item, _isTraining, _isDebug); });
			if (atlas == null)
			{
				return;
			}
		}

		// ダンジョンシンボル差し替え.
		if (m_CurrentDungeonIdx >= 0)
		{
			for (int i = 0; i < m_ItemList.Count; i++)
			{
				if (m_ItemList[i] != null && m_CurrentDungeonIdx == m_ItemList[i].GetIndex())
				{
					SetImages(i);
				}
			}
		}

		// The background texture is loaded by a coroutine on TorokkoManager; the detail view is
		// opened only once it arrives.
		SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(TorokkoResource.LoadDungeonBackground(kind, (ResourceObj res) =>
		{
			// In the scripted tutorial, the list step's arrow and mask are cleared before the
			// detail view opens; the balloon is closed only when the current step is
			// DungeonInfo_1_1.
			if (TutorialController.Instance.IsTutorial && TutorialController.Instance.IsTutorialFreePlay == false)
			{	// チュートリアル中のバルーン終了処理
				TutorialController tutorialController = TutorialController.Instance;
				eTutorialMenuStep step = tutorialController.GetCurrentStep();
				eTutorialMenuStep endStep = eTutorialMenuStep.None;
				switch (step)
				{
					case eTutorialMenuStep.DungeonInfo_1_1:
						endStep = eTutorialMenuStep.DungeonList_1;
						break;
				}
				if (endStep == eTutorialMenuStep.DungeonList_1)
				{
					tutorialController.CloseBalloon(endStep, (balloon) => { });
				}
				tutorialController.DestroyArrow(endStep);
				tutorialController.HideMask();
			}

			ResourceTextures resTexture = res as ResourceTextures;
			MenuManager.OpenPopup<DungeonDetailView>(
				delegate (DungeonDetailView view)
				{
					// The background texture is looked up as "bg" followed by the kind, for
					// example "bg3" for kind 3. The three callbacks route map selection, team
					// entry and random entry back into this menu.
					view.Initialize(m_LoadDict[data.atlasName], resTexture.GetTexture(string.Format("bg{0}", kind)), kind, null,
						delegate (BaseMapData mapData, System.Action selectMapErrorCallback) { OnSelectMap(mapData, selectMapErrorCallback); },
						delegate (OfferTeamListData team, System.Action teamErrorCallback) { OnEntryTeam(team, teamErrorCallback); },
						delegate (BaseMapData mapData, System.Action randomErrorCalback) { OnEntryRandomTeam(mapData, randomErrorCalback); },
						selectMode);
					MenuManager.CloseTapGuard();
				},
				// Viewのルートがconvasの時、Vector3型の引数を消しておかないと奇妙なスケール変更が起きてしまう
				Vector3.zero,
				0.85f,
				MenuManager.eAnimType.FadeOnly,	// 中央がバグるので、ゆっくりめのフェードイン.
				delegate (Dialog d)
				{
					// 閉じた時に最新の情報で再表示する.
					if (this != null && !SingletonMonoBehaviour<SceneControlManager>.Instance.isTranslating)
					{
						// ダンジョンシンボル元に戻す.
						DungeonListSymbolUpdate();
						// When the popup closes, the symbols are restored and world info is
						// fetched again. This is skipped if the menu is destroyed or a scene
						// transition is running.
						GetWorldInfo();
						if (TutorialController.Instance.IsTutorial && TutorialController.Instance.IsTutorialFreePlay == false)
						{
							StepTutorial();
						}
					}
				});
			// The resource handle is released right after the popup is opened; the texture has
			// already been passed to the view.
			res.Release();
			return;
		}));
	}

	/// <summary>
	/// チーム編成画面へ遷移.
	/// </summary>
	private void OnTransitionGrouping()
	{
		// Tells the grouping screen that it was reached from the dungeon info popup.
		SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("DUNGEON_INFO_POP", true);
		ScreenTransitions(eScreenId.GroupingMenu, true, false);
	}

	/// <summary>
	/// ダンジョンアンロック演出終了時イベント.
	/// </summary>
	/// <param name="dungeonKind"></param>
	private void OnEndUnlockAnim(uint dungeonKind, uint[] _mapIds)
	{
		MasterDungeonSymbol.MasterDungeonSymbolData data = MasterDungeonSymbol.Get(dungeonKind.ToString());
		// Same retry pattern as OpenDetailPopup: if the atlas is missing, the call is queued and
		// rerun after loading.
		UnityUI.AlphaSplitAtlas atlas = LoadDungeonResource(data.atlasName, () => { OnEndUnlockAnim(dungeonKind, _mapIds); });
		if (atlas == null)
		{
			return;
		}

		// The effect name is built by formatting DUNGEON_ICON_NAME with the dungeon kind.
		string symbolEffectName	= string.Format( TorokkoConst.DUNGEON_ICON_NAME, dungeonKind );
		MenuManager.OpenPopup<DungeonUnlockView>(
			delegate (DungeonUnlockView view)
			{
				view.Initialize( atlas, symbolEffectName, _mapIds );
			},
			// Viewのルートがconvasの時、Vector3型の引数を消しておかないと奇妙なスケール変更が起きてしまう
			Vector3.zero,
			0.85f,
			MenuManager.eAnimType.FadeOnly,	// 中央がバグるので、ゆっくりめのフェードイン.
			delegate(Dialog obj)
			{
				// Closing the unlock view chains the next pending unlock, if any.
				OnCloseUnlockPopup();
			},
			delegate(Dialog _dialog)
			{
				// This callback closes the tap guard that StartUnlockAnim opened.
				MenuManager.CloseTapGuard();
			});

		DungeonListSymbolUpdate();
	}

    /// <summary>
    /// ダンジョン解放演出機能OFF移行データ整理用.
    /// </summary>
	private void OnCloseUnlockPopup()
    {
        // Repeats the selection rule of SetUnlockInfo on the lists as StartUnlockAnim left them.
        // Each production removes its entries, so the chain ends when both lists are empty.
        IList<UnlockMapData> mapList = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockMapList();
        IList<UnlockDungeonData> dungeonList = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockDungeonList();

        if (mapList.Count > 0)
        {
            for (int i = 0; i < mapList.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < dungeonList.Count; j++)
                {
                    if (dungeonList[j].dungeonKind == mapList[i].dungeonKind)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    MenuManager.OpenTapGuard(0f);
                    StartCoroutine(StartUnlockAnim(true, i));
                    return;
                }
            }
        }
        
        // Once no map-only unlock is left, pending dungeon unlocks run one at a time. When none
        // remain, the production flag is cleared and the tutorial resumes.
        if (dungeonList.Count > 0)
		{
			MenuManager.OpenTapGuard(0f);
			StartCoroutine(StartUnlockAnim(false, 0));
		}
		else
		{
			m_IsUnlockDungeonProduction = false;
			StepTutorial();
		}
    }

	/// <summary>
	/// マップ選択時イベント.
	/// </summary>
	/// <param name="mapData"></param>
	private void OnSelectMap(BaseMapData mapData, System.Action selectMapErrorCallback)
	{
		MenuManager.OpenTapGuard(0.5f);
		NetworkAPI_TeamCreate api = new NetworkAPI_TeamCreate();
        // Creates a team for the chosen map. A success fades to the grouping screen, and a failure
        // goes through OnErrorCreateTeam with the detail view's error callback.
        api.Run(mapData.mapId, 0, delegate (NetworkAPI_Base resultApi) { OnSuccessCreateTeam(resultApi); },
             delegate (NetworkAPI_Base resultApi) { OnErrorCreateTeam(resultApi, selectMapErrorCallback); });
	}

	/// <summary>
	/// マップ選択成功時イベント.
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessChangeMap(NetworkAPI_Base api)
	{
		// Closes the detail view first, then fades and moves to the grouping screen with the same
		// transfer flag as OnTransitionGrouping.
		MenuManager.ClosePopup<DungeonDetailView>(
			delegate
			{
				MenuManager.CloseTapGuard();
				MenuManager.OpenFadeView(
					delegate { SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("DUNGEON_INFO_POP", true); ScreenTransitions(eScreenId.GroupingMenu, true, false); }, 0.5f, true);
			});
	}

	/// <summary>
	/// マップ選択失敗時イベント
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorChangeMap(NetworkAPI_Base api)
	{
		OnErrorAPI(api);
	}

	/// <summary>
	/// チーム作成成功時イベント.
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessCreateTeam(NetworkAPI_Base api)
	{
		MenuManager.OpenFadeView(delegate { OnTransitionGrouping(); }, 0.5f, true);
	}

	/// <summary>
	/// チーム作成失敗時イベント.
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorCreateTeam(NetworkAPI_Base api, System.Action selectMapErrorCallback)
	{
		MenuManager.CloseTapGuard();
        // If a team already exists for the world map, an alert is shown and the player is sent to
        // the grouping screen anyway. isBackKey tracks whether the alert closed without its
        // button, so the transition happens exactly once.
        if (api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamCreateErrorWorldMap)
        {
            bool isBackKey = true;
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Common_MapSelect"), TextGetter.Get("DungeonList_AlreadyCreateTeam"), "OK", delegate (AlertDialog alert, AlertDialog.eButton which)
            {
                isBackKey = false;
                alert.Dismiss();
                MenuManager.OpenFadeView(delegate { OnTransitionGrouping(); }, 0.5f, true);
            },
            delegate (Dialog d)
            {
                if (isBackKey)
                {
                    MenuManager.OpenFadeView(delegate { OnTransitionGrouping(); }, 0.5f, true);
                }
            });
        }
        else
        {
            // Other errors show the generic alert, and the detail view's callback runs when that
            // alert closes.
            OnErrorAPI(api, selectMapErrorCallback);
        }
	}

    private void OnEntryTeam(OfferTeamListData teamData, System.Action teamErrorCallback)
    {
        EntryTeam(teamData, teamErrorCallback);
    }

    private void OnEntryRandomTeam(BaseMapData mapData, System.Action randomErrorCallback)
    {
        EntryRandomTeam(mapData, randomErrorCallback);
    }

	/// <summary>
	/// http通信失敗イベント.
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorAPI(NetworkAPI_Base api, System.Action _closeCallback = null)
	{
		// Generic error alert. The close callback, if given, runs after the dialog is dismissed.
		MenuManager.CloseTapGuard();
		System.Action<AlertDialog, AlertDialog.eButton> okCallback = delegate(AlertDialog a, AlertDialog.eButton b)
		{
			a.Dismiss();
		};
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert("エラー", api.GetResCodeMsg(), "OK", okCallback, delegate(Dialog d)
		{
			if (_closeCallback != null)
			{
				_closeCallback();
			}
		});
	}

	/// <summary>
	/// http通信失敗イベント(AutoMatching)用
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorAPI<T>(NetworkAPI_BaseType<T> api, System.Action _closeCallback = null) where T : BaseResponseData
	{
		// Typed overload for auto-matching responses; it works like the untyped version but takes
		// the title and button label from TextGetter.
		MenuManager.CloseTapGuard();
		// アラートを表示したのちに後始末する
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get("Popup_Head_Error"),
			api.GetResCodeMsg(),
			TextGetter.Get("Popup_Ok"),
			delegate (AlertDialog a, AlertDialog.eButton b) { a.Dismiss(); },
			delegate (Dialog d) { if (_closeCallback != null) { _closeCallback(); } });
	}

	/// <summary>
	/// http通信成功イベント.
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessEntry(NetworkAPI_Base api)
	{
		MenuManager.OpenFadeView(delegate { OnTransitionGrouping(); }, 0.5f, true);
	}

	/// <summary>
	/// http通信失敗イベント.
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorEntry(NetworkAPI_Base api, System.Action teamErrorCallback)
	{
		MenuManager.CloseTapGuard();
		int rescode = api.GetResCode();
		// When the team is full or dissolved, the detail view's callback runs after the alert, so
		// it can refresh; other codes get the generic alert without that callback.
		if( rescode == (int)ResponseData.eApiResponseCode.TeamMemberOver || rescode == (int)ResponseData.eApiResponseCode.TeamDissolution )
		{
			// アラートを表示し終わった後に最新の状態に再表示する
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("Popup_Head_Error"),
				api.GetResCodeMsg(),
				TextGetter.Get("Popup_Ok"),
				delegate (AlertDialog a, AlertDialog.eButton b) { a.Dismiss(); },
				delegate (Dialog d) { if (teamErrorCallback != null) { teamErrorCallback(); } });
		}
		else
		{
			OnErrorAPI(api);
		}
	}

	/// <summary>
	/// http通信成功イベント.
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api)
	{
		MenuManager.OpenFadeView(delegate { OnTransitionGrouping(); }, 0.5f, true);
	}

	/// <summary>
	/// http通信失敗イベント.
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorEntryRandom(NetworkAPI_BaseType<AutoMatchingData> api, System.Action randomErrorCallback)
	{
		MenuManager.CloseTapGuard();
		// Either world-map team error sends the player to the grouping screen, as in
		// OnErrorCreateTeam, whether the alert closes by its button or otherwise.
		if (api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamCreateErrorWorldMap || api.GetResCode() == (int)ResponseData.eApiResponseCode.TeamJoinErrorWorldMap)
		{
			bool isBackKey = true;
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("Common_MapSelect"),
				TextGetter.Get("DungeonList_AlreadyCreateTeam"),
				TextGetter.Get("Popup_Ok"),
				delegate (AlertDialog alert, AlertDialog.eButton which)
				{
					isBackKey = false;
					alert.Dismiss();
					MenuManager.OpenFadeView(delegate { OnTransitionGrouping(); }, 0.5f, true);
				},
				delegate (Dialog d) { if (isBackKey) { MenuManager.OpenFadeView(delegate { OnTransitionGrouping(); }, 0.5f, true); } });
		}
		else
		{
			OnErrorAPI(api, randomErrorCallback);
		}
	}

	/// <summary>
	/// リトライ:成功時.
	/// </summary>
	/// <param name="api"></param>
	private void OpenSuccessPopup(NetworkAPI_Base api)
	{

	}

	/// <summary>
	/// リトライ:失敗時.
	/// </summary>
	/// <param name="api"></param>
	private void OpenErrorPopup(NetworkAPI_Base api)
	{

	}

	//	訓練場.
	public void OnClickTraining()
	{
		// Opens the detail popup in training mode for the item whose kind equals
		// TUTORIAL_DUNGEON_KIND.
		MenuManager.OpenTapGuard(0f);

		DungeonSymbolListItem item	= null;
		for ( int i = 0; i < m_ItemList.Count; i ++ )
		{
			if( m_ItemList[i].GetDungeonKind() == TorokkoConst.TUTORIAL_DUNGEON_KIND )
			{
				item	= m_ItemList[i];
				break;
			}
		}

		if( item != null )
		{
			OpenDetailPopup( item, true );
		}
	}

	// 祝祭チャレンジ.
	public void OnClickWeeklyCampaign()
	{
		MenuManager.OpenTapGuard(0f);
	
		// Maintenance is checked first. If the server is not in maintenance, the check balloon is
		// hidden, the campaign id is stored as seen, and the web view opens; during maintenance,
		// only the tap guard is closed.
		m_CheckMaintenance.Run(
			(api)=>
			{
				MenuManager.CloseTapGuard();
				if (!api.responce.IsMaintenance)
				{
					if (m_CheckBalloon.activeSelf)
					{
						m_CheckBalloon.SetActive(false);
					}

					if( m_WeeklyCampaignId != 0 && m_WeeklyCampaignId != SingletonMonoBehaviour<PlayerManager>.Instance.GetCheckWeeklyCampaignId())
					{
						SingletonMonoBehaviour<PlayerManager>.Instance.SetCheckWeeklyCampaignId(m_WeeklyCampaignId);
					}
					OpenWebviewPopup();
				}
			}
			,
			(api)=>
			{
				MenuManager.CloseTapGuard();
				string btnName = string.Empty;
				// The error button label comes from the popup data's left button name when one is
				// present; otherwise the common OK text is used.
				if (api != null && api.GetPopupData(true) != null && !string.IsNullOrEmpty(api.GetPopupData(true).leftBtnName)) { btnName = api.GetPopupData(true).leftBtnName; }
				else { btnName = TextGetter.Get("Popup_Ok"); }
				SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
					TextGetter.Get("Popup_Head_Error"),
					api.GetResCodeMsg(),
					btnName,
					(alert, which) => { alert.Dismiss(); }
				);
			}
		);
	}

	// デバッグモード移行ボタン.
	public void OnClickDebug()
	{
		// Same lookup as OnClickTraining, but opens the detail popup in debug mode.
		MenuManager.OpenTapGuard(0f);

		DungeonSymbolListItem item	= null;
		for ( int i = 0; i < m_ItemList.Count; i ++ )
		{
			if( m_ItemList[i].GetDungeonKind() == TorokkoConst.TUTORIAL_DUNGEON_KIND )
			{
				item	= m_ItemList[i];
				break;
			}
		}

		if( item != null )
		{
			OpenDetailPopup( item, false, true );
		}
	}

	/// <summary>
	/// フェードアウトコルーチン.
	/// </summary>
	/// <returns></returns>
	private IEnumerator FadeOut()
	{
        // Fade-in order: every symbol icon has loaded, world info has been applied, and the chat
        // and header menus exist. Then both are hidden, the tutorial steps, and once the chat list
        // is built the fade closes and all roots are shown.
        while (!IsItemsLoadComp())
        {
            yield return null;
        }

        while(!m_IsWorldInfoCreateList)
        {
            yield return null;
        }

		ChatMenu chat = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
		HeaderMenu header = SingletonMonoBehaviour<MenuManager>.Instance.GetHeaderMenu();

        while (chat == null || header == null)
        {
            yield return null;
			chat = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
			header = SingletonMonoBehaviour<MenuManager>.Instance.GetHeaderMenu();
        }

        chat.SetAcriveAnimationRoot(false);
        header.gameObject.SetActive(false);

        // The tutorial step is deferred while an unlock production runs; OnCloseUnlockPopup calls
        // it when the chain ends.
        if (!m_IsUnlockDungeonProduction)
		{
			StepTutorial();
		}

		while (!chat.IsChatViewInitCreateList )
        {
            yield return null;
        }

        // The UI roots and chat balloons are switched on only in the fade-close callback, so if no
        // fade view is open here, they stay as they were.
        if (MenuManager.FadeIsOpen())
        {
            MenuManager.CloseFadeView(()=>
                {
                    header.gameObject.SetActive(true);
                    chat.SetAcriveAnimationRoot(true);
                    header.PlayAnimation();
                    m_TopRoot.gameObject.SetActive(true);
                    m_LeftRoot.SetActive(true);
                    m_TrainingButtonRoot.SetActive(true);
                    m_WeeklyCampaignButtonRoot.SetActive(true);
                    m_IsOpenChatBalloon     = true;
                }
            , 0.5f);
        }
    }

	/// <summary>
	/// ダンジョン解放演出.
	/// </summary>
	/// <param name="_isUnlockMap"></param>
	/// <param name="idx"></param>
	private IEnumerator StartUnlockAnim( bool _isUnlockMap, int idx )
	{
		// Each production consumes one entry from PlayerManager's lists. A dungeon unlock removes
		// the first dungeon entry and any map entry of the same kind, taking that entry's map ids;
		// a map-only unlock removes the map entry at idx.
		MenuManager.OpenTapGuard(0f);
		
		m_IsUnlockDungeonProduction = true;

        uint unlockDungeonKind;
        uint[] unlockMapIds = null;
        var mapList         = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockMapList();
        if (!_isUnlockMap)
        {
            unlockDungeonKind = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockDungeonList()[0].dungeonKind;
            SingletonMonoBehaviour<PlayerManager>.Instance.RemoveUnlockDungeonListFirst();

            if (mapList.Count > 0)
            {
                for (int i = 0; i < mapList.Count; ++i )
                {
                    if (unlockDungeonKind == mapList[i].dungeonKind)
                    {
                        // Clone copies the id array, so removing the list entry does not affect
                        // the ids passed to the unlock view.
                        unlockMapIds = mapList[i].mapIds.Clone() as uint[];
                        SingletonMonoBehaviour<PlayerManager>.Instance.RemoveUnlockMapListIndex(i);
                        break;
                    }
                }
            }
        }
        else
        {
            unlockDungeonKind = mapList[idx].dungeonKind;
            unlockMapIds = mapList[idx].mapIds.Clone() as uint[];
            SingletonMonoBehaviour<PlayerManager>.Instance.RemoveUnlockMapListIndex(idx);
        }

		// Storing the kind makes later openings of this menu center on the newly unlocked dungeon.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetStartDungeonKind(unlockDungeonKind);
		int scrollSpringPower = m_FixedScroll.nSpringPower;
		m_FixedScroll.nSpringPower = CONST_UNLOCKANIM_SPRING_POWER;

		// The production waits half a second, then for list initialization and one more frame
		// before scrolling.
		yield return new WaitForSeconds(0.5f);
		while (!m_IsInitialized)
		{
			yield return null;
		}
		yield return null;
		yield return StartCoroutine(MoveIndex(unlockDungeonKind));
		m_FixedScroll.nSpringPower = scrollSpringPower;

		float scrollPos = m_FixedScroll.AnchoredPosition;
		float itemScaleHalf = m_LoopListView.ItemScale / 2;
		yield return new WaitForSeconds(0.2f);
		// For a dungeon unlock, the symbol within half an item width of the view center plays its
		// unlock animation, and the popup follows when it ends; a map-only unlock goes straight to
		// the popup.
		if( !_isUnlockMap )
		{
			for (int i = 0; i < m_ItemList.Count; i++) 
			{
				float distance = Mathf.Abs(-scrollPos - m_ItemList[i].GetRectTransform().anchoredPosition.x);
				if (distance < itemScaleHalf) 
				{
					m_ItemList[i].UnlockAnimStart( ()=>
						{
							OnEndUnlockAnim(unlockDungeonKind, unlockMapIds);
						});
					break;
				}
			}
		}
		else
		{
			OnEndUnlockAnim(unlockDungeonKind, unlockMapIds);
		}
	}

	/// <summary>
	/// 左右どちらから行くかEnum
	/// </summary>
	private enum eRoundType
	{
		/// <summary>
		/// None lets MoveIndex choose the shorter way round the loop.
		/// </summary>
		None,	// 早いほう.
		Right,	// 右から行く.
		Left,	// 左から行く.
	}

	/// <summary>
	/// 引数のダンジョンに移動する
	/// </summary>
	/// <param name="dungeonKind"></param>
	/// <returns></returns>
	private IEnumerator MoveIndex(uint dungeonKind, eRoundType roundType = eRoundType.None)
    {
		m_IsMoveIndex = true;
		// A kind that is not in the list falls back to index 0.
		int targetIdx = 0;
		for (int i=0;i<m_DungeonKindList.Count;i++)
		{
			if (m_DungeonKindList[i] == dungeonKind)
			{
				targetIdx = i;
				break;
			}
		}

		bool rightRound = false;
		switch (roundType)
		{
			case eRoundType.Right:
				rightRound = true;
				break;
			case eRoundType.Left:
				rightRound = false;
				break;
			case eRoundType.None:
			default:
				// Both branches choose rightRound when the count going upward with wraparound is
				// no longer than the count going downward. With 6 kinds, current 5 and target 1,
				// the counts are 2 up and 4 down, so rightRound is true; a tie, such as current 1
				// and target 4, also chooses right.
				if (targetIdx < m_CurrentDungeonIdx)
				{
					rightRound = (m_CurrentDungeonIdx - targetIdx) >= (m_DungeonKindList.Count + targetIdx - m_CurrentDungeonIdx);
				}
				else
				{
					rightRound = (m_DungeonKindList.Count + m_CurrentDungeonIdx - targetIdx) >= (targetIdx - m_CurrentDungeonIdx);
				}
				break;
		}

		// Starting at -1 makes the first loop pass issue a scroll step at once.
		int oldDungeonIdx = -1;
		// One scroll step is issued each time the index changes, and the loop waits for OnUpdate
		// to recompute it. If the scroll never reaches targetIdx, this does not end.
		while (m_CurrentDungeonIdx != targetIdx)
        {
			if (m_CurrentDungeonIdx != oldDungeonIdx)
			{
				if (rightRound)
				{
					m_FixedScroll.NextScroll(true);
					oldDungeonIdx = m_CurrentDungeonIdx;
				}
				else
				{
					m_FixedScroll.ReturnScroll(true);
					oldDungeonIdx = m_CurrentDungeonIdx;
				}
			}
            yield return null;
        }
		m_IsMoveIndex = false;
    }

	/// <summary>
	/// ダンジョン開放シンボル差替え
	/// </summary>
	/// <param name="index"></param>
	private void SetImages(int index)
	{
		// index is a position in m_ItemList, and nothing changes unless that item is the centered
		// one. Each image reloads only when it has no atlas or shows a different sprite name.
		DungeonSymbolListItem item = m_ItemList[index];
		if (m_CurrentDungeonIdx == item.GetIndex())
		{
			if (m_imgDungeonSymbolLeft.Atlas == null || m_imgDungeonSymbolLeft.CurrentSprite.name != item.GetSymbolImgName())
			{
				// A missing atlas queues SetImages(index) to run again after loading; meanwhile
				// the image is shown only if it still has a sprite.
				UnityUI.AlphaSplitAtlas atlas = LoadDungeonResource(item.GetAtlasName(), () => { SetImages(index); });
				string spriteName = item.GetSymbolImgName();
				if (atlas != null)
				{
					m_imgDungeonSymbolLeft.Atlas = atlas;
					m_imgDungeonSymbolLeft.SetSprite(spriteName, false);
				}
				m_imgDungeonSymbolLeft.gameObject.SetActive(m_imgDungeonSymbolLeft.CurrentSprite != null);
			}

			if (m_imgDungeonSymbolRight.Atlas == null || m_imgDungeonSymbolRight.CurrentSprite.name != item.GetSymbolImgName())
			{
				UnityUI.AlphaSplitAtlas atlas = LoadDungeonResource(item.GetAtlasName(), () => { SetImages(index); });
				string spriteName = item.GetSymbolImgName();
				if (atlas != null)
				{
					m_imgDungeonSymbolRight.Atlas = atlas;
					m_imgDungeonSymbolRight.SetSprite(spriteName, false);
				}
				m_imgDungeonSymbolRight.gameObject.SetActive(m_imgDungeonSymbolLeft.CurrentSprite != null);
			}

			// The name root is turned off while both texts are replaced, then turned on again.
			if (!m_TxtDungeonNameEn.text.Equals(item.GetNametextEn()) &&
				!m_textDungeonNameJp.text.Equals(item.GetNameText()))
			{
				m_DungeonNameRoot.SetActive(false);
				m_TxtDungeonNameEn.text = item.GetNametextEn();
				m_textDungeonNameJp.text = item.GetNameText();
				m_DungeonNameRoot.SetActive(true);
			}
			
		}
	}

	/// <summary>
	/// シンボル作成.
	/// </summary>
	private void DungeonListSymbolCreate()
	{
		// Builds the first init data for every kind: the centered flag, the dungeon flags and the
		// symbol status.
		List<DungeonSymbolListItem.InitData> objectList = new List<DungeonSymbolListItem.InitData>();

		for (int i = 0; i < m_DungeonKindList.Count; i++)
		{
			objectList.Add(new DungeonSymbolListItem.InitData(m_DungeonKindList[i], (i == m_CurrentDungeonIdx), GetDungeonFlag(m_DungeonKindList[i]), GetSymbolStatus(MasterDungeonSymbol.Get(m_DungeonKindList[i].ToString())) ));
		}

		m_ItemList.Clear();
		// Items are collected in creation order as the loop list builds them. The start-kind
		// lookup below indexes m_ItemList with the same i as m_DungeonKindList, so the two orders
		// are expected to match.
		m_LoopListView.OnCreatedListItem += (RectTransform item) =>
		{
			m_ItemList.Add(item.GetComponent<DungeonSymbolListItem>());
		};

		if (m_IsDetailPopup)
		{
			// When the detail popup is requested, taps are blocked until OpenDetailPopup's view
			// initializes and closes the guard.
			MenuManager.OpenTapGuard(0.5f);
		}

		m_LoopListView.OnInitialized += (ListView view) =>
		{
			//プレイヤー滞在中のダンジョン.
			if (m_StartDungeonKind != 0)
			{
				for (int i = 0; i < m_DungeonKindList.Count; i++)
				{
					if (m_StartDungeonKind == m_DungeonKindList[i])
					{
						// Sets the inverse of OnUpdate's index formula, so item i ends up
						// centered.
						m_FixedScroll.AnchoredPosition = -i * m_LoopListView.ItemScale;
						if (m_IsDetailPopup)
						{
							OpenDetailPopup(m_ItemList[i], m_IsTrainingPopup, m_IsDebugPopup);
							// The training and debug requests are consumed here, so they apply to
							// this one popup.
							m_IsTrainingPopup = false;
							m_IsDebugPopup = false;
						}
						break;
					}
				}
			}

			// FadeOut and m_IsInitialized start only after the list reports it is ready;
			// StartUnlockAnim waits on the flag.
			StartCoroutine(FadeOut());

			m_IsInitialized = true;
		};
		m_ListComponent.Initialize(objectList, OnSymbolTapCallback);
		m_FixedScroll.horizontal = false;
	}

	/// <summary>
	/// シンボル更新.
	/// </summary>
	private void DungeonListSymbolUpdate()
	{
		List<DungeonSymbolListItem.InitData> initList	= new List<DungeonSymbolListItem.InitData>();

		for (int i = 0; i < m_DungeonKindList.Count; i++)
		{
			uint	kind	= m_DungeonKindList[i];
			ExtremeDungeonData	data;
			// Kinds without an extreme dungeon entry get the type's default value from
			// TryGetValue.
			m_DaillyExtremeDungeonDict.TryGetValue( kind, out data );

			bool	isFind	= false;
			if( m_DicIsUnlockTextFind.ContainsKey( kind ) )
			{
				isFind	= m_DicIsUnlockTextFind[ kind ];
			}

			initList.Add( 
				new DungeonSymbolListItem.InitData( kind, (i == m_CurrentDungeonIdx), GetDungeonFlag( kind ), GetSymbolStatus(MasterDungeonSymbol.Get(kind.ToString())), 
					data, isFind )
				);
		}

		// Replaces every item's data in place, keeping the existing list objects and scroll
		// position.
		m_ListComponent.ListUpdate( initList, OnSymbolTapCallback );
	}

	/// <summary>
	/// 昇格チャレンジ開放演出.
	/// </summary>
	private void OpenPromotionExamPopup()
	{
		MasterMap.MasterMapData mapData = MasterMap.Get(m_PromotionExamMapId.ToString());
		MenuManager.OpenPopup<PromotionExamUnlockView>(
			delegate(PromotionExamUnlockView view)
			{
				// The message is a localized format string filled with the map's name.
				view.Initialize(string.Format(TextGetter.Get("DungeonList_PromotionExamMessage"), mapData.mapName));
			},
			Vector3.zero,
			0.85f,
			MenuManager.eAnimType.FadeOnly,
			delegate(Dialog dialog)
			{
				// Closing the popup leaves for the main menu.
				ScreenTransitions(eScreenId.MainMenu, true, false);
			});
		// Cleared at once, so OnUpdate does not open the popup again on the next frame.
		m_PromotionExamMapId = 0;
	}

	/// <summary>
	/// フェアリーランタンに関する残り時間表示.
	/// </summary>
	private void SetRareTreasureTime()
	{
		System.TimeSpan span	= SingletonMonoBehaviour<PlayerManager>.Instance.CheckFairyLanthanumExpired();
		// With time remaining, the end-limit text is refreshed through the timer each second;
		// otherwise the timer is paused and the text is set once.
		if( span.TotalSeconds > 0 )
		{
			m_objFairyLanthanum.SetActive(true);
			m_textFairyLanthanumEndLimit.text	= UtilTime.MakeRemainingTimeString(SingletonMonoBehaviour<PlayerManager>.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);

			m_TimeView.Pause();
			m_TimeView.StartTimer( (float)span.TotalSeconds, 1.0f, (t) => 
				{
					m_textFairyLanthanumEndLimit.text	= UtilTime.MakeRemainingTimeString(SingletonMonoBehaviour<PlayerManager>.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);
				}, null, true );
		}
		else
		{
			m_TimeView.Pause();
			m_textFairyLanthanumEndLimit.text	= UtilTime.MakeRemainingTimeString(SingletonMonoBehaviour<PlayerManager>.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);
		}
	}

	/// <summary>
	/// 祝祭チャレンジ Webview ポップを開く.
	/// </summary>
	private void OpenWebviewPopup()
	{
		// The web view receives the player's user id and API token as request parameters.
		WebViewPopup.Builder builder = new WebViewPopup.Builder()
			.SetTitle( TextGetter.Get("DungeonList_WeeklyCampaign") )
			.SetUrl( SystemManager.WebPageURL + "weeklycampaign/index" )
			.SetRequestParam("userId", SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId)
			.SetRequestParam("t", SingletonMonoBehaviour<PlayerManager>.Instance.GetApiToken() );
		MenuManager.OpenPopup<WebViewPopup>(
			delegate(WebViewPopup v)
			{
				v.Init(builder);
			},
			Vector3.zero,
			0.85f,
			MenuManager.eAnimType.FadeOnly);
	}

	/// <summary>
	/// マップアトラス取得(存在保障)
	/// </summary>
	/// <param name="_atlasName"></param>
	/// <param name="onLoaded"></param>
	/// <returns></returns>
	private UnityUI.AlphaSplitAtlas LoadDungeonResource(string _atlasName, System.Action onLoaded)
	{
		// The atlas is recorded even when null, so later checks see a pending entry; a later
		// non-null load replaces the null value. A null result also queues onLoaded for
		// OnLoadedDungeonResource.
		UnityUI.AlphaSplitAtlas atlas = m_DungeonResource.LoadAtlas(_atlasName);
		if (m_LoadDict.ContainsKey(_atlasName) == false || (atlas != null && m_LoadDict[_atlasName] == null))
		{
			m_LoadDict[_atlasName] = atlas;
		}
		if (atlas == null)
		{
			m_OnLoadedDungeonResource.Enqueue(onLoaded);
		}
		return atlas;
	}

	/// <summary>
	/// ダンジョンアトラスロード完了通知.
	/// </summary>
	private void OnLoadedDungeonResource()
	{
		if (m_OnLoadedDungeonResource.Count > 0)
		{
			// Only the actions queued before this notification run. An action that finds its atlas
			// still missing queues itself again, and waits for the next notification instead of
			// looping here.
			int max = m_OnLoadedDungeonResource.Count;
			for (int i = 0; i < max; i++)
			{
				System.Action onLoaded = m_OnLoadedDungeonResource.Dequeue();
				if (onLoaded != null)
				{
					onLoaded();
				}
			}
		}
	}
	
	/// <summary>
	/// 次の画面のリソース準備関数
	/// </summary>
	public override void ReadyNextScene()
	{
		base.ReadyNextScene();
	}

	/// <summary>
	/// 解放.
	/// </summary>
	private void Release()
	{
		m_DungeonResource.Release();
		m_LoadDict.Clear();
	}

	/// <summary>
	/// シンボルのインスタンス化完了判定.
	/// </summary>
	/// <returns></returns>
	private bool IsItemsLoadComp()
	{
        // An empty list counts as not loaded, so FadeOut keeps waiting until items exist.
        if(m_ItemList.Count <= 0)
        {
            return false;
        }

		bool isComp	= true;
		for ( int i = 0; i < m_ItemList.Count; i ++ )
		{
			if(!m_ItemList[i].IsIconLoadComp())
			{
				isComp	= false;
				break;
			}
		}

		return isComp;
	}

	/// <summary>
	/// ダンジョン判定フラグ取得(ビット演算)
	/// </summary>
	/// <param name="_dungeonKind"></param>
	/// <returns></returns>
	private eDungeonFlag GetDungeonFlag(uint _dungeonKind)
    {
		eDungeonFlag result	= eDungeonFlag.None;
		// Only the first offer for the kind is used. For example, a guild offer on a new dungeon
		// gives Guild | NewIcon = 0x0C.
		for (int i = 0; i < m_FriendOfferList.Count; i++)
		{
			uint kind	= m_FriendOfferList[i].dungeonKind;
			if (_dungeonKind == kind)
			{
				if (m_FriendOfferList[i].memberKind == eMemberKind.Friend)
				{
					result	|= eDungeonFlag.Friend;
				}

				if( m_FriendOfferList[i].memberKind == eMemberKind.Guild )
				{
					result	|= eDungeonFlag.Guild;
				}

                if (m_FriendOfferList[i].memberKind == eMemberKind.LineFriend)
                {
                    result |= eDungeonFlag.LineFriend;
                }

				break;
			}
		}

		result	|= GetDungeonNewFlag(_dungeonKind);
		return result;
	}

	/// <summary>
	/// 新規マップフラグ取得.
	/// </summary>
	/// <param name="_dungeonKind"></param>
	/// <returns></returns>
	private eDungeonFlag GetDungeonNewFlag(uint _dungeonKind)
    {
		eDungeonFlag result	= eDungeonFlag.None;
		// The new-icon bit is set when the kind is in PlayerManager's new map list.
		IList<uint> newMapDungeonKindList 	= SingletonMonoBehaviour<PlayerManager>.Instance.GetNewMapDungeonKindList();
		if( newMapDungeonKindList.Contains(_dungeonKind) )
		{
			result	|= eDungeonFlag.NewIcon;
		}
		return result;
	}

	/// <summary>
	/// シンボルステータス取得.
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	private eDungeonStatus GetSymbolStatus(MasterDungeonSymbol.MasterDungeonSymbolData data)
    {
		eDungeonStatus status	= eDungeonStatus.None;

        IList<UnlockDungeonData> newList = SingletonMonoBehaviour<PlayerManager>.Instance.GetUnlockDungeonList();

        // A pending unlock wins over the trophy check. For example, a kind needing 30 trophies
        // while the player has 25 is New if pending, and Locked otherwise.
        if( UtilList.Find(newList, data, (unlockedDungeon, masterData) =>
            {
                return unlockedDungeon.dungeonKind == masterData.dungeonKind;
            }) != null )
        {
			return eDungeonStatus.New;
		}

		// リスト無い場合は従来通り.
		if ( data.unlockTrophyCount > SingletonMonoBehaviour<PlayerManager>.Instance.myData.trophyCount)
		{
			status = eDungeonStatus.Locked;
		}

		return status;
    }

    /// <summary>
    /// 画面表示用の回数等を設定する.
    /// </summary>
    private void DispBingoStatus()
    {
        // A count of -1 hides the whole bingo block.
        if( PlayerManager.GuildBingoCount == -1 )
        {
            m_ObjGuildBingo.SetActive( false );
        }
        else
        {
            m_ObjGuildBingo.SetActive( true );

            // 他のプレイヤーがビンゴをしたかどうかの確認結果.
            if( PlayerManager.IsGuildBingoResult )
            {
                m_TextGuildBingoCount.gameObject.SetActive( false );
                m_TextGuildBingoNoCheck.gameObject.SetActive( true );
                m_TextGuildBingoNoCheck.text    = TextGetter.Get( "DungeonList_BingoResultNoCheck" );
            }
            else if( m_IsGuildBingoDisp )
            {
                if( m_IsGuildBingoOpen )
                {
                    m_TextGuildBingoCount.gameObject.SetActive( true );
                    m_TextGuildBingoNoCheck.gameObject.SetActive( false );
                    // Shows count over target, for example 0/1 or 1/1, using the common fraction
                    // format.
                    m_TextGuildBingoCount.text  = string.Format( TextGetter.Get( "Common_Fraction_Format" ),
                                                                    PlayerManager.GuildBingoCount,
                                                                    CONST_BINGO_CLEAR_COUNT );
                }
                else
                {
                    m_TextGuildBingoCount.gameObject.SetActive( false );
                    m_TextGuildBingoNoCheck.gameObject.SetActive( true );
                    // When bingo is closed, only an exact match with the target count reads as
                    // achieved.
                    if( PlayerManager.GuildBingoCount == CONST_BINGO_CLEAR_COUNT )
                    {
                        m_TextGuildBingoNoCheck.text = TextGetter.Get( "DungeonList_BingoAchieved" );
                    }
                    else
                    {
                        m_TextGuildBingoNoCheck.text = TextGetter.Get( "DungeonList_BingoNotAchieved" );
                    }
                }
            }
            else
            {
                m_TextGuildBingoCount.gameObject.SetActive( false );
				m_TextGuildBingoNoCheck.gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// チュートリアルステップ判定.
	/// </summary>
	private void StepTutorial()
	{
		eTutorialMenuStep step = TutorialController.Instance.GetCurrentStep();
		TutorialController tutorialController = TutorialController.Instance;
		Transform maskAreaTrans = null;
		switch (step)
		{
			// Centers the start dungeon and masks everything except its symbol, with the balloon
			// and arrow pointing at it, then advances the tutorial.
			case eTutorialMenuStep.DungeonList_1:
				for (int i = 0; i < m_DungeonKindList.Count; i++)
				{
					if(m_StartDungeonKind == m_DungeonKindList[i])
					{
						m_FixedScroll.AnchoredPosition = -i * m_LoopListView.ItemScale;
						maskAreaTrans = m_ItemList[i].transform;
						break;
					}
				}
				tutorialController.ShowBalloon(step, eTutorialBalloonPosition.Top, 0.5f, this.GetRectTransform(), new Vector3(0f, 86f, 0f), 0f);
				tutorialController.ShowMask(MenuManager.RootUI, 0f, null, new Transform[] { maskAreaTrans });
				tutorialController.ShowArrow(step, maskAreaTrans.GetRectTransform(), new Vector3(67f, 150f, 0f), true, new Vector3(0f, 0f, 0f));
				tutorialController.StepNext();
				break;

			case eTutorialMenuStep.DungeonListEnd:
				// DungeonListEnd points the balloon, mask and arrow at the back button; the
				// tutorial then advances again.
				m_TopRoot.enabled = false; // 戻るボタンだけ表示したいので不透明度を1.0にする.
				m_TopRoot.gameObject.SetActive(true);

				tutorialController.ShowBalloon(step, eTutorialBalloonPosition.Right, 0.5f, m_BackBtnRect, new Vector3(110f, 0f, 0f), 0f);
				tutorialController.ShowMask(MenuManager.RootUI, 0f, null, new Transform[] { m_BackBtnRect });
				tutorialController.ShowArrow(step, m_BackBtnRect, new Vector3(28f, -21f, 0f), true, new Vector3(180f, 0f, 0f));
				tutorialController.StepNext();
				break;
		}
	}

	/// <summary>
	/// 目的マスターのフキダシ更新.
	/// </summary>
	private void UpdateTargetMisson()
	{
		// ダンジョンリストシーンじゃなかったらそもそも非表示.一応Updateでやってます.
		if (!SceneManager.GetActiveScene().name.Equals("Quest"))
		{
			m_TargetMissionRoot.SetActive(false);
			return;
		}

		// During the tutorial, the goal balloon is hidden.
		if (TutorialController.Instance.IsTutorial)
		{
			m_TargetMissionRoot.SetActive(false);
			return;
		}

		m_TargetMissionRoot.SetActive(true);

		string[] miszonMessage = new string[]
		{
			string.Empty,
			TextGetter.Get("NextGoal_1"),
			TextGetter.Get("NextGoal_2"),
			TextGetter.Get("NextGoal_3"),
			TextGetter.Get("NextGoal_4"),
			TextGetter.Get("NextGoal_5"),
			TextGetter.Get("NextGoal_6"),
		};
		int index = 0;
		MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.myData;
		uint level = userData.level;
		uint difficulty = userData.difficulty;
		// The first matching rule picks the goal, checked in order: level 1; difficulty below 2;
		// level up to 3; difficulty below 3; level up to 6; difficulty below 4. For example, level
		// 5 with difficulty 2 gives goal 4, and level 10 with difficulty 4 matches nothing, which
		// hides the balloon.
		if (level == 1)
		{
			index = 1;
		}
		else if (difficulty < 2)
		{
			index = 2;
		}
		else if (level <= 3)
		{
			index = 3;
		}
		else if (difficulty < 3)
		{
			index = 4;
		}
		else if (level <= 6)
		{
			index = 5;
		}
		else if (difficulty < 4)
		{
			index = 6;
		}
		if (index == 0)
		{
			m_TargetMissionRoot.SetActive(false);
		}
		else
		{
			// Goal 1 places the gold icon at x -34, and goals 2, 4 and 6 at x -24; the other goals
			// hide it. The root is turned off around each change and then on again.
			switch(index)
			{
				case 1:
					m_GoldIconRoot.SetActive(false);	// ちょっと中に入り込むので、10ドットデフォ値を-10.
					m_GoldIconRoot.transform.localPosition = new Vector3( -34.0f, m_GoldIconRoot.transform.localPosition.y, m_GoldIconRoot.transform.localPosition.z );
					m_GoldIconRoot.SetActive(true);
					break;

				case 2:
				case 4:
				case 6:
					m_GoldIconRoot.SetActive(false);	// ちょっと外まではみ出すので、10ドットデフォ値を+10.
					m_GoldIconRoot.transform.localPosition = new Vector3( -24.0f, m_GoldIconRoot.transform.localPosition.y, m_GoldIconRoot.transform.localPosition.z );
					m_GoldIconRoot.SetActive(true);
					break;

				default:
					m_GoldIconRoot.SetActive(false);
					break;
			}

			m_TargetMissionRoot.SetActive(false);
			m_TargetMissionText.text = miszonMessage[index];
			m_TargetMissionRoot.SetActive(true);
		}
	}

	/// <summary>
	/// チャットバルーン処理.
	/// </summary>
	private void UpdateChatBalloon()
	{
		// 表示中のチャットIDを保持.
		ulong[] selectIDs = MainMenu.m_uiChatID;

		ChatMenu menu = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
		if (menu == null)
		{
			return;
		}

		// このeChatKindで取得出来るチャットの全部の中から古い順に2個取得.
		ChatData[] balloonChatData = new ChatData[]
		{
			menu.getBallonChatData( BaseChatMenu.eChatKind.All, 0 ),
			menu.getBallonChatData( BaseChatMenu.eChatKind.All, 1 ),
		};

		bool[]	changeChat  = new bool[2];

		// 最初の1回目のみ両方作る.
		if( !m_IsInitChatBalloon )
		{
			m_IsInitChatBalloon = true;
			for( int i = 0; i < 2; ++ i )
			{
				m_ChatBalloon[i].Initialize(this);

				// コメントが1個も無い時は作ってすぐ消す.
				if( selectIDs[i] != 0 )
				{
					m_ChatBalloon[i].SetChatData( menu.getBalloonChatDataSelectID( BaseChatMenu.eChatKind.All, selectIDs[i] ) );
				}
			}
			return;
		}
		else
		{
			// When no chat data is available, both ids reset to 0; matching ids then take the fill
			// branch below on a later frame.
			if( balloonChatData[0] == null && balloonChatData[1] == null )
			{
				selectIDs[0]	= 0;
				selectIDs[1]	= 0;
			}

			// Equal ids, for example both 0, mean nothing distinct is shown, so both balloons take
			// whatever the chat menu returns.
			if (selectIDs[0] == selectIDs[1])
			{
				for (int i = 0; i < 2; ++i)
				{
					if (balloonChatData[i] != null)
					{
						m_ChatBalloon[i].SetChatData(balloonChatData[i]);
						m_ChatBalloon[i].gameObject.SetActive(true);
						selectIDs[i] = balloonChatData[i].ChatId;
					}
				}
			}
			else if( balloonChatData[1] != null )
			{
				// A balloon is marked for change when its id matches neither of the two fetched
				// chats; only the marked balloons receive new data.
				if ( selectIDs[0] != balloonChatData[0].ChatId
						&& selectIDs[0] != balloonChatData[1].ChatId )
				{
					changeChat[0]	= true;
				}

				if ( selectIDs[1] != balloonChatData[0].ChatId
						&& selectIDs[1] != balloonChatData[1].ChatId )
				{
					changeChat[1]	= true;
				}

				if (changeChat[0] && changeChat[1])
				{
					m_ChatBalloon[0].SetChatData(balloonChatData[0]);
					m_ChatBalloon[1].SetChatData(balloonChatData[1]);
					selectIDs[0]	= balloonChatData[0].ChatId;
					selectIDs[1]	= balloonChatData[1].ChatId;
				}
				else if( changeChat[0] )
				{
					m_ChatBalloon[0].SetChatData(balloonChatData[0]);
					selectIDs[0]	= balloonChatData[0].ChatId;
				}
				else if (changeChat[1])
				{
					m_ChatBalloon[1].SetChatData(balloonChatData[0]);
					selectIDs[1]	= balloonChatData[0].ChatId;
				}
			}
		}

		// ライフタイム処理.
		for ( int i = 0; i < 2; ++ i )
		{
			if( m_ChatBalloon[i].m_ChatData != null )
			{
				if(FORCE_DISP_CHATBALLOON)
				{
					m_ChatBalloon[i].gameObject.SetActive(true);
				}
				else if( m_ChatBalloon[i].IsExistChatBalloon() )
				{
					m_ChatBalloon[i].gameObject.SetActive(true);
					m_fScale[i]	= 1.0f;
				}
				else
				{
					if( m_ChatBalloon[i].gameObject.activeSelf )
					{
						// ちょっとずつスケール減算して、消す.
						m_fScale[i]	-= 0.45f;

						if(  m_fScale[i] < 0.0f )
						{
							m_fScale[i]	= 1.0f;
							m_ChatBalloon[i].gameObject.SetActive(false);
							m_ChatBalloon[i].gameObject.transform.SetScale( 1.0f );	// リセット.
						}
						else
						{
							m_ChatBalloon[i].gameObject.transform.SetScale(m_fScale[i]);
						}
					}
				}
			}
			else
			{
				m_ChatBalloon[i].gameObject.SetActive(false);
			}
		}

		// ダンジョンアンロック演出中orチュートリアル中は非表示.
		if (m_IsUnlockDungeonProduction || !m_IsOpenChatBalloon)
		{
			m_ChatBalloon[0].gameObject.SetActive(false);
			m_ChatBalloon[1].gameObject.SetActive(false);
		}
		else if (TutorialController.Instance.IsTutorial)
		{
			m_ChatBalloon[0].gameObject.SetActive(false);
			m_ChatBalloon[1].gameObject.SetActive(false);
		}
		else if (!SingletonMonoBehaviour<PlayerManager>.Instance.GetChatBalloonAllValidity())
		{
			m_ChatBalloon[0].gameObject.SetActive(false);
			m_ChatBalloon[1].gameObject.SetActive(false);
		}
	}

}
