/*
 * Abstract base for the pre-battle team screen. It polls a team-info API and sends ready,
 * NPC-ready and friend requests through one queue that sends one request at a time. Each response
 * is turned into mGroupingData by the subclass, which redraws the member slots, bottom buttons,
 * team HP and team abilities. CheckBattleStatus watches for status changes: ready or room-create
 * states start a cart animation, and EndTorokkoAnimation then acts on the status that was put off.
 * Quest states go to battle and quest end goes to the result screen. The first fade opens only
 * after the dungeon atlas and background have loaded, and unit 3D models are cached per unit and
 * avatar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;
using UnityEngine.UI;

/// <summary>
/// Subclasses supply the ready, polling and NPC APIs, turn a response into BaseGroupingData, and
/// handle battle start, leaving and the per-refresh hook. Everything else here works on the shared
/// mGroupingData those overrides produce.
/// </summary>
public abstract class BaseGroupingMenu : TorokkoBaseMenu
{
	//--------------------------------------------------------------------------------------

	public enum eLoadState
	{
		None,
		Loading,
		Complete,
	}

	/// <summary>
	/// Cache entry for one unit/avatar model in mUnitModelResourceDict. GetCharaModel moves
	/// loadState from None to Loading to Complete. callbackList holds every request made before the
	/// asset arrived and is emptied once each of them has been served.
	/// </summary>
	protected class ModelResourceInfo
	{
		public ModelResourceInfo()
		{
			// Created here so GetCharaModel can add the first requester's callback right after
			// construction.
			callbackList = new List<Action<uint, GameObject>>();
		}

		public uint mstId;
		public GameObject resource;
		public eLoadState loadState;
		public List<Action<uint, GameObject>> callbackList;
	}

	//--------------------------------------------------------------------------------------

	protected enum eNpcApiPostState
	{
		/// <summary>
		/// m_NpcState takes this value whenever a parsed response has an NPC user id of 0.
		/// </summary>
		NoNpc,					//NPCいねー
		/// <summary>
		/// Entered when an NPC first shows up in a parse, after a non-maintenance NPC post failure,
		/// and after the battle-start error popup closes. m_NpcApiPostTime is reset to 0 each time.
		/// </summary>
		PostTimeUpdate,			//挑戦ポスト時間計算中
		/// <summary>
		/// Set by PostSetNpcReadyFlag when the request is queued. The battle-start error callbacks
		/// leave this state alone, so a post in flight is not reset.
		/// </summary>
		NowApiPost,				//挑戦APIポスト中
		ApiSuccess,				//挑戦済み
		/// <summary>
		/// Set only when the NPC post fails with the maintenance code, and only after its popup is
		/// dismissed.
		/// </summary>
		ApiStop,				//挑戦に失敗し、挑戦不可状態
	}

	//--------------------------------------------------------------------------------------

	private const int SELECT_MAX = 2;
	/** ポーリング間隔 */
    private const float INTERVAL_POLLING = 2.0f;
    /// <summary>
    /// Four TeamMemberListItem instances are created in OnStart. SetMembers indexes them by unit
    /// position, so a team's MemberList can have at most four entries. Two units belong to each
    /// player slot.
    /// </summary>
    private const int MEMBER_MAX_COUNT = 4;
    /// <summary>
    /// Resting local position of every item's unit root. The cart animation moves the roots, and
    /// EndTorokkoAnimation puts them back here together with MEMBERITEM_UNIT_SCALE.
    /// </summary>
    private readonly Vector3 MEMBERITEM_UNIT_POS = new Vector3(0, 10, -350);
	private readonly static float MEMBERITEM_UNIT_SCALE = 100.0f;

	/// <summary>
	/// SetDungeonName uses this font size and NORMAL_BATTLE_SPEACING for normal maps. It uses the
	/// TRAINING pair for tutorial maps.
	/// </summary>
	private readonly static int NORMAL_BATTLE_FONT_SIZE = 18;
	private readonly static int TRAINING_BATTLE_FONT_SIZE = 13;
	private readonly static int NORMAL_BATTLE_SPEACING = -50;
	private readonly static int TRAINING_BATTLE_SPEACING = -100;
	/// <summary>
	/// A player background narrower than this width gets USER_NAME_SMALL_FONT_SIZE for its name
	/// label in SetMembers. The font is only ever shrunk there, never restored.
	/// </summary>
	private readonly static float USER_BG_SCALE_SIZE = 320.0f;
	private readonly static int USER_NAME_SMALL_FONT_SIZE = 20;

    //=================================================================================

	[HeaderAttribute("----- BaseGroupingMenu -----------------")]

	[SerializeField] protected UnityUI.AlphaSplitAtlas m_CommonAtlas;
	[SerializeField] protected UnityUI.AlphaSplitAtlas m_GroupingAtlas;

	[SerializeField] protected RawImage				m_Background;					//背景 暫定的な0001.png
	[SerializeField] private UnityUI.AlphaSplitImage	m_DungeonTitle;					//ダンジョン画像
	[SerializeField] protected Text					m_DungeonName;					//ダンジョン名
	[SerializeField] protected TextSpacing				m_CourseTextSpacing;			//ダンジョン名字間調整
	[SerializeField] private Transform					m_RootSoloButtons;				//下のボタン群
	[SerializeField] protected Transform				m_RootLeaderButtons;			//下のボタン群（リーダー時）
	[SerializeField] protected Transform				m_RootMemberButton;				//下のボタン群（メンバー時）
	[SerializeField] protected GameObject				m_RootTeamMemberSoloBackground;	//ソロ時
	[SerializeField] protected GameObject				m_RootTeamMemberMultiBackground;//マルチ時
	/// <summary>
	/// Indexed by player slot (0 or 1). SetMembers switches the atlas and sprite between an
	/// empty-slot look and a filled look.
	/// </summary>
	[SerializeField] private UnityUI.AlphaSplitImage[]	m_PlayerBackgroundAlphaSplitImage;//プレイヤー背景画像switch形式
	[SerializeField] protected UnityEngine.UI.Image[]	m_PlayerBackgroundImage;		//プレイヤー背景
	/// <summary>
	/// Indexed by player slot. Shown while that slot's ready kind is 0 and hidden once someone
	/// occupies it.
	/// </summary>
	[SerializeField] protected GameObject[]				m_PlayerLoadingObjectRoot;	//ローディングロボ
	[SerializeField] protected GameObject				m_PlayerRoot;				//プレイヤー情報	
	/// <summary>
	/// The name, status, icon, badge and status-icon lists here are indexed by player slot (unit
	/// index / 2), not by unit. Each needs at least two entries.
	/// </summary>
	[SerializeField] protected List<RectTransform>		m_PlayerBgList;				//プレイヤー背景
	[SerializeField] protected List<IconComponent>		m_PlayerIconList;			//プレイヤーアイコン
	[SerializeField] protected List<UnityEngine.UI.Text>	m_PlayerNameList;			//プレイヤー名
	[SerializeField] protected List<UnityEngine.UI.Text>	m_PlayerStatusList;			//プレイヤー状態
	[SerializeField] protected List<UnityUI.AlphaSplitImage> m_PlayerStatusIconList;	//状態アイコン
	[SerializeField] protected List<ClassBadgeComponent>	m_PlayerClassList;			//プレイヤークラス
	[SerializeField] protected Transform				m_RootMemberList;				//メンバーリスト表示位置
	/// <summary>
	/// Scene object cloned four times in OnStart and then deactivated. The spacer prefabs below are
	/// handled the same way.
	/// </summary>
	[SerializeField] private TeamMemberListItem		m_PrefabTeamMemberListItem;		//メンバー情報
	[SerializeField] private GameObject m_PrefabSpaceObject;							//間隔調節用
	[SerializeField] private GameObject m_PrefabSpaceLRObject;							//左右のスペース用
	[SerializeField] private HorizontalLayoutGroup		m_TeamMemberLayout;				//左右の間隔調整
	[SerializeField] protected StatusBar				m_TeamHp;						//チームHP
	/// <summary>
	/// SetMembers uses the entry at min(units shown - 1, length - 1) as the layout spacing. The
	/// default has a single entry, so every count gets 1.0.
	/// </summary>
	[SerializeField] protected float[]				m_SpacingList = new float[]{ 1.0f };
	/// <summary>
	/// Filled in order with abilities whose showTeamFlag is set, and the rest are hidden. It must
	/// hold at least as many entries as such abilities.
	/// </summary>
	[SerializeField] protected List<AbilityButtonMini>	m_AbilityList;
	[SerializeField] protected Transform				m_AbilityRoot;
	[SerializeField] protected AbilityButtonMini		m_AbilityPrefab;

	/// <summary>
	/// Chat channel whose group list is loaded on the first poll and cleared when leaving for the
	/// result screen.
	/// </summary>
	[SerializeField] private BaseChatMenu.eChatKind eChatKind;

	[SerializeField] protected Text					m_BtnBackText;					//左下の戻るボタンのテキスト
	[SerializeField] private Text					m_BtnOfferFriendText;			//フレンド依頼のテキスト
	[SerializeField] private Text					m_BtnOfferPublicText;			//中立の声かけのテキスト
	[SerializeField] private Text					m_BtnOfferNoneText;				//声かけをしないのテキスト
	[SerializeField] private Text					m_OfferText;					//声かけをしないのテキスト
	[SerializeField] private Text					m_TeamHpText;					//HPのテキスト

	[SerializeField] protected UnityUI.AlphaSplitImage	m_ImgSoloReadyButton;		//ソロ時の準備OkボタンBGスプライト
	[SerializeField] protected Text				m_TxtSoloReadyButton;			//ソロ時の準備OkボタンText
	[SerializeField] protected TextSpacing			m_SpaceSoloReadyButton;			//ソロ時の準備Okの間隔調整
	[SerializeField] protected UnityUI.AlphaSplitImage	m_ImgLeaderReadyButton;		//リーダー時の準備OkボタンBGスプライト
	[SerializeField] protected Text				m_TxtLeaderReadyButton;			//リーダー時の準備OkボタンText
	[SerializeField] protected TextSpacing			m_SpaceLeaderReadyButton;		//リーダー時の準備Okの間隔調整
	[SerializeField] protected UnityUI.AlphaSplitImage	m_ImgMemberReadyButton;		//メンバー時の準備OkボタンBGスプライト
	[SerializeField] protected Text				m_TxtMemberReadyButton;			//メンバー時の準備OkボタンText
	[SerializeField] protected TextSpacing			m_SpaceMemberReadyButton;		//メンバー時の準備Okの間隔調整

	//--------------------------------------------------------------------------------------
	/** 選択キャラIDリスト */
	protected List<Int64> m_SelectUnitIds = new List<Int64>();

	/// <summary>
	/// Turned off while the unit select popup is open, when a result flag arrives, and while a
	/// polling error popup is up. CheckExecPolling does nothing while it is off.
	/// </summary>
	protected bool mPollingEnable = true;
	/// <summary>
	/// True from the moment a poll, ready or NPC request is queued until its response handler runs,
	/// so CheckExecPolling never queues a second poll on top of it.
	/// </summary>
	protected bool mPollingExecFlag;
    /** 最後にAPIが実行された時間 */
    protected float mLastPollingExecTime = 0;
    /// <summary>
    /// True until the first successful poll. It is sent to the polling API, allows the chat group
    /// list to be read, and makes polling errors on the first call end the screen.
    /// </summary>
    protected bool mIsFastPollingFlag;
    /// <summary>
    /// Set when leaving for another screen. Polling stops, and polling responses that arrive later
    /// are ignored.
    /// </summary>
    protected bool mIsTranslating;

	protected List<TeamMemberListItem> mMemberItemList = new List<TeamMemberListItem>();
	protected UnitDetailView m_UnitDetailView;
	
	/// <summary>
	/// Holds the previous IsReadyKind array, captured just before each parse replaces
	/// mGroupingData.
	/// </summary>
	private int[] mPrevIsReadyKind;

    //前に選択していたアンロード中フラグ
    protected	bool	m_PrevIsLoadingUnitDetail = false;

	/// <summary>
	/// Cleared by the first SetGroupingInfo. FadeOutCheck does nothing until it is false, so the
	/// fade cannot open before the UI has been filled once.
	/// </summary>
	private	bool	mIsFirstFadeOut = true;

	//左右のスペース用
	protected GameObject m_SpaceLeftObject;
	protected GameObject m_SpaceRightObject;
	protected GameObject m_SpaceObject;	
	

	/// <summary>
	/// Null until the first response is parsed. Most of the properties below return 0 or None while
	/// it is null.
	/// </summary>
	protected BaseGroupingData					mGroupingData = null;
	protected ResourceObj						m_Res = null;

	/** 背景用リソース*/
	protected ResourceTextures					m_BgRes = null;
	/** ダンジョンシンボルマスタデータ */
	private MasterDungeonSymbol.MasterDungeonSymbolData mDungeonSymbolData = null;
	/** マップマスタデータ */
	protected MasterMap.MasterMapData					mMasterMapData = null;
	/** キャラ3Dモデルリソースリスト */
	protected Dictionary<string, ModelResourceInfo>mUnitModelResourceDict = new Dictionary<string, ModelResourceInfo>();

	/// <summary>
	/// Blocks opening another unit detail; OnUpdate clears it 0.5 seconds later, and closing the
	/// detail view clears it too.
	/// </summary>
	protected bool	isDetailOpend = false;
	/// <summary>
	/// True while the unit select popup opened by FadeOutCheck is up; OnSelectUnit clears it.
	/// </summary>
	protected bool	isPopupOpend = false;
	/** unit selected popup view */
	protected BasePopupView		m_SelectPopupView;

	protected ChatMenu			m_ChatMenu = null;
	/** firstFade */
	protected bool isFirstRecieveChat = true;

	/** ユニットIconリソース */
	private IconResource			m_UserIconRes = null;

	/** Dungeonリソース */
	private IconResource			m_DungeonResource = null;

	/** UnitModelAssetBundleNameList */
	private List<string>		m_LoadAssetBundleNameList = new List<string>();

	/** Dungeonリソースロード後コールバック */
    private Action OnLoadedDungeonResource_onLoaded = null;
	/** load開始時にスプライトをセットしているアトラス */
	private UnityUI.AlphaSplitAtlas dungeonAtlas = null;

	/** UI解除中なら*/
	private bool					isReleaseAllExecuted = false;


	protected eScreenId				m_ePrevBackMenu = eScreenId.BattleModeSelectMenu;

	/** 前回のバトルステータス */
	protected eBattleStatus			mPrevStatus;
	/** 表示中のエラーアラート */
	private AlertDialog				mErrorAlert;
	/** 詳細連続操作防止用の経過時間 */
	private float					m_ResetTime;
	/** バトルフロントからの伝達データ */
	protected object				m_BattleFrontTranferData;
	/** バトルグルーピング画面 */
	private GameObject				mGroupingMenuObject;
	/// <summary>
	/// This flag and m_IsBgResLoad are true while their load is running, so repeated parses do not
	/// start the same load twice.
	/// </summary>
	private bool					m_IsResLoad;
	private bool					m_IsBgResLoad;
	/** NPCのユーザID */
	protected uint					m_NpcPlayerId;
	protected float					m_NpcApiPostTime;
	protected eNpcApiPostState		m_NpcState;
	/** API通信中フラグ */
	protected bool					m_IsConnectingAPI;
	/** 実行待ちのAPIキュー */
	protected Queue<Action>			m_QuAPICallbacks = new Queue<Action>();
	/** ユーザIDとIsReadyKindの対応 */
	private Dictionary<UInt64, int>	mUserIndexDict = new Dictionary<UInt64, int>();

    //=================================================================================
    //ABSTRACT

	/** ポーリングの有効/無効を返す */
	protected bool PollingEnable { get { return mPollingEnable; } }
    /// <summary>
    /// Returns false; the first fade is closed by FadeOutCheck once the loads have finished.
    /// </summary>
    public override bool IsAutoFadeOut { get { return false; } }
	/** バトルのステータスを返す */
    protected eBattleStatus BattleStatus { get { return (mGroupingData == null) ? eBattleStatus.None : mGroupingData.Status; } }
	/** 指定しているマップID */
    protected UInt32 MapId { get { return ((mGroupingData == null) ? 0 : mGroupingData.MapId); } }
	/** 指定しているチームリーダーのユーザID */
	protected UInt64 LeaderUserId { get { return ((mGroupingData == null) ? 0 : mGroupingData.LeaderUserId); } }
	/** 指定しているチームID*/
	protected UInt64 TeamId { get { return ((mGroupingData == null) ? 0 : mGroupingData.TeamId); } }
	/** チームのメンバーの人数 */
    protected int MemberCount { get { return (mGroupingData == null) ? 0 : mGroupingData.MemberCount; } }
	/** MemberListCount*/
	public int MaxUnitCount { get { return (mGroupingData == null) ? 0 : mGroupingData.MemberList.Count; } }
	/** GroupingData取得 */
	protected BaseGroupingData GroupingData { get { return mGroupingData; } }
	/** マルチプレイフラグ */
	protected bool IsMultiPlay { get { return (mMasterMapData == null) ? false : mMasterMapData.multiFlag; } }
	/** MasterMapData */
	public MasterMap.MasterMapData MasterMapData { get { return mMasterMapData; } }
    public uint VehicleId { get { return mGroupingData.VehicleId; } }

	//Torokko演出フィールド---------------------------------------------------------------------
	private readonly Vector3 APPEAL_TOROKKO_INI_POS = new Vector3(-1000, -90, -800);
	private readonly float TOROKKO_BRAKESTART_POS = -200.0f;					//移動を緩める開始位置
	private readonly float TOROKKO_BRAKESTART_TIME = 0.3f;						//移動を緩める開始時間
	private readonly float TOROKKO_BRAKE_END = 1.0f;							//移動が止まる時間
	private readonly float TOROKKO_DASH_ACCELE = 1700.0f;						//トロッコの加速度
	/// <summary>
	/// Dash start and jump start times are checked against m_AnimationBaseTime, which counts up
	/// from 0 when the animation fade finishes.
	/// </summary>
	private readonly float TOROKKO_DASH_START_TIME = 1.75f;						//出発前の加速する開始時間
	private readonly float TOROKKO_DASH_TIME = 0.35f;							//出発前の加速する時間
	private readonly float TOROKKO_MOVE_UNIT_JUMP_SEC = 0.75f;					//キャラが降りてくる時間
	/// <summary>
	/// With TOROKKO_MOVE_UNIT_JUMP_SEC 0.75, the apex and the cart shake both fall at 0.75 × 0.7 =
	/// 0.525 seconds into each jump.
	/// </summary>
	private readonly float DOWN_START_RATE = 0.7f;								//キャラが降りるあのアニメーション開始時間(絶対値JumpTimeに対して)
	private readonly float TOROKKO_MOVE_BRAKE_END_POS = 0.0f;					//トロッコが停止する位置
	private readonly float TOROKKO_MOVE_LAST_POS = 1000.0f;						//加速してから終了する位置
	private readonly float TOROKKO_MOVE_END_WAIT_TIME = 0.3f;					//トロッコを加速して終了位置に行った後から、トロッコ降りる演出までの待機時間
	private readonly float TOROKKO_MOVE_BASE_TOP = 300.0f;						//キャラクターの最高到達位置の用のベース
	private readonly float UNIT_ANIM_SPEED_RATE = 2.4f;							//演出に使うアニメーションの再生スピード
	/// <summary>
	/// Units 0 and 1 leave together at 0.25 seconds, and units 2 and 3 leave together at 0.5
	/// seconds.
	/// </summary>
	private readonly float HUNTER_JUMP_TIME_01 = 0.25f;
	private readonly float HUNTER_JUMP_TIME_02 = 0.25f;
	private readonly float HUNTER_JUMP_TIME_03 = 0.5f;
	private readonly float HUNTER_JUMP_TIME_04 = 0.5f;

	/// <summary>
	/// Root of the animation. Its z minus 200 becomes the z of every member unit root while the
	/// animation runs.
	/// </summary>
	[SerializeField] private GameObject m_ObjTorokkoAnimationRoot;
	[SerializeField] private AppealTorokko m_AppealTorokko;
	[SerializeField] private FadeView m_AnimationFadeBg;
	[SerializeField] private GameObject m_ObjAnimationTapGuard;

	/// <summary>
	/// True from StartTorokkoGoAnimation until EndTorokkoAnimation. It blocks the back button and
	/// UI refreshes, and puts off the battle, room-create and error branches of CheckBattleStatus.
	/// </summary>
	protected bool m_IsTorokkoAnimation = false;
	/// <summary>
	/// OnUpdate runs GoAnimationUpdate only while this is true. The animation fade's completion
	/// callback sets it.
	/// </summary>
	private bool m_IsAnimationFadeEnd = false;

    /// <summary>
    /// m_InTorokkoCount goes up when a jump starts and m_InTorokkoEndCount when one lands. Both are
    /// reset in StartPlayTorokkoAnimation.
    /// </summary>
    private int m_InTorokkoCount = 0;
	private int m_InTorokkoEndCount = 0;
	/// <summary>
	/// Clock for the whole animation. Only GoAnimationUpdate advances it, so the brake, jump and
	/// dash coroutines, which time themselves with it, stand still whenever GoAnimationUpdate is
	/// not running.
	/// </summary>
	private float m_AnimationBaseTime = 0.0f;

	/// <summary>
	/// One-shot triggers for GoAnimationUpdate. Each stage starts once, when the clock passes its
	/// time, and its flag stays set until the next animation.
	/// </summary>
	private enum eAnimationFlags
	{
		TorokkoStart,
		PlayerOneJump,
		PlayerTwoJump,
		PlayerThreeJump,
		PlayerFourJump,
		TorokkoDash,
		Num,
	}

	private bool[] m_IsAnimationFlags = new bool[(int)eAnimationFlags.Num];

	//=================================================================================

	public override void OnAwake() 
	{
		// Kept so the polling handlers can check whether the screen object has been destroyed
		// before touching anything.
		mGroupingMenuObject = base.gameObject;
		m_IsResLoad = false;
		m_IsBgResLoad = false;
        m_IsConnectingAPI = false;
        mIsTranslating = false;
		isReleaseAllExecuted=false;

        // Both role button groups start hidden until SetBottomButtons picks one from the first
        // response.
        m_RootLeaderButtons.gameObject.SetActive(false);
        m_RootMemberButton.gameObject.SetActive(false);
    }

	public override void OnStart()
    {
		MenuManager.CloseTapGuard();

		// With the last time at 0, the interval check passes as soon as the clock is at least
		// INTERVAL_POLLING, so the first poll is normally queued right away and asks for fast
		// polling.
		mPollingExecFlag = false;
        mLastPollingExecTime = 0.0f;
        mIsFastPollingFlag = true;
        CheckExecPolling();
		// The screen to return to, if the previous screen provided one. Otherwise it stays
		// BattleModeSelectMenu.
		object backMenuData = SceneControlManager.Instance.GetTransferData("KEY_GROUPING_BACKMENU");
		if (backMenuData != null) 
		{
			m_ePrevBackMenu = (eScreenId)backMenuData;
		}

		// When the back menu is BattleFrontTopMenu, OpenUnitSelectPopup casts this to
		// BattleFrontTransferData.
		m_BattleFrontTranferData = SceneControlManager.Instance.GetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA);

		// Children of m_RootMemberList end up ordered as: left spacer, items 0 and 1, middle
		// spacer, items 2 and 3, right spacer. This puts each player's two units on their own
		// side.
		m_SpaceLeftObject = GameObject.Instantiate(m_PrefabSpaceLRObject);
		m_SpaceLeftObject.transform.AttachParent (m_RootMemberList);

        for (int i = 0; i < MEMBER_MAX_COUNT; ++i)
        {
            // The middle spacer goes in before item 2, between the two player slots.
            if (i == 2)
            {
				m_SpaceObject = GameObject.Instantiate (m_PrefabSpaceObject);
				m_SpaceObject.transform.AttachParent (m_RootMemberList);
            }

            TeamMemberListItem memberListItem = Instantiate(m_PrefabTeamMemberListItem, m_RootMemberList);
            memberListItem.RootUnit.SetPos(MEMBERITEM_UNIT_POS);
			memberListItem.RootUnit.SetScale(MEMBERITEM_UNIT_SCALE);
            mMemberItemList.Add(memberListItem);
            memberListItem.gameObject.SetActive(false);
        }

		m_SpaceRightObject = GameObject.Instantiate (m_PrefabSpaceLRObject);
		m_SpaceRightObject.transform.AttachParent (m_RootMemberList);

        // The templates are live scene objects, so they are hidden only after all the copies have
        // been made.
        m_PrefabTeamMemberListItem.gameObject.SetActive(false);
        m_PrefabSpaceObject.SetActive(false);
        m_PrefabSpaceLRObject.SetActive(false);

		InitChat();
		//選択ユニットID初期化
		for (int i = 0; i < SELECT_MAX; ++i)
		{
			// Placeholder -1 entries until the player's units become known.
			m_SelectUnitIds.Add(-1);
		}

		//左下の戻るボタンのテキストを設定
		m_BtnBackText.text = TextGetter.Get( "Grouping_ReturnBack_UnitSelect" );
		//フレンド依頼のテキストを設定
		if( m_BtnOfferFriendText != null )
			m_BtnOfferFriendText.text = TextGetter.Get( "Grouping_Offer10" );
		//中立の声かけのテキストを設定
		if( m_BtnOfferPublicText != null )
			m_BtnOfferPublicText.text = TextGetter.Get( "Grouping_Offer11" );
		//声かけをしないのテキストを設定
		if( m_BtnOfferNoneText != null )
			m_BtnOfferNoneText.text = TextGetter.Get( "Grouping_Offer12" );
		//声かけのテキストを設定
		m_OfferText.text = TextGetter.Get( "Grouping_Offer"	);
		//チームHPのテキストを設定
		m_TeamHpText.text = TextGetter.Get( "Grouping_TeamHp" );	
		// No NPC is assumed until a parse reports one.
		m_NpcState = eNpcApiPostState.NoNpc;	

		//ユニットアイコン
		m_UserIconRes = new IconResource(14u, this, null, base.gameObject);
		//ダンジョンテロップ
		m_DungeonResource = new IconResource(eAssetType.DungeonAtlas, this, OnLoadedDungeonResource, null, base.gameObject);
	}

	public override void OnUpdate() 
	{
		// While an error alert is open, no poll is queued and status changes are not acted on.
		// ConnectAPIs below still runs, so requests already queued are sent.
		if (IsPause() == false) 
		{
			CheckExecPolling();
			CheckBattleStatus();
		}
		//選択ユニット詳細連続操作防止
		if (isDetailOpend) 
		{
			// Stops two taps in quick succession from opening the unit detail twice. Example: the
			// counter goes past 0.5 after about half a second of frames, then resets.
			m_ResetTime += TimeManager.deltaTime;
			if (m_ResetTime > 0.5f) 
			{
				m_ResetTime = 0.0f;
				isDetailOpend = false;
			}
		}

		// Sends at most one queued request per frame, and only when no request is in flight.
		ConnectAPIs();
		if (m_IsAnimationFadeEnd)
		{
			GoAnimationUpdate();
		}
	}

	void OnDestroy() 
	{
		// Releases the icon and dungeon resources first. The remaining cleanup depends on whether
		// a forced release already happened.
		Release();

		if (isReleaseAllExecuted == false)
		{
			if (m_Res != null)
			{
            	m_Res.Release();
				m_Res=null;
			}
			if (m_BgRes != null)
			{
                m_BgRes.Release();
				m_BgRes=null;
			}			
		}

		// Load callbacks still pending will not find their key and will release their bundle
		// themselves.
		mUnitModelResourceDict.Clear();
		// Releases each model bundle recorded by GetCharaModel and clears the entry.
		for (int i = 0, count = m_LoadAssetBundleNameList.Count; i < count ; ++i) 
		{
			if (string.IsNullOrEmpty(m_LoadAssetBundleNameList[i])) { continue; }
			TorokkoResource.Release(m_LoadAssetBundleNameList[i]);
			m_LoadAssetBundleNameList[i] = null;
		}
		DestroyChatCallback();
	}

	//=================================================================================
	// 初期化
	public override void InitializeEnable() 
	{
		base.InitializeEnable();
	}

    //=================================================================================
    // 破棄

	/** 全解放状態で発動<BaseMenu> */
	public override void ReadyNextScene() {
		// Forces a release of every resource and records that, so OnDestroy skips releasing m_Res
		// and m_BgRes again. The menu background goes back to 0.
		ResourceManager.AllReleaseForce();
		isReleaseAllExecuted=true;
		MenuManager.SetBackground(0);
		base.ReadyNextScene();
	}
	/** 全解放状態で発動<BaseMenu> */
	protected override void CompleteScreenOutHandler(OnComplete _callback) {
		// Same forced release as ReadyNextScene, for the screen-out path.
		ResourceManager.AllReleaseForce();
		isReleaseAllExecuted=true;
		MenuManager.SetBackground(0);
		base.CompleteScreenOutHandler(_callback);
	}

    //----------------------------------------------------------------------
    /// メニューの状態の確認
    //
    private void CheckBattleStatus()
    {
		// Skipped while a scene transition is animating. The change is then picked up on a later
		// frame, because mPrevStatus is not updated.
		if (mGroupingData != null && !SceneControlManager.isAnimating)
		{
			eBattleStatus status = mGroupingData.Status;
			if (mPrevStatus != status)
			{
				// Each branch first handles the visual part and then the state change, unless the
				// cart animation has started; in that case EndTorokkoAnimation runs the same
				// branch later.
				switch (status)
				{
				// With no tips open, the cart animation starts and sets m_IsTorokkoAnimation, so
				// the room-create call below is skipped until the animation ends. With tips open,
				// no animation runs and the room is created at once.
				case eBattleStatus.QuestReady:
					if (MenuManager.TipsIsOpen() == false) 
					{
						if (m_IsTorokkoAnimation == false)
						{
                            SingletonMonoBehaviour<MenuManager>.Instance.CloseAllDialog();
							SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu().IsAbleOpenButton = false;
							StartTorokkoGoAnimation();
						}
					}
					// Runs only when no animation was started above or earlier.
					if (m_IsTorokkoAnimation == false) 
					{
						QuestReadyRoomCreate(status);

					}
					break;
                case eBattleStatus.QuestRoomCreate:
                    if (MenuManager.TipsIsOpen() == false)
                    {
                        if (m_IsTorokkoAnimation == false)
                        {
                            SingletonMonoBehaviour<MenuManager>.Instance.CloseAllDialog();
							SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu().IsAbleOpenButton = false;
							StartTorokkoGoAnimation();
						}
					}
					if (m_IsTorokkoAnimation == false) 
					{
						QuestReadyRoomCreate(status);
					}
                    break;
                // Battle states close dialogs and open the fade with tips before StartBattle.
                // During the animation both steps are left to EndTorokkoAnimation.
                case eBattleStatus.Quest:
				case eBattleStatus.QuestEntry:
					if (MenuManager.TipsIsOpen() == false) 
					{
						if (m_IsTorokkoAnimation == false)
						{
                            SingletonMonoBehaviour<MenuManager>.Instance.CloseAllDialog();
                            OpenFade();
						}
					}
					if (m_IsTorokkoAnimation == false) 
					{
						StartBattle();
					}
					break;
				// Quest end goes to the result screen even while the cart animation runs. The
				// dialog close, chat button and fade steps happen only when no tips are open.
				case eBattleStatus.QuestEnd:
					if( MenuManager.TipsIsOpen() == false )
					{
                        SingletonMonoBehaviour<MenuManager>.Instance.CloseAllDialog();
						SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu().IsAbleOpenButton = true;
						OpenFade();
					}
					GoResult();
					break;
				default:
					// A drop from QuestReady back to another status, outside the animation, means
					// the start failed. When the popup closes, a known NPC whose post is not in
					// flight is set up to post again from a zero timer.
					if (m_IsTorokkoAnimation == false && mPrevStatus == eBattleStatus.QuestReady)
					{
						OpenErrorPopup(TextGetter.Get("Popup_GroupingBattleStartError"), TextGetter.Get("Popup_Ok"), () => 
						{
							CloseFade();
							if( m_NpcState != eNpcApiPostState.NoNpc && m_NpcState != eNpcApiPostState.NowApiPost )
							{
								m_NpcState = eNpcApiPostState.PostTimeUpdate;
								m_NpcApiPostTime = 0.0f;
							}
						});
					}
					// Tips left open while no status had been seen yet are closed when the first
					// real status arrives.
					if( mPrevStatus == eBattleStatus.None && MenuManager.TipsIsOpen() )
					{
						MenuManager.CloseTips();
					}					
					break;
				}
				// Recorded after every change so the same status does not trigger a branch again.
				mPrevStatus = status;
			}
		}
    }

	//ダンジョン名セット
	protected virtual void SetDungeonName(string name)
	{
		// Tutorial maps get the smaller font and wider negative spacing; all other maps get the
		// normal pair.
		var isTutorial = TorokkoUtil.IsTutorialMap(MapId);

		if (isTutorial)
		{
			m_DungeonName.fontSize = TRAINING_BATTLE_FONT_SIZE;
            m_CourseTextSpacing.spacing	= TRAINING_BATTLE_SPEACING;
		}
		else
		{
			m_DungeonName.fontSize = NORMAL_BATTLE_FONT_SIZE;
            m_CourseTextSpacing.spacing	= NORMAL_BATTLE_SPEACING;	
        }

		
		m_DungeonName.text = name;
	}

    //----------------------------------------------------------------------
    /// クエストに出る用のルームを作るAPIを叩く
    //
    protected abstract NetworkAPI_BaseTeamSetReadyFlag GetBattleReadyApi();

    /** バトル開始時の処理 */
    protected abstract void OnBattleStart(BaseGroupingData baseGroupingData);

    /** ポーリング用のAPIを返す */
    protected abstract NetworkAPI_BaseTeamInfo GetPollingApi();

    /** 個人で抜ける処理 */
    public abstract void OnPersonalLeave();

    /** レスポンスからグルーピング情報を作る */
    protected abstract BaseGroupingData GetGroupingData(Dictionary<string, object> data);

    //----------------------------------------------------------------------
    /// クエストに出る用のルームを作るAPIを叩く
    //
    virtual protected void QuestReadyRoomCreate(eBattleStatus status)
    {
        // Only the leader starts the battle here. Other members stay until polling reports a
        // battle status.
        if (mGroupingData.LeaderUserId == PlayerManager.UserId)
        {
            StartBattle();
        }
    }

	//----------------------------------------------------------------------
	/// クエストに出る用のルームを作るAPIを叩く
	//
	private void OnClickUnit( bool isLoading, TeamMemberData _data )
    {
		//同一IsReadyKind内にある場合は成功
		if (isDetailOpend == false && this.GroupingData.IsReadyKind[ (_data.No - 1) / 2 ] >= 1)
		{
			// The player slot is (No - 1) / 2, so units 1 and 2 are slot 0 and units 3 and 4 are
			// slot 1. The detail opens only when that slot's ready kind is at least 1 and the
			// cooldown flag is clear.
			isDetailOpend = true;
			ShowUnitDetail(_data.UserUnitData, (uint)_data.userId, _data.userName, false, isLoading);
		}
    }

    //-----------------------------------------------------------------
    // backキーが押された場合
    //
	public override void OnClickBack()
	{
		// The back key is ignored during the cart animation.
		if( m_IsTorokkoAnimation )
		{
			return;
		}

        base.OnClickBack();
    }

    //----------------------------------------------------------------------
    /// クエストに出る用のルームを作るAPIを叩く
    //
    public void OnClickBattleReady()
    {
        // A player already marked OK is taken to be cancelling and hears the cancel sound. In both
        // cases the request is sent with mGroupingData.IAmReady as it is.
        bool isCancel = mGroupingData.IAmReadyKind == (int)eReadyKind.OK;
        if (isCancel) { TorokkoSound.PlayCancelSe(); }
        else 
		{ 
			TorokkoSound.PlaySubmitSe(); 
			// During a guided tutorial, the tutorial overlays are cleared when the player
			// confirms.
			if (TutorialController.Instance.IsTutorial && !TutorialController.Instance.IsTutorialFreePlay)
			{
				TutorialController.Instance.ClearAllShowingObject();
			}
		}
        BattleReadyApi();
    }
    //----------------------------------------------------------------------
    /// フレンド申請押された時
    //
	public void OnFriendRequest(UInt64 userId ,string userName)
    {
        FriendRequestAPI(userId, userName);
    }

    //----------------------------------------------------------------------
    /// クローズを押された時
    //
    public virtual void OnClickClose()
    {
        OnClickPersonalLeave();
    }

    /** ユニットを選択完了時 */
	protected virtual void OnSelectUnit()
    {
        // Undoes what FadeOutCheck did when it opened the popup: polling starts again and member
        // animations resume.
        isPopupOpend = false;
        SetPollingEnable(true);
        m_SelectPopupView = null;

		//アニメを再開
		for (int i = 0; i < mMemberItemList.Count; ++i)
		{
			mMemberItemList[i].ResumeAnimation();
		} 
    }

    //----------------------------------------------------------------------
    /// ユニットを選択するポップアップを開く
    //
    protected virtual void OpenUnitSelectPopup(Action onShow = null )
    {
        //左下の戻るボタンのテキストを設定
        string _btnBackText = string.Empty;
        // The back-button label depends on the screen the player came from. Arena and dungeon
        // battle use fixed literals instead of TextGetter keys, and unknown screens leave it
        // empty.
        switch (m_ePrevBackMenu)
        {
        case eScreenId.DungeonListMenu:
            _btnBackText = TextGetter.Get("Grouping_ReturnBack_CourseSelect");
            break;
		case eScreenId.BattleFrontTopMenu:
			// Expects m_BattleFrontTranferData to hold a BattleFrontTransferData whenever the back
			// menu is BattleFrontTopMenu.
			if( ( (BattleFrontTopMenu.BattleFrontTransferData)m_BattleFrontTranferData ).m_eTransMenu == eBattleFrontMenu.BattleCampaign )
			{
				_btnBackText = TextGetter.Get("Grouping_ReturnBack_BattleCampaign");
			}
			else if( ( (BattleFrontTopMenu.BattleFrontTransferData)m_BattleFrontTranferData ).m_eTransMenu == eBattleFrontMenu.GuildCompetition )
			{
				_btnBackText = TextGetter.Get("Grouping_ReturnBack_GuildCompetition");
			}
			else if( ( (BattleFrontTopMenu.BattleFrontTransferData)m_BattleFrontTranferData ).m_eTransMenu == eBattleFrontMenu.PromotionExam )
			{
				_btnBackText = TextGetter.Get("Grouping_ReturnBack_PromotionExam");
			}
			else
			{
            	_btnBackText = TextGetter.Get("Grouping_ReturnBack_BattleFrontTop");
			}
            break;
        case eScreenId.BattleCampaignMenu:
            _btnBackText = TextGetter.Get("Grouping_ReturnBack_BattleCampaign");
            break;
        case eScreenId.BattleArenaMenu:
            _btnBackText = "バトルアリーナメニューに戻る";
			break;
		case eScreenId.DungeonBattleMenu:
			_btnBackText = "ダンジョンバトルメニューに戻る";
			break;
		default:
            break;
        }

        // The popup gets the current selection, the grouping data and OnSelectUnit / OnClickClose
        // as callbacks. onShow runs once the dialog is shown and is used to close the entry fade.
        m_SelectPopupView = MenuManager.OpenPopup<UnitListView>(
            (UnitListView view) => { view.Init(m_SelectUnitIds, mGroupingData, OnSelectUnit, 
				OnClickClose, this, TorokkoUtil.IsTutorialMap(mGroupingData.MapId), _btnBackText, this.MasterMapData.limitedKinds ); },
            Vector3.zero, 0.9f, MenuManager.eAnimType.FadeOnly, null,
			(Dialog d) => { if (onShow != null) { onShow(); }}
        );
    }

    //----------------------------------------------------------------------
    /// 個人で抜ける押された時
    //
    public void OnClickPersonalLeave()
    {
        // Leaving is confirmed first; only Yes calls the subclass's OnPersonalLeave.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Popup_Head_PersonalLeaveConfirm"),
            TextGetter.Get("Popup_PersonalLeaveConfirm"),
            TextGetter.Get("Popup_Yes"), (AlertDialog alert, AlertDialog.eButton which) =>
            {
                alert.Dismiss();
                OnPersonalLeave();
            },
            TextGetter.Get("Popup_No"), (AlertDialog alert, AlertDialog.eButton which) =>
            {
                alert.Dismiss();
            }, null, null);
    }

	/**招き中ボタン押下時 */
	public void OnClickAnimationSkip()
	{

	}

	//ユーザー情報確認用
	/**左の人を押した時**/
	public void OnClickLeftUserInfo()
	{
		// The left panel belongs to member 0. A missing list, a null entry or user id 0 plays the
		// cancel sound instead of opening the profile.
		if (mGroupingData == null || mGroupingData.MemberList.Count <= 0 || mGroupingData.MemberList[0] == null || mGroupingData.MemberList[0].userId <= 0 ) 
		{ 
			TorokkoSound.PlayCancelSe(); 
			return; 
		}
		TorokkoSound.PlaySubmitSe();
		TeamMemberData member = mGroupingData.MemberList[0];
		MenuManager.OpenPopup<UserDetailView>(
			v => { v.Initialize(member.userId, false, UserDetailView.eUserDetailType.Information, null); },
			Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, null, null
		);
	}

	/**右の人を押した時**/
	public void OnClickRightUserInfo()
	{
		// The right panel is the first unit of the second slot: with 4 units the index is 2, with
		// 2 units it is 1.
		int rightIndex = this.MaxUnitCount / 2;
		if (mGroupingData == null || mGroupingData.MemberList.Count <= rightIndex || mGroupingData.MemberList[rightIndex] == null || mGroupingData.MemberList[rightIndex].userId <= 0 ) 
		{ 
			TorokkoSound.PlayCancelSe(); 
			return; 
		}
		TorokkoSound.PlaySubmitSe();
		TeamMemberData member = mGroupingData.MemberList[rightIndex];
		MenuManager.OpenPopup<UserDetailView>(
			v => { v.Initialize(member.userId, false, UserDetailView.eUserDetailType.Information, null); },	
			Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, null, null
		);
	}


    //----------------------------------------------------------------------
    /// メインメニューへ戻る
    //
    protected void GoBackMain()
    {
        // Marks the screen as leaving, so polling stops, before the transfer data is cleared.
        mIsTranslating = true;
        DelTransferData();
        ScreenBack(eScreenId.MainMenu, true);
    }

    //----------------------------------------------------------------------
    void GoResult()
    {
        // Leaving stops polling. The chat channel is cleared and the transfer keys removed before
        // the fade-out.
        mIsTranslating = true;
        m_ChatMenu.Clear(eChatKind);
        DelTransferData();

        // Only these two subclasses set a battle mode for the result screen; any other subclass
        // leaves it unset.
        if (this is GroupingMenu)
        {
            SceneControlManager.Instance.SetTransferData("KEY_BATTLE_MODE", eBattleKind.NormalBattle);
        }
        else if (this is FreeBattleGroupingMenu)
        {
            SceneControlManager.Instance.SetTransferData("KEY_BATTLE_MODE", eBattleKind.FreeBattle);
        }

        // The screen change runs from the callback of the 0.5-second fade.
        MenuManager.OpenFadeView(
            () => { ScreenTransitions(eScreenId.BattleResultMenu, true, false); },
            0.5f, true
        );
    }

    //----------------------------------------------------------------------
    virtual protected void GoBattle()
    {
        mIsTranslating = true;

		// Subclasses other than these two get NoneBattle. GroupingMenu takes the kind from the map
		// master, or NormalBattle if the map is not found.
		eBattleKind battleKind = eBattleKind.NoneBattle;

        if (this is GroupingMenu)
        {
			var masterMap = MasterBase<MasterMap, MasterMap.MasterMapData>.Get(MapId.ToString());

			if ( masterMap == null ) 
			{ 
				battleKind = eBattleKind.NormalBattle;
			} 
			else 
			{ 
				battleKind = (eBattleKind)masterMap.battleKind; 
			}
        }
		else if (this is FreeBattleGroupingMenu)
        {
            battleKind = eBattleKind.FreeBattle;
        }

        // Team, user and map IDs go to the battle screen under the KEY_BATTLE_DATA transfer key.
        var data = new BattleData()
                       .SetBattleKind(battleKind)
                       .SetTeamId(mGroupingData.TeamId)
                       .SetUserId(PlayerManager.UserId)
                       .SetMapId(MapId);
        SceneControlManager.Instance.SetTransferData("KEY_BATTLE_DATA", data);

        ScreenTransitions(eScreenId.BattleMenu, true, false);
    }

    /** 準備OK・準備Cancel のAPIを叩く */
    private void BattleReadyApi()
    {
        // The tap guard stays up until the response arrives. Setting mPollingExecFlag keeps polls
        // out of the queue meanwhile.
        MenuManager.OpenTapGuard(0, false, null);
        mPollingExecFlag = true;
        // Queued rather than sent directly, so it never overlaps a poll already in flight.
        m_QuAPICallbacks.Enqueue(() =>
        {
            var api = GetBattleReadyApi();
            api.Run(mGroupingData.IAmReady, OnSuccessBattleReady, OnErrorBattleRead);
        });
    }

    private void OnSuccessBattleReady(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        // The ready response has the same shape as a poll and is parsed the same way. The polling
        // interval then restarts from now.
        OnParseGroupingData(api.responce.GetResult());
        mLastPollingExecTime = TimeManager.realtimeSinceStartup;
        mPollingExecFlag = false;
        SetConnectingEnable(false);
    }


	/** クエスト受注可能レベルを超えた時などの処理*/
    virtual protected void OnErrorBattleRead(NetworkAPI_Base api)
    {
        
		// After the popup, codes meaning the team or room is gone lead back to the previous
		// screen. Other codes only clear the flags so polling resumes.
		OpenErrorPopup(api, () =>
		{
			if (ServerErrorScreenBack(api))
			{
				GoBackPrevScreen();
			}
			else
			{
				mLastPollingExecTime = TimeManager.realtimeSinceStartup;
				mPollingExecFlag = false;
				SetConnectingEnable(false);
			}
		});
    }

    //----------------------------------------------------------------------
    /// フレンド申請
    //
    private void FriendRequestAPI(UInt64 _userId, String _userName)
    {
		// Uses a 0.5 tap guard and does not touch mPollingExecFlag, so a poll can be queued behind
		// it.
		MenuManager.OpenTapGuard(0.5f, false, null);
        m_QuAPICallbacks.Enqueue(() =>
        {
			
            NetworkAPI_FriendRequest api = new NetworkAPI_FriendRequest();
			// On success the guard closes and a confirmation shows the user's name in the
			// formatted message. Failures use the same team-gone check as the other requests.
			api.Run(_userId, (NetworkAPI_Base resApi) =>
                {
					MenuManager.CloseTapGuard();
					
					SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
						TextGetter.Get("Guild_UserDetail_FriendRequestPopup_Title"), 
						string.Format( TextGetter.Get("Guild_UserDetail_FriendRequestPopup_Message_Success"), _userName ),
						TextGetter.Get("Popup_Ok"), (AlertDialog alert, AlertDialog.eButton which) => { alert.Dismiss(); }, null);
					
					SetConnectingEnable(false);
				},
            	(NetworkAPI_Base ret) =>
                {
					OpenErrorPopup(ret,() =>
	                    {
	                        if (ServerErrorScreenBack(api))
	                        {
	                            GoBackPrevScreen();
	                        }
	                        else
	                        {
	                            SetConnectingEnable(false);
	                        }
	                    });
                }
                    );
        });
    }


	/** クエストに出る用のルームを作るAPIを叩く */
	protected void PostSetNpcReadyFlag()
	{
		// Same queue and polling block as the ready request, but no tap guard is opened here.
		mPollingExecFlag = true;
		m_NpcState = eNpcApiPostState.NowApiPost;
		m_QuAPICallbacks.Enqueue(() =>
		                         {
			NetworkAPI_SetNpcReadyFlag api = new NetworkAPI_SetNpcReadyFlag();
            api.Run(true, OnSuccessNpcBattleReady, OnErrorNpcBattleReady);
		});
	}
	
	/// <summary>
	/// A successful NPC post is parsed like a poll and marks the NPC as done.
	/// </summary>
	private void OnSuccessNpcBattleReady(NetworkAPI_Base api)
	{
		MenuManager.CloseTapGuard();
		m_NpcState = eNpcApiPostState.ApiSuccess;
		OnParseGroupingData(api.responce.GetResult());
		mLastPollingExecTime = TimeManager.realtimeSinceStartup;
		mPollingExecFlag = false;
		SetConnectingEnable(false);
	}
	
	private void OnErrorNpcBattleReady(NetworkAPI_Base api)
	{
		//対処しようがないので、このAPI成功トライのシーケンスを打ち切る
		if( api.GetResCode() == (int)ResponseData.eApiResponseCode.BattleMentenance )
		{
			// Maintenance cannot be recovered from, so the state moves to ApiStop only after the
			// popup closes.
			OpenErrorPopup(api, () => { 
									m_NpcState = eNpcApiPostState.ApiStop; 
									m_NpcApiPostTime = 0.0f;
								} );
		}
		else
		{
			// Any other failure goes straight back to PostTimeUpdate with a zero timer, without a
			// popup.
			m_NpcState = eNpcApiPostState.PostTimeUpdate;
			m_NpcApiPostTime = 0.0f;
		}
		// In both cases the polling flags are cleared at once, without waiting for a popup.
		mLastPollingExecTime = TimeManager.realtimeSinceStartup;
		mPollingExecFlag = false;
		SetConnectingEnable(false);
	}	

    private void StartBattle()
    {
		// The subclass hook runs before the transition data is built. The tap guard is closed
		// after the screen change has been requested.
		OnBattleStart( mGroupingData );
        GoBattle();
		MenuManager.CloseTapGuard();
    }

    /** キューに貯まったAPIを処理する */
    private void ConnectAPIs()
    {
        // Only one request is in flight at a time. The flag is cleared by the handler of the
        // request being sent.
        if (m_IsConnectingAPI) { return; }
        if (m_QuAPICallbacks.Count > 0)
        {
            Action callback = m_QuAPICallbacks.Dequeue();
            // A null action is removed from the queue without marking a connection, and the next
            // one waits for the next frame.
            if (callback != null)
            {
                SetConnectingEnable(true);
                callback();
            }
        }
    }

    /** HTTP通信にて継続的に行うAPI処理のチェック */
    private void CheckExecPolling()
    {
        // A poll is queued only when polling is on, the screen is not leaving, and no poll is
        // already waiting.
        if (mPollingEnable == false) { return; }
        if (mIsTranslating) { return; }
        if (mPollingExecFlag) { return; }
        float currentTime = TimeManager.realtimeSinceStartup;
        // Example: last response at 10.0 seconds; at 11.5 the difference is 1.5, less than 2, so
        // nothing happens; at 12.0 a poll is queued.
        if (currentTime - mLastPollingExecTime < INTERVAL_POLLING) { return; }
        ConnectPollingApi();
    }

    /** キューに貯めるHTTP通信にて行うAPI処理 */
    private void ConnectPollingApi()
    {
        // The flag is set when the poll is queued, not when it is sent, so a request queued ahead
        // of it cannot lead to a second poll.
        mPollingExecFlag = true;
        m_QuAPICallbacks.Enqueue(() =>
            {
                var api = GetPollingApi();
                api.Run(mIsFastPollingFlag, OnSuccessPollingApi, OnErrorPollingApi);
            });
    }

    /// <summary>
    /// Returning early leaves m_IsConnectingAPI and mPollingExecFlag set, so no further queued
    /// request or poll starts on this screen.
    /// </summary>
    private void OnSuccessPollingApi(NetworkAPI_Base api)
    {
		//バトルグルーピング画面が存在しているか
		if (mGroupingMenuObject == null) return;
		//画面遷移中か
		if (mIsTranslating) return;

        var data = api.responce.GetResult();
        OnParseGroupingData(data);
        mLastPollingExecTime = TimeManager.realtimeSinceStartup;
        mPollingExecFlag = false;
        SetConnectingEnable(false);
        // Only the very first successful poll uses the fast mode.
        mIsFastPollingFlag = false;
    }

    /** HTTP通信よるポーリングAPIへの応答が失敗した時の処理 */
    virtual protected void OnErrorPollingApi(NetworkAPI_Base api)
    {
		//バトルグルーピング画面が存在しているか
		if (mGroupingMenuObject == null) return;
		//画面遷移中か
		if (mIsTranslating) return;

        // Polling is switched off while a popup may be showing, and prevPollingEnable is restored
        // later.
        mLastPollingExecTime = TimeManager.realtimeSinceStartup;
        mPollingExecFlag = false;
        bool prevPollingEnable = PollingEnable;
        SetPollingEnable(false);
		// A server error after the first successful poll is handled quietly: tips close and
		// polling resumes. Any other error, or any error on the first poll, shows a popup.
		if( api.GetResCode() != (int)ResponseData.eApiResponseCode.ServerError || mIsFastPollingFlag == true )
		{
			OpenErrorPopup(api, () =>
			                {
			                    // Team-gone codes close the tips and go back to the previous
			                    // screen.
			                    if (ServerErrorScreenBack(api))
			                    {
			                        MenuManager.CloseTips();
			                        GoBackPrevScreen();
			                    }
								else if( api.responce.HttpStatus == 999 )
								{
									// An HTTP status of 999 only restores polling.
									SetPollingEnable(prevPollingEnable);
								}
			                    else
			                    {
			                        MenuManager.CloseTips();
									// Other errors on the first poll leave for the pre-main-menu
									// screen; later ones resume polling.
									if( mIsFastPollingFlag == true )
									{
										SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreMainMenuBack();
									}
									else
									{
										SetPollingEnable(prevPollingEnable);
									}
			                    }
			                });
		}
		else
		{
			MenuManager.CloseTips();
			SetPollingEnable(prevPollingEnable);
		}
        // The connection flag is cleared at once, so other queued requests continue while the
        // popup is open.
        SetConnectingEnable(false);
    }

	//クエストを挑みに行くときは仲間をグルーピングする用の画面遷移セットと伝達データを消す
	virtual public void GoBackPrevScreen()
	{
		DelTransferData();
	}

	/** api.failedCallback時にthis.ScreenBackするレスポンスコードかを判定する */
	protected bool ServerErrorScreenBack(NetworkAPI_Base api)
	{
		int resCode = api.GetResCode();
		return resCode == (int)ResponseData.eApiResponseCode.TeamNone ||
				resCode == (int)ResponseData.eApiResponseCode.TeamKickOut ||
				resCode == (int)ResponseData.eApiResponseCode.TeamDissolution ||
				resCode == (int)ResponseData.eApiResponseCode.MapExpired ||
				resCode == (int)ResponseData.eApiResponseCode.FreeBattleRoomAutoDissolution ||
				resCode == (int)ResponseData.eApiResponseCode.FreeBattleRoomNoneJoin ||
				resCode == (int)ResponseData.eApiResponseCode.FreeBattleRoomDissolution ||
				resCode == (int)ResponseData.eApiResponseCode.NonParticipationTreatment;
	}

    /// マルチプレイグルーピング情報でUIを更新する前処理
    protected void OnParseGroupingData(Dictionary<string, object> data)
    {
		// A result flag of 1 stops polling and goes straight to the result screen, skipping the
		// rest of the parse. Any exception here shows its message and aborts the parse.
		try {
        if (data.ContainsKey("battleResultFlag"))
        {
            bool isResult = DataGetter.GetDictData<byte>(data, "battleResultFlag") == 1;
            if (isResult)
            {
                SetPollingEnable(false);
                GoResult();
                return;
            }
        }
		} catch (Exception e) {
			OpenErrorPopup(e.Message, TextGetter.Get("Popup_Ok"), () => {
				return;
			});
			return;
		}
		try {

        // Captures the old ready states before the new data replaces them.
        if ( GroupingData != null ) { mPrevIsReadyKind = GroupingData.IsReadyKind; }

        // The chat group list is read only during fast polling, that is, from the first response.
        if (mIsFastPollingFlag == true && data.ContainsKey("chatGroupList")) { m_ChatMenu.SetChatGroupList(data, eChatKind); }

        mGroupingData = GetGroupingData(data);

		// The NPC state machine starts only when an NPC first appears. A response with id 0 resets
		// it to NoNpc from any state.
		m_NpcPlayerId = (uint)mGroupingData.NpcUserId;
		
		if (m_NpcPlayerId == 0)
		{
			m_NpcState = eNpcApiPostState.NoNpc;
		}
		else if (m_NpcState == eNpcApiPostState.NoNpc)
		{
			m_NpcState = eNpcApiPostState.PostTimeUpdate;
		}

        // The map master is looked up again on every parse, so the map ID may change between
        // responses.
        mMasterMapData = MasterBase<MasterMap, MasterMap.MasterMapData>.Get(mGroupingData.MapId.ToString());

        // Once the player is ready, the selection is rebuilt from the server's data. Example: a
        // player with two units in the list gets both of their user unit IDs, in list order, in
        // place of the -1 placeholders.
        if (mGroupingData.IAmReadyKind >= (int)eReadyKind.Ready) // マルチプレイ　もしくは　ソロプレイでクエスト開始可能な場合
        {
            m_SelectUnitIds.Clear();// 自分が選んでいたユニットIDをクリアする
            for (int i = 0; i < mGroupingData.MemberList.Count; ++i)
            {
                if (mGroupingData.MemberList[i].userId == SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId)
                {
                    m_SelectUnitIds.Add((Int64)mGroupingData.MemberList[i].UserUnitData.UserUnitId);
                }
            }
        }

        // The dungeon symbol is looked up only once, from the first map's dungeon kind.
        if (mDungeonSymbolData == null)
        {
            mDungeonSymbolData = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(mMasterMapData.dungeonKind.ToString());
        }

		//バトルモードタイトルの一度限りの設定
		if (string.IsNullOrEmpty (m_DungeonName.text)) 
		{
			// The title is set only while the name label is still empty, normally just on the
			// first parse.
			var battleKind = (eBattleKind)mMasterMapData.battleKind;
			switch(battleKind)
			{
				case eBattleKind.PromotionBattle:
				{
					// Promotion battles move the difficulty text to the front: with difficulty
					// text "D" and map name "M D", Replace gives "M " and the label becomes "D M
					// ".
					string diffcultyText = TextGetter.Get ("Common_Difficulty" + mMasterMapData.difficulty);					
					string mapNameWithoutDifficulty = mMasterMapData.mapName.Replace(diffcultyText,string.Empty);
					string dungeonName = string.Format( "{0} {1}", diffcultyText, mapNameWithoutDifficulty );
	            	SetDungeonName( dungeonName );
					break;
				}
				default:
					SetDungeonName( mMasterMapData.GetMapName() );
					break;
			}
		}

		//初回に一度だけ行う
		if (dungeonAtlas == null && m_IsResLoad == false ) 
		{
            // The guard keeps repeated parses from starting a second load. The callback clears it,
            // sets the title sprite, marks the atlas as loaded and asks FadeOutCheck whether the
            // fade can open.
            m_IsResLoad = true;
			LoadDungeonResource(mDungeonSymbolData.atlasName, () =>
            {
                dungeonAtlas = m_DungeonResource.LoadAtlas(mDungeonSymbolData.atlasName);
                m_DungeonTitle.Atlas = dungeonAtlas;
                m_DungeonTitle.SetSprite( string.Format(TorokkoConst.DUNGEON_TITLE_NAME, mDungeonSymbolData.dungeonKind), false );
				m_IsResLoad = false;
				mIsResloaded = true;
				FadeOutCheck();
            });
        }

        // The background loads once. The coroutine runs on the TorokkoManager singleton, so it
        // keeps going even if this menu is destroyed first.
        if( m_BgRes == null && m_IsBgResLoad == false )
        {
            //リソース読み込み
            m_IsBgResLoad = true;

            SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine (TorokkoResource.LoadDungeonBackground (mMasterMapData.dungeonKind, (ResourceObj res) => 
			{
				// Unity's null check for a destroyed object: a resource that arrives after the
				// menu is gone is released instead of used.
				if(this == null)
				{
					if( res != null )
					{
						res.Release();
					}
					return;
				}

				m_BgRes = res as ResourceTextures;
				// The background texture name is "bg" followed by the dungeon kind. If it is
				// missing, the current texture stays.
				Texture2D tex = m_BgRes.GetTexture( string.Format( "bg{0}", mMasterMapData.dungeonKind ) );
				if(tex != null)
				{
					m_Background.texture = tex;
				}
	            m_IsBgResLoad=false;
	            mIsBgloaded=true;
				FadeOutCheck();
			}));
        }
		SetGroupingInfo ();
		} catch (Exception e) {
			OpenErrorPopup(e.Message, TextGetter.Get("Popup_Ok"), () => {
				return;
			});
			return;
		}
    }

    private void SetGroupingInfo()
    {
		// Team data is passed on even during the cart animation, but nothing on screen is redrawn
		// until it ends.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetTeamData(mGroupingData);
		if (m_IsTorokkoAnimation)
		{
			return;
		}
        // Menu background 0 when there is no data or no map, otherwise the dungeon kind's
        // background.
        if (mGroupingData == null || mGroupingData.MapId == 0)
        {
			MenuManager.SetBackground(0);
        }
        else
        {
			MenuManager.SetBackground(mMasterMapData.dungeonKind);
        }
        // Buttons, then members, then the subclass hook. On the first call only, FadeOutCheck
        // follows; whichever of its three callers comes last opens the fade.
        SetBottomButtons();
        SetMembers();
        OnSetGroupingInfo();
		if (mIsFirstFadeOut)
		{
			mIsFirstFadeOut = false;
			FadeOutCheck();
		}
    }

    protected abstract void OnSetGroupingInfo();

    /// <summary>
    /// Solo maps show the solo buttons. In multiplayer the leader gets the leader set and everyone
    /// else the member set.
    /// </summary>
    private void SetBottomButtons()
    {
        //ソロプレイかマルチプレイか
        if (mMasterMapData.multiFlag == false)
        {
            m_RootSoloButtons.gameObject.SetActive(true);
            m_RootLeaderButtons.gameObject.SetActive(false);
            m_RootMemberButton.gameObject.SetActive(false);
        }
        else if (mGroupingData.LeaderUserId == PlayerManager.UserId)
        {
            m_RootSoloButtons.gameObject.SetActive(false);
            m_RootLeaderButtons.gameObject.SetActive(true);
            m_RootMemberButton.gameObject.SetActive(false);
        }
        else
        {
            m_RootSoloButtons.gameObject.SetActive(false);
            m_RootLeaderButtons.gameObject.SetActive(false);
            m_RootMemberButton.gameObject.SetActive(true);
        }        
    }

	protected void SetMembers()
	{
		int characterCount = 0;
		int spaceIndex = 0;
		var hpTotal = 0;
		var abilities = new List<MasterAbility.MasterAbilityData>();
        mUserIndexDict.Clear();

        // Walks every unit in MemberList; two consecutive units belong to one player slot. Example
        // with 4 units: indices 0 and 1 use slot 0, 2 and 3 use slot 1.
        for (; characterCount < MaxUnitCount; ++characterCount)
		{
            int isReadyKindIndex = characterCount / 2;

            var member = mGroupingData.MemberList[characterCount];

            // Dictionary登録
            if (mGroupingData.IsReadyKind[isReadyKindIndex] != 0)
            {
                // Empty slots (ready kind 0) are not entered, so their users do not appear in
                // mUserIndexDict.
                mUserIndexDict[member.userId] = isReadyKindIndex;
            }

            var item = mMemberItemList[characterCount];

			//あらゆるグルーピングメンバーで名前を伸ばす必要がある項目があるため別の方法www
			//PlayerBgのX軸を見て
			if (m_PlayerBgList[ isReadyKindIndex ].GetWidth () < USER_BG_SCALE_SIZE)
			{
				// Shrinks the name font when the slot's background is narrow.
				m_PlayerNameList[ isReadyKindIndex ].fontSize = USER_NAME_SMALL_FONT_SIZE;
			}

			m_PlayerNameList[ isReadyKindIndex ].gameObject.SetActive(true);
			m_PlayerStatusList[ isReadyKindIndex ].gameObject.SetActive(true);
			m_PlayerIconList [isReadyKindIndex].gameObject.SetActive(true);
			// Every member item is shown before its data is set, even in an empty slot, and then
			// filled with the slot's ready kind and a leader flag.
			item.gameObject.SetActive(true);		//文字品質最適化のため、isReadyはfalseでも置く(invisivleでInstantiateしているので置く)
			item.SetData(member, mGroupingData.IsReadyKind[isReadyKindIndex], 
                mGroupingData.LeaderUserId == member.userId, OnClickUnit, this);
			
			// Counts the units walked; after the loop it chooses the layout spacing.
			spaceIndex++;
			
			//マルチ時の扱い
			if( mMasterMapData.multiFlag || mMasterMapData.battleKind == 14 ) //チュートリアルもマルチ扱いなので、ユーザー情報出しておく
			{
				//ユーザ名
				m_PlayerRoot.gameObject.SetActive(true);
				
				//トレーニングで0000000000を乗せたまま、参加後にGroupingがMultiチェックが入っても、このIsReadyKindで0の場合は表示を空にする
				if( mGroupingData.IsReadyKind[isReadyKindIndex] == 0 )
				{
					m_PlayerNameList[ isReadyKindIndex ].text = string.Empty;
				}
				else
				{
					// In the multiplayer or battle-kind-14 branch, a filled slot shows the
					// member's name. Icon and badge data come from the same member entry.
					m_PlayerNameList[ isReadyKindIndex ].text = member.userName;
					m_PlayerNameList[ isReadyKindIndex ].gameObject.SetActive(true);
					// Only the first unit of each slot (even index) sets the player icon and the
					// relation icon, so each player's are set once.
					if( characterCount % 2 == 0 )
					{	//アイコン
						m_PlayerIconList[ isReadyKindIndex ].Initialize(MasterUserIcons.GetIconName(member.IconId), MasterUserIcons.GetAtlasName(), false, GetUserIconAtlas, null);
						//状態アイコン
						if( member.MemberKind == eMemberKind.Friend )
						{
							m_PlayerStatusIconList[ isReadyKindIndex ].gameObject.SetActive( true );
							
							// The relation icon's x is set to minus the name length in characters;
							// a 6-character name puts it at x = -6.
							m_PlayerStatusIconList[ isReadyKindIndex ].RectTransform.SetPosX( -member.userName.Length );
							m_PlayerStatusIconList[ isReadyKindIndex ].SetSprite( "icon_friend_FFDC48", false );	
	
						}
						else if( member.MemberKind == eMemberKind.Guild )
						{
							m_PlayerStatusIconList[ isReadyKindIndex ].gameObject.SetActive( true );
							
							m_PlayerStatusIconList[ isReadyKindIndex ].RectTransform.SetPosX( -member.userName.Length );
							m_PlayerStatusIconList[ isReadyKindIndex ].SetSprite( "icon_guild_3EDBFF", false );	
						}				
                        else if (member.MemberKind == eMemberKind.LineFriend)
                        {
                            m_PlayerStatusIconList[isReadyKindIndex].gameObject.SetActive(true);
                            m_PlayerStatusIconList[isReadyKindIndex].RectTransform.SetPosX(-member.userName.Length);
							m_PlayerStatusIconList[isReadyKindIndex].SetSprite("icon_LINE", false);


                        }
						else
						{
							// Members with no friend, guild or the third relation kind have no
							// relation icon.
							m_PlayerStatusIconList[ isReadyKindIndex ].gameObject.SetActive( false );
						}
					}
					//クラスバッジ
					m_PlayerClassList[ isReadyKindIndex ].Initialize( member.BadgeClass, member.BadgeRanking, false, ClassBadgeComponent.eOutlineType.None, true );
				}

				//ステータス
				//メンバーが0人の場合非表示
				//0準備中	1ユニット選択中	2準備完了
				if( mGroupingData.IsReadyKind[isReadyKindIndex] == 0 )
				{
					// Ready kind 0 clears the status and hides icon, badge and relation icon.
					// Kinds 1 and 2 get grey labels of their own. Any other value gets the
					// highlighted yellow label.
					m_PlayerStatusList[isReadyKindIndex].text = string.Empty;
					m_PlayerStatusList[ isReadyKindIndex ].color = new Color32(141, 141,141,255);
					m_PlayerIconList[ isReadyKindIndex ].gameObject.SetActive( false );
					m_PlayerClassList[ isReadyKindIndex ].gameObject.SetActive( false );
					m_PlayerStatusIconList[ isReadyKindIndex ].gameObject.SetActive( false );
				}
				else if( mGroupingData.IsReadyKind[isReadyKindIndex] == 1 )
				{
					m_PlayerStatusList[isReadyKindIndex].text = "ハンター選択中";
					m_PlayerStatusList[ isReadyKindIndex ].color = new Color32(141, 141,141,255);
				}
				else if( mGroupingData.IsReadyKind[isReadyKindIndex] == 2 )
				{
					m_PlayerStatusList[isReadyKindIndex].text = "準備中";
					m_PlayerStatusList[ isReadyKindIndex ].color = new Color32(141, 141,141,255);
				}
				else
				{
					m_PlayerStatusList[isReadyKindIndex].text = "準備完了";
					m_PlayerStatusList[ isReadyKindIndex ].color = new Color32(255, 243,128,255);
				}
			}
			else
			{
				//ユーザデータを入れているだけで、実際にはソロ専用メンバー一覧演出になる
				m_PlayerClassList[ isReadyKindIndex ].gameObject.SetActive( true );
				// Solo maps keep the badge visible but blank the name and status labels and hide
				// the player info root.
				m_PlayerNameList[ isReadyKindIndex ].text = string.Empty;
				m_PlayerStatusList[ isReadyKindIndex ].text = string.Empty;               
                m_PlayerRoot.gameObject.SetActive(false);
			}
				
			//マルチの場合、
			//-自身がリーダーかつ状態が準備中(1 or 2)の場合、リーダー以外を表示対象にする
			if (characterCount >= 2 && mGroupingData.LeaderUserId == member.userId && mMasterMapData.multiFlag) 
			{
				// In multiplayer, units at index 2 or later that belong to the leader count toward
				// neither team HP nor team abilities.
				continue;
			}

			// まだ選択中の場合
			if (mGroupingData.IsReadyKind[isReadyKindIndex] < (int)eReadyKind.Ready) { continue; }

			// Only units of slots at Ready or above reach this point and add to the HP total.
			hpTotal += member.UserUnitData.hp;
			
			//アビリティ
			var unit = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(member.UserUnitData.unitId.ToString());

            MasterAbility.MasterAbilityData ability;
            
			// Uses the first ability listed on the unit's master data. The unit master must exist
			// for every counted unit.
			ability = MasterBase<MasterAbility, MasterAbility.MasterAbilityData>.Get(unit.AbilityIdList[0].ToString());
			

            if (ability != null)
            {
                // Abilities with group 0 are always added. An ability whose group is already
                // present replaces that entry with GetLevelUpAbility(existing, new level) at the
                // same index. A new group is appended.
                if (ability.groupId == 0)
                {
                    abilities.Add(ability);
                }
                else
                {
                    bool abilityAdded = false;
                    for (int i = 0; i < abilities.Count; i++)
                    {
                        MasterAbility.MasterAbilityData adddAbility = abilities[i];
                        if (adddAbility.groupId == ability.groupId)
                        {
                            MasterAbility.MasterAbilityData desAbility = TorokkoUtil.GetLevelUpAbility(adddAbility, ability.level);
                            // Inserting before removing keeps the merged ability in the earlier
                            // one's position, so icon order stays stable.
                            abilities.Insert(i, desAbility);
                            abilities.Remove(adddAbility);
                            abilityAdded = true;
                            break;
                        }
                    }
                    if (!abilityAdded)
                    {
                        abilities.Add(ability);
                    }
                }
            }
		}
		
		//非表示可能なメンバーリストを非表示にする
		for (;characterCount < mMemberItemList.Count; ++characterCount)
		{
			// Unused items are hidden together with their slot's name and status. Example: with 2
			// units, items 2 and 3 are hidden, and so are slot 1's labels.
			mMemberItemList[characterCount].gameObject.SetActive(false);
			int index = characterCount / 2;
			m_PlayerNameList[ index ].gameObject.SetActive(false);
			m_PlayerStatusList[ index ].gameObject.SetActive(false);	
		}
		
		// Solo and multi backgrounds and the three spacers are switched together by the map's
		// multi flag.
		m_RootTeamMemberSoloBackground.SetActive(!mMasterMapData.multiFlag);
		m_RootTeamMemberMultiBackground.SetActive(mMasterMapData.multiFlag);

		m_SpaceObject.SetActive(mMasterMapData.multiFlag);
		m_SpaceRightObject.SetActive(mMasterMapData.multiFlag);//ジンギに見えるようにするためのスペース
		m_SpaceLeftObject.SetActive(mMasterMapData.multiFlag);
		
		if( mMasterMapData.multiFlag )
		{
			// Each player slot is drawn in one of two ways. An empty slot gets the unfilled sliced
			// sprite, hides both of its unit models and shows the loading object. A filled slot
			// gets the filled sprite, shows its models and hides the loading object.
			for (int i = 0; i < mGroupingData.IsReadyKind.Length; ++i) 
			{
				// First item index of slot i: slot 0 uses items 0 and 1, slot 1 uses items 2 and
				// 3.
				int readyCount = 2 * i;	//準備状態と良いつつ招き中かを判別する(この状態わかりづらいくない？)
				
				if (mGroupingData.IsReadyKind[i] == 0)	//招待中の場合はローディングロボ
				{
					//スライススプライトにした逆側(読むの前提とした作業が面倒)
					m_PlayerBackgroundAlphaSplitImage[ i ].Atlas = m_GroupingAtlas;
					m_PlayerBackgroundAlphaSplitImage[ i ].SetSprite("unitSelect_BG",false);
					m_PlayerBackgroundImage[ i ].type = UnityEngine.UI.Image.Type.Sliced;
					m_PlayerBackgroundImage[ i ].fillCenter = false;
					
					if (mMemberItemList.Count > readyCount)
					{
						mMemberItemList[readyCount].ShowObject(false);
					}
					
					if (mMemberItemList.Count > readyCount + 1)
					{
						mMemberItemList[readyCount+1].ShowObject(false);
					}
					m_PlayerLoadingObjectRoot[ i ].SetActive( true );
				}
				else		//準備中に招き中の場合は、3Dモデルを出す
				{
					//スライススプライト
					m_PlayerBackgroundAlphaSplitImage[ i ].Atlas = m_CommonAtlas;
					// The sliced sprite from the common atlas is drawn with its centre filled,
					// unlike the empty-slot sprite.
					m_PlayerBackgroundAlphaSplitImage[ i ].SetSprite("dot_fffed4",false);
					m_PlayerBackgroundImage[ i ].type = UnityEngine.UI.Image.Type.Sliced;
					m_PlayerBackgroundImage[ i ].fillCenter = true;
					
					if (mMemberItemList.Count > readyCount)
					{
						mMemberItemList[readyCount].ShowObject(true);
					}
					
					if (mMemberItemList.Count > readyCount + 1)
					{
						mMemberItemList[readyCount+1].ShowObject(true);
					}
					m_PlayerLoadingObjectRoot[ i ].SetActive( false );
				}
			}
		}
		else
		{
			//setmembers呼び出しタイミング先祖帰りもアリうるので対策
			m_PlayerLoadingObjectRoot[ 1 ].SetActive( false );
		}

		// The bar first shows the summed unit HP, cast to ushort. It is then replaced by the
		// server's team HP whenever both the HP and its maximum are zero or more.
		m_TeamHp.SetStatusBarType((mMasterMapData.multiFlag)?StatusBar.eStatusBarType.MultiTeamHp:StatusBar.eStatusBarType.TeamHp);
		m_TeamHp.SetValue((ushort)hpTotal);

		if (mGroupingData != null && mGroupingData.TeamHp >= 0 && mGroupingData.TeamHpMax >= 0) 
		{
			m_TeamHp.SetValueFree (mGroupingData.TeamHp, mGroupingData.TeamHpMax);
			m_TeamHp.SetValueTextDirect (mGroupingData.TeamHp.ToString ());
		}
		//チーム表示フラグの無いアビリティは表示しない
		int abilityCount = 0;
		// Abilities without the team display flag are skipped and take no icon slot.
		for (int i = 0; i < abilities.Count; i++) 
		{
			if( abilities[i].showTeamFlag == false ) continue;
			AbilityButtonMini item = m_AbilityList[abilityCount];
			item.gameObject.SetActive (true);
			item.SetData (abilityCount, abilities [i]);
			abilityCount++;
		}
		//非表示可能なチームアビリティアイコンを非表示にする
		for (; abilityCount < m_AbilityList.Count; ++abilityCount)
		{
			m_AbilityList[abilityCount].gameObject.SetActive(false);
		}

		// Example: 4 units and a one-entry list give min(3, 0) = 0; 2 units and a four-entry list
		// give min(1, 3) = 1.
		spaceIndex = Mathf.Min (spaceIndex - 1, m_SpacingList.Length - 1);
		m_TeamMemberLayout.spacing = m_SpacingList [spaceIndex];
			
	}

    /** ポーリング処理の有効/無効を変更 */
    protected void SetPollingEnable(bool enable)
    {
        mPollingEnable = enable;
    }

    /** ポーズ中かどうか判定 */
    private bool IsPause()
    {
        // Only an open error alert counts as a pause.
        bool isPause = false;

		if (mErrorAlert != null)
		{
			isPause = true;
		}

        return isPause;
    }

    /// <summary>
    /// Handlers of queued requests call this with false when they finish; ConnectAPIs sets it to
    /// true before running an action.
    /// </summary>
    public void SetConnectingEnable(bool enable)
    {
        m_IsConnectingAPI = enable;
    }

    /// <summary>
    /// Lets other code add actions to the same serial queue, which follow the same rule of clearing
    /// the connection flag.
    /// </summary>
    public void SetAPIQueue(Action _apiCallback)
    {
        m_QuAPICallbacks.Enqueue(_apiCallback);
    }

    private void DelTransferData()
    {
        // Called before each screen change so the keys read in OnStart are not carried over. The
        // second argument true is passed for both keys.
        SceneControlManager.Instance.GetTransferData("KEY_GROUPING_BACKMENU", true);
        SceneControlManager.Instance.GetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, true);
    }

    /** ユーザIDから一致するターム情報を返す */
    protected TeamMemberListItem FindTeamMember(UInt64 userId)
    {
        // Returns the first item whose data is manually played and has the given user id, or null
        // if none matches.
        TeamMemberListItem member = null;
        for (int i = 0, max = mMemberItemList.Count; i < max; ++i)
        {
            member = mMemberItemList[i];
            if (member.Data.PlayKind == ePlayKind.Manual && member.Data.userId == userId)
            {
                return member;
            }
        }
        return null;
    }

    protected virtual void InitChat()
    {
        // Installs empty handlers for every chat event while this screen is open.
        m_ChatMenu = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
        m_ChatMenu.OnGetChat = () => { return; };
		m_ChatMenu.OnFailedGetChatAPI = (NetworkAPI_BaseType<ChatDataArray> api) => { return; };
        m_ChatMenu.OnSendMessage = (string message) => { return; };
        m_ChatMenu.OnSendFailed = (NetworkAPI_Base api) => { return; };
        m_ChatMenu.OnSendSuccess = (NetworkAPI_Base api) => { return; };
    }
    protected virtual void DestroyChatCallback()
    {
        // Fetches the chat menu again and detaches every handler installed by InitChat.
        m_ChatMenu = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
        m_ChatMenu.OnGetChat = null;
		m_ChatMenu.OnFailedGetChatAPI = null;
        m_ChatMenu.OnSendMessage = null;
        m_ChatMenu.OnSendFailed = null;
        m_ChatMenu.OnSendSuccess = null;
    }
    protected void ShowChatOnMember(ChatData chatData)
    {
    }

	/** エラー時の再呼び出し処理登録 */
	public void OpenErrorPopup(NetworkAPI_Base api, Action onClose = null)
	{
		// The button label comes from the API's popup data when it has a left button name;
		// otherwise it is "OK".
		string btnText = "OK";
		if( api != null && api.GetPopupData(true) != null && !string.IsNullOrEmpty (api.GetPopupData(true).leftBtnName))
		{
			btnText = api.GetPopupData(true).leftBtnName;
		}
		OpenErrorPopup(api.GetResCodeMsg(), btnText, onClose);
	}

    /// 通信失敗によるジャンプURLとエラーポップアップ
    public void OpenErrorPopup(string text, string btnText = "OK", Action onClose = null)
    {
		// The tap guard always closes. On the title screen no alert opens and onClose never runs.
		// Otherwise mErrorAlert pauses polling until the dialog's dismiss callback clears it and
		// calls onClose.
		MenuManager.CloseTapGuard();
		
		if (SceneControlManager.currentScreenNo != (int)eScreenId.TitleMenu)
			
			mErrorAlert = SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get("Popup_Head_Error"), text,
			btnText, (AlertDialog alert, AlertDialog.eButton which) => { alert.Dismiss(); }, (Dialog d) => {
				mErrorAlert = null;
				if( onClose != null ) { onClose(); }
			});
    }

    /** キャラの３Dモデルを非同期に読み込む */
    public void GetCharaModel(int index, uint unitId, int avatarNo, Action<uint, GameObject> onComplete)
    {
        // index is not used. Each unit and avatar pair shares one cache entry.
        ModelResourceInfo resouceInfo = null;
        // Example: unit 1203 with avatar 0 gives the key "1203_0".
        string key = string.Format("{0}_{1}", unitId, avatarNo);

        if (mUnitModelResourceDict.ContainsKey(key))
        {
            resouceInfo = mUnitModelResourceDict[key];
        }

        // A new entry already holds this caller's callback, so the None case below only starts the
        // load and does not add it again.
        if (resouceInfo == null)
        {
            resouceInfo = new ModelResourceInfo();

            resouceInfo.mstId = unitId;
            resouceInfo.resource = null;
            resouceInfo.loadState = eLoadState.None;
            resouceInfo.callbackList.Add(onComplete);

            mUnitModelResourceDict.Add(key, resouceInfo);
        }

        switch (resouceInfo.loadState)
        {
        // First request: the entry is marked Loading before the coroutine starts, so later
        // requests for the same key queue up behind it.
        case eLoadState.None:
            mUnitModelResourceDict[key].loadState = eLoadState.Loading;
            StartCoroutine(TorokkoResource.LoadAssets((assetBundleName, asset) =>
            {
                // The dictionary was cleared, as OnDestroy does, so the bundle is released at
                // once.
                if (mUnitModelResourceDict.ContainsKey(key) == false)
                {
                    TorokkoResource.Release(assetBundleName);
                    return;
                }
                // The bundle name is kept so OnDestroy can release it.
                m_LoadAssetBundleNameList.Add(assetBundleName);

                var res = mUnitModelResourceDict[key];
                res.resource = asset;
                res.loadState = eLoadState.Complete;
                //ロード完了済みのため、全てのコールバックを叩く
                for (int i = 0; i < res.callbackList.Count; ++i)
                {
                    // Each waiting caller gets its own instance with shaders swapped. The cached
                    // asset itself is never handed out.
                    GameObject obj = UnityEngine.Object.Instantiate(asset);
                    ApplyShader(obj);
                    res.callbackList[i](unitId, obj);
                }
                res.callbackList.Clear();
            }, eAssetType.MenuCharaModel, this.gameObject, unitId, avatarNo));
            break;
        // Still loading: the caller waits on the list and is served when the load finishes.
        case eLoadState.Loading:
            ModelResourceInfo loadingRes = mUnitModelResourceDict[key];
            loadingRes.callbackList.Add(onComplete);
            break;
        // Already loaded: a new instance is made and delivered immediately, in the same call.
        case eLoadState.Complete:
            ModelResourceInfo resource = mUnitModelResourceDict[key];
            GameObject gameObj = GameObject.Instantiate(resource.resource);
            ApplyShader(gameObj);
            onComplete(unitId, gameObj);
            break;
        }
    }

    /** EditorだとShaderが紫になるのでそれを解消する */
    protected void ApplyShader(GameObject obj)
    {
        // Each material's shader is replaced with the shader ShaderConst returns for the same
        // name. Renderer.materials gives per-renderer material copies, so shared materials are
        // left as they are.
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
        for (int index = 0, count = renderers.Length; index < count; ++index)
        {
            var r = renderers[index];
            for (int materialIndex = 0, materialCount = r.materials.Length; materialIndex < materialCount; ++materialIndex)
            {
                var m = r.materials[materialIndex];
                m.shader = ShaderConst.GetShader(m.shader.name);
            }
        }
    }

    /** ユニット詳細表示*/
    protected virtual void ShowUnitDetail(UserUnitData data, uint userId, string userName, bool isChangeUnitMode, bool isLoading)
    {
        // The detail view is opened with no extra buttons. The dismiss callback clears both the
        // cooldown flag and the view reference.
        var buttonDatas = new List<ButtonData>();

        Action dismissCallback = () =>
    {
        isDetailOpend = false;
        m_UnitDetailView = null;
    };

        // A detail view already open is re-initialized with the new unit instead of opening a
        // second one.
        if (m_UnitDetailView == null)
        {
            m_UnitDetailView = MenuManager.OpenPopup<UnitDetailView>(
            (UnitDetailView v) => { v.Init(data, userId, userName, buttonDatas.ToArray(), isLoading,false,false,false); },
            Vector3.zero, 0.8f, MenuManager.eAnimType.FadeOnly, (Dialog d) =>
            {
                dismissCallback();
            }, null);
        }
        else
        {
            m_UnitDetailView.Init(data, userId, userName, buttonDatas.ToArray(), isLoading,false,false,false);
        }
    }

    /** memberNoから一致するメンバーを返す */
    protected TeamMemberListItem GetMemberItem(byte no)
    {
        // Returns the first item whose No matches, or null if none does.
        for (int i = 0; i < mMemberItemList.Count; ++i)
        {
            TeamMemberListItem item = mMemberItemList[i];
            if (item.No == no) { return item; }
        }
        return null;
    }

    protected int GetIsReadyKindIndex(UInt64 userId)
    {
        for (int i = 0; i < mMemberItemList.Count; ++i)
        {
            TeamMemberListItem item = mMemberItemList[i];
            if (item.UserId == userId)
            {
                // Same slot formula as OnClickUnit. A user with no item also gets 0, which is the
                // same as slot 0.
                return (item.No - 1) / 2;
            }
        }
        return 0;
    }

//	フェード開始 ----------------------------------
	private void OpenFade( Action _fadeEndCallback = null )
	{
		// Tips are taken from the tutorial table for this map ID; other maps show an empty tips
		// list.
		var kind = MapId;
		int[] tipsKinds;
		if (!TorokkoConst.TUTORIAL_TIPS_KINDS.TryGetValue(kind, out tipsKinds))
		{
			tipsKinds = new int[0];
		}
		
		// If a fade is already open, the callback and tips run right away instead of waiting for a
		// new fade to finish.
		if( MenuManager.FadeIsOpen() )
		{
            MenuManager.OpenFadeView( null, 0.5f, false );
			if( _fadeEndCallback != null )
			{
				_fadeEndCallback();
			}
			MenuManager.OpenTips(tipsKinds);
		}
		else
		{
            MenuManager.OpenFadeView(
				() => {
					if( _fadeEndCallback != null )
					{
						_fadeEndCallback();
					}
				MenuManager.OpenTips(tipsKinds);
				}, 0.5f, false);
		}
	}

//	フェードアウト チェック----------------------------------

	private bool mIsBgloaded = false;
	private bool mIsResloaded = false;
	
	virtual protected bool FadeOutCheck()
	{
		// All three conditions must hold: the first UI refresh is done, and both the background
		// and the dungeon atlas have loaded. Whichever of them is met last opens the fade.
		if( mIsFirstFadeOut == false && mIsBgloaded && mIsResloaded )	//IsFirstFadeOut以外で背景画像とダンジョン読み込みが完了した場合、
		{			
			// Closes the fade only if one is open. It runs when the unit popup is shown or,
			// without the popup, straight away.
			Action onShow = () => {
				if( MenuManager.FadeIsOpen() )
				{
                    MenuManager.CloseFadeView( null, 0.5f );
				}
			};
			
			//ユニットが選択される前にフェードを開けて、ポップアップ作ることで演出の趣旨は満たすが・・・
			if( isPopupOpend == false && mGroupingData.IAmReadyKind < (int)eReadyKind.Ready )
			{
				// A player who has not chosen units yet gets the unit select popup. Polling and
				// member animations are paused until OnSelectUnit undoes it.
				isPopupOpend = true;
				SetPollingEnable(false);
				for (int i = 0; i < mMemberItemList.Count; ++i)
				{
					mMemberItemList[i].PauseAnimation();
				} 
				OpenUnitSelectPopup(onShow);
			}
			else
			{		
				//SelectされたユニットIDをselectUnitIdsに追加
				m_SelectUnitIds.Clear();// 自分が選んでいたユニットIDをクリアする
				// Players who are already ready have their selection rebuilt from the server list,
				// the same way the parse does it.
				for (int i = 0; i < mGroupingData.MemberList.Count; ++i)
				{
					if (mGroupingData.MemberList[i].userId == SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId)
					{
						m_SelectUnitIds.Add((Int64)mGroupingData.MemberList[i].UserUnitData.UserUnitId);
					} 
				}
				onShow ();
			}
			// True means the fade step ran; false means a load or the first refresh is still
			// missing.
			return true;
		}		
        return false;
	}

	//データ群解放 --------------------------------

	void Release()
	{
		// Releases the two icon resources created in OnStart, and each is released once.
		if (m_UserIconRes != null) 
		{
            m_UserIconRes.Release();
            m_UserIconRes = null;
		}
		
		if (m_DungeonResource != null) 
		{
            m_DungeonResource.Release();
            m_DungeonResource = null;
		}
	}

    protected UnityUI.AlphaSplitAtlas GetUserIconAtlas(string _atlasName)
	{
		// Passed to each player icon as its atlas loader, so icons share this screen's user icon
		// resource.
		return m_UserIconRes.LoadAtlas(_atlasName, eAssetType.UserIcon);
	}

    /** ダンジョンリソースのロード */
    UnityUI.AlphaSplitAtlas LoadDungeonResource(string _atlasName, Action onLoaded)
    {
        // Stores the callback for OnLoadedDungeonResource and returns the atlas that LoadAtlas
        // returns right away.
        OnLoadedDungeonResource_onLoaded = onLoaded;
        dungeonAtlas = m_DungeonResource.LoadAtlas(_atlasName);
        return dungeonAtlas;
    }

    /** ダンジョンリソースロード後の呼び出し通知 */
    void OnLoadedDungeonResource()
    {
        if (OnLoadedDungeonResource_onLoaded != null)
        {
			OnLoadedDungeonResource_onLoaded();
        }
    }



	protected bool IsAnimationFadeEnd
	{
		get { return m_IsAnimationFadeEnd; }
	}

	private void GoAnimationUpdate()
	{
		// The brake starts on the first call, while the clock is still 0, because the clock is
		// advanced only at the end of each call.
		if (m_IsAnimationFlags[(int)eAnimationFlags.TorokkoStart] == false && m_AnimationBaseTime >= 0.0f)
		{
			StartCoroutine(PlayTorokkoVehicleBrakeAnimation(TOROKKO_BRAKESTART_TIME, TOROKKO_BRAKE_END, TOROKKO_MOVE_BRAKE_END_POS));
			m_IsAnimationFlags[(int)eAnimationFlags.TorokkoStart] = true;
		}

		if (m_IsAnimationFlags[(int)eAnimationFlags.PlayerOneJump] == false && m_AnimationBaseTime >= HUNTER_JUMP_TIME_01)
		{
			// posY is passed as the coroutine's _delay argument, so 0 means the jump starts with
			// no wait.
			float posY = 0.0f;
			float unitJumpTime = GetJumpTime();
			m_InTorokkoCount++;
			//--- ジャンプ待機キャラクターをその場ジャンプさせた時に着地位置がずれるため,座標比較に原点になるカードの座標を0にする。---
			RectTransform movingPanelRect = m_AppealTorokko.GetRectTransform();
			float posX = movingPanelRect.GetPosX();
			movingPanelRect.SetPosX(0);
			
			StartCoroutine(PlayTorokkoUnitAnimation(0, m_AppealTorokko.UnitModels(0).transform.GetWorldPos(), 
			                                        posY, unitJumpTime)); 
			// StartCoroutine runs the coroutine up to its first yield immediately, so its start
			// and end positions are read while the panel is at x 0. The panel's x is restored in
			// the same frame.
			movingPanelRect.SetPosX(posX);
			m_IsAnimationFlags[(int)eAnimationFlags.PlayerOneJump] = true;
		}

		if (m_IsAnimationFlags[(int)eAnimationFlags.PlayerTwoJump] == false && m_AnimationBaseTime >= HUNTER_JUMP_TIME_02)
		{
			float posY = 0.0f;
			float unitJumpTime = GetJumpTime();
			m_InTorokkoCount++;
			//--- ジャンプ待機キャラクターをその場ジャンプさせた時に着地位置がずれるため,座標比較に原点になるカードの座標を0にする。---
			RectTransform movingPanelRect = m_AppealTorokko.GetRectTransform();
			float posX = movingPanelRect.GetPosX();
			movingPanelRect.SetPosX(0);
			
			StartCoroutine(PlayTorokkoUnitAnimation(1, m_AppealTorokko.UnitModels(1).transform.GetWorldPos(),
			                                        posY, unitJumpTime)); 
			movingPanelRect.SetPosX(posX);
			m_IsAnimationFlags[(int)eAnimationFlags.PlayerTwoJump] = true;
		}

		if (m_IsAnimationFlags[(int)eAnimationFlags.PlayerThreeJump] == false && m_AnimationBaseTime >= HUNTER_JUMP_TIME_03)
		{
            // One member means two units, so units 2 and 3 never jump, but their flags are still
            // set so the check does not repeat.
            var count = MemberCount * 2;
        
            if( count > 2)
            {
				float posY = 0.0f;
				float unitJumpTime = GetJumpTime();
				m_InTorokkoCount++;
				//--- ジャンプ待機キャラクターをその場ジャンプさせた時に着地位置がずれるため,座標比較に原点になるカードの座標を0にする。---
				RectTransform movingPanelRect = m_AppealTorokko.GetRectTransform();
				float posX = movingPanelRect.GetPosX();
				movingPanelRect.SetPosX(0);
				
				StartCoroutine(PlayTorokkoUnitAnimation(2,m_AppealTorokko.UnitModels(2).transform.GetWorldPos(),
				                                        posY, unitJumpTime)); 
				movingPanelRect.SetPosX(posX);
            }
			m_IsAnimationFlags[(int)eAnimationFlags.PlayerThreeJump] = true;
		}

		if (m_IsAnimationFlags[(int)eAnimationFlags.PlayerFourJump] == false && m_AnimationBaseTime >= HUNTER_JUMP_TIME_04)
		{
            var count = MemberCount * 2;
        
            if( count > 3)
            {
				float posY = 0.0f;
				float unitJumpTime = GetJumpTime();
				m_InTorokkoCount++;
				//--- ジャンプ待機キャラクターをその場ジャンプさせた時に着地位置がずれるため,座標比較に原点になるカードの座標を0にする。---
				RectTransform movingPanelRect = m_AppealTorokko.GetRectTransform();
				float posX = movingPanelRect.GetPosX();
				movingPanelRect.SetPosX(0);
				
				StartCoroutine(PlayTorokkoUnitAnimation(3,m_AppealTorokko.UnitModels(3).transform.GetWorldPos(),
				                                        posY, unitJumpTime)); 
				movingPanelRect.SetPosX(posX);
            }
			m_IsAnimationFlags[(int)eAnimationFlags.PlayerFourJump] = true;
		}

		// The dash starts at 1.75 seconds, after every jump (0.5 + 0.75 = 1.25) has landed.
		if (m_IsAnimationFlags[(int)eAnimationFlags.TorokkoDash] == false && m_AnimationBaseTime >= TOROKKO_DASH_START_TIME)
		{
			StartCoroutine(PlayTorokkoVehicleDashAnimation(TOROKKO_DASH_TIME, TOROKKO_MOVE_LAST_POS));
			m_IsAnimationFlags[(int)eAnimationFlags.TorokkoDash] = true;
		}

		// The clock follows the game's delta time. The coroutines that read it see the new value
		// on their next frame.
		m_AnimationBaseTime += TimeManager.deltaTime;
	}

	private void StartTorokkoGoAnimation()
	{
        m_IsTorokkoAnimation = true;
		m_ObjAnimationTapGuard.gameObject.SetActive(true);
		m_AppealTorokko.transform.SetPos(APPEAL_TOROKKO_INI_POS);
		SetAnimationVehicleModel();
	}

    private void SetAnimationVehicleModel()
    {
		m_AppealTorokko.gameObject.SetActive(true);
        // A single member's cart holds 2 units; any other count holds 4.
        int unitCount = mGroupingData.MemberCount == 1 ? 2 : 4;
        // When the vehicle is ready it plays its run loop and the unit models start loading in a
        // chain, beginning with seat 0.
        m_AppealTorokko.Initialize(VehicleId, unitCount, () =>
            {
                m_AppealTorokko.VehiclePlayAnimation(AppealTorokko.eAnimation.Run, 0, null, true);
                SetAnimationUnitModel(0);
            });
		// Effects for wind, brake and dash are loaded up front so the later stages do not wait for
		// them.
		m_AppealTorokko.LoadCommonEffects(eEffectCd.MoleWind, "er_0100_wind", false);
		m_AppealTorokko.LoadCommonEffects(eEffectCd.Brake, "cm_brake", false);
		m_AppealTorokko.LoadCommonEffects(eEffectCd.Dash1, "ef_dashBrake", false);
		m_AppealTorokko.LoadCommonEffects(eEffectCd.Dash2, "ef_dashWindB", false);
        m_AppealTorokko.LoadCommonEffects(eEffectCd.Dash3, "ef_dashWindF", false);
    }

	private int ConvertUnitNumToAppealTorokkoUnitNum(int _unitNum)
	{
		// The local player's units use cart seats 0 and 1, everyone else's use 2 and 3. Example:
		// unit 2 owned by the player goes to seat 0; unit 3 owned by someone else goes to seat 3.
		List<TeamMemberData> members = mGroupingData.MemberList;
		int appealTorokkoUnitNum = 0; 
		//自サーバユーザーの場合は0,1のトロッコを使用する
		if (members[_unitNum].userId == PlayerManager.UserId) 
		{
			appealTorokkoUnitNum = _unitNum % 2;
		} 
		else 
		{
			appealTorokkoUnitNum = (_unitNum % 2) + 2;
		}
		
		return appealTorokkoUnitNum;
	}

	private void SetAnimationUnitModel(int _unitNum)
	{
		// Seats 0 and 1 take the local player's first and second units in list order; seats 2 and
		// 3 take the first and second units owned by anyone else.
		List<TeamMemberData> members = mGroupingData.MemberList;
		UserUnitData unitData = null;
		
		//演出に設定したいユニットを取得する
		if (_unitNum < 2) 
		{
			int count = 0;
			for (int index = 0, max = members.Count; index < max; ++index) {
				if (members [index].userId == PlayerManager.UserId) {
					if (count >= _unitNum) {
						unitData = members [index].UserUnitData;
						break;
					}
					count++;
				}
			}
		} 
		else 
		{
			int count = 0;
			for (int index = 0, max = members.Count; index < max; ++index) {
				if (members [index].userId != PlayerManager.UserId) {
					if (count >= (_unitNum - 2)) {
						unitData = members [index].UserUnitData;
						break;
					}
					count++;
				}
			}
		}

	

		//ユニットをトロッコ演出に使うキャラで差し替える
		if (unitData != null)
		{
			// Models load one at a time: each load's callback starts the next seat. After seat
			// MemberCount × 2 − 1 the animation itself starts.
			m_AppealTorokko.InitUnit(_unitNum, unitData, 
                ()=>
			{
				// The seat's model stays hidden until its jump lands, when
				// PlayTorokkoUnitAnimation shows it.
				m_AppealTorokko.UnitModels(_unitNum).SetActive(false);

				_unitNum++;

				if (_unitNum >= (MemberCount * 2))
				{
					StartPlayTorokkoAnimation();
				}
				else
				{
                    SetAnimationUnitModel(_unitNum);
				}
			});
		}
		else //設定不可能な場合、次のユニットデータへ
		{
			// A seat with no matching unit is skipped, and the chain moves on without loading
			// anything for it.
			_unitNum++;
			
			if (_unitNum >= (MemberCount * 2))
			{
				StartPlayTorokkoAnimation();
			}
			else
			{
                SetAnimationUnitModel(_unitNum);
			}
		}
	}
	
	private void StartPlayTorokkoAnimation()
    {
		for (int i = 0; i < mMemberItemList.Count; ++i) {
			Vector3 pos = mMemberItemList[i].RootUnit.GetPos();
			// Unit roots are moved 200 in front of the animation root on z, so the jumping units
			// draw over the cart scene.
			mMemberItemList[i].RootUnit.SetPos(pos.x, pos.y, m_ObjTorokkoAnimationRoot.GetRectTransform().GetPosZ() - 200);
			mMemberItemList[i].IsTorokkoAnim = true;
		}

		// Once the fade finishes, the update loop starts and is called once straight away. The
		// counters and flags below are cleared beforehand for a fresh run.
		m_AnimationFadeBg.SetData(1, true, 
               () =>
               {
                   m_IsAnimationFadeEnd = true;
                   GoAnimationUpdate();
               }, 0.5f, false);
		m_AnimationFadeBg.Show();

		m_InTorokkoCount = 0;
		m_InTorokkoEndCount = 0;
		for (int i = 0; i < m_IsAnimationFlags.Length; i++)
		{
			m_IsAnimationFlags[i] = false;
		}
    }

    private IEnumerator PlayTorokkoVehicleBrakeAnimation(float _brakeStartTime, float _endTime, float _stopPosX)
    {
		//トロッコを移動させ、ブレーキする
		m_AppealTorokko.SetSePlay(true);
        // The cart first runs at a constant speed to the brake point, then eases to its stop
        // position along a curve.
        m_AppealTorokko.VehiclePlayAnimation(AppealTorokko.eAnimation.Run, 0, null, true);
        RectTransform rect = m_AppealTorokko.GetRectTransform();
        float initPosX = rect.anchoredPosition.x;
		
		// With the defaults, rate = (0 - (-200)) / (1.0 - 0.3) ≈ 285.7. The start tangent is
		// scaled by tan 70° (≈785) and the end tangent by tan 15° (≈76.6).
		float rate = (_stopPosX - TOROKKO_BRAKESTART_POS) / (_endTime - _brakeStartTime);
        Keyframe[] startAnimKeys = {new Keyframe(0.0f, TOROKKO_BRAKESTART_POS, 0.0f, rate * Mathf.Tan(70 * Mathf.Deg2Rad)),
			new Keyframe(_endTime - _brakeStartTime, _stopPosX, rate * Mathf.Tan(15.0f * Mathf.Deg2Rad), 0.0f)};
        AnimationCurve startAnimCurve = new AnimationCurve(startAnimKeys);
		// Chosen so the approach to the brake point takes _brakeStartTime. Example: from anchored
		// x -1000, (1000 - 200) / 0.3 ≈ 2666.7 per second covers the 800 units in 0.3 seconds.
		float torokkoSpeed = (Mathf.Abs(_stopPosX - initPosX) - Mathf.Abs(TOROKKO_BRAKESTART_POS)) / _brakeStartTime;
		
		// The step is applied after the yield, so the first frame does not move the cart.
		while (rect.anchoredPosition.x < TOROKKO_BRAKESTART_POS) 
		{
			yield return null;
            rect.SetAnchoredPositionX(rect.anchoredPosition.x + torokkoSpeed * TimeManager.deltaTime);
		}
		
        // Snaps exactly onto the brake point before switching to the brake animation, so the curve
        // starts from its first key.
        rect.SetAnchoredPositionX(TOROKKO_BRAKESTART_POS);
        m_AppealTorokko.VehiclePlayAnimation(AppealTorokko.eAnimation.Brake, 0, null, false);
		// The curve's last key is at 0.7 seconds but the loop runs for 1.0 seconds of the
		// animation clock; the curve holds its final value for the last 0.3.
		float startTime = m_AnimationBaseTime;
        while ((m_AnimationBaseTime - startTime) < _endTime) 
		{
			yield return null;
			rect.SetPosX(startAnimCurve.Evaluate(m_AnimationBaseTime - startTime));
		}
		// Places the cart at the curve's value at _endTime, which is its last key value.
		rect.SetPosX(startAnimCurve.Evaluate(_endTime));
    }

    private IEnumerator PlayTorokkoVehicleDashAnimation(float _endTime, float _stopPosX)
    {
		//トロッコを移動させる
        m_AppealTorokko.SetSePlay(true);
        // The cart's position is raised every frame until it reaches the target, so the run ends
        // by distance, not after a fixed time.
        m_AppealTorokko.VehiclePlayAnimation(AppealTorokko.eAnimation.Dash, 0, null, true);
        RectTransform rect = m_AppealTorokko.GetRectTransform();
        float initPosX = rect.anchoredPosition.x;

		//加速度を使用した移動にするため、初速を求める
		//-目的地までに到達する為の速度をv1,初速をV0,加速度をa、移動時間をTとして求める
		//   dx = (v1V0/2)*T
		//   v1 = V0 + aT
		//-結局初速が必要なので、上式を変形します
		//   公式から加速度*移動時間=v1-V0・・・(1)
		//   2つの式から2(dx - V0/2)*T・・・(2)
		//   (2)/(1)で二次方程式の一部を表現
		//   V0 = 距離/移動時間 - (移動時間)/(移動時間)*加速度 という二次方程式の一部が求まる為
		//   これをプログラミングで表現すればよい。
        float torokkoSpeed = (Mathf.Abs(_stopPosX - initPosX) / _endTime) - (TOROKKO_DASH_ACCELE * _endTime);
        // Example: from x 0 to 1000 with T 0.35 and acceleration 1700, the start speed is 1000 /
        // 0.35 − 1700 × 0.35 ≈ 2857.1 − 595 = 2262.1 per second.
        while (rect.anchoredPosition.x < _stopPosX)
        {
            yield return null;
            // The speed rises before the step is applied, so each frame moves at the speed reached
            // at the end of that frame.
            torokkoSpeed += (TOROKKO_DASH_ACCELE * TimeManager.deltaTime);
            rect.SetAnchoredPositionX(rect.anchoredPosition.x + torokkoSpeed * TimeManager.deltaTime);
		}

		//このタイミングでTipsをだす。MenuManagerにあるように初回起動時はフェードのみを挟む
        rect.SetAnchoredPositionX(_stopPosX);

		// Same tutorial tips lookup as OpenFade, by map ID.
		var mapId = this.MapId;
		int[] tipsKinds;
		if (!TorokkoConst.TUTORIAL_TIPS_KINDS.TryGetValue(mapId, out tipsKinds))
		{
			tipsKinds = new int[0];
		}

		// A zero-length fade opens the tips. The animation's own fade background is closed behind
		// it.
		MenuManager.OpenFadeView(
			() => {
			MenuManager.OpenTips(tipsKinds);
			}, 0.0f, false);

		if (m_AnimationFadeBg != null)
		{
			m_AnimationFadeBg.Close();
		}

		// After the wait the outer fade closes and the screen returns to its normal state through
		// EndTorokkoAnimation.
		yield return new WaitForSeconds(TOROKKO_MOVE_END_WAIT_TIME);
		MenuManager.CloseFadeView(null, 0.5f);
		EndTorokkoAnimation();
    }

	/// <summary>
	/// Every jump uses the fixed 0.75-second duration.
	/// </summary>
	private float GetJumpTime()
	{
		return TOROKKO_MOVE_UNIT_JUMP_SEC;
	}

	/// <summary>
	/// Two keys: flat in at the start, flat out at the end, with the given start out-tangent and
	/// end in-tangent.
	/// </summary>
	private AnimationCurve GetUnitJumpAnimation(float _startPoint, float _endPoint, float _startOutTangent, float _endInTangent, float _jumpTime)
	{
		Keyframe[] keys = {new Keyframe(0.0f, _startPoint, 0.0f, _startOutTangent),
			new Keyframe(_jumpTime, _endPoint, _endInTangent, 0.0f)};
		return new AnimationCurve(keys);
	}

	/// <summary>
	/// Adds a middle key at _topTime with flat tangents, so the curve peaks there before coming
	/// down to the end point.
	/// </summary>
	private AnimationCurve GetUnitJumpPosYAnimation(float _startPoint, float _endPoint, float _topPoint, float _startOutTangent, float _endInTangent, float _jumpTime, float _topTime)
	{
		Keyframe[] keys = {new Keyframe(0.0f, _startPoint, 0.0f, _startOutTangent),
			new Keyframe(_topTime, _topPoint, 0.0f, 0.0f),
			new Keyframe(_jumpTime, _endPoint, _endInTangent, 0.0f)};
		return new AnimationCurve(keys);
	}

	private IEnumerator PlayTorokkoUnitAnimation(int _unitNum, Vector3 _endWorldPos, float _delay, float _jumpTime)
	{
		//--- プレハブのシェーダーをマスクをかけれるシェーダーに適応する。 ---
		if(mMemberItemList[_unitNum].CharObj != null)
		{
			// A mask component is added if the model has none, and applied for the jump;
			// EndTorokkoAnimation reverts it.
			Masked3DObject maskObj = mMemberItemList[_unitNum].CharObj.GetComponent<Masked3DObject>();
			if(maskObj == null) { maskObj = mMemberItemList[_unitNum].CharObj.AddComponent<Masked3DObject>(); }
			maskObj.Apply();
		}
		
		// The unit plays its delight animation once at 2.4× speed while it jumps, and its appeal
		// effects are stopped.
		mMemberItemList[_unitNum].PlayAnimation("delight", WrapMode.Once, UNIT_ANIM_SPEED_RATE);
		mMemberItemList[_unitNum].StopAllAppealEffect();

		Transform unitRoot = mMemberItemList[_unitNum].RootUnit;
		Vector3 startLocalPos = unitRoot.GetRectTransform().localPosition;
		int appealUnitNum = ConvertUnitNumToAppealTorokkoUnitNum(_unitNum);

        // The seat's world position is turned into this item's local space, so start and end
        // positions share one frame of reference.
        Vector3 endLocalPos = mMemberItemList[_unitNum].GetRectTransform().InverseTransformPoint(_endWorldPos);
        // Integer division by 10000: a unit ID of 30512 gives type 3, which uses the larger
        // horizontal offsets below.
        uint unitType = mMemberItemList[_unitNum].UnitId / 10000;
		float topPos = TOROKKO_MOVE_BASE_TOP;
		// With a 0.75-second jump, the apex and the shake both fall at 0.525 seconds.
		float downStartTime = _jumpTime * DOWN_START_RATE;

		float movePosX = 0.0f;
		float startPosZAdjust = 0.0f;
		// Per-seat corrections: seats 0 and 1 start 150 nearer on z, seat 0 jumps 40 higher (apex
		// 340), and seats 0, 1 and 3 shift their landing x.
		switch (_unitNum)
		{
		case 0:
			if (unitType == 3) { movePosX = 30.0f; } else { movePosX = 10.0f; }
			startPosZAdjust = -150.0f;
			topPos += 40.0f;
			break;
		case 1:
			if (unitType == 3) { movePosX = -14.0f; } else { movePosX = -8.0f; }
			startPosZAdjust = -150.0f;
			break;
		case 2: break;
		case 3:
			if (unitType == 3) { movePosX = -48.0f; } else { movePosX = -28.0f; }
			break;
		default: { Debug.LogError("想定外"); } break;
		}
		
		// Horizontal and depth curves leave steeply (tangent scaled by tan 65°) and arrive gently
		// (tan 20°).
		float animXRate = ((endLocalPos.x + movePosX) - startLocalPos.x) / _jumpTime;
		AnimationCurve animationX = GetUnitJumpAnimation(startLocalPos.x, endLocalPos.x + movePosX, animXRate * Mathf.Tan(65.0f * Mathf.Deg2Rad), animXRate * Mathf.Tan(20.0f* Mathf.Deg2Rad), _jumpTime);
		float animZRate = (endLocalPos.z - (startLocalPos.z + startPosZAdjust)) / _jumpTime;
		AnimationCurve animationZ = GetUnitJumpAnimation(startLocalPos.z + startPosZAdjust, endLocalPos.z, animZRate * Mathf.Tan(65.0f * Mathf.Deg2Rad), animZRate * Mathf.Tan(20.0f* Mathf.Deg2Rad), _jumpTime);
		// Example: start y 10 and apex 300 give (300 − 10) / 0.525 ≈ 552.4 for the rise; the fall
		// ends 10 below the seat's y.
		float animYUpRate = (topPos - startLocalPos.y) / downStartTime;
		float animYDownRate = ((endLocalPos.y - 10.0f) - topPos) / (_jumpTime - downStartTime);
		AnimationCurve animationY = GetUnitJumpPosYAnimation(startLocalPos.y, endLocalPos.y - 10.0f, topPos, 
                                                             animYUpRate * Mathf.Tan(65.0f * Mathf.Deg2Rad),
                                                             animYDownRate * Mathf.Tan(60.0f* Mathf.Deg2Rad), _jumpTime, downStartTime);
		// Scale grows from the item's own scale (100 after OnStart) to the cart's scale over the
		// jump.
		float scaleRate = (m_AppealTorokko.Scale - unitRoot.GetScaleY()) / _jumpTime;
		AnimationCurve animationScale = GetUnitJumpAnimation(unitRoot.GetScaleY(), m_AppealTorokko.Scale, scaleRate * Mathf.Tan(10.0f * Mathf.Deg2Rad), scaleRate * Mathf.Tan(60.0f* Mathf.Deg2Rad), _jumpTime);
		
		//揺らし演出の情報を登録する

		bool isShake = false;
        // The cart shakes once, the first frame after this point in the jump.
        float shakeAnimTime = _jumpTime * DOWN_START_RATE;


		// Only a positive delay waits, and it waits on scaled game time.
		if (_delay > 0.0f)
		{
			yield return new WaitForSeconds(_delay);
    	}

        float startTime = m_AnimationBaseTime;
        // Timed by the shared animation clock, so the jump pauses whenever GoAnimationUpdate stops
        // running.
        while ((m_AnimationBaseTime - startTime) < _jumpTime)
        {
            float nowTime = m_AnimationBaseTime - startTime;
            unitRoot.GetRectTransform().localPosition = 
                    new Vector3(animationX.Evaluate(nowTime),
					            animationY.Evaluate(nowTime),
					            animationZ.Evaluate(nowTime));

			unitRoot.SetScale(animationScale.Evaluate(nowTime));
			if (isShake == false && nowTime > shakeAnimTime)
			{
                m_AppealTorokko.PlayShakeAnim(mMemberItemList[_unitNum].UnitId);
				isShake = true;
			}
            yield return null;
        }
		// Snaps to the final curve values so the landing does not depend on the last frame's
		// timing.
		unitRoot.GetRectTransform().localPosition = new Vector3(animationX.Evaluate(_jumpTime), animationY.Evaluate(_jumpTime), animationZ.Evaluate(_jumpTime));
		unitRoot.SetScale(animationScale.Evaluate(_jumpTime));
		// The member's own model is hidden and the cart seat's copy is shown in its place, which
		// completes the hand-off.
		unitRoot.gameObject.SetActive(false);
		m_AppealTorokko.UnitModels(appealUnitNum).SetActive(true);
        m_InTorokkoEndCount++;
	}

	private void EndTorokkoAnimation()
	{
		// The cart is hidden and put back at its start position so the next animation starts the
		// same way.
		if (m_AppealTorokko != null)
		{
			m_AppealTorokko.SetSePlay(false);
			m_AppealTorokko.gameObject.SetActive(false);
			m_AppealTorokko.transform.SetPos(APPEAL_TOROKKO_INI_POS);
		}

		// Every item's unit root gets its resting position and scale back, and the mask is
		// reverted, adding the component first if it is missing.
		for (int i = 0; i < mMemberItemList.Count; ++i) 
		{
			Transform unitRoot = mMemberItemList[i].RootUnit;
			unitRoot.SetPos(MEMBERITEM_UNIT_POS);
			unitRoot.SetScale(MEMBERITEM_UNIT_SCALE);
			mMemberItemList[i].IsTorokkoAnim = false;

			//--- マスクをかけるスクリプトを元に戻す ---
			if(mMemberItemList[i].CharObj != null)
			{
				Masked3DObject maskObj = mMemberItemList[i].CharObj.GetComponent<Masked3DObject>();
				if(maskObj == null) { maskObj = mMemberItemList[i].CharObj.AddComponent<Masked3DObject>(); }
				maskObj.Revert();
			}
		}

		// Carries out the status step that CheckBattleStatus put off during the animation, reading
		// the status as it is now.
		var status = mGroupingData.Status;
		switch (status)
		{
		case eBattleStatus.QuestReady:
				QuestReadyRoomCreate(status);
			break;
		case eBattleStatus.QuestRoomCreate:
				QuestReadyRoomCreate(status);
			break;
		case eBattleStatus.Quest:
		case eBattleStatus.QuestEntry:
			StartBattle();
			break;
		case eBattleStatus.QuestEnd:
			GoResult();
			break;
		default:
			OpenErrorPopup(TextGetter.Get("Popup_GroupingBattleStartError"), TextGetter.Get("Popup_Ok"), () => {
				CloseFade();
				if( m_NpcState != eNpcApiPostState.NoNpc && m_NpcState != eNpcApiPostState.NowApiPost )
				{
					m_NpcState = eNpcApiPostState.PostTimeUpdate;
					m_NpcApiPostTime = 0.0f;
				}
			});
			break;
		}
		// Recording the status here keeps CheckBattleStatus from running the same branch again on
		// the next frame.
		mPrevStatus = status;
		
		// The clock and flags are reset before the next animation. The chat button and input
		// return, and SetGroupingInfo refreshes the UI again on the next parse.
		m_IsTorokkoAnimation = false;
		m_IsAnimationFadeEnd = false;
		m_AnimationBaseTime = 0.0f;
		SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu().IsAbleOpenButton = true;
		m_ObjAnimationTapGuard.gameObject.SetActive(false);
	}
}
