/*
 * Keeps one scene-wide object that owns the UI roots (background, UI, popup and system canvases)
 * and decides what is drawn and what can be tapped. Every dialog it opens is tracked in
 * mDialogList, and each dismiss listener removes its dialog and calls CheckCurrentActiveRaycaster.
 * That method turns on exactly one root GraphicRaycaster, ranked System, then Popup, then UI.
 * Alerts, the tap guard and the fade share a static stack that isAlertDialogTop and isNonEnterable
 * read to decide whether input is blocked. The file also fades the header and chat menus in and
 * out per screen, swaps background sprites loaded from Resources, and sets home-menu badges from
 * PlayerManager counts.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityUI;

//----------------------------------------------------------------------------------------------------
// UIの表示全般を制御する
//----------------------------------------------------------------------------------------------------
public class MenuManager : SingletonMonoBehaviour<MenuManager>
{
	/// <summary>背景ID(m_BackgroundPathDictのキー). DELETEは背景なし</summary>
	public enum canvasId : uint { DELETE = 0, GUILD = 3 }

	/// <summary>
	/// The size the background is forced to whenever a sprite is shown without native size; see
	/// SetBackgroundInternal.
	/// </summary>
	private const float		BG_INIT_WIDTH	= 1386.0f;
	private const float		BG_INIT_HEIGHT	= 640.0f;

	//----------------------------------------------------------------------------------------------------
	// メンバー
	//----------------------------------------------------------------------------------------------------
	[SerializeField] private Camera							m_Camera;				// カメラ
	/// <summary>
	/// Indexed by position, not by name: 0 background, 1 UI, 2 popup, 3 system. RootBg, RootUI,
	/// RootPopup, RootSystem, Initialize and OpenPopupView all depend on this order.
	/// </summary>
	[SerializeField] private List<Transform>				m_RootList;				// ルート格納リスト
	/// <summary>
	/// Same index order as m_RootList, read by the *CanvasScaler properties.
	/// </summary>
	[SerializeField] private CanvasScaler[]					m_RootCanvasList;		// ルートのCanvasScaler格納リスト
	/// <summary>
	/// ActiveRaycaster enables the entry whose index equals the numeric eCanvasType value, so this
	/// array must follow that enum's order.
	/// </summary>
	[SerializeField] private GraphicRaycaster[]				m_RootGraphicRaycasterList;	// ルートのGraphicRaycaster格納リスト
	/// <summary>
	/// Every rect in this list is moved together by SetKeyboardUpSize.
	/// </summary>
	[SerializeField] private RectTransform[]				m_RootKeyboardUpList;
	/// <summary>
	/// The UI root's RectTransform, cached in Initialize. ScreenWidth and ScreenHeight read it.
	/// </summary>
	private RectTransform mUiRectTransform;

	// PREFAB
	[SerializeField] private ChatMenu						m_PrefabChatMenu;		// チャットメニュー
	/// <summary>
	/// Not created at startup. OpenHeaderMenu instantiates it on first use.
	/// </summary>
	[SerializeField] private HeaderMenu						m_PrefabHeaderMenu;		// ヘッダー
	/// <summary>
	/// Returned unchanged by the CommonAtlas property.
	/// </summary>
	[SerializeField] private AlphaSplitAtlas 				m_CommonAtlas;			// 共通アトラス

	// チャットメニュー.
	private ChatMenu										m_ChatMenu;				// メニュー
	/// <summary>
	/// Null until the first OpenHeaderMenu and again after DestroyHeaderMenu, so every header
	/// method checks it first.
	/// </summary>
	private HeaderMenu										m_HeaderMenu;			// ヘッダー

	/// <summary>
	/// The chat menu's CanvasGroup. Its alpha is driven by the iTween callbacks and set directly on
	/// scene changes.
	/// </summary>
	private CanvasGroup										m_CanvasChat;			// チャットフェード制御用
	/// <summary>
	/// The header's CanvasGroup, driven the same way as m_CanvasChat.
	/// </summary>
	private CanvasGroup										m_CanvasHeader;			// ヘッダーフェード制御用
	/// <summary>
	/// True while a chat fade is running. A second open or close request during the fade is dropped
	/// rather than queued.
	/// </summary>
	private bool											m_IsChatMenuAnimation;	// オープン・クローズアニメ中フラグ
	/// <summary>
	/// The button that holds the tap lock from SetActiveButton. Update clears it.
	/// </summary>
	private TorokkoButton									m_ActiveButton;			// アクティブなボタン
	/// <summary>
	/// The dropdown that holds the tap lock. It is released together with m_ActiveButton.
	/// </summary>
	private TorokkoDropdown									m_ActiveDropDown;       // アクティブなDropDownReactiveButton
	/// <summary>
	/// True while a header fade is running. Requests that arrive meanwhile are ignored.
	/// </summary>
	private bool											m_IsHeaderMenuAnimation;// オープン・クローズアニメ中フラグ

	// メニューシステム.
	private Dictionary<int, BaseSystemView>					mSystemViewDict = new Dictionary<int, BaseSystemView>();					// 種類 -> SystemView の辞書

	// ダイアログ.
	private Popup											mPrefabPopup;
	/// <summary>
	/// A cache of view prefabs, keyed by the eViewType value parsed from each class name in
	/// GetViewId, so Resources.Load runs once per view type.
	/// </summary>
	private Dictionary<int, BasePopupView>					mPrefabPopupViewDict = new Dictionary<int, BasePopupView>();	// ポップアップの種類 -> プレハブ の辞書
	/// <summary>
	/// The background Image's RectTransform. backgroundRect, IsBackground and the size reset in
	/// SetBackgroundInternal use it.
	/// </summary>
	private RectTransform m_BackgroundTransform;
	/// <summary>
	/// Screen numbers on which ScreenChangeChatMenu shows the chat menu. Any other screen closes
	/// it.
	/// </summary>
	private List<int> mChatWhiteList = new List<int>(new int[]{
		TorokkoConst.MENU_MAIN,TorokkoConst.MENU_CHAT,
		(int)eScreenId.GroupingMenu,(int)eScreenId.GuildGroupingMenu,
		(int)eScreenId.FreeBattleGroupingMenu,
		TorokkoConst.MENU_TIPS});
	/// <summary>
	/// Screens on which OpenChatMenu skips SetAcriveAnimationRoot(true).
	/// </summary>
	private List<int> mChatNoneAnimationList = new List<int>(new int[]{ TorokkoConst.MENU_MAIN,TorokkoConst.MENU_CHAT,TorokkoConst.MENU_TIPS});
	/// <summary>
	/// Screens whose chat background is beige. All other screens get black.
	/// </summary>
	private List<int> mChatBeigeBgList = new List<int>(new int[]{ TorokkoConst.MENU_CHAT,(int)eScreenId.GroupingMenu,(int)eScreenId.GuildGroupingMenu,(int)eScreenId.BattleFrontTopMenu,(int)eScreenId.FreeBattleRoomMenu,(int)eScreenId.FreeBattleGroupingMenu,TorokkoConst.MENU_TIPS});
	/// <summary>
	/// Screen numbers on which the header is shown. Every other screen hides it.
	/// </summary>
	private List<int> mHeaderWhiteList = new List<int>(new int[]{
		TorokkoConst.MENU_MAIN,
		TorokkoConst.MENU_CHAT,
		TorokkoConst.MENU_TIPS});
	/// <summary>
	/// The root the chat menu is parented to now. ChangeRootChatMenu compares against it to skip a
	/// needless re-parent.
	/// </summary>
	private eCanvasType m_CurChatRoot = eCanvasType.UI;
	/// <summary>
	/// Part of the tap lock. SetActiveButton sets it true so the first Update after the lock only
	/// clears this flag and the second one releases the lock.
	/// </summary>
	private bool m_FirstFrame = true;
	/// <summary>
	/// A fixed local Z given to the header on creation.
	/// </summary>
	private float HEADER_POS_Z = -6100f;
	/// <summary>
	/// A fixed local Z reapplied to the chat menu on every re-parent.
	/// </summary>
	private float CHAT_POS_Z = -800f;

	/// <summary> 開いてるダイアログ</summary>
	private List<Dialog> mDialogList = new List<Dialog>();

	/// <summary>
	/// The background Image whose sprite, color and size are changed by SetBackgroundInternal.
	/// </summary>
	[SerializeField] private Image					m_Background;

	/// <summary>
	/// Toggled together with the background by SetBackgroundActive.
	/// </summary>
	[SerializeField] private GameObject				m_Mask;

	/// <summary> ID -> Resourcesリソースパス の辞書 </summary>
	private Dictionary<uint, string>				m_BackgroundPathDict = new Dictionary<uint, string> {
		{ 1, "Background/townBg" },
		{ 2, "Background/barBg" },
		{ 3, "Background/guildBg" },
		{ 4, "Background/battleFrontBg" },
		{ 6, "Background/mapBg" },
		//卵背景
		{ 1000001, "Background/bg2" },
		{ 1000002, "Background/bg2" },
		{ 1000003, "Background/bg2" },
		{ 1000004, "Background/bg2" },
		{ 1000005, "Background/bg2" },
		{ 1000006, "Background/bg2" },
	};

	/// <summary> ID -> Resources.Load で読み込んだリソースを管理している</summary>
	private Dictionary<uint, Sprite>				m_BackgroundResourceDict = new Dictionary<uint, Sprite>();

	/// <summary> 読み込み済みの背景IDリスト </summary>
	private List<uint>								m_LoadedBackgroundIdList = new List<uint>();

	/// <summary> 通常マイルーム背景 </summary>
	[SerializeField] private Sprite					m_NormalBackground;

	/// <summary> スクリーンマスク</summary>
	[SerializeField] private GraphicRaycaster		m_ScreenRaycaster;
	/// <summary>
	/// Enabled together with m_ScreenRaycaster in SetScreenMaskEnable.
	/// </summary>
	[SerializeField] private Image					m_ScreenMask;
	/// <summary>
	/// Mirrors the mask state so isNonEnterable can report it without querying the components.
	/// </summary>
	private bool m_IsScreenMaskOpen;

	/// <summary>エラーポップアップ表示 </summary>
	private AlertDialog								m_FatalErrorPopup;
	/// <summary>
	/// Non-null while the update-app alert is open. Both OpenUpdateAppPppup and
	/// OpenTokenExpiredPopup refuse to run while it is set.
	/// </summary>
	private AlertDialog								m_UpdateAppPopup;
	/// <summary>
	/// Guards OpenDownloadPopup against opening a second copy.
	/// </summary>
	private AlertDialog								m_DownloadPopup;
	/// <summary>
	/// Guards OpenMaintenancePopup against opening a second copy.
	/// </summary>
	private AlertDialog								m_MaintenancePopup;
	/// <summary>
	/// Set while the token-expired alert is open. The alert's dismiss listener clears it, and
	/// SetDismissDisableAllDialog spares this dialog's listener.
	/// </summary>
	private AlertDialog								m_TokenExpiredPopup;

	/// <summary>
	/// フェードの非タップフラグ
	/// </summary>
	private static bool								m_IsFadeOpen = false;
	/// <summary>
	/// スクリーンフェード
	/// </summary>
	private static FadeView							m_FadeView;

	/// <summary>
	/// OpenPopupView and SetBgCanvas change this canvas's sortingOrder.
	/// </summary>
	[SerializeField] private Canvas					m_BgCanvas;

	/// <summary>
	/// UIタップブロッカー制御用オブジェクトリスト
	/// </summary>
	private static List<GameObject>					m_AlertFadeTapGuardList = new List<GameObject>();

	/// <summary>バッジ付与初期化実行チェック</summary>
	private bool m_IsInitialize = false;

	// CanvasScaler 横幅・縦幅 参照解像度
	private static readonly Vector2					IPHONE4S_REFERENCE_RESOLUTION	= new Vector2( 960.0f, 640.0f );
	/// <summary>
	/// Reference-resolution constant kept beside IPHONE4S_REFERENCE_RESOLUTION.
	/// </summary>
	private static readonly Vector2					IPHONE5_REFERENCE_RESOLUTION	= new Vector2( 1136.0f, 640.0f );

	/// <summary>ポップアップのアニメーション種別</summary>
	public enum eAnimType
	{
		/// <summary>
		/// Pop-up opened with SetShowAnimationEnable(false) in OpenPopupView.
		/// </summary>
		None = 0,
		/// <summary>
		/// Default animation. OpenPopupView leaves the popup's settings untouched.
		/// </summary>
		Anim = 1,
		/// <summary>
		/// Keeps the fade but turns off scaling on dismiss through SetDismissScalable(false).
		/// </summary>
		FadeOnly = 2,
	}

	/// <summary>SystemView の種類</summary>
	private enum eSystemViewType
	{
		/// <summary>
		/// Initialize still loads a resource for this value but never instantiates it.
		/// </summary>
		None = 0,
		/// <summary>
		/// Keys in mSystemViewDict. Each value's name is also the file name loaded from
		/// Common/Popup/.
		/// </summary>
		TapGuard = 1,
		Tips = 2,
		/// <summary>
		/// GetSystemView maps the FadeView class to this key.
		/// </summary>
		FadeView = 3,
		/// <summary>
		/// The loop bound in Initialize, so it must stay last.
		/// </summary>
		Num = 4,
	}


	//----------------------------------------------------------------------------------------------------
	// プロパティ
	//----------------------------------------------------------------------------------------------------
	public Camera				UICamera				{ get { return m_Camera; } }

	/// <summary>
	/// The UI root's width. It is only valid after Initialize has cached mUiRectTransform.
	/// </summary>
	public float				ScreenWidth				{ get { return mUiRectTransform.GetWidth(); } }
	public float				ScreenHeight			{ get { return mUiRectTransform.GetHeight(); } }
	/// <summary>
	/// These accessors only work after the singleton exists and m_RootList holds at least four
	/// entries.
	/// </summary>
	public static Transform		RootBg					{ get { return Instance.m_RootList[0]; } }
	public static Transform		RootUI					{ get { return Instance.m_RootList[1]; } }
	public static Transform		RootPopup				{ get { return Instance.m_RootList[2]; } }
	public static Transform		RootSystem				{ get { return Instance.m_RootList[3]; } }
	/// <summary>
	/// Same index order as the root list: 0 background, 1 UI, 2 popup, 3 system.
	/// </summary>
	public static CanvasScaler	BgCanvasScaler			{ get { return Instance.m_RootCanvasList[0]; } }
	public static CanvasScaler	UICanvasCanvasScaler	{ get { return Instance.m_RootCanvasList[1]; } }
	public static CanvasScaler	PopupCanvasCanvasScaler	{ get { return Instance.m_RootCanvasList[2]; } }
	public static CanvasScaler	SystemCanvasCanvasScaler{ get { return Instance.m_RootCanvasList[3]; } }
	public AlphaSplitAtlas		CommonAtlas				{ get { return m_CommonAtlas; } }
	/// <summary>
	/// True when taps should be refused: a tap guard or fade is blocking, a scene transition is
	/// running, or the screen mask is on.
	/// </summary>
	public bool					isNonEnterable			{ get { return ( ( this.isNonEnterableTapGuardFade || SingletonMonoBehaviour<SceneControlManager>.Instance.isTranslating ) || this.m_IsScreenMaskOpen ); } }
	public Rect backgroundRect
	{
		// The current background rectangle. It changes when SetBackgroundInternal resizes the
		// image.
		get { return m_BackgroundTransform.rect; }
	}

	/// <summary>
	/// Lets other code check whether a RectTransform is this manager's background image.
	/// </summary>
	public bool IsBackground(RectTransform t)
	{
		return m_BackgroundTransform == t;
	}
	/// <summary>
	/// Derived from the TapGuard system view rather than stored, so it is false if that view was
	/// never created.
	/// </summary>
	private bool m_IsTapGuardOpen
	{
		get
		{
			TapGuard tapGuard = this.GetSystemView<TapGuard>();
			if (tapGuard == null)
			{
				return false;
			}
			return tapGuard.isOpen;
		}
	}

	/// <summary>
	/// An alert at the top of the blocker stack cancels the block, so the alert can still be tapped
	/// while a tap guard or fade stays open under it.
	/// </summary>
	private bool	isNonEnterableTapGuardFade { get { return ( ( this.isAlertDialogTop == true ) ? false : ( this.m_IsTapGuardOpen == true || m_IsFadeOpen == true ) ); } }
	/// <summary>
	/// True when the most recently pushed blocker carries an AlertDialog component. Opening a fade
	/// or tap guard after an alert pushes that blocker on top, which makes this false.
	/// </summary>
	public bool		isAlertDialogTop
	{
		get
		{
			// Walks backwards so RemoveAt does not shift indices that are still to be checked.
			// Entries whose GameObject was destroyed compare equal to null and are dropped here.
			for( int i = m_AlertFadeTapGuardList.Count - 1; i >= 0; i-- )
			{
				if( m_AlertFadeTapGuardList[i] == null )
				{
					m_AlertFadeTapGuardList.RemoveAt( i );
				}
			}

			AlertDialog topAlertDialog = null;

			// If the stack is empty there is no top alert, and the result is false.
			if( 0 < m_AlertFadeTapGuardList.Count )
			{
				topAlertDialog = m_AlertFadeTapGuardList[ m_AlertFadeTapGuardList.Count - 1 ].GetComponent<AlertDialog>();
			}

			return ( (topAlertDialog != null) ? true : false);
		} //..	get
	}

	/// <summary>
	/// Runs during the singleton's awake step, so the roots and system views exist before any other
	/// object calls in.
	/// </summary>
	protected override void OnAwake()
	{
		Initialize();
	}

	/// <summary>
	/// Releases the tap lock taken in SetActiveButton. The first Update after the lock only clears
	/// m_FirstFrame; the next one nulls both references. Taps are refused until then.
	/// </summary>
	void Update()
	{
		if( m_ActiveButton != null || m_ActiveDropDown != null )
		{
			// Skipping one Update gives the lock at least one full frame before it is released.
			if( m_FirstFrame == true ) m_FirstFrame = false;
			else
			{
				m_ActiveButton = null;
				m_ActiveDropDown = null;
			}
		}
	}

	//----------------------------------------------------------------------------------------------------
	// キーボード制御
	//----------------------------------------------------------------------------------------------------
	public void SetKeyboardUpSize(float size)
	{
		// X is forced to 0, so any horizontal offset on these rects is overwritten.
		Vector2 pos = new Vector2(0.0f, size);
		foreach (var rect in m_RootKeyboardUpList)
		{
			rect.anchoredPosition = pos;
		}
	}

	/// <summary>
	/// 連続タップガード
	///	実行成功時はtrue
	/// </summary>
	public bool SetActiveButton(TorokkoButton _btn, TorokkoDropdown _dropDown = null)
	{
		// Only the first caller succeeds while the lock is free. Any other button or dropdown gets
		// false until Update releases the lock.
		if (m_ActiveButton == null && m_ActiveDropDown == null)
		{
			m_FirstFrame = true;
			m_ActiveButton = _btn;
			m_ActiveDropDown = _dropDown;
			return true;
		}
		return false;
	}

	//----------------------------------------------------------------------------------------------------
	// 初期化/解放関係
	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	private void Initialize()
	{
		// Index 1 is the UI root. Its size defines ScreenWidth and ScreenHeight.
		mUiRectTransform = m_RootList[1].GetRectTransform();
		m_BackgroundTransform = m_Background.rectTransform;

		// SystemView を Instantiate してリストに格納
		for( int i = 0, savedListMax = (int)eSystemViewType.Num; i < savedListMax; i++ )
		{
			// The enum name doubles as the resource file name, so renaming an enum member breaks
			// the load.
			eSystemViewType type = (eSystemViewType)i;
			BaseSystemView view = Resources.Load<BaseSystemView>( "Common/Popup/" + type.ToString() );
			// None and Num are loaded but skipped here, so only TapGuard, Tips and FadeView end up
			// in mSystemViewDict.
			switch( type )
			{
				case eSystemViewType.TapGuard:
				case eSystemViewType.Tips:
				case eSystemViewType.FadeView:
				{
					// Each system view is created once and reused by the Open/Close pairs below.
					BaseSystemView systemView = GameObject.Instantiate( view );
					// Parented to the system root (index 3), so these views draw above popups. The
					// false argument keeps the prefab's local layout.
					systemView.transform.SetParent( m_RootList[3], false );
					systemView.transform.SetLayer("System");
					mSystemViewDict.Add( (int)type, systemView );
					view = null;
					break;
				}
			}
		}

		// Popupプレハブ読み込み
		mPrefabPopup = Resources.Load<Popup>("Common/Popup/Popup");

		// Key 0 is the default background. UnloadBackgroundInternal never unloads id 0.
		m_BackgroundResourceDict.Clear();
		m_BackgroundResourceDict.Add(0, m_NormalBackground);

		// The screen mask starts off, so m_IsScreenMaskOpen is false until a caller turns it on.
		this.SetScreenMaskEnable(false);
	}

	/// <summary>
	/// SystemView取得
	/// </summary>
	private T GetSystemView<T>() where T : BaseSystemView
	{
		// Any type other than the three system views keeps key -1, finds nothing, and returns
		// null.
		T componet = null;
		int key = -1;
		System.Type type = typeof( T );
		if( type == typeof( TapGuard ) ) key = (int)eSystemViewType.TapGuard;
		else if( type == typeof( FadeView ) ) key = (int)eSystemViewType.FadeView;
		else if( type == typeof( TipsPopup ) ) key = (int)eSystemViewType.Tips;

		// The as-cast also returns null if the stored view is not a T.
		if( mSystemViewDict.ContainsKey( key ) ) componet = mSystemViewDict[key] as T;
		return componet;
	}

	/// <summary>
	/// システムビューのオープン状態
	/// </summary>
	bool SystemViewIsOpen<T>(eSystemViewType type) where T : BaseSystemView
	{
		// Indexes the dictionary directly, with no null or missing-key check like GetSystemView
		// has.
		return (mSystemViewDict[(int)type] as T).isOpen;
	}


	//--------------------------------------------
	// ポップアップ関係
	//--------------------------------------------
	/// <summary>
	/// Popupのプレハブ取得
	/// </summary>
	private T GetPopupPrefab<T>() where T : Popup
	{
		// Each call loads the prefab from Common/Popup/Exclusive/ named after the class, with no
		// cache.
		return Resources.Load<T>("Common/Popup/Exclusive/" + typeof(T).Name);
	}

	/// <summary>
	/// ViewのPrefab取得
	/// </summary>
	private T GetViewPrefab<T>() where T : BasePopupView
	{
		// Works out the cache key first so a repeat request skips Resources.Load.
		int viewId = GetViewId<T>();
		if( mPrefabPopupViewDict.ContainsKey( viewId ) ) return mPrefabPopupViewDict[viewId] as T;

		T popupView = Resources.Load<T>("Common/Popup/View/" + typeof(T).Name);
		// The cached prefab is set active, so every copy made from it starts active.
		popupView.gameObject.SetActive( true );
		mPrefabPopupViewDict.Add( viewId, popupView );
		return popupView;
	}

	/// <summary>
	/// ポップアップの種類をenum IDに変換して保持
	/// </summary>
	private int GetViewId<T>()
	{
		// Enum.Parse throws unless eViewType has a member spelled exactly like the view class.
		eViewType type = (eViewType)Enum.Parse( typeof(eViewType), typeof(T).Name );
		return (int)type;
	}


	//----------------------------------------------------------------------------------------------------
	// SystemViewアクセス（拡張する場合は、SystemViewEnumization でタイプを定義して、Instantiate 処理を足す）
	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// FadeView Open
	/// </summary>
	public static FadeView OpenFadeView(Action onEndFade = null, float fadeDuration = 0.5f, bool isLoading = false)
	{
		// Set before Show so isNonEnterable blocks taps from the first frame of the fade.
		m_IsFadeOpen = true;
		// The FadeView made in Initialize. It is reused for every fade, so only one fade exists at
		// a time.
		FadeView fv = Instance.GetSystemView<FadeView>();
		fv.SetData( 1.0f, true, onEndFade, fadeDuration, isLoading );
		fv.transform.SetAsLastSibling();
		fv.Show();
		m_FadeView = fv;
		// Removing before adding keeps a single entry for this fade and moves it to the top, so
		// isAlertDialogTop sees the fade over any earlier alert.
		if( m_AlertFadeTapGuardList.Contains( fv.gameObject ) )
		{
			m_AlertFadeTapGuardList.Remove( fv.gameObject );
		}
		// Now the topmost blocker. isAlertDialogTop returns false until it is removed again.
		m_AlertFadeTapGuardList.Add( fv.gameObject );
		return fv;
	}

	/// <summary>
	/// FadeView Close
	/// </summary>
	public static void CloseFadeView(Action onEndFade = null, float fadeDuration = 0.5f)
	{
		// Closes the same shared FadeView that OpenFadeView showed.
		FadeView fv = Instance.GetSystemView<FadeView>();
		fv.SetData( 1.0f, true, onEndFade, fadeDuration, false );
		fv.Close();
		// Pops the fade off the blocker stack so an alert under it can count as top again.
		if( m_AlertFadeTapGuardList.Contains( fv.gameObject ) )
		{
			m_AlertFadeTapGuardList.Remove( fv.gameObject );
		}
		// Cleared right after Close starts, not when the fade ends.
		m_IsFadeOpen = false;
	}

	/// <summary>
	/// TapGuard View Open
	/// </summary>
	public static TapGuard OpenTapGuard(float alpha = 0.5f, bool isTextForce = false, Action<TapGuard> onClickListener = null)
	{
		// Switches input to the system root before the guard appears, so taps go to it rather than
		// to popups or UI.
		Instance.ActiveRaycaster( eCanvasType.System );

		// Null only if the TapGuard prefab was not created at startup. In that case the call does
		// nothing and returns null.
		TapGuard tapGuard = Instance.GetSystemView<TapGuard>();
		if( tapGuard != null )
		{
			// The mask is always black. Only its alpha changes, 0.5 by default.
			tapGuard.SetMaskColor( new Color( 0f, 0f, 0f, alpha ) );
			tapGuard.SetOnClickListener( onClickListener );
			tapGuard.Show();
			// Same move-to-top handling as the fade, so the guard sits above earlier alerts on the
			// blocker stack.
			if( m_AlertFadeTapGuardList.Contains( tapGuard.gameObject ) )
			{
				m_AlertFadeTapGuardList.Remove( tapGuard.gameObject );
			}
			m_AlertFadeTapGuardList.Add( tapGuard.gameObject );
		}
		return tapGuard;
	}

	/// <summary>
	/// TapGuard View　Close
	/// </summary>
	public static void CloseTapGuard()
	{
		// Closing is safe to repeat: a missing or already-closed guard just falls through to the
		// raycaster refresh.
		TapGuard tapGuard = Instance.GetSystemView<TapGuard>();
		if( tapGuard != null )
		{
			tapGuard.Close();
			if( m_AlertFadeTapGuardList.Contains( tapGuard.gameObject ) )
			{
				m_AlertFadeTapGuardList.Remove( tapGuard.gameObject );
			}
		}
		// Recomputes which root receives input now that the guard is gone, for example back to the
		// popup root if a popup is still open.
		Instance.CheckCurrentActiveRaycaster();
	}

	/// <summary>
	/// Tips View Open
	/// </summary>
	public static TipsPopup OpenTips(params int[] tipsKinds)
	{
		// Show runs before the kinds are set, and the system raycaster is enabled afterwards.
		TipsPopup tips = Instance.GetSystemView<TipsPopup>();
		tips.Show();
		tips.SetTipsKind( tipsKinds );
		// The tips view is on the system root, so that root must own input while it is visible.
		Instance.ActiveRaycaster( eCanvasType.System );
		return tips;
	}
	
	/// <summary>
	/// Tips View Open（タップしか可能ではない）
	/// </summary>
	public static TipsPopup ShowTips()
	{
		// Same as OpenTips, except that OnTap is called instead of setting tips kinds.
		TipsPopup tips = Instance.GetSystemView<TipsPopup>();
		tips.Show();
		tips.OnTap();
		Instance.ActiveRaycaster( eCanvasType.System );
		return tips;
	}
	
	/// <summary>
	/// Tips View Close
	/// </summary>
	public static void CloseTips()
	{
		// After closing, the raycaster falls back by the same priority CheckCurrentActiveRaycaster
		// uses.
		TipsPopup tips = Instance.GetSystemView<TipsPopup>();
		if( tips != null ) tips.Close();
		// Tips closed, so CheckCurrentActiveRaycaster picks the next root by priority.
		Instance.CheckCurrentActiveRaycaster();
	}

	/// <summary>
	/// Tips OpenCheck
	/// </summary>
	public static bool TipsIsOpen()
	{
		// Reads the shared TipsPopup's open state. CheckCurrentActiveRaycaster calls it on every
		// refresh.
		return Instance.SystemViewIsOpen<TipsPopup>( eSystemViewType.Tips );
	}

	/// <summary>
	/// Fade OpenCheck
	/// </summary>
	public static bool FadeIsOpen()
	{
		// Asks the FadeView instance itself, not the static m_IsFadeOpen flag.
		return Instance.SystemViewIsOpen<FadeView>( eSystemViewType.FadeView );
	}

	//----------------------------------------------------------------------------------------------------
	// ヘッダー関係
	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// ヘッダーインスタンス生成（仮実装）
	/// </summary>
	private void CreateHeaderMenu()
	{
		// The header always lives under the UI root, unlike the chat menu, which can move to the
		// popup root.
		Transform root = RootUI;

		// Instantiated from the serialized prefab only when OpenHeaderMenu finds no header.
		HeaderMenu header = GameObject.Instantiate( m_PrefabHeaderMenu );
		header.gameObject.transform.SetParent( root, false );
		// Its Z is pinned at HEADER_POS_Z at creation time.
		header.gameObject.GetRectTransform().SetPosZ( HEADER_POS_Z );
		// Created hidden. OpenHeaderMenu activates it right away or fades it in.
		header.gameObject.SetActive( false );
		m_HeaderMenu = header;
		// The fade callbacks write to this CanvasGroup, so the header prefab must have one.
		m_CanvasHeader = m_HeaderMenu.GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// ヘッダー破棄
	/// </summary>
	public void DestroyHeaderMenu()
	{
		if( m_HeaderMenu != null )
		{
			// Destroyed at once. The reference compares equal to null afterwards, so the next
			// OpenHeaderMenu rebuilds it.
			DestroyImmediate( m_HeaderMenu.gameObject );
		}
	}

	/// <summary>
	/// ヘッダー表示
	/// </summary>
	public void OpenHeaderMenu( bool isSceneChange )
	{
		// Lazy creation: the first screen that asks for the header builds it.
		if( m_HeaderMenu == null )
		{
			// Uホームシーンに入った時点で自動生成はされない
			CreateHeaderMenu();
		}

		// Moved to the end of the UI root's children so it draws over screen content already
		// there.
		m_HeaderMenu.GetRectTransform().SetAsLastSibling();
		// An already visible header is not faded again; only its data is refreshed.
		if( m_HeaderMenu.gameObject.activeSelf == false )
		{
			// Across a scene change the header pops in at full alpha. Within one scene it fades.
			if( isSceneChange == true )
			{
				m_HeaderMenu.gameObject.SetActive( true );
				m_CanvasHeader.alpha = 1f;
			}
			else
			{
				// Skipped silently if a header fade is already running, because of
				// m_IsHeaderMenuAnimation.
				HeaderOpenAnimation();
			}
		}

		// Runs on every open, including when the header was already visible.
		UpdateHeaderData();
	}

	/// <summary>
	/// ヘッダー閉じる
	/// </summary>
	public void CloseHeaderMenu( bool isSceneChange )
	{
		// Closing a missing or hidden header does nothing.
		if( ( m_HeaderMenu != null ) && ( m_HeaderMenu.gameObject.activeSelf == true ) )
		{
			m_HeaderMenu.GetRectTransform().SetAsLastSibling();
			// A scene change hides the header at once with no fade.
			if( isSceneChange == true )
			{
				m_HeaderMenu.gameObject.SetActive( false );
				m_CanvasHeader.alpha = 0.0f;
			}
			else
			{
				HeaderCloseAnimation();
			}
		}
	}

	/// <summary>
	/// 画面遷移によるヘッダー表示/非表示
	/// </summary>
	public void ScreenChangeHeaderMenu( int screenNo, int prevScreenNo )
	{
		// 各ScreenNoが同じシーンであるかどうか
		int sceneNo = ( screenNo / 1000 ) % 100;
		// The scene number is the thousands and ten-thousands digits. For example, 12345 gives
		// (12345/1000)%100 = 12 and 12001 also gives 12, so moving between them counts as the same
		// scene and the header fades.
		int prevSceneNo = ( prevScreenNo / 1000 ) % 100;

		// Only an exact screen number in the list keeps the header visible.
		if( mHeaderWhiteList.Contains( screenNo ) )
		{
			// The argument is true when the scenes differ, which makes the show or hide instant
			// rather than faded.
			OpenHeaderMenu( ( sceneNo != prevSceneNo ) );
		}
		else
		{
			// ホワイトリストリストに含まれてなかったら問答無しで閉じる　※他にHeaderに閉じるケースが無いため
			CloseHeaderMenu( ( sceneNo != prevSceneNo ) );
		}
	}

	/// <summary>
	/// ヘッダー更新
	/// </summary>
	public void UpdateHeaderData()
	{
		// Reads both the name and the gold from PlayerManager's myData on every call.
		if( m_HeaderMenu != null )
		{
			m_HeaderMenu.UpdateHeader(
				SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName,
				SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold );
		}
	}

	/// <summary>
	/// ヘッダーに表示するユーザー名を更新
	/// </summary>
	public void UpdateHeaderUserName()
	{
		if( m_HeaderMenu != null )
		{
			m_HeaderMenu.UpdateUserName( SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName );
		}
	}

	/// <summary>
	/// ヘッダーに表示する金を更新
	/// </summary>
	public void UpdateHeaderUserGold()
	{
		if( m_HeaderMenu != null )
		{
			m_HeaderMenu.UpdateUserGold( SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold );
		}
	}
	
	/// <summary>
	/// ヘッダーに表示するルビーを更新
	/// </summary>
	public void UpdateHeaderUserRuby()
	{
	}

	public HeaderMenu GetHeaderMenu()
	{
		return m_HeaderMenu;
	}

	/// <summary>
	/// ヘッダーフェードイン
	/// </summary>
	private void HeaderOpenAnimation()
	{
		// Drops the request while a header fade is running. A close issued during a fade-in is
		// therefore lost.
		if( m_IsHeaderMenuAnimation ) return;
		m_IsHeaderMenuAnimation = true;
		
		// iTween calls the named methods on this GameObject by string, so renaming
		// OnHeaderFadeUpdate or OnHeaderFadeInComplete breaks the fade.
		Hashtable args = new Hashtable();
		args.Add( "from", 0.0f );
		args.Add( "to", 1.0f );
		args.Add( "time", 0.5f );
		args.Add( "easytype", iTween.EaseType.easeInOutQuint );
		args.Add( "onupdatetarget", gameObject );
		args.Add( "onupdate",  "OnHeaderFadeUpdate");
		args.Add( "oncompletetarget", gameObject );
		args.Add( "oncomplete",  "OnHeaderFadeInComplete");
		iTween.ValueTo( gameObject, args );
		
		// Alpha goes to 0 before activation so the header does not show at full opacity for a
		// frame before the tween starts.
		m_CanvasHeader.alpha = 0.0f;
		m_HeaderMenu.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// ヘッダーフェードアウト
	/// </summary>
	private void HeaderCloseAnimation()
	{
		// Only CloseHeaderMenu calls this, after checking the header is active, so the tween
		// always starts from a visible header.
		if( m_IsHeaderMenuAnimation ) return;
		m_IsHeaderMenuAnimation = true;
		
		Hashtable args = new Hashtable();
		args.Add( "from", 1.0f );
		args.Add( "to", 0.0f );
		args.Add( "time", 0.5f );
		args.Add( "easytype", iTween.EaseType.easeInOutQuint );
		args.Add( "onupdatetarget", gameObject );
		args.Add( "onupdate",  "OnHeaderFadeUpdate");
		args.Add( "oncompletetarget", gameObject );
		args.Add( "oncomplete",  "OnHeaderFadeOutComplete");
		iTween.ValueTo( gameObject, args );
		
		// The header stays active during the fade. OnHeaderFadeOutComplete deactivates it once
		// alpha reaches 0.
		m_HeaderMenu.gameObject.SetActive( true );
	}
	
	// 常時点けてるゲームオブジェクトにスクリプトをアタッチしてるため、
	// Coroutineが使えない
	// このUIManagerのStart Coroutineを使うとStartorEnableでこけてしまう
	private void OnHeaderFadeUpdate( float fade )
	{
		// Called by iTween each frame with a value between 0 and 1.
		m_CanvasHeader.alpha = fade;
	}
	
	private void OnHeaderFadeInComplete()
	{
		// Clears the lock so the next open or close request can start a fade.
		m_IsHeaderMenuAnimation = false;
	}

	private void OnHeaderFadeOutComplete()
	{
		// Deactivates the header only after the fade-out, so it still draws while it fades.
		m_HeaderMenu.gameObject.SetActive( false );
		m_IsHeaderMenuAnimation = false;
	}

	//----------------------------------------------------------------------------------------------------
	// チャットメニュー関係
	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// チャットメニュー作成
	/// 画面にあったものを引数から受け取った親にペアレントし直す
	/// </summary>
	private void CreateChatMenu(eCanvasType _rootType)
	{
		// Any type other than Popup falls back to the UI root.
		Transform root = null;
		// Under the popup root the chat draws above popups. Under the UI root it draws with the
		// screen content.
		if(_rootType == eCanvasType.Popup)
		{
			root = RootPopup;
		}
		else
		{
			root = RootUI;
		}

		// Created once. Later root changes re-parent this same instance through
		// ChangeRootChatMenu.
		ChatMenu chat = GameObject.Instantiate( m_PrefabChatMenu );
		chat.gameObject.transform.SetParent( root, false );
		// Its Z is pinned at CHAT_POS_Z.
		chat.gameObject.transform.SetPosZ( CHAT_POS_Z );
		// Starts hidden. OpenChatMenu's activeSelf check then shows it.
		chat.gameObject.SetActive( false );
		m_ChatMenu = chat;
		// The chat fade callbacks write to this CanvasGroup, so the chat prefab must have one.
		m_CanvasChat = m_ChatMenu.GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// チャットメニューの親を書き換える
	/// 呼び出しがPopup関係なら親をPopupに変更する
	/// 呼び出しがUI関係なら親をUIに変更する
	/// 重複で呼び出されたら何もせずにreturnする
	/// </summary>
	private void ChangeRootChatMenu(eCanvasType _rootType)
	{
		// m_CurChatRoot is updated by OpenChatMenu after this returns, not here.
		if(_rootType == m_CurChatRoot)
		{
			return;
		}

		Transform root = null;
		if(_rootType == eCanvasType.Popup)
		{
			root = RootPopup;
		}
		else
		{
			root = RootUI;
		}

		// The false argument keeps local layout values instead of the world position, so the chat
		// sits at the same local place under the new root.
		m_ChatMenu.gameObject.transform.SetParent( root, false );
		m_ChatMenu.gameObject.transform.SetPosZ( CHAT_POS_Z );
		// Deactivating the moved menu makes OpenChatMenu's activeSelf check show it again under
		// its new parent.
		m_ChatMenu.gameObject.SetActive( false );
		m_CanvasChat = m_ChatMenu.GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// チャットメニュー破棄
	/// </summary>
	public void DestroyChatMenu()
	{
		if( m_ChatMenu != null )
		{
			DestroyImmediate( m_ChatMenu.gameObject );
		}
	}

	/// <summary>
	/// チャットメニュー　引数から受け取った親をRootType とする
	/// </summary>
	public void OpenChatMenu( bool isSceneChange , int screenNo, eCanvasType _rootType = eCanvasType.UI)
	{
		// First use creates the chat menu. Later calls only move it if the requested root differs.
		if( m_ChatMenu == null )
		{
			CreateChatMenu(_rootType);
		}
		else
		{
			// A no-op when the root is unchanged. Otherwise the chat is hidden so it can be
			// reshown below.
			ChangeRootChatMenu(_rootType);
		}

		// Recorded after the create or move, so the next call can detect a root change.
		m_CurChatRoot = _rootType;
		ChatMenu.eChatBgColor color = ChatMenu.eChatBgColor.Black;

		// The color is chosen from the screen number on every open, even when the chat was already
		// visible.
		if(mChatBeigeBgList.Contains(screenNo))
		{
			color = ChatMenu.eChatBgColor.Beige;
		}

		m_ChatMenu.SetBgColor(color);

		// Screens in mChatNoneAnimationList skip this call.
		if(!mChatNoneAnimationList.Contains(screenNo))
		{
			// 最初にデフォルトのチャット状態を開く
			m_ChatMenu.SetAcriveAnimationRoot(true);
		}

		// Drawn after the other children of its current root.
		m_ChatMenu.GetRectTransform().SetAsLastSibling();
		// An already visible chat is not faded again. Only its color and animation-root setting
		// were updated above.
		if( m_ChatMenu.gameObject.activeSelf == false )
		{
			if( isSceneChange )
			{
				m_ChatMenu.gameObject.SetActive( true );
				m_CanvasChat.alpha = 1.0f;
			}
			else
			{
				ChatOpenAnimation();
			}
		}
	}

	/// <summary>
	/// チャットメニューを閉じる
	/// </summary>
	public void CloseChatMenu( bool isSceneChange )
	{
		// Closing a missing or hidden chat does nothing.
		if( m_ChatMenu != null && m_ChatMenu.gameObject.activeSelf == true )
		{
			if( isSceneChange )
			{
                m_ChatMenu.gameObject.SetActive( false );
				m_CanvasChat.alpha = 0.0f;
			}
			else
			{
				ChatCloseAnimation();
			}
		}
	}

	/// <summary>
	/// チャットフェードイン
	/// </summary>
	private void ChatOpenAnimation()
	{
		if( m_IsChatMenuAnimation ) return;
		m_IsChatMenuAnimation = true;

		Hashtable args = new Hashtable();
		args.Add("from", 0.0f );
		args.Add("to", 1.0f);
		args.Add("time", 0.5f);
		args.Add("easytype", iTween.EaseType.easeInOutQuint);
		args.Add("onupdatetarget", gameObject);
		args.Add("onupdate",  "OnChatFadeUpdate");
		args.Add("oncompletetarget", gameObject);
		args.Add("oncomplete",  "OnChatFadeInComplete");
		iTween.ValueTo( gameObject, args );

		m_CanvasChat.alpha = 0.0f;
		m_ChatMenu.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// チャットフェードアウト
	///  - サーバーの再接続の為、再度付ける
	/// </summary>
	private void ChatCloseAnimation()
	{
		if( m_IsChatMenuAnimation ) return;
		// The chat's own popup is dismissed before the fade starts.
		m_ChatMenu.DissmissPopup();
		m_IsChatMenuAnimation = true;
		
		Hashtable args = new Hashtable();
		args.Add( "from", 1.0f );
		args.Add( "to", 0.0f );
		args.Add( "time", 0.5f );
		args.Add( "easytype", iTween.EaseType.easeInOutQuint );
		args.Add( "onupdatetarget", gameObject );
		args.Add( "onupdate",  "OnChatFadeUpdate");
		args.Add( "oncompletetarget", gameObject );
		args.Add( "oncomplete",  "OnChatFadeOutComplete");
		iTween.ValueTo( gameObject, args );
		
		m_ChatMenu.gameObject.SetActive( true );
	}

	// 常時点けてるゲームオブジェクトにスクリプトをアタッチしてるため、
	// Coroutineが使えない
	// このUIManagerのStart Coroutineを使うとStartorEnableでこけてしまう
	private void OnChatFadeUpdate( float fade )
	{
		m_CanvasChat.alpha = fade;
	}
	
	private void OnChatFadeInComplete()
	{
		m_IsChatMenuAnimation = false;
	}
	
	private void OnChatFadeOutComplete()
	{
		m_ChatMenu.gameObject.SetActive( false );
		m_IsChatMenuAnimation = false;
	}



	//----------------------------------------------------------------------------------------------------
	// Dialog関係
	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// 指定したポップアップが開いているかどうか
	/// </summary>
	public bool IsOpenPopup<T>() where T : BasePopupView
	{
		// Only Popup dialogs are checked. Alerts and other Dialog types are skipped.
		for( int i=0; i < mDialogList.Count; ++i )
		{
			Dialog dialog = mDialogList[i];
			if( dialog is Popup )
			{
				Popup popup = (Popup)dialog;
				// The first popup whose content is a T decides the answer, even if a later popup
				// with the same view is showing.
				if( popup.GetContentView<T>() is T )
				{
					// The popup can be in the list but no longer showing, so its IsShowing state
					// is returned.
					return popup.IsShowing();
				}
			}
		}
		return false;
	}


	/// <summary>チャットメニュー</summary>
	public ChatMenu GetChatMenu()
	{
		return m_ChatMenu;
	}


	/// <summary>
	/// チャットウィンドウが開いているか
	/// </summary>
	public bool ChatIsOpen
	{
		get
		{
			// Searched in opening order. The first popup that contains a ChatView decides the
			// answer.
			for( int i=0; i < mDialogList.Count; ++i )
			{
				Dialog dialog = mDialogList[i];
				if( dialog is Popup )
				{
					Popup popup = (Popup)dialog;
					// A non-null ChatView content marks the chat popup.
					if( popup.GetContentView<ChatView>() != null )
					{
						return popup.IsShowing();
					}
				}
			}
			return false;
		}
	}

	public void ScreenChangeChatMenu( int screenNo, int prevScreenNo )
	{
		// 各ScreenNoが同じシーンであるかどうか
		int sceneNo = ( screenNo / 1000 ) % 100;
		int prevSceneNo = ( prevScreenNo / 1000 ) % 100;

		if( mChatWhiteList.Contains( screenNo ) )
		{
			OpenChatMenu( ( sceneNo != prevSceneNo ), screenNo, eCanvasType.UI );
		}
		else
		{
			// ホワイトリストに含まれていない場合は、チャットを閉じる
			CloseChatMenu( ( sceneNo != prevSceneNo ) );
		}
	}

	/// <summary>
	/// 全てのダイアログが閉じているかどうかをチェックします
	/// </summary>
	public bool IsDialogOpen
	{
		get
		{
			// Counts every tracked dialog, including alerts and exclusive popups.
			if( mDialogList.Count > 0 )
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// 複数のダイアログが開いているかどうかをチェックします
	/// </summary>
	public bool IsMultipleDialogOpen
	{
		get
		{
			// True once two or more dialogs of any kind are tracked.
			if ( 1 < mDialogList.Count )
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// メンテナンスダイアログが開いているかどうかをチェックします
	/// </summary>
	public bool IsMaintenanceDialogOpen
	{
		get
		{
			// Same scan as ChatIsOpen, keyed on MaintenancePopup content.
			for (int i = 0; i < mDialogList.Count; ++i)
			{
				Dialog dialog = mDialogList[i];
				if (dialog is Popup)
				{
					Popup popup = (Popup)dialog;
					if (popup.GetContentView<MaintenancePopup>() != null)
					{
						return popup.IsShowing();
					}
				}
			}
			return false;
		}
	}

	//----------------------------------------------------------------------------------------------------
	// ポップアップ関係
	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// ポップアップ(TapGuard:85%)
	/// </summary>
	public static T OpenPopup<T>(Action<T> onInit, Action<Dialog> onDismissListener = null) where T : BasePopupView
	{
		// An 85% black mask behind the popup, at no offset.
		Color maskColor = (Color)UtilColor.Black; maskColor.a = 0.85f;
		return Instance.OpenPopupView<T>( onInit, Vector3.zero, maskColor, onDismissListener );
	}
	/// <summary>
	/// ポップアップ(TapGuard:alpha% 座標指定付き)
	/// </summary>
	public static T OpenPopup<T>(Action<T> onInit, Vector3 offset, float alpha = 0.5f, eAnimType type = eAnimType.Anim, Action<Dialog> onDismissListener = null, Action<Dialog> onShowListener = null) where T : BasePopupView
	{
		// Caller-chosen alpha over a black mask, plus an offset, animation type and show listener.
		Color maskColor = (Color)UtilColor.Black; maskColor.a = alpha;
		return Instance.OpenPopupView<T>( onInit, offset, maskColor, onDismissListener, type, onShowListener );
	}
	

	/// <summary>
	/// ポップアップ(TapGuard:tapGuardAlpha%、Style:支援ダイアログ　の派生クラスダイアログ)
	/// </summary>
	public static T OpenPopup<T>(Action<T> onInit, float tapGuardAlpha, Action<Dialog> onDismissListener = null) where T : BasePopupView
	{
		// Caller-chosen mask alpha with no offset and the default animation.
		Color maskColor = (Color)UtilColor.Black; maskColor.a = tapGuardAlpha;
		return Instance.OpenPopupView<T>( onInit, Vector3.zero, maskColor, onDismissListener );
	}



	/// <summary>
	/// ポップアップ(TapGuard:maskColor、Style:支援ダイアログ　の派生クラスダイアログ)
	/// </summary>
	public static T OpenPopup<T>(Action<T> onInit, Vector3 offset, Color color, eAnimType type = eAnimType.Anim, Action<Dialog> onDismissListener = null, Action<Dialog> onShowListener = null) where T : BasePopupView
	{
		// Passes a full mask color straight through, for masks that are not black.
		return Instance.OpenPopupView<T>( onInit, offset, color, onDismissListener, type, onShowListener );
	}
	

	/// <summary>
	/// ポップアップを開く
	/// </summary>
	public T OpenPopupView<T>(Action<T> onInit, Vector3 offset, Color tapGuardColor, Action<Dialog> onDismissListener = null, eAnimType type = eAnimType.Anim, Action<Dialog> onShow = null) where T : BasePopupView
	{
		// ウェブビューを閉じる
		CloseWebviewPopup();

		// Copies the cached prefab from GetViewPrefab, so only the first popup of each type costs
		// a Resources.Load.
		T popupView = GameObject.Instantiate(GetViewPrefab<T>());
		if (onInit != null)
		{
			// Runs before the view is wrapped and shown, so the caller can fill in data before
			// anything draws.
			onInit(popupView);
		}

		// A fresh Popup frame from the prefab loaded in Initialize wraps each content view.
		Popup popup = GameObject.Instantiate(mPrefabPopup);
		popup.SetContentView(popupView);
		// Always installs some listener, an empty one if none was given, so the popup's show path
		// always has a callback.
		popup.SetOnShowListener(onShow != null ? onShow : (_) =>{});
		// The caller's callback runs first. The dialog then leaves mDialogList and input moves
		// back to whichever root has priority. Without this the list would keep closed popups and
		// the popup root would stay active.
		popup.SetOnDismissListener( (d) =>
		{
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			// Only this removal takes the popup out of mDialogList.
			mDialogList.Remove( d );
			CheckCurrentActiveRaycaster();
		});

		popup.SetTapGuardColor( tapGuardColor );
		// Every popup opened here is cancelable.
		popupView.SetCancelable( true );

		// The popup's own defaults apply for Anim. FadeOnly and None turn specific parts off.
		switch(type)
		{
		case eAnimType.Anim:
			break;
		case eAnimType.FadeOnly:
			popup.SetDismissScalable(false);
			break;
		case eAnimType.None:
			popup.SetShowAnimationEnable(false);
			break;
		default:
			Debug.LogWarning("Undefined case: " + type);
			break;
		}

		// Registered before Show, so a dismiss raised during Show still finds it in the list.
		mDialogList.Add( popup );

		// Index 2 is the popup root.
		popup.transform.SetParent( m_RootList[2], false );
		popup.transform.SetPos( offset );
		// All other roots stop receiving taps while this popup is up.
		ActiveRaycaster( eCanvasType.Popup );
		popup.Show();

		return popupView;
	}


	/// <summary>
	/// Opens a whole Popup subclass from its own prefab rather than wrapping a content view.
	/// </summary>
	public static T OpenExclusivePopup<T>(Action<T> onInit, Action<Dialog> onDismissListener = null ) where T : Popup
	{
		return Instance.OpenExclusivePopupInternal<T>( onInit, onDismissListener );
	}
	
	/// <summary>
	/// 排他的ポップアップを開く
	/// </summary>
	private T OpenExclusivePopupInternal<T>(Action<T> onInit, Action<Dialog> onDismissListener = null) where T : Popup
	{
		// The prefab path comes from the class name (see GetPopupPrefab), and the prefab is loaded
		// fresh each time.
		T popup = GameObject.Instantiate( GetPopupPrefab<T>() );
		if( onInit != null ) onInit( popup );

		// An empty show listener is installed in place of a caller callback.
		popup.SetOnShowListener( (d) =>
		{
			// nop
		});
		// Same cleanup as OpenPopupView: the caller's callback, removal from mDialogList, then a
		// raycaster refresh.
		popup.SetOnDismissListener( (d) =>
		{
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			mDialogList.Remove( d );
			CheckCurrentActiveRaycaster();
		});
		
		// 親RootをPopupに指定
		popup.transform.SetParent( m_RootList[2], false );
		// Unlike OpenPopupView, this popup is parented before it is added to the list. There is no
		// tap-guard color or animation choice here.
		mDialogList.Add( popup );
		
		ActiveRaycaster( eCanvasType.Popup );
		popup.Show();

		return popup;
	}

	/// <summary>
	/// ポップアップを閉じます(該当ポップアップが見つからない場合は何もしません)
	/// </summary>
	public static void ClosePopup<T>(Action onClose = null) where T : BasePopupView
	{
		// Delegates to the member marked Obsolete. A call with no match does nothing.
		Instance.ClosePopupView<T>(onClose);
	}



	/// <summary>
	/// ※Deprecated!! ポップアップを閉じる(該当ポップアップが見つからない場合は何もしません)
	/// ※別ダイアログが開いている時の制御などを考えると Dismiss() 、またはそのコードを期待する　で対応いただく必要がある
	/// </summary>
	[System.Obsolete("This method will be deprecated. Use Dismiss() instead.")]
	public void ClosePopupView<T>(Action onClose = null) where T : BasePopupView
	{
		// Searched from the front, so the oldest open popup with a T content is the one closed.
		Dialog targetDialog = null;

		// リストの先頭から検索をかける
		for( int i = 0; i < mDialogList.Count; i++ )
		{
			Dialog d = mDialogList[i];
			if( d is Popup )
			{
				Popup popup = (Popup)d;
				// GetContentView<T> is non-null only when the popup holds that view type.
				if( popup.GetContentView<T>() != null )
				{
					targetDialog = popup;
					break;
				}
			}
		}

		if( targetDialog != null )
		{
			// Replaces the listener set when the popup was opened, so the onDismissListener given
			// at open time no longer runs. Only onClose runs.
			targetDialog.SetOnDismissListener( (d) =>
			{
				if(onClose != null)
				{
					onClose();
				}
				mDialogList.Remove( d );
				CheckCurrentActiveRaycaster();
			});
            // The replacement listener removes the dialog from mDialogList during Dismiss.
            targetDialog.Dismiss();
		}
	}

	/// <summary>
	/// アラートダイアログを開く
	/// </summary>
	public AlertDialog OpenAlert(string title
								, string message
								, string positiveBtnText
								, Action<AlertDialog, AlertDialog.eButton> onClickPositive = null
								, Action<Dialog> onDismissListener = null )
	{
		// Any open web view popup is closed before the alert appears.
		CloseWebviewPopup();

		// Built and shown in one chain with a single positive button and SetSystemable(true).
		AlertDialog alert = new AlertDialog.Builder()
												.SetMessage(message)
												.SetPositiveButton(positiveBtnText, onClickPositive)
												.SetSystemable(true)
												.Show();

		// On dismiss the alert leaves both the dialog list and the blocker stack, then input goes
		// back to the next root by priority.
		alert.SetOnDismissListener( (d) =>
		{
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			mDialogList.Remove( d );
			// Takes the alert off the blocker stack, so isAlertDialogTop turns false once no other
			// alert is on top.
			m_AlertFadeTapGuardList.Remove( d.gameObject );
			CheckCurrentActiveRaycaster();
		});

		// Added after Show. AlertListSort then moves it to the end of the list with the other
		// alerts.
		mDialogList.Add( alert );
		// Pushed as the newest blocker, which makes isAlertDialogTop true and so stops tap guards
		// and fades from counting as blocking.
		m_AlertFadeTapGuardList.Add( alert.gameObject );
		// Alerts take input on the system root, above popups and UI.
		ActiveRaycaster( eCanvasType.System );
		// Moves every alert to the end of mDialogList, so back key and GetLastDialog act on alerts
		// before ordinary popups.
		AlertListSort();

		return alert;
	}

	/// <summary>
	/// アラートダイアログを開く(2ボタン)
	/// </summary>
	public AlertDialog OpenAlert(string title
								, string message
								, string positiveBtnText
								, Action<AlertDialog, AlertDialog.eButton> onClickPositive
								, string negativeBtnText
								, Action<AlertDialog, AlertDialog.eButton> onClickNegative
								, Action<Dialog> onDismissListener = null
								, Action<Dialog> onShowListener = null )
	{
		// Two-button alert. Unlike the one-button version it does not call CloseWebviewPopup
		// first.
		AlertDialog alert = new AlertDialog.Builder()
												.SetMessage(message)
												.SetPositiveButton(positiveBtnText, onClickPositive)
												.SetNegativeButton(negativeBtnText, onClickNegative)
												.SetSystemable(true)
												.Show();

		// Same cleanup as the one-button alert: callback, list removal, blocker removal, raycaster
		// refresh.
		alert.SetOnDismissListener( (d) =>
		{
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			mDialogList.Remove( d );
			m_AlertFadeTapGuardList.Remove( d.gameObject );
			CheckCurrentActiveRaycaster();
		});
		alert.SetOnShowListener( (d)=>
		{
			if(onShowListener != null)
			{
				onShowListener.Invoke(d);
			}
		});

		mDialogList.Add( alert );
		m_AlertFadeTapGuardList.Add( alert.gameObject );
		ActiveRaycaster( eCanvasType.System );
		AlertListSort();

		return alert;
	}


	/// <summary>
	/// アラートダイアログを開く(3ボタン)
	/// </summary>
	public AlertDialog OpenAlert(string title
	                            , string message
	                            , string positiveBtnText
	                            , Action<AlertDialog, AlertDialog.eButton> onClickPositive
	                            , string neutralBtnText
	                            , Action<AlertDialog, AlertDialog.eButton> onClickNeutral
	                            , string negativeBtnText
	                            , Action<AlertDialog, AlertDialog.eButton> onClickNegative
	                            , Action<Dialog> onDismissListener = null
	                            , Action<Dialog> onShowListener = null )
	{
		// Three-button alert with positive, neutral and negative buttons.
		AlertDialog alert = new AlertDialog.Builder()
			.SetMessage(message)
			.SetPositiveButton(positiveBtnText, onClickPositive)
			.SetNeutralButton(neutralBtnText, onClickNeutral)
			.SetNegativeButton(negativeBtnText, onClickNegative)
			.SetSystemable(true)
			.Show();
		
		// This listener removes the alert from mDialogList only. The alert is never pushed to
		// m_AlertFadeTapGuardList.
		alert.SetOnDismissListener( (d) =>
		                           {
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			mDialogList.Remove( d );
			CheckCurrentActiveRaycaster();
		});
		alert.SetOnShowListener( (d)=>
		                        {
			if(onShowListener != null)
			{
				onShowListener.Invoke(d);
			}
		});
		
		// Not pushed onto the blocker stack, so isAlertDialogTop does not see this alert.
		mDialogList.Add( alert );
		ActiveRaycaster( eCanvasType.System );
		AlertListSort();
		
		return alert;
	}

	/// <summary>
	/// アラートダイアログを開く（ギルド用）
	/// </summary>
	public AlertDialog OpenGuildAlert(string title
	                                  , string message
	                                  , string positiveBtnText
	                                  , Action<AlertDialog, AlertDialog.eButton> onClickPositive
	                                  , Action<Dialog> onDismissListener = null )
	{
		// Web views close first, as in the one-button OpenAlert.
		CloseWebviewPopup();

		// Same as the one-button OpenAlert, except Show loads the guild alert prefab from
		// Common/Popup/GuildAlertDialog.
		AlertDialog alert = new AlertDialog.Builder()
			.SetMessage(message)
			.SetPositiveButton(positiveBtnText, onClickPositive)
			.SetSystemable(true)
			.Show("Common/Popup/GuildAlertDialog");
		
		alert.SetOnDismissListener( (d) =>
		                           {
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			mDialogList.Remove( d );
			m_AlertFadeTapGuardList.Remove( d.gameObject );
			CheckCurrentActiveRaycaster();
		});
		
		mDialogList.Add( alert );
		m_AlertFadeTapGuardList.Add( alert.gameObject );
		ActiveRaycaster( eCanvasType.System );
		AlertListSort();
		
		return alert;
	}
	
	/// <summary>
	/// アラートダイアログを開く(2ボタン)（ギルド用）
	/// </summary>
	public AlertDialog OpenGuildAlert(string title
	                                  , string message
	                                  , string positiveBtnText
	                                  , Action<AlertDialog, AlertDialog.eButton> onClickPositive
	                                  , string negativeBtnText
	                                  , Action<AlertDialog, AlertDialog.eButton> onClickNegative
	                                  , Action<Dialog> onDismissListener = null
	                                  , Action<Dialog> onShowListener = null )
	{
		// Two-button guild variant. It is shown with the builder's default Show(), like the
		// two-button OpenAlert.
		AlertDialog alert = new AlertDialog.Builder()
			.SetMessage(message)
			.SetPositiveButton(positiveBtnText, onClickPositive)
			.SetNegativeButton(negativeBtnText, onClickNegative)
			.SetSystemable(true)
			.Show();
		
		alert.SetOnDismissListener( (d) =>
		                           {
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			mDialogList.Remove( d );
			m_AlertFadeTapGuardList.Remove( d.gameObject );
			CheckCurrentActiveRaycaster();
		});
		alert.SetOnShowListener( (d)=>
		                        {
			if(onShowListener != null)
			{
				onShowListener.Invoke(d);
			}
		});
		
		mDialogList.Add( alert );
		m_AlertFadeTapGuardList.Add( alert.gameObject );
		ActiveRaycaster( eCanvasType.System );
		AlertListSort();
		
		return alert;
	}

	/// <summary>
	/// システムアラートダイアログを開く（ほぼ最前面・タップ出来ない）
	/// </summary>
	public AlertDialog OpenSystemAlert(string title
	                                   , string message
	                                   , Action<Dialog> onDismissListener = null )
	{
		// No buttons at all. The dialog can only leave through code that dismisses it.
		AlertDialog alert = new AlertDialog.Builder()
			.SetMessage(message)
			.SetSystemable(true)
			.Show();
		
		alert.SetOnDismissListener( (d) =>
		                           {
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			mDialogList.Remove( d );
			m_AlertFadeTapGuardList.Remove(d.gameObject);
			CheckCurrentActiveRaycaster();
		});
		// Not cancelable, so back key or outside taps cannot close it.
		alert.SetCancelable(false);
		// Turns off the button element as well.
		alert.SetButtonElementDisable(true);
		
		mDialogList.Add( alert );
		m_AlertFadeTapGuardList.Add( alert.gameObject );
		ActiveRaycaster( eCanvasType.System );
		AlertListSort();
		
		return alert;
	}
	
	/// <summary>
	/// システムアラートダイアログを開く（ほぼ最前面）
	/// </summary>
	public AlertDialog OpenSystemAlert(string title
	                            , string message
	                            , string positiveBtnText
	                            , Action<AlertDialog, AlertDialog.eButton> onClickPositive = null
	                            , Action<Dialog> onDismissListener = null )
	{
		// One-button system alert. It closes web views first, like OpenAlert.
		CloseWebviewPopup();

		AlertDialog alert = new AlertDialog.Builder()
			.SetMessage(message)
				.SetPositiveButton(positiveBtnText, onClickPositive)
				.SetSystemable(true)
				.Show();

		alert.SetOnDismissListener( (d) =>
		                           {
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			mDialogList.Remove( d );
			m_AlertFadeTapGuardList.Remove(d.gameObject);
			CheckCurrentActiveRaycaster();
		});

		mDialogList.Add( alert );
		m_AlertFadeTapGuardList.Add( alert.gameObject );
		ActiveRaycaster( eCanvasType.System );
		AlertListSort();
		
		return alert;
	}
	
	/// <summary>
	/// システムアラートダイアログを開く(2ボタン)（ほぼ最前面）
	/// </summary>
	public AlertDialog OpenSystemAlert(string title
	                            , string message
	                            , string positiveBtnText
	                            , Action<AlertDialog, AlertDialog.eButton> onClickPositive
	                            , string negativeBtnText
	                            , Action<AlertDialog, AlertDialog.eButton> onClickNegative
	                            , Action<Dialog> onDismissListener = null )
	{
		// Two-button system alert. It follows the same pattern without closing web views.
		AlertDialog alert = new AlertDialog.Builder()
			.SetMessage(message)
				.SetPositiveButton(positiveBtnText, onClickPositive)
				.SetNegativeButton(negativeBtnText, onClickNegative)
				.SetSystemable(true)
				.Show();
		
		alert.SetOnDismissListener( (d) =>
		                           {
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			mDialogList.Remove( d );
			m_AlertFadeTapGuardList.Remove(d.gameObject);
			CheckCurrentActiveRaycaster();
		});
		
		mDialogList.Add( alert );
		m_AlertFadeTapGuardList.Add( alert.gameObject );
		ActiveRaycaster( eCanvasType.System );
		AlertListSort();
		
		return alert;
	}

	/// <summary>
	/// APIエラーダイアログ
	/// </summary>
	public AlertDialog OpenAPIErrorAlert(NetworkAPI_Base api, Action<AlertDialog, AlertDialog.eButton> onClickPositive, Action<Dialog> onDissmiss = null)
	{
		// Uses the server-supplied message and left button label when the API provides popup data.
		// Otherwise it falls back to the response-code message with an OK label.
		var popupData = api.GetPopupData(true);
		// Either branch opens the same one-button alert, so the dismiss cleanup is the same.
		if(popupData != null)
		{
			return MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"),
			                                      popupData.message,
			                                      popupData.leftBtnName,
			                                      onClickPositive,
			                                      onDissmiss);
		}
		else
		{
			// Fallback text from the API's response-code message.
			return MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"),
			                                      api.GetResCodeMsg(),
			                                      TextGetter.Get("Popup_Ok"),
			                                      onClickPositive,
			                                      onDissmiss);
		}
	}

	public AlertDialog OpenAPIErrorAlert<T>(NetworkAPI_BaseType<T> api, Action<AlertDialog, AlertDialog.eButton> onClickPositive, Action<Dialog> onDissmiss = null) where T : BaseResponseData
	{
		// Generic overload for typed APIs. GetPopupData is called here with no argument.
		var popupData = api.GetPopupData();
		if(popupData != null)
		{
			return MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"),
			                                      popupData.message,
			                                      popupData.leftBtnName,
			                                      onClickPositive,
			                                      onDissmiss);
		}
		else
		{
			return MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"),
			                                      api.GetResCodeMsg(),
			                                      TextGetter.Get("Popup_Ok"),
			                                      onClickPositive,
			                                      onDissmiss);
		}
	}

	//トークン期限切れ用ダイアログ(MTPのダイアログより前面に出すため)
	private AlertDialog OpenTokenExpiredAlert(string title
	                                          , string message
	                                          , string positiveBtnText
	                                          , Action<AlertDialog, AlertDialog.eButton> onClickPositve
	                                          , Action<Dialog> onDismissListener = null )
	{
		// Same build as OpenSystemAlert, but kept private so only OpenTokenExpiredPopup uses it.
		AlertDialog alert = new AlertDialog.Builder()
			.SetMessage(message)
			.SetPositiveButton(positiveBtnText, onClickPositve)
			.SetSystemable(true)
			.Show();
		
		alert.SetOnDismissListener( (d) =>
		                           {
			if(onDismissListener != null)
			{
				onDismissListener.Invoke(d);
			}
			mDialogList.Remove( d );
			m_AlertFadeTapGuardList.Remove(d.gameObject);
			CheckCurrentActiveRaycaster();
		});
		
		// Tracked and pushed as a blocker like other alerts, but AlertListSort is not called, so
		// its place in mDialogList is left as added.
		mDialogList.Add( alert );
		m_AlertFadeTapGuardList.Add( alert.gameObject );
		ActiveRaycaster( eCanvasType.System );
		
		return alert;
	}


	/// <summary>
	/// ダイアログをすべて閉じる
	/// </summary>
	public void CloseAllDialog()
	{
		// Hides from newest to oldest.
		for( int i = mDialogList.Count-1; i >= 0; i-- )
		{
			// Hide is called, not Dismiss.
			mDialogList[i].Hide();
		}

		// Cleared explicitly, so the list is empty afterwards whatever Hide does to it.
		mDialogList.Clear();
		TutorialController.Instance.HideMask();
	}

	/// <summary>
	/// ダイアログの中にWebviewが含まれている場合そのPopupを閉じる
	/// </summary>
	public void CloseWebviewPopup(Action _callback = null)
	{
		// Two passes: the first counts web views, the second closes them. The count is ready
		// before any close callback can decrement it.
		bool isWebviewShowing = false;
		int webviewCount = 0;
		// Checks each Popup's content view for a WebViewPopup.
		for( int i = mDialogList.Count-1; i >= 0; i-- )
		{
			if( mDialogList[i] is Popup )
			{
				BasePopupView view = ((Popup)mDialogList[i]).GetBasePopupView();
				if( view is WebViewPopup )
				{
					webviewCount++;
				}
			}
		}

		// With no web view open, nothing closes and the callback runs right away below.
		if(webviewCount > 0)
		{
			//Webviewが表示されていた
			isWebviewShowing = true;

			// Iterates backwards so a popup that leaves mDialogList during OnClickClose does not
			// shift the entries still to be visited.
			for( int i = mDialogList.Count-1; i >= 0; i-- )
			{
				if( mDialogList[i] is Popup )
				{
					BasePopupView view = ((Popup)mDialogList[i]).GetBasePopupView();
					if( view is WebViewPopup )
					{
						WebViewPopup webview = view as WebViewPopup;
						if(_callback != null)
						{
							// Each web view's close decrements the shared counter. The callback
							// fires when the count reaches 0. With two web views open, the first
							// close leaves 1 and the second reaches 0 and runs _callback once.
							webview.SetOnCloseListener(() =>
							{
								webviewCount--;
								// Reaching 0 means every counted web view has reported closing.
								if(webviewCount <= 0)
								{
									_callback();
								}
							});
						}

						//Webviewを閉じる
						webview.OnClickClose();
					}
				}
			}
		}
		
		// The immediate path for when no web view was found.
		if(!isWebviewShowing && _callback != null)
		{
			_callback();
		}
	}

	/// <summary>
	/// 開いているダイアログを全て閉じれないようにする（トークンが切れた時のダイアログがMTPのDismissに対応していないため）
	/// </summary>
	public void SetDismissDisableAllDialog()
	{
		//リストの末端から検索をかける
		for( int i = mDialogList.Count-1; i >= 0 ; i-- )
		{
			// Visits every tracked dialog, newest first.
			Dialog d = mDialogList[i];
			// Only the token-expired alert keeps its listener. OpenTokenExpiredPopup calls this
			// before that alert exists, so at that point every dialog loses its listener.
			if(d != m_TokenExpiredPopup)
			{
				// With no listener, a later dismiss no longer removes the dialog from mDialogList
				// and no longer runs the caller's callback.
				mDialogList[i].SetOnDismissListener( null );
			}
		}
	}

	/// <summary>
	/// 開いているダイアログのうち最後に開かれたものを閉じます
	/// </summary>
	public void CloseLastDialogByBackKey()
	{
		// With no dialog tracked the back key does nothing here.
		if( mDialogList.Count > 0)
		{
			// The last entry is the topmost dialog. AlertListSort keeps alerts at the end, so the
			// back key reaches an alert before any popup under it.
			mDialogList[mDialogList.Count-1].BackKeyPressed();
		}
	}

	/// <summary>
	/// Returns the top dialog by list order, or null when none is tracked.
	/// </summary>
	public Dialog GetLastDialog()
	{
		if(mDialogList.Count > 0)
		{
			return mDialogList[mDialogList.Count-1];
		}
			
		return null;
	}

	//----------------------------------------------------------------------------------------------------
	// 背景関係
	//----------------------------------------------------------------------------------------------------
	/// <summary>背景サイズ更新イベント</summary>
	public delegate void OnBackgroundUpdateDelegate(Rect rect);
	
	/// <summary>背景サイズ更新イベント</summary>
	public event OnBackgroundUpdateDelegate OnBackgroundUpdated;

	/// <summary>
	/// 背景切り替え
	/// </summary>
	/// <param name="id">背景に紐付いたリソースパス</param>
	public static void SetBackground( uint id, bool nativeSize = false )
	{
		// Calls made when no MenuManager exists are ignored instead of failing.
		if (Instance != null)
		{
			Instance.SetBackgroundInternal( id, nativeSize );
		}
	}
	
	/// <summary>
	/// 背景切り替え
	/// </summary>
	/// <param name="id">背景に紐付いたリソースパス</param>
	internal void SetBackgroundInternal( uint id, bool _nativeSize )
	{
		// Id 0 means no background: the image is cleared and made transparent, and every loaded
		// background sprite is unloaded.
		if(id == 0)
		{
			m_Background.sprite = null;
			m_Background.color = Color.clear;

			// Frees all sprites loaded through LoadBackgroundInternal.
			UnloadAllUnusedBackgroundResources();
			ExecuteBackgroundUpdateEvent();
			return;
		}

		// A cached sprite is shown directly. Otherwise the image is hidden while the sprite is
		// loaded and then applied in the callback.
		Sprite baseSprite = null;
		m_BackgroundResourceDict.TryGetValue ( id, out baseSprite );
		// Also true when the id is missing from m_BackgroundResourceDict, since TryGetValue leaves
		// baseSprite null.
		if( baseSprite == null )
		{
			//デフォルト設定で非表示に変更
			m_Background.color = Color.clear;

			// 読み込まれてなかったら
			LoadBackgroundInternal(id,(Sprite _sprite) =>
			{
				// Resources.Load is synchronous, so this callback runs before
				// LoadBackgroundInternal returns. If the load fails it never runs and the
				// background is reset through SetBackground(0).
				m_Background.SetSprite( _sprite , _nativeSize);
				m_Background.color = Color.white;
				if( !_nativeSize )
				{
					// Without native size the image is forced to 1386 by 640.
					m_BackgroundTransform.sizeDelta = new Vector2( BG_INIT_WIDTH, BG_INIT_HEIGHT );
				}
				ExecuteBackgroundUpdateEvent();
			});
		}
		else
		{
			// 読み込まれてたら
			m_Background.SetSprite( m_BackgroundResourceDict[id] , _nativeSize);
			// Color white brings back full visibility after an earlier clear.
			m_Background.color = Color.white;
			if( !_nativeSize )
			{
				m_BackgroundTransform.sizeDelta = new Vector2( BG_INIT_WIDTH, BG_INIT_HEIGHT );
			}
			m_Background.color = Color.white;
			ExecuteBackgroundUpdateEvent();
		}
	}

	/// <summary>
	/// 背景変更イベント
	/// </summary>
	private void ExecuteBackgroundUpdateEvent()
	{
	}

	/// <summary>
	/// 未使用背景リソースの解放
	/// </summary>
	internal void UnloadAllUnusedBackgroundResources()
	{
		// Each UnloadBackgroundInternal call removes that id from m_LoadedBackgroundIdList, which
		// shrinks the list until it is empty.
		while (m_LoadedBackgroundIdList.Count > 0)
		{
			// Always takes the first entry, because the call removes it.
			UnloadBackgroundInternal(m_LoadedBackgroundIdList[0]);
		}
	}	

	//----------------------------------------------------------------------------------------------------
	// リソースロードイベント関係
	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// 背景IDに紐付いた背景の読み込み 
	/// </summary>
	internal void LoadBackgroundInternal(uint id, Action<Sprite> onLoaded)
	{
		// The dictionary indexer throws for an id that has no entry in m_BackgroundPathDict,
		// before Resources.Load is reached.
		Sprite sprite = Resources.Load<Sprite> (m_BackgroundPathDict[id]);
		// A missing resource logs the id and falls back to no background. onLoaded is not called.
		if (sprite == null)
		{
			Debug.LogError("Background settings is Error. Please check MenuManager.m_BackgroundPathDict!\n" + id);
			// Resets to id 0, which clears the image and unloads every background sprite.
			SetBackground(0);
			return;
		}

		// The id is recorded so UnloadAllUnusedBackgroundResources can find and release it later.
		m_LoadedBackgroundIdList.Add(id);
		m_BackgroundResourceDict[id] = sprite;

		if(onLoaded != null)
		{
			onLoaded(sprite);
		}
	}
	
	/// <summary>
	/// IDに紐付いた背景の読み込み 
	/// </summary>
	public static void UnloadBackground( uint id )
	{
		// Public entry point for dropping a single background sprite.
		Instance.UnloadBackgroundInternal( id );
	}
	
	/// <summary>
	/// IDに紐付いた背景の読み込み 
	/// </summary>
	internal void UnloadBackgroundInternal( uint id )
	{
		// Id 0 is the default background and is never unloaded. An id that was never loaded
		// returns quietly.
		if(id == 0 || !m_BackgroundResourceDict.ContainsKey(id))
		{
			return;
		}

		// Removed from the loaded list first, so the unload loop makes progress even when the
		// stored sprite is null.
		m_LoadedBackgroundIdList.Remove( id );

		Sprite resource = m_BackgroundResourceDict[ id ];

		// A null entry is simply forgotten. There is no asset to unload.
		if (resource == null)
		{
			m_BackgroundResourceDict.Remove(id);
			return;
		}
	
		// The entry is nulled and then removed, so the sprite is no longer held here before the
		// asset is unloaded.
		m_BackgroundResourceDict[ id ] = null;
		m_BackgroundResourceDict.Remove(id);
		
		// Releases the sprite asset loaded through Resources.Load.
		Resources.UnloadAsset( resource );
	}


	//----------------------------------------------------------------------------------------------------
	// 画面遷移（SceneControlManager から呼ばれる）
	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// Sceneが変更された際にコールされる
	/// </summary>
	public void OnSceneLoaded(string sceneName)
	{
		// Branches on the level name Unity reports as currently loaded.
		switch( Application.loadedLevelName )
		{
		// The battle scene hides both the menu background and its mask.
		case "Battle":
			// バトルシーンの場合はMENU背景を無くす？
			this.SetBackgroundActive( false, false );
			break;
		// Every other scene resets to no background (id 0) and turns both the image object and the
		// mask on.
		default:
            SetBackground(0);
			SetBackgroundActive( true, true );
			break;
		}
	}

	//----------------------------------------------------------------------------------------------------
	// 背景アクティブ化切り替え
	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// 背景切り替え
	/// </summary>
	public void SetBackgroundActive( bool isBackgroundActive, bool isMaskActive )
	{
		// Activates or deactivates the image object. The sprite assigned by SetBackgroundInternal
		// is not changed.
		m_Background.gameObject.SetActive( isBackgroundActive );
		m_Mask.SetActive( isMaskActive );
	}


	//----------------------------------------------------------------------------------------------------
	// スクリーンマスク制御
	//----------------------------------------------------------------------------------------------------

	/// <summary>
	/// スクリーンマスク制御関数
	/// 指定した画面の中の操作だけ禁止します
	/// </summary>
	public void SetScreenMaskEnable(  bool enable )
	{
		// The mask's raycaster, the state flag and the mask image always change together. The flag
		// feeds isNonEnterable.
		m_ScreenRaycaster.enabled = enable;
		m_IsScreenMaskOpen = enable;
		m_ScreenMask.enabled = this.m_IsScreenMaskOpen;
	}

	//----------------------------------------------------------------------------------------------------
	// Raycaster制御
	//----------------------------------------------------------------------------------------------------
	public void SceneLoadActiveRaycaster()
	{
		// Public wrapper for the raycaster refresh.
		CheckCurrentActiveRaycaster();
	}

	/// <summary>
	/// Exactly one root raycaster ends up enabled, the one whose index equals the canvas type's
	/// numeric value. Every other root stops receiving taps.
	/// </summary>
	private void ActiveRaycaster(eCanvasType _type)
	{
		// Assumes each eCanvasType value matches an index in m_RootGraphicRaycasterList.
		for(int i = 0; i < m_RootGraphicRaycasterList.Length; i++)
		{
			// All other raycasters are switched off in the same pass.
			m_RootGraphicRaycasterList[i].enabled = (i == (byte)_type)? true:false;
		}
	}

	/// <summary>
	/// Picks the root that should receive input, in priority order: system if tips or the tap guard
	/// is open, then system if any alert is tracked, then popup if any popup is tracked, else UI.
	/// The fade is not considered.
	/// </summary>
	private void CheckCurrentActiveRaycaster()
	{
		// Tips and the tap guard live on the system root, so they override everything tracked in
		// mDialogList.
		if( TipsIsOpen() == true || m_IsTapGuardOpen == true )
		{
			//最前面
			ActiveRaycaster(eCanvasType.System);
			return;
		}

		// One scan of all dialogs. An alert anywhere in the list wins over any number of popups.
		bool alert = false;
		bool popup = false;
		// Checks AlertDialog before Popup, so an alert is never counted as a popup.
		for(int i=0;i < mDialogList.Count; i++)
		{
			if(mDialogList[i] is AlertDialog)
			{
				//アラートはぺラ実装が最優先
				alert = true;
			}
			else if(mDialogList[i] is Popup)
			{
				popup = true;
			}
		}

		// Falls back to UI only when no tracked dialog remains.
		if(alert)
		{
			ActiveRaycaster(eCanvasType.System);
		}
		else if(popup)
		{
			ActiveRaycaster(eCanvasType.Popup);
		}
		else
		{
			ActiveRaycaster(eCanvasType.UI);
		}
	}

	//----------------------------------------------------------------------------------------------------
	// その他制御
	//----------------------------------------------------------------------------------------------------
	/// <summary>
	/// エラーダイアログを開く(戻る、閉じるボタン細工)
	/// </summary>
	public void OpenFatalErrorPopup()
	{
		// Only one fatal error alert at a time. Later calls return while the field is set.
		if( m_FatalErrorPopup != null )	return;

		// The tap guard is closed before the alert opens, so it does not cover the alert.
		CloseTapGuard();

		// Opened through the one-button system alert, so it closes web views first and sits at the
		// end of mDialogList.
		m_FatalErrorPopup 
			= MenuManager.Instance.OpenSystemAlert( TextGetter.Get( "Popup_Head_Error" ),
												  TextGetter.Get( "Popup_FatalErrBackToTitle"),
												  TextGetter.Get( "Popup_Back" ), 
												  (alert, which) =>
		{
			// The button only dismisses. The transition to the title screen happens in the dismiss
			// listener.
			alert.Dismiss();
		},
		(d) =>
		{
			// Dismissing the alert always sends the player back to the title screen.
			SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(true, false);
		});
	}

	/// <summary>
	/// アプリアップデートダイアログ
	/// </summary>
	public void OpenUpdateAppPppup(string msg, string btnName, string btnUrl)
	{
		// Not opened if one is already up, or while the token-expired alert is showing.
		if( m_UpdateAppPopup != null )	return;
		if( m_TokenExpiredPopup != null ) return;

		// PlayerManager's SetDesableNeedApiToken is called before the alert opens.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetDesableNeedApiToken();

		// The tap guard is closed before the alert appears, as in OpenFatalErrorPopup.
		CloseTapGuard();

		// The button callback either leaves for the title screen or, when already there, closes
		// leftover terms-of-chat or registration popups. It then hands btnUrl to
		// ScreenTransitionAppLayer.
		m_UpdateAppPopup
		= MenuManager.Instance.OpenSystemAlert( TextGetter.Get("Popup_Head_Error"),
		                                             msg,
		                                             btnName,
		                                             (alert,which) =>
		                                               {
			//ダイアログ閉じてタイトルに戻る
			if(SceneControlManager.currentScreenState != eScreenId.TitleMenu)
			{
				// Any screen other than the title screen goes back to the title first.
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, false);
			}
			else
			{
				//チャットの注意事項が残っていた場合
				if( IsOpenPopup<TermsOfChatPopup>() )
				{
					ClosePopup<TermsOfChatPopup>();
				}
				//ユーザー登録が残っている場合
				if( IsOpenPopup<UserRegistMenu>() )
				{
					ClosePopup<UserRegistMenu>();
				}
			}

			// btnUrl is passed straight to ScreenTransitionAppLayer.
			SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(btnUrl);
			// Invoke finds the method by its string name, so renaming
			// SetUpdateAppPopupButtonsToEnable silently disables this. The buttons are re-enabled
			// 0.6 seconds later.
			Invoke("SetUpdateAppPopupButtonsToEnable", 0.6f);
		});
	}

	/// <summary>
	/// "SetPlayerModelPosData"または"ScreenTransitionAppLayer"を実行しても、
	/// OpenUpdateAppPopup()が再度実行されないのでタイミングずれを考慮し0.6秒遅らせます。
	/// （外部ブラウザからバッヂ復帰処理のタイミングで
	/// array out of boundsの不具合が発生するため、対処療法的に誤処理を潰しています。）
	/// （本体更新をしないため、外部遷移の記述を削除もできますが、
	/// 強制ダイアログなので必要かと判断。）
	/// </summary>
	void SetUpdateAppPopupButtonsToEnable()
	{
		// The alert may have been closed during the 0.6-second wait, so the field is checked
		// first.
		if(m_UpdateAppPopup != null)
		{
			m_UpdateAppPopup.SetButtonsEnable();
		}
	}
	/// <summary>
	/// ダウンロード中ダイアログ
	/// </summary>
	public void OpenDownloadPopup()
	{
		// Only one download alert at a time.
		if( m_DownloadPopup != null )	return;

		CloseTapGuard();
		
		// Pressing OK dismisses the alert. The dismiss listener then starts the download.
		m_DownloadPopup
		= MenuManager.Instance.OpenSystemAlert( TextGetter.Get( "Popup_HeadSystemDownload" ),
		                                             TextGetter.Get( "Popup_New_Download" ),
		                                             TextGetter.Get( "Popup_Ok" ),
		                                             (alert,which) =>
		                                               {
			alert.Dismiss();
		},
		(d) =>
		{
			// If the current menu is already the download menu, the download starts in place.
			// Otherwise the game moves forward to that screen.
			DownloadMenu downloadMenu = SceneControlManager.AsCurrentMenuType<DownloadMenu>();
			if( downloadMenu != null )
			{
				downloadMenu.StartDownload();
			}
			else
			{
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward((int)eScreenId.DownloadMenu, true);
			}
		});
	}

	/// <summary>
	/// メンテナンスポップアップを開く
	/// </summary>
	public void OpenMaintenancePopup(string title
	                                 ,string message
	                                 ,string positiveBtnText
	                                 ,Action<AlertDialog, AlertDialog.eButton> onClickPositive
	                                 ,Action<Dialog> onDismissListener = null)
	{
		// Only one maintenance alert at a time. The caller's callbacks are passed through
		// unchanged.
		if( m_MaintenancePopup != null )	return;

		m_MaintenancePopup 
			= MenuManager.Instance.OpenSystemAlert(title,
			                                            message,
			                                            positiveBtnText,
			                                            onClickPositive,
                                                        onDismissListener);
	}

	/// <summary>
	/// トークン期限切れダイアログ
	/// </summary>
	public void OpenTokenExpiredPopup(string msg, string btnName, string btnUrl, int _code)
	{
		// While a scene transition or a fade animation is running, the request is deferred: the
		// coroutine re-enters this method once both have stopped.
		if (SingletonMonoBehaviour<SceneControlManager>.Instance.isTranslating == true || (m_FadeView != null) && m_FadeView.isFadeAnimating == true)
		{
			//シーン遷移とフェードが止まるまで待ってからの挙動(スクリーンチェンジ中にはダイアログを生成したくない)
			StartCoroutine(WaitOpenTokenExpiredPopup(msg, btnName, btnUrl, _code));
			return;
		}

		// Skipped if a token alert is already up, or if the code is TokenExpired while the title
		// screen is current.
		if( m_TokenExpiredPopup != null || (_code == (int)ResponseData.eApiResponseCode.TokenExpired && SceneControlManager.currentScreenNo == (int)eScreenId.TitleMenu) )	return;

		//変な挙動が無いように既に開いているポップアップを出来なくする
		if( m_UpdateAppPopup != null )
		{
			return;
		}

		// Strips dismiss listeners from every open dialog, so closing them no longer changes
		// mDialogList or runs their callbacks.
		SetDismissDisableAllDialog();

		// The tap guard is closed so the token alert can be tapped.
		CloseTapGuard();
		
		// The button only dismisses. The listener then clears m_TokenExpiredPopup on both paths,
		// so a later expiry can open a new alert.
		m_TokenExpiredPopup
			= OpenTokenExpiredAlert( TextGetter.Get( "Popup_Head_Error" ),
			                         msg,
			                         btnName,
			                         (alert,which) =>
			                         {
											alert.Dismiss();
			                         },
			                        (d) =>
			                        {
												// On the title screen the menu is reinitialized in
												// place. Elsewhere btnUrl is passed to
												// ScreenTransitionAppLayer.
												var titleMenu = SceneControlManager.AsCurrentMenuType<TitleMenu>();
												if(titleMenu != null)
												{
													titleMenu.OutsideInitializeTrident();
													m_TokenExpiredPopup = null;
												}
												else
												{
													SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(btnUrl);
													m_TokenExpiredPopup = null;
												}
			                        });
	}

	/// <summary>
	/// ポップアップが開いていなかった場合
	///  → トークンを処理を終了させる
	/// ポップアップが開いていた場合
	/// → ポップアップが開いている間は終了させない
	/// ポップアップが閉じた場合
	/// → トークン終了の処理に入る
	/// </summary>
	IEnumerator WaitOpenTokenExpiredPopup(string msg, string btnName, string btnUrl, int _code)
	{
		// Checks every frame until neither a transition nor a fade animation is active. It uses
		// the same condition as OpenTokenExpiredPopup, so the re-entry does not defer again.
		while (SingletonMonoBehaviour<SceneControlManager>.Instance.isTranslating == true || (m_FadeView != null && m_FadeView.isFadeAnimating == true))
		{
			yield return null;
		}

		// Runs all of the open method's guards again, because state may have changed during the
		// wait.
		OpenTokenExpiredPopup(msg, btnName, btnUrl, _code);
	}

	// アラートを重なり順に沿って制御
	void AlertListSort()
	{
		// Gathers only the alerts. Popups keep their relative order.
		List<Dialog> sortList = new List<Dialog>();

		for(int i = 0; i < mDialogList.Count; i++)
		{
			if(mDialogList[i] is AlertDialog)
			{
				sortList.Add(mDialogList[i]);
			}
		}

		// Ascending by mBaseIndex plus the current sibling index. For alert A with 2 + 3 = 5 and
		// alert B with 1 + 2 = 3, the result is B then A.
		sortList.Sort((Dialog a, Dialog b) =>
		{
			// The sum sets the layer order. The largest key ends up drawn on top.
			return ( a.mBaseIndex + a.transform.GetSiblingIndex() ) - ( b.mBaseIndex + b.transform.GetSiblingIndex() );
		});

		// Moving each alert to the end in sorted order leaves the highest key last in both the
		// hierarchy and mDialogList. In the example B goes to the end first, then A, so A is on
		// top.
		for(int i = 0; i < sortList.Count; i++)
		{
			// Find returns the same reference from mDialogList, so the removal below always takes
			// out this alert.
			Dialog dialog = mDialogList.Find(item => item == sortList[i]);
			dialog.transform.SetAsLastSibling();
			mDialogList.Remove(dialog);
			mDialogList.Add(dialog);
		}		
	}

	/// <summary>
	/// 背景{ # SortOrder = UIRoot内 0 or Popup Root = 4000 }の設定
	/// isUILayer = true => UIRoot内 0
	/// isUILayer = false => Popup Root = 4000
	/// </summary>
	public void SetBgCanvas(bool isUILayer = true)
	{
		// UI layer means sorting order 0.
		if(isUILayer)
		{
			m_BgCanvas.sortingOrder = 0;
		}
		else
		{
			// Any other request puts the background canvas at sorting order -2.
			m_BgCanvas.sortingOrder = -2;
		}
	}

	/// <summary>
	/// SafeArea(iPhoneX以降に追加されたノッチの部分）部分を除外する処理
	/// ※実機でしか確認できないので、注意が必要
	/// ※RectTransformのPivotとAnchorの設定は中心に配置する必要がある
	/// </summary>
	public void SetSafeAreaOutsideHieghtMove(RectTransform _uiRect, float _worldPosY, Canvas _canvas)
	{
		// The safe area and Screen.height are both in pixels, so their difference is the height
		// lost outside the safe area.
		Rect safeArea = SafeAreaPlugin.GetSafeArea();
		// Device height in pixels, compared with the safe area height below.
		float deviceHeight = Screen.height;
		// For example, a 2436-pixel-tall screen with a 2202-pixel safe area gives 234 pixels to
		// shift.
		float beforeDiffY = deviceHeight - safeArea.size.y; // 前後との差分

		// セーフエリア分の差を除いたオブジェクトのWorld座標Y
		Camera canvasCamera = _canvas.worldCamera;
		// Projects the given world Y (at X 0, Z 0) into screen pixels with the canvas camera, so
		// the offset can be added in pixels.
		Vector3 beforeAdjustmentScreenPos = canvasCamera.WorldToScreenPoint(new Vector3(0.0f, _worldPosY, 0.0f));
		// Adds the pixel difference in screen space, where the value is measured.
		Vector3 scBeforeDiffScreenPos = new Vector3(0.0f, beforeAdjustmentScreenPos.y + beforeDiffY, 0.0f);
		// Converts back with the same camera, giving the world Y to apply.
		float scBeforeDiffWorldPos = canvasCamera.ScreenToWorldPoint(scBeforeDiffScreenPos).y;

		// 補正後の座標に移動
		_uiRect.SetWorldPosY(scBeforeDiffWorldPos);
	}

	/// <summary>
	/// Ignores every call until one passes isInit true. After that, every call updates both badges.
	/// </summary>
	public void UpdateBadge(bool isInit = false)
	{
		// 初回実行は許可するが、それ以降は無効にする
		if (m_IsInitialize == false)
		{
			// Before initialization, ordinary refreshes are dropped.
			if (isInit == false)
			{
				return;
			}
			else
			{
				// Only the isInit call sets this flag.
				m_IsInitialize = true;
			}
		}

		// The hunter badge is updated first, then the item badge. Both only touch the main menu
		// when it is the current screen.
		UpdateHunterBadge();
		UpdateItemBadge();
	}

	/// <summary>
	/// ハンターバッジの付与
	/// </summary>
	private void UpdateHunterBadge()
	{
		// A stored count of 0 is seeded with the current unit count, so the first check shows no
		// badge.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetLocalHunterCount() == 0)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetLocalHunterCount( SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Count );
		}

		// Badges exist only on the main menu. On any other screen only the seeding above happens.
		if ( SceneControlManager.currentScene.GetCurrentScreenNo() != TorokkoConst.MENU_MAIN ) return;
		MainMenu mainMenu = SceneControlManager.currentScene.GetCurrentMenu() as MainMenu;
		if ( mainMenu != null )
		{
			// Once the fix flag is set, the badge stays on regardless of the counts.
			if ( SingletonMonoBehaviour<PlayerManager>.Instance.GetHunterBadgeFix() )
			{
				mainMenu.SetHunterBadge( true );
				return;
			}
			// A badge shows when the player now owns more units than recorded. With a stored count
			// of 5 and 7 units, the badge turns on and is latched.
			bool bfHunterFlag = ( SingletonMonoBehaviour<PlayerManager>.Instance.GetLocalHunterCount() < SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Count );
			mainMenu.SetHunterBadge( bfHunterFlag );
			// Latching through SetHunterBadgeFix keeps the badge on through later refreshes.
			if ( bfHunterFlag ) 
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.SetHunterBadgeFix(true);
			}
		}
	}

	/// <summary>
	/// アイテムバッジの付与
	/// </summary>
	private void UpdateItemBadge()
	{
		// The current total of items, extra vehicles and extra avatars. See GetAllItemCount.
		int count = GetAllItemCount();

		// If the stored count is higher than the current total (things were used up), it is
		// lowered to match. Stored 10 with a current total of 8 becomes 8, and a later total of 9
		// then shows the badge.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetLocalItemKindCount() > count)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetLocalItemKindCount(count);
		}

		// As with hunters, the badge is only set on the main menu.
		if (SceneControlManager.currentScene.GetCurrentScreenNo() != TorokkoConst.MENU_MAIN) return;
		MainMenu mainMenu = SceneControlManager.currentScene.GetCurrentMenu() as MainMenu;
		if (mainMenu != null)
		{
			if (SingletonMonoBehaviour<PlayerManager>.Instance.GetItemBadgeFix())
			{
				mainMenu.SetItemBadge(true);
				return;
			}
			// The badge shows when the current total exceeds the stored count, and it latches
			// through SetItemBadgeFix.
			bool toubatoFlag = SingletonMonoBehaviour<PlayerManager>.Instance.GetLocalItemKindCount() < count;
			mainMenu.SetItemBadge(toubatoFlag);
			if (toubatoFlag)
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.SetItemBadgeFix(true);
			}
		}
	}

	/// <summary>
	/// アイテム関係合計件数のカウント
	/// </summary>
	/// <returns></returns>
	public int GetAllItemCount()
	{
		// Sums items with a positive count, vehicles minus one, and non-default avatars. With 3
		// items, 2 vehicles and 4 avatars the result is 3 + 1 + 4 = 8. With no vehicles the middle
		// term is -1.
		return GetUserItemCount() + (SingletonMonoBehaviour<PlayerManager>.Instance.userVehicleList.Count - 1) + GetUnitAvaterCount();
	}

	/// <summary>
	/// ドロップアイテム件数のカウント
	/// </summary>
	/// <returns></returns>
	public int GetUserItemCount()
	{
		// Only entries whose count is above zero are counted, so used-up items do not add to the
		// total.
		int dropItemCount = 0;
		foreach(KeyValuePair<ulong, UserItemData> pair in SingletonMonoBehaviour<PlayerManager>.Instance.userItemList)
		{
			UserItemData data = pair.Value;
			// A zero or negative count is skipped.
			if(data.count > 0)
			{
				dropItemCount ++;
			}
		}
		return dropItemCount;
	}

	/// <summary>
	/// ユニットアバター関係のカウント
	/// </summary>
	/// <returns></returns>
	public int GetUnitAvaterCount()
	{
		// Counts avatars across all units, skipping the default avatar number.
		int unitAvterCount = 0;
		// The sort by unitId only changes the visiting order. The total is the same either way.
		IEnumerator<UserUnitData> enumerator =  SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values.OrderBy(d => d.unitId).GetEnumerator();
		while (enumerator.MoveNext())
		{
			UserUnitData data = enumerator.Current;
			List<int> unitAvaterList = data.haveAvatarNoList;
			// A unit with one avatar adds nothing, even if that avatar is not the default.
			if(unitAvaterList.Count > 1)
			{
				for(int k = 0,max = unitAvaterList.Count; k < max; k++)
				{
					int avaterId = unitAvaterList[k];					
					// With avatars [default, 5, 7] the unit adds 2. The default number is skipped
					// wherever it sits in the list.
					if(avaterId == TorokkoConst.DEFAULT_CHARA_AVATAR_NO)
					{
						continue;
					}
					
					unitAvterCount ++;
				}
			}			
		}

		return unitAvterCount;
	}
}
