/*
 * Runs the home-screen menu. Its data comes either from a fresh server request or from the result
 * kept in PlayerManager. That data is pushed into PlayerManager, the notice-board images are
 * cached, and the button badges and tutorial locks are set. A coroutine then waits for the chat
 * menu, the header menu and the fade, and replays the entry animations before the guild,
 * battle-front, dungeon and lantern badges are turned on. After a fresh request, a fixed chain of
 * popups runs through MypagePopup, each handler passing control on when its dialog or request
 * ends, and only then is this screen's tutorial step shown. Each frame the chat balloons may
 * refresh from the chat menu, at most once every two seconds, and button taps open popups or fade
 * into other screens with a tap guard held across each server call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using UnityUI;


/// <summary>
/// マイページメニュー.
/// </summary>
public partial class MainMenu : TorokkoBaseMenu
{
	#region member variable
	
	/// <summary>ギルドバッヂ(テキスト)</summary>
	[SerializeField]
	Text m_txtGuildBadge;
	/// <summary>ギルドバッヂ(オブジェクト)</summary>
	[SerializeField]
	GameObject m_ObjGuildBadge;
    /// <summary>今日のバーメニューの山背景の表示域(スプライトの切り替え有り)</summary>
    [SerializeField]
    RectTransform m_BGDisplayRect;
	/// <summary>バトルフロントバッヂ(テキスト)</summary>
	[SerializeField]
	Text m_txtBattleFrontBadge;
	/// <summary>バトルフロントバッヂ(オブジェクト)</summary>
	[SerializeField]
	GameObject m_objBattleFrontBadge;
	/// <summary>インフォメーションボード</summary>
	[SerializeField]
	InformationMiniBoard m_InformationMiniBoard;
	
	/// <summary>ダンジョンへいく(ギルド・フレンド・ラインからのチーム受諾オフバッヂ)</summary>
	[SerializeField]
	GameObject m_ObjDungeonTeamOfferParent;
	/// <summary>ダンジョンへいく(ギルドからのチーム受諾オフバッヂ)</summary>
	[SerializeField]
	GameObject m_ObjDungeonGuildTeamOfferBadge;
	/// <summary>ダンジョンへいく(フレンドからのチーム受諾オフバッヂ)</summary>
	[SerializeField]
	GameObject m_ObjDungeonFriendTeamOfferBadge;
	/// <summary>ダンジョンへいく(ラインからのチーム受諾オフバッヂ)</summary>
	[SerializeField]
	GameObject m_ObjDungeonLineFriendTeamOfferBadge;
	/// <summary>ダンジョン挑戦中バッジ(オブジェクト)</summary>
	[SerializeField]
	GameObject m_ObjBattleNowBadge;


	/// <summary>ランタン使用中バッジ(オブジェクト)</summary>
	[SerializeField]
	GameObject m_ObjFairyLanthanumBadge;

	/// <summary>ランタン使用中バッジ終了時刻(テキスト)</summary>
	[SerializeField]
	Text m_TxtFairyLanthanumLimit;

	/// <summary>
	/// Passed to ShowArrow and as the last argument of ShowMask at tutorial step Town_1_2, so the
	/// arrow and the mask centre on the dungeon list button.
	/// </summary>
	[SerializeField]
	RectTransform m_DungeonListButtonTransform;

	/// <summary>BarButton背景</summary>
	[SerializeField]
	UnityUI.AlphaSplitImage m_BtnBar;
	/// <summary>BarButtonのロックアイコン</summary>
	[SerializeField]
	GameObject m_BarLockIconRoot;
	/// <summary>BarButtonのチュートリアル開放お知らせアイコン</summary>
	[SerializeField]
	RectTransform m_BarLockIcon;
	/// <summary>Bar開放お知らせテキスト</summary>
	[SerializeField]
	RectTransform m_BarUnlockText;
	/// <summary>バー矢印フォーカス</summary>
	[SerializeField]
	RectTransform m_BtnBarTransform;

	/// <summary>Battlefront矢印フォーカス</summary>
	[SerializeField]
	UnityUI.AlphaSplitImage m_BtnBattleFront;
	/// <summary>Battlefrontのロックアイコン</summary>
	[SerializeField]
	GameObject m_BattleFrontLockIconRoot;
	/// <summary>Battlefrontのチュートリアル開放お知らせアイコン</summary>
	[SerializeField]
	RectTransform m_BattleFrontLockIcon;
	/// <summary>Battlefront開放お知らせテキスト</summary>
	[SerializeField]
	RectTransform m_BattleFrontUnlockText;
	
	/// <summary>ギルド背景</summary>
	[SerializeField]
	UnityUI.AlphaSplitImage m_BtnGuild;
	/// <summary>ギルドのロックアイコン</summary>
	[SerializeField]
	GameObject m_GuildLockIconRoot;
	/// <summary>ギルドのチュートリアル開放お知らせアイコン</summary>
	[SerializeField]
	RectTransform m_GuildLockIcon;
	/// <summary>ギルド開放お知らせテキスト</summary>
	[SerializeField]
	RectTransform m_GuildUnlockText;

	/// <summary>(ログインボーナス)達成済みフラグ表示オブジェクト</summary>
	[SerializeField]
	GameObject m_ObjLoginBonusBadge;
	/// <summary>(ログインボーナス)バッジキャスト表示オブジェクト</summary>
	[SerializeField]
	GameObject m_ObjLoginBonusBadgeCast;
	/// <summary>(ログインボーナス)達成済みバッジ（跳ねてるほう）オブジェクト</summary>
	[SerializeField]
	GameObject m_ObjLoginBonusJump;
	/// <summary>(ログインボーナス)未達成バッジ（待機してるほう）オブジェクト</summary>
	[SerializeField]
	GameObject m_ObjLoginBonusWait;

	/// <summary>(ログインボーナス)デイリーミッションバッジ取得コメント</summary>
	[SerializeField]
	GameObject m_ObjDailyMissionGetBalloon;
	/// <summary>(ログインボーナス)デイリーミッションバッジ追加コメント</summary>
	[SerializeField]
	GameObject m_ObjDailyMissionAddBalloon;
	/// <summary>(ログインボーナス)デイリーミッションバッジ　ポストあり</summary>
	[SerializeField]
	GameObject m_ObjDailyMissionPost;
	/// <summary>(ログインボーナス)デイリーミッションバッジ　ポストなし</summary>
	[SerializeField]
	GameObject m_ObjDailyMissionEmptyPost;

	/// <summary>プレゼントボックスバッジ(オブジェクト)</summary>
	[SerializeField]
	GameObject m_PresentBadge;

	/// <summary>プレゼント数(テキスト)</summary>
	[SerializeField]
	Text m_PresentCountText;

	/// <summary>運営ボードバッジ(オブジェクト)</summary>
	[SerializeField]
	GameObject m_InfoBadge;

	/// <summary>編成バッジ(オブジェクト)</summary>
	[SerializeField]
	GameObject m_HunterBadge;

	/// <summary>アイテムバッジ(オブジェクト)</summary>
	[SerializeField]
	GameObject m_ItemBadge;

	/// <summary>フレンドバッジ(オブジェクト)</summary>
	[SerializeField]
	GameObject m_FriendBadge;

	/// <summary>ダンジョンへいくのボタンのアニメーター</summary>
	[SerializeField]
	Animator m_DungeonButtonRoot;
	/// <summary>インフォメーションボードのアニメーター</summary>
	[SerializeField]
	Animator m_MiniInformationBoardAniamtor;
	/// <summary>下部メニューの上層ボタンのアニメーターリスト</summary>
	[SerializeField]
	List<Animator> m_FooterButtonAnimationList;
	/// <summary>デバッグボタン</summary>
	[SerializeField]
	GameObject m_ObjDebugPopupBtn;

	/// <summary>デバッグ画面へ移る際のステップ</summary>
	[SerializeField]
	eTutorialMenuStep m_DebugTutorialMenuStep;

	/// <summary>前フロア吹き出しを設定しているか</summary>
	[Header("----- Balloon -----------------")]
	[SerializeField]
	Text		m_TxtBalloonSetting;
	/// <summary>吹き出しオブジェクト</summary>
	[SerializeField]
	GameObject[]	m_ObjBalloon;
	/// <summary>吹き出し名前オブジェクト</summary>
	[SerializeField]
	Text[]		m_TxtBalloonName;
	/// <summary>吹き出しメッセージオブジェクト</summary>
	[SerializeField]
	Text[]		m_TxtBalloonMessage;
	/// <summary>吹き出しスタンプ</summary>
	[SerializeField]
	AlphaSplitImage[]	m_StampImage;
	/// <summary>吹き出しアイコン</summary>
	[SerializeField]
	AlphaSplitImage[]	m_MiniIconImage;
	#endregion

	/// <summary>TownControllerのインスタンス</summary>
	TownController m_TownCtrl;

	/// <summary>メニュー切り替えの為に追加</summary>
	MypageTransferData m_transferData;

	/// <summary>バトルフロント情報</summary>
	BattleFrontInfoData m_BattleFrontInfoData;

	/// <summary>プレゼント数</summary>
	int m_PresentCount;
	/// <summary>表示する最大プレゼント数</summary>
	int m_PresentMaxCount = 99;

	/// <summary>画像名リスト</summary>
	List<string> m_ImageNameList = new List<string>();

	/// <summary>画像キャッシュリスト格納テキストのパス</summary>
	const string	CACHE_IMAGE_LIST_TEXT_PATH = "img/";
	/// <summary>画像キャッシュリスト格納テキストのファイル名</summary>
	const string	CACHE_IMAGE_LIST_TEXT_FILE_NANE = "cacheImageList.txt";

	/// <summary>フッターのアニメーション待ち時間</summary>
	const int FOOTER_BUTTON_ANIMATION_DELAY = 1;

	/// <summary>バッジの表示アニメーション待ち</summary>
	const int BADGE_DISPLAY_ANIMATION_DELAY = 10;

	/// <summary>ランタン終了時刻の書式</summary>
	string m_FairyLanthanumFormat;

	// 自分はマイページ以外のメニューからの遷移か？
	bool m_IsPreMainMenu = false;

	/// <summary>ポップアップリスト</summary>
	List<Action<Dictionary<string, object>>> m_PopupCallbackList = new List<Action<Dictionary<string, object>>>();

	/// <summary>ポップアップ情報のIndex</summary>
	int m_nPopupCount;

	/// <summary>
	/// アプリ内ブラウザを閉じる際にチュートリアルから
	/// アプリ外へ遷移しているか確認する用
	/// </summary>
	eTutorialState m_PreTutorialState;

    /// <summary>
    /// フレンドバッジ表示判定
    /// </summary>
    private bool m_IsFriendBadge;

    /// <summary>
    /// Open or closed state of the unlock explanation for each locked button. OnClickBattleFront,
    /// OnClickBar and OnClickGuild flip these on each tap to choose between OpenUnlockText and
    /// CloseUnlockText.
    /// </summary>
    bool m_IsBattleFrontUnlockText;
	bool m_IsBarUnlockText;
	bool m_IsGuildUnlockText;
	/// <summary>
	/// The text and icon the unlock tweens are animating. The iTween completion methods read them,
	/// and the final ones set them back to null. The tap guard opened in OpenUnlockText or
	/// CloseUnlockText stays up until OnCompleteOpenTween or OnCompleteCloseTween, so only one pair
	/// is in use at a time.
	/// </summary>
	RectTransform m_MoveingUnclockTxtRect;
	RectTransform m_MoveingUnclockIconRect;

	/// <summary>ランタン使用フラグ</summary>
	private bool m_LanthanumDisplayFlag = false;

    // マイページ情報
    private Dictionary<string, object> m_ResultData;

	/// <summary>タイムラインメニューから最後にデータを取った経過時間</summary>
	private float m_ElapsedTimeSinceLastGet		= 0.0f;

	/// <summary>吹き出しの拡大率</summary>
	private float[]		m_fScale			= { 1.0f, 1.0f, 1.0f, 1.0f };

	/// <summary>吹き出し表示クラス</summary>
	private ChatBalloon[]	m_ChatBalloon		= new ChatBalloon[ 4 ];

	/****************
	 * ローカル
	 ***************/
	/// <summary>吹き出しの生成をしけているか</summary>
	private bool	m_IsInitChatBallon = false;

	/// <summary>
	/// While false, UpdateChatBalloon shrinks and hides balloons whose ChatBalloon has nothing to
	/// show. When true, that shrink step is skipped and every slot holding chat data is shown.
	/// </summary>
	private readonly bool FORCE_DISP_CHATBALLOON = false;

	/// <summary>NPCの吹き出しの位置</summary>
	private readonly Vector3 NPC_BALLOON_POS = new Vector3( -314.0f, -17.0f, 0.0f );

	/// <summary>一番最後に取得したメッセージのID </summary>
	public static ulong[] m_uiChatID = new ulong[ 4 ];

	/// <summary> 吹き出し表示クラス任意の押下時の移動量 </summary>
	private const float CONST_UNLOCK_MOVE_SCALE = 0.68f;
	/// <summary> 吹き出し表示クラス任意の押下時の移動量 </summary>
	private const float CONST_UNLOCK_MOVE_POSY = 34.0f;
	/// <summary> 吹き出し表示クラス任意の押下時の移動量 </summary>
	private const float CONST_UNLOCK_MOVE_INIT_POSY = 0.0f;
	/// <summary> 吹き出し表示クラス任意の押下時の移動時間 </summary>
	private const float CONST_UNLOCK_MOVE_TIME = 0.1f;
	/// <summary> 吹き出し表示クラス開き終わるサイズ変更時間 </summary>
	private const float CONST_UNLOCK_MOVE_OPEN_TEXTFIELD_TIME = 0.15f;
	/// <summary> 吹き出し表示クラス閉じる時のサイズ変更時間 </summary>
	private const float CONST_UNLOCK_MOVE_CLOSE_TEXTFIELD_TIME = 0.1f;

    /// <summary>
    /// Returns false; this menu ends the fade itself, with CloseFadeWait calling CloseFade only
    /// after the chat and header menus are ready.
    /// </summary>
    public override bool IsAutoFadeOut { get { return false; } }

	/// <summary>
	/// Releases each chat balloon. Entries stay null until UpdateChatBalloon first builds them,
	/// hence the null check.
	/// </summary>
	void OnDestroy()
	{
		for( int i = 0; i < m_ChatBalloon.Length; ++i )
		{
			if( m_ChatBalloon[ i ] != null )
			{
				m_ChatBalloon[ i ].Release();
			}
		}
	}

	/// <summary>
	/// 吹き出しの更新
	/// </summary>
	private void UpdateChatBalloon()
	{
		// During the tutorial every balloon object is hidden and no chat data is fetched, so
		// balloons never cover tutorial steps.
		if( TutorialController.Instance.IsTutorial == true )
		{
			for( int i = 0; i < m_ChatBalloon.Length; ++i )
			{
				if( m_ObjBalloon[ i ] != null )
				{
					m_ObjBalloon[ i ].SetActive( false );
				}
			}
			return;
		}

		for( int i = 0; i < m_ChatBalloon.Length; ++i )
		{
			if( FORCE_DISP_CHATBALLOON == true )
			{
				continue;
			}
			if( m_ObjBalloon[ i ].activeSelf == true && m_ChatBalloon[ i ].IsExistChatBalloon() == false )	// 吹き出しが残っている
			{
				// Shrink-out for a balloon that is still visible but whose ChatBalloon has nothing
				// left to show. The scale drops by 0.45 per frame: 1.0, 0.55, 0.10, then -0.35. On
				// that third frame the object is hidden, and both its scale and m_fScale go back
				// to 1.0 for the next time it appears.
				m_fScale[ i ] -= 0.45f;
				if( m_fScale[ i ] < 0.0f )
				{
					m_fScale[ i ] = 1.0f;
					m_ObjBalloon[ i ].SetActive( false );
					m_ObjBalloon[ i ].transform.SetScale( 1.0f );
				}
				else
				{
					m_ObjBalloon[ i ].transform.SetScale( m_fScale[ i ] );
				}
			}
		}

		// 時間が足りない場合は処理しない
		this.m_ElapsedTimeSinceLastGet += Time.deltaTime;
		// Everything below runs at most once per two seconds of summed frame time. The counter is
		// reset only at the end of a full pass, so while the chat menu is missing the check is
		// retried every frame.
		if( this.m_ElapsedTimeSinceLastGet < 2.0f )
		{
			return;
		}

		ChatMenu chat = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
		if( chat == null )
		{
			return;
		}

		// First full pass only. The four ChatBalloon objects are built: slots 0 and 1 for chat of
		// kind All, slots 2 and 3 for guild chat. Each slot is refilled from the ID kept in the
		// static m_uiChatID, so a new MainMenu shows the messages the previous instance showed. An
		// ID of 0 means the slot was empty.
		if( m_IsInitChatBallon == false )
		{
			m_IsInitChatBallon = true;
			for( int i = 0; i < 4; ++i )
			{
				m_ChatBalloon[ i ] = new ChatBalloon( this, m_ObjBalloon[ i ], m_StampImage[ i ], m_MiniIconImage[ i ], m_TxtBalloonName[ i ], m_TxtBalloonMessage[ i ], m_TxtBalloonSetting );
				m_fScale[ i ] = 1.0f;
			}
			for( int i = 0; i < 2; ++i )
			{
				if( MainMenu.m_uiChatID[ i ] != 0 )
				{
					ChatData data = chat.getBalloonChatDataSelectID( BaseChatMenu.eChatKind.All, MainMenu.m_uiChatID[ i ] );
					if( data != null )
					{
						m_ChatBalloon[ i ].SetChatData( data );
					}
				}
			}
			for( int i = 2; i < 4; ++i )
			{
				if( MainMenu.m_uiChatID[ i ] != 0 )
				{
					ChatData data = chat.getBalloonChatDataSelectID( BaseChatMenu.eChatKind.Guild, MainMenu.m_uiChatID[ i ] );
					if( data != null )
					{
						m_ChatBalloon[ i ].SetChatData( data );
					}
				}
			}
		}

		// The two newest messages of each kind: indices 0 and 1 map to balloon slots 0 and 1
		// (All), and 2 and 3 to slots 2 and 3 (Guild). setFlag marks which slots receive a
		// different message during this pass.
		ChatData[] newData = new ChatData[] { 
			chat.getBallonChatData( BaseChatMenu.eChatKind.All, 0 )
			,chat.getBallonChatData( BaseChatMenu.eChatKind.All, 1 )
			,chat.getBallonChatData( BaseChatMenu.eChatKind.Guild, 0 )
			,chat.getBallonChatData( BaseChatMenu.eChatKind.Guild, 1 )
		};
		bool[] setFlag = new bool[ 4 ];

		// When a chat kind has no messages, its stored IDs are cleared to 0. This also makes the
		// pair equal, so the next non-empty result takes the fill-all branch below.
		if( newData[ 0 ] == null && newData[ 1 ] == null )
		{
			MainMenu.m_uiChatID[ 0 ] = 0;
			MainMenu.m_uiChatID[ 1 ] = 0;
		}
		if( newData[ 2 ] == null && newData[ 3 ] == null )
		{
			MainMenu.m_uiChatID[ 2 ] = 0;
			MainMenu.m_uiChatID[ 3 ] = 0;
		}

		// Equal stored IDs (both 0 on first use or after clearing) leave nothing to compare
		// against. Each non-null new message is therefore put straight into its own slot and shown
		// at full scale.
		if( MainMenu.m_uiChatID[ 0 ] == MainMenu.m_uiChatID[ 1 ] )	// チャットが同じであれば
		{
			for( int i = 0; i < 2; ++i )
			{
				if( newData[ i ] != null )
				{
					m_ChatBalloon[ i ].SetChatData( newData[ i ] );

					if( m_ChatBalloon[ i ].IsExistChatBalloon() == true )
					{
						m_ObjBalloon[ i ].SetActive( true );
						m_ObjBalloon[ i ].transform.SetScale( 1.0f );
					}

					MainMenu.m_uiChatID[ i ] = newData[ i ].ChatId;
				}
			}
		}
		else
		{
			// Otherwise a slot is replaced only when its stored ID matches neither of the two
			// newest messages. Example: stored {10, 11}, newest {12, 11}: slot 0 holds 10, which
			// is gone, so it takes 12, and slot 1 keeps 11. With newest {12, 13} both slots are
			// stale and take 12 and 13. The whole comparison is skipped while the second newest
			// message is null.
			if( newData[ 1 ] != null )
			{
				if( MainMenu.m_uiChatID[ 0 ] != newData[ 0 ].ChatId && MainMenu.m_uiChatID[ 0 ] != newData[ 1 ].ChatId ) setFlag[ 0 ] = true;
				if( MainMenu.m_uiChatID[ 1 ] != newData[ 0 ].ChatId && MainMenu.m_uiChatID[ 1 ] != newData[ 1 ].ChatId ) setFlag[ 1 ] = true;

				if( setFlag[ 0 ] == true && setFlag[ 1 ] == true )
				{
					m_ChatBalloon[ 0 ].SetChatData( newData[ 0 ] );
					m_ChatBalloon[ 1 ].SetChatData( newData[ 1 ] );
					MainMenu.m_uiChatID[ 0 ] = newData[ 0 ].ChatId;
					MainMenu.m_uiChatID[ 1 ] = newData[ 1 ].ChatId;
				}
				else if( setFlag[ 0 ] == true )
				{
					m_ChatBalloon[ 0 ].SetChatData( newData[ 0 ] );
					MainMenu.m_uiChatID[ 0 ] = newData[ 0 ].ChatId;
				}
				else if( setFlag[ 1 ] == true )
				{
					m_ChatBalloon[ 1 ].SetChatData( newData[ 0 ] );
					MainMenu.m_uiChatID[ 1 ] = newData[ 0 ].ChatId;
				}
			}
		}

		// Same selection for the guild pair, slots 2 and 3, using newData[2] and newData[3].
		if( MainMenu.m_uiChatID[ 2 ] == MainMenu.m_uiChatID[ 3 ] )
		{
			for( int i = 2; i < 4; ++i )
			{
				if( newData[ i ] != null )
				{
					m_ChatBalloon[ i ].SetChatData( newData[ i ] );
					if( m_ChatBalloon[ i ].IsExistChatBalloon() == true )
					{
						m_ObjBalloon[ i ].SetActive( true );
						m_ObjBalloon[ i ].transform.SetScale( 1.0f );
					}
					MainMenu.m_uiChatID[ i ] = newData[ i ].ChatId;
				}
			}
		}
		else
		{
			if( newData[ 3 ] != null )
			{
				if( MainMenu.m_uiChatID[ 2 ] != newData[ 2 ].ChatId && MainMenu.m_uiChatID[ 2 ] != newData[ 3 ].ChatId ) setFlag[ 2 ] = true;
				if( MainMenu.m_uiChatID[ 3 ] != newData[ 2 ].ChatId && MainMenu.m_uiChatID[ 3 ] != newData[ 3 ].ChatId ) setFlag[ 3 ] = true;

				if( setFlag[ 2 ] == true && setFlag[ 3 ] == true )
				{
					m_ChatBalloon[ 2 ].SetChatData( newData[ 2 ] );
					m_ChatBalloon[ 3 ].SetChatData( newData[ 3 ] );
					MainMenu.m_uiChatID[ 2 ] = newData[ 2 ].ChatId;
					MainMenu.m_uiChatID[ 3 ] = newData[ 3 ].ChatId;
				}
				else if( setFlag[ 2 ] == true )
				{
					m_ChatBalloon[ 2 ].SetChatData( newData[ 2 ] );
					MainMenu.m_uiChatID[ 2 ] = newData[ 2 ].ChatId;
				}
				else if( setFlag[ 3 ] == true )
				{
					m_ChatBalloon[ 3 ].SetChatData( newData[ 2 ] );
					MainMenu.m_uiChatID[ 3 ] = newData[ 2 ].ChatId;
				}
			}
		}

		// Visibility pass. A slot with chat data is shown at full scale when its ChatBalloon has
		// something to show, and a slot without chat data is hidden. A slot with data but nothing
		// to show is left alone here; the shrink loop at the top of the next call hides it.
		for( int i = 0; i < 4; ++i )
		{
			if( m_ChatBalloon[ i ].m_ChatData != null )
			{
				if( FORCE_DISP_CHATBALLOON == true )
				{
					m_ObjBalloon[ i ].SetActive( true );
				}
				else
				{
					if( m_ChatBalloon[ i ].IsExistChatBalloon() == true )
					{
						// A balloon that is already visible and has just received a new message is
						// switched off and on again. Its components therefore go through disable
						// and enable instead of keeping their current state.
						if( m_ObjBalloon[ i ].activeSelf == true && setFlag[ i ] == true )
						{
							m_ObjBalloon[ i ].SetActive( false );
						}
						m_ObjBalloon[ i ].SetActive( true );		// 表示
						m_ObjBalloon[ i ].transform.SetScale( 1.0f );
						m_fScale[ i ] = 1.0f;
					}
					else
					{
					}
				}
			}
			else
			{
				m_ObjBalloon[ i ].SetActive( false );
			}
		}

		// 全体チャットの吹き出し表示設定を確認
		if( SingletonMonoBehaviour<PlayerManager>.Instance.GetChatBalloonAllValidity() == false )
		{
			// The player's balloon settings override everything above. With chat balloons of kind
			// All turned off, slots 0 and 1 are hidden even if they were just shown; the guild
			// setting does the same for slots 2 and 3.
			m_ObjBalloon[ 0 ].SetActive( false );
			m_ObjBalloon[ 1 ].SetActive( false );
		}
		// ギルド募集も同じ
		if( SingletonMonoBehaviour<PlayerManager>.Instance.GetChatBalloonGuildValidity() == false )
		{
			m_ObjBalloon[ 2 ].SetActive( false );
			m_ObjBalloon[ 3 ].SetActive( false );
		}
		// The two-second window restarts only after a pass that got this far.
		this.m_ElapsedTimeSinceLastGet = 0.0f;
	}

	#region オーバーライドメソッド
	
	/// <summary>
	/// 生成時に一度呼ばれる
	/// </summary>
	public override void OnAwake()
	{

		// Keeps the tutorial step current at creation; the debug popup button starts hidden.
		m_DebugTutorialMenuStep = TutorialController.Instance.GetCurrentStep();
		m_ObjDebugPopupBtn.gameObject.SetActive( false );

		// Order of the popups shown after a fresh home-data request. MypagePopup uses
		// m_nPopupCount as the position in this list. Each handler must call MypagePopup again
		// once its dialog or request ends, or the chain stops there. Adding or reordering entries
		// changes the order the player sees them in.
		m_PopupCallbackList.Add( (result) => AccountFreezeAlertPopup( result ) );
		m_PopupCallbackList.Add( (result) => CommonAnnouncePopup( result ) );
		m_PopupCallbackList.Add( (result) => UrlSchemeRewardPopup( result ) );
		m_PopupCallbackList.Add( (result) => RentalUnitDeletePopup( result ) );
		m_PopupCallbackList.Add( (result) => NonPaarticipationBattlePopup( result ) );
		m_PopupCallbackList.Add( (result) => BattleResultPopup( result ) );

		SingletonMonoBehaviour<PlayerManager>.Instance.SetupUserUnitIntoMasterParam();

		// 退院ユニットの生成
		SingletonMonoBehaviour<PlayerManager>.Instance.CreateReleaseUnitDatas();

		// Tutorial state at creation. OnSuccessResultAPI compares it with the state after a battle
		// result to tell whether the tutorial moved forward in between.
		m_PreTutorialState = SingletonMonoBehaviour<PlayerManager>.Instance.myData.tutorialState;

		// ツリーのスタート
		TutorialController tutorial = TutorialController.Instance;
        // Aligns the tutorial to one of this screen's steps before the buttons are locked or
        // unlocked for it.
        if ( tutorial.IsTutorial == true )
		{
			tutorial.StepTo( TorokkoConst.TOWN_MENU_TUTORIAL_STEP_ARRAY );
		}
		TutorialBtnLock();
	}

	/// <summary>
	/// 生成後1フレーム目のUpdate()の直前に呼ばれる
	/// </summary>
	public override void OnStart()
	{
		// A value of 1 under this key marks entry from another menu; any other value, or none,
		// means a full request. On the other-menu path, the last stored home result and the
		// current server time are reused instead of contacting the server.
		object preMainMenuFlg = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData( "KEY_PRE_MAINMENU", true );
		if( preMainMenuFlg != null )
		{
			this.m_IsPreMainMenu = (int) preMainMenuFlg == 1;
		}

		// 他のメニューからマイページに遷移したなら既存のAPI結果を保持してるのでAPIを送らない
		if( m_IsPreMainMenu == true )
		{
			SetMypdateData( SingletonMonoBehaviour<PlayerManager>.Instance.PreMainMenuApiResult, NetworkAPI.GetServerTime() );
		}
		else
		{
			ConnectMypageApi();
		}

		// Optional MypageTransferData handed over by the previous screen. An object of any other
		// type under this key leaves the field null because of the as cast.
		object transferData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData( "KEY_MAINMENU_TRANSFERDATA", true );
		if( transferData != null )
		{
			m_transferData = transferData as MypageTransferData;
		}
		m_FairyLanthanumFormat = TextGetter.Get( "FairyLanthanum_EndLimit" );
	}

	/// <summary>
	/// 毎フレーム呼ばれる...更新
	/// </summary>
	public override void OnUpdate()
	{

		// The lantern badge is handled only after CloseFadeWait has finished the entry animation
		// and set this flag. While time remains, the badge is shown and its text is rebuilt every
		// frame from the end time. Once the time has run out, the badge is hidden.
		if ( m_LanthanumDisplayFlag == true )
		{
			// ランタン使用中？
			if ( SingletonMonoBehaviour<PlayerManager>.Instance.CheckFairyLanthanumExpired().TotalSeconds > 0 )
			{
				// ランタン使用中表示
				if ( m_ObjFairyLanthanumBadge.activeSelf == false )
				{
					m_ObjFairyLanthanumBadge.SetActive( true );
				}

				m_TxtFairyLanthanumLimit.text = UtilTime.MakeRemainingTimeString( SingletonMonoBehaviour<PlayerManager>.Instance.FairyLanthanumEndTime, UtilTime.eLocale.English );
			}
			else
			{
				// ランタン使用中非表示
				if ( m_ObjFairyLanthanumBadge.activeSelf == true )
				{
					m_ObjFairyLanthanumBadge.SetActive( false );
				}
			}
		}

		// プレゼントボックス
		if ( m_PresentCount != SingletonMonoBehaviour<PlayerManager>.Instance.PresentCount )
		{
			SetPresentBadge();
		}

        this.UpdateChatBalloon();
        
	}

	/// <summary>
	/// 有効化(表示)された時に呼ばれる
	/// </summary>
	public override void InitializeEnable()
	{
		// Refreshes the header each time this menu is enabled, including on return to it.
		base.InitializeEnable();
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData();
	}
	#endregion

	#region API関連メソッド

	/// <summary>
	/// マイページAPIへ接続する
	/// </summary>
	void ConnectMypageApi()
	{
		// 二重送信停止開始
		MenuManager.OpenTapGuard( 0.5f, false );

		// The 0.5 second tap guard opened above stays up until OnSuccessMypage or OnErrorMypage
		// closes it.
		NetworkAPI_MypageInfo apiMypage = new NetworkAPI_MypageInfo();
		apiMypage.Run( OnSuccessMypage, OnErrorMypage );
	}

	/// <summary>
	/// Request behind the world map button. The tap guard it opens is closed inside the fade
	/// callbacks of OnSuccessDownloadBattleModeSelectInfo, or in its error handler.
	/// </summary>
	void BattleModeSelectApi()
	{
		// 二重送信停止開始
		MenuManager.OpenTapGuard( 0.5f, false );

		NetworkAPI_BattleModeSelectInfo api = new NetworkAPI_BattleModeSelectInfo();
		api.Run( OnSuccessDownloadBattleModeSelectInfo, OnErrorDownloadBattleModeSelectInfo );
	}

	/// <summary>
	/// チームと世界情報API接続開始.
	/// </summary>
	void TeamWorldApi()
	{
		// 二重送信停止開始
		MenuManager.OpenTapGuard( 0.5f, false );

		// OnSuccessGetWorldInfo stores the result and hands it to DungeonScreenTransitions, which
		// picks the next screen.
		NetworkAPI_TeamWorld api = new NetworkAPI_TeamWorld();
		api.Run( OnSuccessGetWorldInfo, OnErrorGetWorldInfo );
	}

	void TutorialFinishApi()
	{
		// Opened with no duration; OnSuccessTutorialFinish or OnErrorTutorialFinish closes it.
		MenuManager.OpenTapGuard( 0, false );

		NetworkAPI_UserTutorialFinish api = new NetworkAPI_UserTutorialFinish();
		api.Run( this.OnSuccessTutorialFinish, this.OnErrorTutorialFinish );
	}
	#endregion

	#region API用メソッド

	/// <summary>
	/// マイページAPI成功時.
	/// </summary>
	/// <param name="api">API.</param>
	void OnSuccessMypage( NetworkAPI_Base api )
	{
		// 二重送信停止終了
		MenuManager.CloseTapGuard();

		// The raw result is kept in PlayerManager, so a later return to this screen from another
		// menu can skip the request (see OnStart).
		Dictionary<string, object> result = api.responce.GetResult();
		SingletonMonoBehaviour<PlayerManager>.Instance.SetPreMainMenuApiResult( result );
		SetMypdateData( result, api.responce.ServerTime );
	}

	/// <summary>
	/// マイページAPIにて必要な処理を行う
	/// </summary>
	/// <param name="result"></param>
	void SetMypdateData( Dictionary<string, object> result, DateTime serverTime )
	{
		// The entry coroutine starts first. It waits for the chat menu, the header menu and the
		// fade on its own, and reads m_ResultData (assigned next) only after that wait.
		StartCoroutine( this.CloseFadeWait() );

        m_ResultData = result;

        // マイページ情報
        SingletonMonoBehaviour<PlayerManager>.Instance.SetMyPageInfo( result );
        // 昇格試験情報
        SingletonMonoBehaviour<PlayerManager>.Instance.SetPromotionExamData( result );
        // ランタン情報
        SingletonMonoBehaviour<PlayerManager>.Instance.SetFairyLanthanumData( result, serverTime );
        // ギルドビンゴ情報
        SingletonMonoBehaviour<PlayerManager>.Instance.SetGuildBingoData( result );
        // ギルド応募情報
        SingletonMonoBehaviour<PlayerManager>.Instance.SetGuildEntryFlag( result );
		// フリーバトルin
		SingletonMonoBehaviour<PlayerManager>.Instance.SetFreeBattleTeamId(result);

		// ランキングのクラスを更新
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateArenaClass( result );
		// ヘッダーを更新
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData();

		// 運営ボードのデータをキャッシュします
		string baseUrl = null;
		// baseUrl stays null when the key is missing. The board image list is built from each
		// entry's string form.
		if ( result.ContainsKey( "baseUrl" ) == true )
		{
			baseUrl = DataGetter.GetDictData<string>( result, "baseUrl" );
		}

		List<string> boardImgPathList = new List<string>();
		if ( result.ContainsKey( "boardImgPath" ) == true )
		{
			List<object> imgPathStrList = DataGetter.GetDictData<List<object>>( result, "boardImgPath" );
			foreach ( object obj in imgPathStrList )
			{
				boardImgPathList.Add( obj.ToString() );
			}
		}

		// The mini board is initialised inside the completion callback, after the cache list file
		// has been written.
		CacheImage( baseUrl, boardImgPathList, () => {
			m_InformationMiniBoard.Initialize( result );
		}, CACHE_IMAGE_LIST_TEXT_FILE_NANE );

		// プレゼント数
		SetPresentBadge();

		// 運営ボードバッジ
		SetInfoBadge( Convert.ToBoolean( result[ "newInfoFlag" ] ) );

		// ヘッダーの運営ボードのバッジも更新する
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateBadge( isInit:true );

		// フレンドバッジ
		if( result.ContainsKey( "newFriendFlag" ) )
		{
            SetFriendBadge(Convert.ToBoolean(result["newFriendFlag"]));
		}
		else
		{
			SetFriendBadge( false );
		}
		
		// ログインボーナス
		SetLoginBonusBadge();
		// デイリーミッション
		SetDailyMissionBadge();


		// Restarts the popup chain from its first entry. Popups run only after a fresh request; on
		// the other-menu path the chain is skipped and the tutorial step is shown at once.
		m_nPopupCount = 0;

		if ( m_IsPreMainMenu == false )
		{
			// ポップアップ処理
			MypagePopup( result );
		}
		else
		{
			TransferDataScreenChange();
		}
	}

	/// <summary>
	/// バトルモード選択情報取得成功時に呼ばれる.
	/// </summary>
	/// <param name="api">API</param>
	void OnSuccessDownloadBattleModeSelectInfo( NetworkAPI_BaseType<BattleModeSelectData> api )
	{
		TutorialController tutorial = TutorialController.Instance;
		BattleModeSelectData data = api.Response;
		
		SingletonMonoBehaviour<PlayerManager>.Instance.SetPreBattleModeSelectInfoData( data );

		SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_GROUPING_BACKMENU"					, eScreenId.BattleModeSelectMenu );
		// At tutorial step Town_1_2, the arrow and balloon are removed, the tutorial moves on, and
		// the next screen is told which dungeon kind to show.
		eTutorialMenuStep step = tutorial.GetCurrentStep();
		switch( step )
		{
		case eTutorialMenuStep.Town_1_2:
			// 矢印を消して、一時画面を消して、矢印を強制ダンジョンリストを開いて、そのまま放置
			tutorial.DestroyArrow( tutorial.GetCurrentStep() );
			tutorial.CloseBalloon( tutorial.GetCurrentStep() );
			tutorial.StepNext();
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_WORLDMAP_SHOW_AREA_DUNGEON_KIND"		, TorokkoConst.TUTORIAL_DUNGEON_KIND );
			break;
		}

		// The kinds listed first mean a battle is already under way, so the player goes straight
		// to the team screen with the dungeon info popup flag. Any other kind opens battle mode
		// selection with the downloaded data. In both cases the tap guard closes only when the
		// fade callback runs.
		switch ( data.BattleKind )
		{
		case eBattleKind.NormalBattle:
		case eBattleKind.BattleCampaign:
		case eBattleKind.GuildCompetition:
		case eBattleKind.TournamentBattle:		// トーナメント戦もNormalと同じ
		case eBattleKind.TutorialBattle:		// チュートリアルバトル
		case eBattleKind.DebugBattle:			// デバッグバトル
			MenuManager.OpenFadeView( () => {
				// 二重送信停止終了
				MenuManager.CloseTapGuard();

				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "DUNGEON_INFO_POP" ,true);
				ScreenTransitions( eScreenId.GroupingMenu, true );
			} );
			break;
		default:
			MenuManager.OpenFadeView( () => {
				// 二重送信停止終了
				MenuManager.CloseTapGuard();

				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_BATTLEMODESELECT_INFO_DATA"	, data );
				ScreenTransitions( eScreenId.BattleModeSelectMenu, true );
			} );
			break;
		}
		// The stored battle kind is cleared once the destination has been chosen.
		SingletonMonoBehaviour<PlayerManager>.Instance.ResetBattleKind();
	}

	/// <summary>
	/// バトルモード選択情報取得失敗時に呼ばれる
	/// </summary>
	/// <param name="api">API</param>
	void OnErrorDownloadBattleModeSelectInfo( NetworkAPI_BaseType<BattleModeSelectData> api )
	{
		// 二重送信停止終了
		MenuManager.CloseTapGuard();
		// Shows the server's result message only; the player stays on this screen.
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get( "Popup_Head_Error" ),
				api.GetResCodeMsg(),
				TextGetter.Get( "Popup_Ok" ),
				( alert, index ) => { alert.Dismiss(); },
				null
				);
	}

	/// <summary>
	/// 世界地図画面の表示に必要な情報をAPIにリクエストし、ダウンロード成功時に呼ばれます
	/// </summary>
	/// <param name="api">API.</param>
	void OnSuccessGetWorldInfo( NetworkAPI_Base api )
	{
		Dictionary<string, object> result = api.responce.GetResult();
		SingletonMonoBehaviour<PlayerManager>.Instance.SetPreDungeonInfoData( result );
		// battleKind arrives as a byte and is cast to eBattleKind.
		eBattleKind battleKind = ( eBattleKind ) DataGetter.GetDictData<byte>( result, "battleKind" );
		DungeonScreenTransitions( battleKind, result );
	}

	/// <summary>
	/// バトルフロントボタンのバッジ設定.
	/// </summary>
	void SetBattleFrontBadge()
	{
		// An ongoing promotion, guild competition, campaign or free battle picks its badge text
		// first. Otherwise the checks run in priority order: guild competition result, campaign
		// result, promotion exam available, guild competition running, campaign available. The
		// first one that holds wins, and with none the badge is hidden.
		switch ( PlayerManager.BattleKind )
		{
		case eBattleKind.PromotionBattle:
			m_objBattleFrontBadge.SetActive( true );
			m_txtBattleFrontBadge.text = TextGetter.Get("MyPage_Badge_BattleFront_Promotion_For_Battle");
			break;

		case eBattleKind.GuildCompetition:
			m_objBattleFrontBadge.SetActive( true );
			m_txtBattleFrontBadge.text = TextGetter.Get("MyPage_Badge_GuildCompetition_For_Battle");
			break;

		case eBattleKind.BattleCampaign:
			m_objBattleFrontBadge.SetActive( true ); 
			m_txtBattleFrontBadge.text = TextGetter.Get("MyPage_Badge_BattleCampaign_For_Battle");
			break;

		case eBattleKind.FreeBattle:
			m_objBattleFrontBadge.SetActive( true );
			m_txtBattleFrontBadge.text = TextGetter.Get("MyPage_Badge_FreeBattle_For_Battle");
			break;

		default:
			if( PlayerManager.IsGuildCompetitionResultFlag )
			{
				m_objBattleFrontBadge.SetActive( true );
				m_txtBattleFrontBadge.text = TextGetter.Get("GuildCompetition_MainMenuPop_Result");
			}
			else if( PlayerManager.IsBattleCampaignResultFlag )
			{
				m_objBattleFrontBadge.SetActive( true );
				m_txtBattleFrontBadge.text = TextGetter.Get("BattleCampaign_MainMenuPop_Result");
			}
			// 昇格試験が挑戦可能かつ未達成の場合
			else if ( SingletonMonoBehaviour<PlayerManager>.Instance.PromotionExamData != null
				&& SingletonMonoBehaviour<PlayerManager>.Instance.myData.level >= SingletonMonoBehaviour<PlayerManager>.Instance.PromotionExamData.level
				&& SingletonMonoBehaviour<PlayerManager>.Instance.myData.difficulty < SingletonMonoBehaviour<PlayerManager>.Instance.PromotionExamData.difficulty)
			{
				// The exam shows when exam data exists, the player's level has reached the exam
				// level, and their difficulty is still below the exam's. Example: level 30, exam
				// level 25, difficulty 1, exam difficulty 2 picks the text key ending in 2.
				m_objBattleFrontBadge.SetActive( true );
				m_txtBattleFrontBadge.text = TextGetter.Get("BattleFront_PromotionExam_MainMenuPop_Kind_" + SingletonMonoBehaviour<PlayerManager>.Instance.PromotionExamData.difficulty );
			}
			// ギルド競争　開催中
			else if ( PlayerManager.IsGuildCompetitionFlag )
			{
				m_objBattleFrontBadge.SetActive( true );
				m_txtBattleFrontBadge.text = TextGetter.Get("GuildCompetition_MainMenuPop");
			}
			// バトルキャンペーンが挑戦可能か
			else if( PlayerManager.IsBattleCampaign )
			{
				m_objBattleFrontBadge.SetActive( true );
				m_txtBattleFrontBadge.text = TextGetter.Get("BattleCampaign_MainMenuPop");
			}
			else
			{
				m_objBattleFrontBadge.SetActive( false );
			}
			break;
		}
	}

	void SetGuildBadge()
	{
		// A pending guild entry takes precedence over a guild bingo result.
		if( PlayerManager.IsGuildEntryFlag )
		{
			m_ObjGuildBadge.SetActive( true );
			m_txtGuildBadge.text = TextGetter.Get( "MyPage_Badge_Guild_Entry" );
		}
		else if( PlayerManager.IsGuildBingoResult )
		{
			m_ObjGuildBadge.SetActive( true );
			m_txtGuildBadge.text = TextGetter.Get( "MyPage_Badge_GuildBingo_Result" );
		}
		else
		{
			m_ObjGuildBadge.SetActive( false );
		}
	}

	void SetLoginBonusBadge()
	{
		// Jump and Wait are set as opposites. On load, SetMypdateData calls SetDailyMissionBadge
		// right after this, and UpdateDailyMissionBadge sets the same four objects again, so the
		// daily mission state decides what finally shows. Example: bonus taken today but no
		// mission notice leaves Badge, Cast and Jump hidden and Wait shown.
		bool isLoginBonusToday = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginBonusToday();

		m_ObjLoginBonusBadge.SetActive( isLoginBonusToday );
		m_ObjLoginBonusBadgeCast.SetActive( isLoginBonusToday );
		m_ObjLoginBonusJump.SetActive( isLoginBonusToday );
		m_ObjLoginBonusWait.SetActive( !isLoginBonusToday );
	}

	void SetDailyMissionBadge()
	{
		DailyMissionView.eDailyMissionNoticeKind kind = SingletonMonoBehaviour<PlayerManager>.Instance.DailyMissionNotice;
		UpdateDailyMissionBadge( kind );
	}

	/// <summary>
	/// プレゼント数表示
	/// </summary>
	void SetPresentBadge()
	{
		// The stored count is what OnUpdate compares against to spot changes. Counts above
		// m_PresentMaxCount (99) show a fixed text instead of the number: 150 shows that text, 99
		// shows "99", and 0 hides the badge.
		m_PresentCount = SingletonMonoBehaviour<PlayerManager>.Instance.PresentCount;
		m_PresentBadge.SetActive( m_PresentCount > 0 );
		if ( m_PresentBadge.activeSelf == true )
		{
			if ( m_PresentCount > m_PresentMaxCount )
			{
				m_PresentCountText.text = TextGetter.Get( "MyPage_PresentBadge_MaxCount" );
			}
			else
			{
				m_PresentCountText.text = this.m_PresentCount.ToString();
			}
		}
	}
	void SetInfoBadge( bool _flag )
	{
		m_InfoBadge.SetActive( _flag );
	}

	public void SetHunterBadge( bool _flag )
	{
		m_HunterBadge.SetActive( _flag );
	}

	public void SetItemBadge( bool _flag )
	{
		m_ItemBadge.SetActive( _flag );
	}

    /// <summary>
    /// The flag is kept so OnClickFriend can pass the current state to FriendListView, which also
    /// receives this method to update it.
    /// </summary>
    void SetFriendBadge( bool _flag )
    {
        m_FriendBadge.SetActive( _flag );
        m_IsFriendBadge = _flag;
    }

	void SetDungeonBadge( Dictionary<string, object> _result = null )
	{
		// The battle-now badge is set on every call from PlayerManager.BattleKind. The team offer
		// badges change only when a result containing offerTeamData is passed. OnSuccessResultAPI
		// calls this without one, so they keep their previous state. One offer badge shows per
		// known member kind; an unknown kind or a non-dictionary value hides them all.
		eBattleKind kind = PlayerManager.BattleKind;
		bool activeFlag = kind == eBattleKind.NormalBattle ||
						kind == eBattleKind.TutorialBattle ||
						kind == eBattleKind.DebugBattle ||
						kind == eBattleKind.TournamentBattle ||
						kind == eBattleKind.GuildCompetition ||
						kind == eBattleKind.BattleCampaign;
		m_ObjBattleNowBadge.gameObject.SetActive( activeFlag );

		if ( _result != null && _result.ContainsKey( "offerTeamData" ) == true )
		{
			Dictionary<string, object> offerData = _result[ "offerTeamData" ] as Dictionary<string, object>;
			if ( offerData != null )
			{
				FriendOfferData offerDataStruct = new FriendOfferData( offerData );
				switch ( offerDataStruct.memberKind )
				{
				case eMemberKind.Friend:
					m_ObjDungeonTeamOfferParent.gameObject.SetActive( true );
					m_ObjDungeonFriendTeamOfferBadge.SetActive( true );
					m_ObjDungeonGuildTeamOfferBadge.SetActive( false );
					m_ObjDungeonLineFriendTeamOfferBadge.SetActive( false );
					break;
				case eMemberKind.Guild:
					m_ObjDungeonTeamOfferParent.gameObject.SetActive( true );
					m_ObjDungeonFriendTeamOfferBadge.SetActive( false );
					m_ObjDungeonGuildTeamOfferBadge.SetActive( true );
					m_ObjDungeonLineFriendTeamOfferBadge.SetActive( false );
					break;
				case eMemberKind.LineFriend:
					m_ObjDungeonTeamOfferParent.gameObject.SetActive( true );
					m_ObjDungeonFriendTeamOfferBadge.SetActive( false );
					m_ObjDungeonGuildTeamOfferBadge.SetActive( false );
					m_ObjDungeonLineFriendTeamOfferBadge.SetActive( true );
					break;
				default:
					m_ObjDungeonTeamOfferParent.gameObject.SetActive( false );
					m_ObjDungeonFriendTeamOfferBadge.SetActive( false );
					m_ObjDungeonGuildTeamOfferBadge.SetActive( false );
					m_ObjDungeonLineFriendTeamOfferBadge.SetActive( false );
					break;
				}
			}
			else
			{
				m_ObjDungeonTeamOfferParent.gameObject.SetActive( false );
				m_ObjDungeonFriendTeamOfferBadge.SetActive(false);
				m_ObjDungeonGuildTeamOfferBadge.SetActive(false);
				m_ObjDungeonLineFriendTeamOfferBadge.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 他画面で実施した操作の受諾が成功してマイページに戻った場合の操作
	/// </summary>
	void TransferDataScreenChange()
	{
		// With or without transfer data, the buttons are relocked and the current tutorial step is
		// shown.
		if ( m_transferData == null )
		{
			TutorialBtnLock();
			StepTutorial();
			return;
		}

		switch( m_transferData.m_eTransMenu )
		{
		}
		TutorialBtnLock();
		StepTutorial();
	}

	/// <summary>
	/// フェード終了を待ってから表示演出を行う
	/// </summary>
	IEnumerator CloseFadeWait()
	{
		// チャットが開いた直後だとまだuttonListがnullの為待つ
		while( SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu() == null || !SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu().IsChatViewInitCreateList )
		{
			yield return null;
		}

		// Waits until the chat menu exists and has built its list, then until both chat and header
		// menus exist, then until the chat menu reports initialised. Their animated parts are
		// hidden before the fade is closed, so their entry animations play from hidden once the
		// fade has gone.
		ChatMenu chat = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
		HeaderMenu header = SingletonMonoBehaviour<MenuManager>.Instance.GetHeaderMenu();
		while( chat == null || header == null )
		{
			yield return null;
			chat = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
			header = SingletonMonoBehaviour<MenuManager>.Instance.GetHeaderMenu();
		}
		while( chat.initialized == false )
		{
			yield return null;
		}
		chat.SetAcriveAnimationRoot( false );
		header.gameObject.SetActive( false );

		CloseFade();

		while (MenuManager.FadeIsOpen())
		{ 
			yield return null;
		}

		// Moves the board left by a quarter of the left safe-area inset. With x = 88, both offsets
		// shift by 22, so the width is kept. Nothing moves when the inset is 0.
		float safeAreaOutSizeX = SafeAreaPlugin.GetSafeArea().x; 
        if ( safeAreaOutSizeX > 0)
        {
            // 少し内側に入る
            safeAreaOutSizeX /= 4;

            // ここでBoardがずらされているのでSafeAreaを考慮したサイズにする
            RectTransform rect = m_InformationMiniBoard.GetRectTransform();
            rect.offsetMin = new Vector2( rect.offsetMin.x - safeAreaOutSizeX, rect.offsetMin.y );
            rect.offsetMax = new Vector2( rect.offsetMax.x - safeAreaOutSizeX, rect.offsetMax.y );
        }

		// Enabling these animators and the header animation starts the entry animations of the
		// board, dungeon button, header and chat.
		m_MiniInformationBoardAniamtor.enabled = true;
		m_DungeonButtonRoot.gameObject.SetActive( true );
		m_DungeonButtonRoot.enabled = true;
		header.gameObject.SetActive( true );
		chat.SetAcriveAnimationRoot( true );
		header.PlayAnimation();
		
		// Footer buttons start one after another, FOOTER_BUTTON_ANIMATION_DELAY frames apart (one
		// frame each). Then BADGE_DISPLAY_ANIMATION_DELAY (ten) more frames pass before the badges
		// below are set.
		for( int i = 0; i < m_FooterButtonAnimationList.Count; ++i)
		{
			for( int j = 0; j < FOOTER_BUTTON_ANIMATION_DELAY; ++j )
			{
				yield return null;
			}
			m_FooterButtonAnimationList[ i ].enabled = true;
		}

		for( int i = 0; i < BADGE_DISPLAY_ANIMATION_DELAY; ++i )
		{
			yield return null;
		}

		// Badges that sit on the animated buttons are set at the end of the entry sequence;
		// m_ResultData supplies the team offer data.
		SetGuildBadge();
		SetBattleFrontBadge();
		SetDungeonBadge( m_ResultData );
		this.m_LanthanumDisplayFlag = true;
	}

	void TutorialBtnLock()
	{
		TutorialController tutorial = TutorialController.Instance;
		// isTutorial is true when no tutorial is running. The bar is usable outside the tutorial,
		// or once the step is past Town_6_3. Battle front and guild stay gray with a lock icon for
		// the whole tutorial. Taps on locked buttons are handled in OnClickBar, OnClickBattleFront
		// and OnClickGuild, which show the unlock text instead.
		bool isTutorial = tutorial.IsTutorial == false;		// yesでボタンが押せる,noなら押せない
		m_BtnBar.ShowingImage.color = ( isTutorial == true || tutorial.GetCurrentStep() > eTutorialMenuStep.Town_6_3 ) ? UtilColor.White : UtilColor.GrayAlpha255;
		m_BarLockIconRoot.gameObject.SetActive( !( isTutorial == true || tutorial.GetCurrentStep() > eTutorialMenuStep.Town_6_3 ) );
		m_BtnBattleFront.ShowingImage.color = isTutorial ? UtilColor.White : UtilColor.GrayAlpha255;
		m_BattleFrontLockIconRoot.gameObject.SetActive( !isTutorial );
		m_BtnGuild.ShowingImage.color = isTutorial ? UtilColor.White : UtilColor.GrayAlpha255;
		m_GuildLockIconRoot.gameObject.SetActive( !isTutorial );
	}

	void StepTutorial()
	{
		eTutorialMenuStep tutorialStep = TutorialController.Instance.GetCurrentStep();
		TutorialController tutorialController = TutorialController.Instance;
		// Shows the UI for the current tutorial step; steps not listed do nothing. In a talk step,
		// a tap on the full-screen mask closes the NPC balloon, advances the tutorial and calls
		// this method again. Consecutive talk steps therefore play one after another.
		switch( tutorialStep )
		{
		case eTutorialMenuStep.Town_1_1:
			// Maskの処理を渡す
			tutorialController.ShowMask( MenuManager.RootUI, 0.0f, () => {
				tutorialController.CloseBalloon( tutorialStep, ( closeBalloon ) => {
					tutorialController.StepNext();
					tutorialController.HideMask();
					tutorialController.HideOperator();
					this.StepTutorial();
				} );
			} );
			tutorialController.ShowOperator( TutorialOperator.eTutorialOperatorAnchor.LeftBottom, Vector2.zero, Vector3.zero );
			TutorialBalloonBase balloon = tutorialController.ShowNpcBalloon( tutorialStep, tutorialController.GetMouth, NPC_BALLOON_POS, new Vector3( 0, 180, 0 ) );
			break;
		case eTutorialMenuStep.Town_1_2:
			// Arrow on the dungeon list button, with the mask given that button's transform. The
			// step waits here and is advanced in OnSuccessDownloadBattleModeSelectInfo or
			// DungeonScreenTransitions.
			tutorialController.ShowArrow( tutorialStep, m_DungeonListButtonTransform, new Vector3( 35, 10, 0 ), true, new Vector3( 0, 0, 0 ) );
			tutorialController.ShowMask( MenuManager.RootUI, 0.0f, null, m_DungeonListButtonTransform );
			tutorialController.ShowOperator( TutorialOperator.eTutorialOperatorAnchor.LeftBottom, Vector2.zero, Vector3.zero );
			// 待機専用ステップ

			TutorialBalloonBase balloon2 = tutorialController.ShowNpcBalloon( tutorialStep, tutorialController.GetMouth, NPC_BALLOON_POS, new Vector3( 0, 180, 0 ) );
			break;
		case eTutorialMenuStep.Town_6_1:
			// Maskの処理を渡す
			tutorialController.ShowMask( MenuManager.RootUI, 0.0f, () => {
				tutorialController.CloseBalloon( tutorialStep, ( closeBalloon ) => {
					tutorialController.StepNext();
					tutorialController.HideMask();
					tutorialController.HideOperator();
					this.StepTutorial();
				} );
			} );
			tutorialController.ShowOperator( TutorialOperator.eTutorialOperatorAnchor.LeftBottom, Vector2.zero, Vector3.zero );
			TutorialBalloonBase balloon3 = tutorialController.ShowNpcBalloon( tutorialStep, tutorialController.GetMouth, NPC_BALLOON_POS, new Vector3( 0, 180, 0 ) );
			break;

		case eTutorialMenuStep.Town_6_2:
			// Maskの処理を渡す
			tutorialController.ShowMask( MenuManager.RootUI, 0.0f, () => {
				tutorialController.CloseBalloon( tutorialStep, ( closeBalloon ) => {
					tutorialController.StepNext();
					tutorialController.HideMask();
					tutorialController.HideOperator();
					this.StepTutorial();
				} );
			} );
			tutorialController.ShowOperator( TutorialOperator.eTutorialOperatorAnchor.LeftBottom, Vector2.zero, Vector3.zero );
			TutorialBalloonBase balloon4 = tutorialController.ShowNpcBalloon( tutorialStep, tutorialController.GetMouth, NPC_BALLOON_POS, new Vector3( 0, 180, 0 ) );
			break;

		case eTutorialMenuStep.Gacha_1_1:
		case eTutorialMenuStep.Gacha_2_1:
		case eTutorialMenuStep.Gacha_3_1:
			// The screen is masked at once. Only 0.2 seconds later do the arrow and the mask
			// focused on the bar button appear. The step is left waiting for the bar tap.
			tutorialController.ShowMask( MenuManager.RootUI, 0.0f, null );
			this.ExecEventDelay( () => {
				tutorialController.ShowArrow( tutorialStep, m_BtnBarTransform, new Vector3( 46, 37, 0 ), true, new Vector3( 0, 0, 0 ) );
				tutorialController.ShowMask( MenuManager.RootUI, 0.0f, null, m_BtnBarTransform );
			}, 0.2f );
			// 消さないで待機
			break;

		case eTutorialMenuStep.Gacha_4_1:
			tutorialController.ShowMask( MenuManager.RootUI, 0.0f, null );
			this.ExecEventDelay( () => {
				tutorialController.ShowArrow( tutorialStep, m_BtnBarTransform, new Vector3( 46, 37, 0 ), true, new Vector3( 0, 0, 0 ) );
				tutorialController.ShowMask( MenuManager.RootUI, 0.0f, null, m_BtnBarTransform );
			}, 0.2f );
			// 消さないで待機
			break;

            //ガチャ演出終了後は隙なく開始する
		case eTutorialMenuStep.Town_6_3:
			// Unlike the talk steps, this one advances straight after showing the arrow on the bar
			// button, without waiting for a tap.
			tutorialController.ShowArrow( tutorialStep, m_BtnBarTransform, new Vector3( 46, 37, 0 ), true, new Vector3( 0, 0, 0 ) );
			tutorialController.ShowMask( MenuManager.RootUI, 0.0f, null, m_BtnBarTransform );
			tutorialController.ShowOperator( TutorialOperator.eTutorialOperatorAnchor.LeftBottom, Vector2.zero, Vector3.zero );
            
			tutorialController.StepNext();
			break;
		#region バーに行く前のメニュー画面（プレイヤー名決定、反省報告、プロフィール画面への誘導など）
		case eTutorialMenuStep.Town_End_1:
			// Maskの処理を渡す
			tutorialController.ShowMask( MenuManager.RootUI, 0.0f, () => {
				tutorialController.CloseBalloon( tutorialStep, ( closeBalloon ) => {
					tutorialController.StepNext();
					tutorialController.HideMask();
					tutorialController.HideOperator();
					this.StepTutorial();
				} );
			} );
			tutorialController.ShowOperator( TutorialOperator.eTutorialOperatorAnchor.LeftBottom, Vector2.zero, Vector3.zero );
			TutorialBalloonBase balloon5 = tutorialController.ShowNpcBalloon( tutorialStep, tutorialController.GetMouth, NPC_BALLOON_POS, new Vector3( 0, 180, 0 ) );
			break;
		case eTutorialMenuStep.Town_End_2:
			// Last talk step: tapping the mask sends the tutorial finish request instead of
			// advancing. OnSuccessTutorialFinish then closes this balloon and moves on.
			tutorialController.ShowMask( MenuManager.RootUI, 0, () => {
				// チュートリアル終了APIを送る
				this.TutorialFinishApi();
			} );
			tutorialController.ShowOperator( TutorialOperator.eTutorialOperatorAnchor.LeftBottom, Vector2.zero, Vector3.zero );
			TutorialBalloonBase balloon6 = tutorialController.ShowNpcBalloon( tutorialStep, tutorialController.GetMouth, NPC_BALLOON_POS, new Vector3( 0, 180, 0 ) );

			break;
		#endregion
		default:
			return;
		}
	}

	/// <summary>
	/// バトル結果取得API成功時の処理
	/// </summary>
	/// <param name="api">API</param>
	void OnSuccessResultAPI( NetworkAPI_Base api )
	{
		// 二重送信停止終了
		MenuManager.CloseTapGuard();

		// Handles the result fetched by BattleResultCancelSelect. The tutorial is adjusted; user
		// data, gold, units and items are refreshed; and the badges that depend on battle state
		// are redrawn.
		Dictionary<string, object> result = api.responce.GetResult();
		BattleResultData battleResult = new BattleResultData( result );

		// チュートリアル進行の調整
		TutorialController tutorialController = TutorialController.Instance;
		if ( tutorialController.IsTutorial == true )
		{
			eTutorialMenuStep step = tutorialController.GetCurrentStep();
			switch ( step )
			{
			case eTutorialMenuStep.CharaSelect_1_1_Select:
				{
					// At the character select step, a result from the first tutorial map moves the
					// tutorial to FreePlay_1_5.
					if ( battleResult.mapId == TorokkoConst.TUTORIAL_1_MAP_ID )
					{
						// リザルト普通に通ったので
						tutorialController.StepTo(eTutorialMenuStep.FreePlay_1_5 );
					}
					break;
				}
			default:
				break;
			}
		}

		// ユーザ情報更新
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData( DataGetter.GetDictData<Dictionary<string, object>>( result, "userData" ) );
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateGold( result );

		if ( result.ContainsKey( "promotionExamKind" ) == true )
		{
			PromotionBattleResult.ePromotionExamKind promotionExamKind = ( PromotionBattleResult.ePromotionExamKind ) DataGetter.GetDictData<int>( result, "promotionExamKind" );
			if ( promotionExamKind == PromotionBattleResult.ePromotionExamKind.Pass )
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.RemovePromotionExamData();
			}
		}

		// ユニットリスト更新
		List<object> userUnitList = GetListData ( result, "userUnitList" );
		// Unit and item lists are replaced only when the result carries a non-empty list.
		// GetListData returns null for a missing key.
		if ( userUnitList != null && userUnitList.Count > 0 )
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList ( userUnitList );
		}

		// アイテムリスト更新
		List<object> itemUnitList = GetListData ( result, "userItemList" );
		if ( itemUnitList != null && itemUnitList.Count > 0 )
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList ( itemUnitList );
		}

		// チュートリアル中なら色々調整
		if( tutorialController.IsTutorial )
		{
			eTutorialState tutorialState = SingletonMonoBehaviour<PlayerManager>.Instance.myData.tutorialState;
			// Compares the tutorial state kept in OnAwake with the one just updated from userData.
			// A larger value means the state moved forward during this battle; the test relies on
			// eTutorialState's numeric order.
			bool isDungeonEnd = m_PreTutorialState < tutorialState;

			eTutorialMenuStep step1 = tutorialController.GetCurrentStep();
			if( step1 == eTutorialMenuStep.DungeonListEnd )
			{
				// １日１回目計測+Gameスタートタグ
				TuneManager.PostTuneGame1();
			}

			eTutorialMenuStep step = tutorialController.GetCurrentStep();
			switch ( step )
			{
			// At FreePlay_2, reaching Tutorial5 jumps to DungeonListEnd. Otherwise, a result from
			// the fifth tutorial map with no state change advances one step via StepNext(false).
			case eTutorialMenuStep.FreePlay_2:
				// 戻ったら
				if ( tutorialState == eTutorialState.Tutorial5 )
				{
					tutorialController.StepTo( eTutorialMenuStep.DungeonListEnd );
				}
				else
				{
					// ダンジョンでダンジョンクリアなった場合
					if ( battleResult.mapId == TorokkoConst.TUTORIAL_5_MAP_ID && isDungeonEnd == false )
					{
						tutorialController.StepNext( false );
					}
				}
				break;
			default:
				break;
			}

			// ここで位置あわせする
			tutorialController.StepTo( TorokkoConst.TOWN_MENU_TUTORIAL_STEP_ARRAY );
		}

		// Exam data is set again from this result before the badges are redrawn. SetDungeonBadge
		// gets no result here, so only its battle-now badge is refreshed.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetPromotionExamData( result );
		SetBattleFrontBadge();
		SetDungeonBadge();
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData();
	}

	/// <summary>
	/// チュートリアルのフラグを立てるapi成功時.
	/// </summary>
	/// <param name="api">Api.</param>
	void OnSuccessTutorialFinish( NetworkAPI_BaseType<NoneResponseData> api )
	{
		// 二重送信停止終了
		MenuManager.CloseTapGuard();

		// The tutorial is marked finished first. The lock state is re-evaluated at the end of this
		// method, and the next step is shown in the balloon close callback.
		SingletonMonoBehaviour<PlayerManager>.Instance.FinishTutorial();
		
		TutorialController tutorObj = TutorialController.Instance;
		tutorObj.CloseBalloon( eTutorialMenuStep.Town_End_2, (balloon) => {
			UnlockMapData unlockMapData = new UnlockMapData( new uint[] { TorokkoConst.TUTORIAL_FINISH_MAP_ID01 } );
			tutorObj.StepNext();
			tutorObj.HideMask();
			TutorialController.Instance.HideOperator();
			StepTutorial();
		} );
		this.TutorialBtnLock();
	}

	/// <summary>
	/// バトル結果取得API失敗時
	/// </summary>
	/// <param name="api">API</param>
	void OnFailedResultAPI( NetworkAPI_Base api )
	{
		// 二重送信停止終了
		MenuManager.CloseTapGuard();
	}

	/// <summary>
	/// マイページAPI失敗時
	/// </summary>
	/// <param name="api">API</param>
	void OnErrorMypage( NetworkAPI_Base api )
	{
		// 二重送信停止終了
		MenuManager.CloseTapGuard();
	
		// ポップアップデータの取得
		PopupData popupData = api.GetPopupData(false);

		// The chosen action runs from the dialog's close callback; the button only dismisses. In
		// priority order: a popup URL from the server, whose text and button are used and which
		// the app then opens; during the tutorial, a retry of the home request; when a previous
		// scene can be returned to, a transition back to it; otherwise, a retry.
		string _message = string.Empty;
		string _buttonName = string.Empty;
		Action _callback = null;

		// ポップアップデータが存在する & jumpUrlが登録されている場合は、強制的に飛ばす
		if ( popupData != null && !string.IsNullOrEmpty( popupData.leftBtnUrl ) )
		{
			// 遷移
			_callback = () => SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( popupData.leftBtnUrl );

			// ポップアップデータの文言を使用
			_message = popupData.message; 
			_buttonName = popupData.leftBtnName;
		} 
		else if (TutorialController.Instance.IsTutorial == true)
		{
			// 遷移（チュートリアル中）
			_callback = () => ConnectMypageApi();
			
			_message = TextGetter.Get( "Popup_RetryError" );
			_buttonName = TextGetter.Get( "Popup_Ok" );
		}
		else if (SingletonMonoBehaviour<SceneControlManager>.Instance.IsReturnScene())
		{
			// 前の画面へ戻る
			_callback = () => {
				// Only the listed scenes have a way back; any other old scene leaves the callback
				// doing nothing.
				switch (SingletonMonoBehaviour<SceneControlManager>.Instance.GetOldScene())
				{
					// マイページ以外はそのまま戻る
					case SceneControlManager.eSceneId.BattleFront:
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreBattleFrontTopMenuBack();
						break;
					case SceneControlManager.eSceneId.Bar:
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreBarMenuBack();
						break;
					case SceneControlManager.eSceneId.Guild:
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreGuildMenuBack();
						break;
					case SceneControlManager.eSceneId.Title:
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, true);
						break;
					case SceneControlManager.eSceneId.Quest:
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreDungeonListMenuBack();
						break;
					case SceneControlManager.eSceneId.BattleModeSelect:
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreBattleModeSelectMenuBack();
						break;
					case SceneControlManager.eSceneId.BattleArenaMenu:
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreBattleArenaMenuBack();
						break;
					case SceneControlManager.eSceneId.DungeonBattleMenu:
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreDungeonBattleMenuBack();
						break;
				}
			};

			_message = TextGetter.Get( "Popup_ApiError" );
			_buttonName = TextGetter.Get( "Popup_Ok" );
		}
		else
		{
			// 遷移
			_callback = () => ConnectMypageApi();

			_message = TextGetter.Get( "Popup_RetryError" );
			_buttonName = TextGetter.Get( "Popup_Ok" );
		}
		SingletonMonoBehaviour<MenuManager>.Instance.OpenSystemAlert(
			string.Empty,
			_message,
			_buttonName,
			( alert, index ) => { alert.Dismiss(); },
			(d) => {
				if ( _callback != null )
					{
						_callback();	
					}
			} );
	}

	/// <summary>
	/// 世界情報取得API失敗時
	/// </summary>
	/// <param name="api">API</param>
	void OnErrorGetWorldInfo( NetworkAPI_Base api )
	{
		// 二重送信停止終了
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get( "Popup_Head_Error" ),
			api.GetResCodeMsg(),
			TextGetter.Get( "Popup_Ok" ),
			( alert, index ) => { alert.Dismiss(); },
			null
		);
	}

	/// <summary>
	/// チュートリアル終了API失敗時
	/// </summary>
	/// <param name="api">API</param>
	void OnErrorTutorialFinish( NetworkAPI_BaseType<NoneResponseData> api )
	{
		// 二重送信停止終了
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get( "Popup_Head_Error" ),
			api.GetResCodeMsg(),
			TextGetter.Get( "Popup_Ok" ),
			( alert, index ) => { alert.Dismiss(); },
			( dialog ) => {
				// 閉じたらチュートリアル強制系のボタンが押せるように
				TutorialController.Instance.MaskButtonInteractable();
			}
		);
	}

	/// <summary>
	/// マイページ、他メニューからの表示用
	/// </summary>
	/// <param name="apiResult"></param>
	void MypagePopup( Dictionary<string, object> apiResult )
	{
		// The counter is increased before the handler runs, so when the handler calls back into
		// MypagePopup the next entry is picked. Example with six entries: counts 0 to 5 run the
		// handlers in order, and at 6 the chain ends with TransferDataScreenChange.
		if ( m_PopupCallbackList.Count > m_nPopupCount )
		{
			m_nPopupCount++;
			m_PopupCallbackList[ m_nPopupCount - 1 ]( apiResult );
		}
		else
		{
			// 他画面からの遷移を行う
			TransferDataScreenChange();
		}
	}

	/// <summary>
	/// アカウント凍結警告ポップアップ処理
	/// </summary>
	/// <param name="apiResult"></param>
	void AccountFreezeAlertPopup( Dictionary<string, object> apiResult )
	{
		if ( apiResult.ContainsKey( "alertMessage" ) )
		{
			// Some messages arrive with a literal backslash-n pair instead of a newline, so it is
			// replaced. The chain moves on only after the alert closes.
			string message = DataGetter.GetDictData<string>( apiResult, "alertMessage" );

			// 改行コードを，\\nで取得するケースがあるため
			message = message.Replace( "\\n", "\n" );

			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( string.Empty,
				message,
				TextGetter.Get( "Popup_Ok" ),
				null,
				( dialog ) => { MypagePopup( apiResult ); } );
		}
		else
		{
			MypagePopup( apiResult );
		}
	}

	/// <summary>
	///  システムポップアップ処理
	/// </summary>
	/// <param name="apiResult"></param>
	void CommonAnnouncePopup( Dictionary<string, object> apiResult )
	{
		// A null list tells OpenCommonAnnouncePopup to build its queue from the result.
		OpenCommonAnnouncePopup( apiResult, null );
	}

	void OpenCommonAnnouncePopup( Dictionary<string, object> apiResult, List<object> _commonPopupList )
	{
		// ポップアップデータの初期化
		if ( _commonPopupList == null )
		{
			// The queue is built once from commonPopupData; entries that are not dictionaries are
			// added as null. Each later call receives the same list with the shown entry removed.
			_commonPopupList = new List<object>();
			if ( apiResult.ContainsKey( "commonPopupData" ) )
			{
				List<object> commonPopupList = apiResult[ "commonPopupData" ] as List<object>;

				for ( int i = 0; i < commonPopupList.Count; i++ )
				{
					Dictionary<string, object> commonPopupListData = commonPopupList[ i ] as Dictionary<string, object>;
					_commonPopupList.Add( commonPopupListData );
				}

			}
		}

		// ポップアップデータが無い場合は終了
		if ( _commonPopupList.Count <= 0 )
		{
			// An empty queue, including a missing key, hands over to the next popup in the chain.
			MypagePopup( apiResult );
			return;
		}

		// 先頭のポップアップを展開
		Dictionary<string, object> commonPopupData = _commonPopupList[ 0 ] as Dictionary<string, object>;

		string _message = DataGetter.GetDictData<string>( commonPopupData, "message" );
		string _buttonName = DataGetter.GetDictData<string>( commonPopupData, "btnName" );

		// 改行コードを，\\nで取得するケースがあるため
		_message = _message.Replace( "\\n", "\n" );

		// Each button press dismisses the alert, drops the head of the queue and shows the next
		// entry. Announcements thus appear one at a time, in the order the server sent them.
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( string.Empty, _message, _buttonName,
			( alert, which ) => {
				alert.Dismiss();
				_commonPopupList.RemoveAt( 0 );
				OpenCommonAnnouncePopup( apiResult, _commonPopupList );
			},
			null
			);
	}

	/// <summary>
	/// ユーザ登録した時のリダイレクト処理
	/// </summary>
	/// <param name="apiResult"></param>
	void UrlSchemeRewardPopup( Dictionary<string, object> apiResult )
	{
		OpenUrlSchemeRewardPopup( apiResult, null );
	}

	void OpenUrlSchemeRewardPopup( Dictionary<string, object> apiResult, List<PresentPopupData> _presentDataList = null )
	{
		// ポップアップデータの初期化
		if ( _presentDataList == null )
		{
			// Queue of reward popups, built once from presentPopUpList and shortened by one entry
			// per button press.
			_presentDataList = new List<PresentPopupData>();
			if ( apiResult.ContainsKey( "presentPopUpList" ) )
			{
				List<object> presentPopUpList = apiResult[ "presentPopUpList" ] as List<object>;

				for ( int i = 0; i < presentPopUpList.Count; ++i )
				{
					PresentPopupData popupData = new PresentPopupData( (Dictionary<string, object>) presentPopUpList[ i ] );
					_presentDataList.Add( popupData );
				}
			}
		}

		// ポップアップデータが無い場合は終了
		if ( _presentDataList.Count <= 0 )
		{
			MypagePopup( apiResult );
			return;
		}
		// お知らせ
		if ( _presentDataList[ 0 ].popupId != 0 )
		{
			// A non-zero popupId selects a fixed message from this array by index. For ids 1 and
			// 2, the button moves to the next queued popup, and closing the dialog opens that
			// popup's URL through the app layer.
			string[] strMessage = new string[] { string.Empty,"トロッコウォーズ配信\nキャンペーン\n\nトロッコウォーズをインストールしていただき\nありがとうございます！\n城とドラゴンで報酬をGET!","トロッコウォーズ配信\nキャンペーン\n\nトロッコウォーズをインストールしていただき\nありがとうございます！\nドラゴンポーカーで報酬をGET!" };

			string _buttonName = "報酬をGET!";

			int popupId = _presentDataList[ 0 ].popupId;
			switch( popupId )
			{
			// ポップアップ仕様と文言の違いでわけた
			case 1:
			case 2:
				string rediretctUrl = _presentDataList[ 0 ].urlscheme;
				SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( string.Empty, strMessage[ _presentDataList[ 0 ].popupId ], _buttonName,
						( alert, which ) => {
							alert.Dismiss();
							_presentDataList.RemoveAt( 0 );
							OpenUrlSchemeRewardPopup( apiResult, _presentDataList );
						},
						( d ) => {//ダイアログを閉じた後
							// 指定したサイトへ遷移
							SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( rediretctUrl );
						});
				break;
			default:break;
			}
			return;
		}

		PresentPopupData presentData = _presentDataList[ 0 ];

		// popupId 0 shows the entry's message inside a localised template; the button moves to the
		// next queued popup.
		string _message = string.Format( TextGetter.Get( "MyPage_UrlScheme_GetReward" ), presentData.message );
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( string.Empty, _message, TextGetter.Get( "Popup_Yes" ),
			( alert, which ) => {
				alert.Dismiss();
				_presentDataList.RemoveAt( 0 );
				OpenUrlSchemeRewardPopup( apiResult, _presentDataList );
			},
			null
			);
	}

	/// <summary>
	/// バトルリザルト警告ポップアップ処理
	/// </summary>
	/// <param name="apiResult"></param>
	void BattleResultPopup( Dictionary<string, object> apiResult )
	{
		if ( apiResult.ContainsKey( "battleResultFlag" ) == true
			&& DataGetter.GetDictData<int>( apiResult, "battleResultFlag" ) == TorokkoConst.API_RESPONSE_FLAG_TRUE_VALUE )
		{
			// Three outcomes share these flags. Yes sets isShowResult and dismisses, and the close
			// callback opens the battle result screen; the chain does not continue on that path.
			// No clears isBackKey and fetches the result through BattleResultCancelSelect, which
			// dismisses the dialog later. Closing without a button leaves isBackKey true, so the
			// close callback fetches the result with no dialog to dismiss.
			bool isShowResult = false;
			bool isBackKey = true;
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get( "MyPage_Show_Result_Confirm_Title" ),
				TextGetter.Get( "MyPage_Show_Result_Confirm_Message" ),
				TextGetter.Get( "Popup_Yes" ),
				( dialog, button ) => { isShowResult = true; isBackKey = false; dialog.Dismiss(); },
				TextGetter.Get( "Popup_No" ),
				( dialog, button ) => { isBackKey = false; BattleResultCancelSelect( apiResult, dialog ); isShowResult = false; },
				( Dialog dialog ) => {
					if ( isBackKey == true )
					{
						BattleResultCancelSelect( apiResult );
						isShowResult = false;
					}
					if ( isShowResult == true )
					{
						SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_BATTLE_MODE", PlayerManager.BattleKind );
						MenuManager.OpenFadeView( () => {
							ScreenTransitions( eScreenId.BattleResultMenu, true );
						} );
					}
				} );
		}
		else
		{
			MypagePopup( apiResult );
		}
	}

	/// <summary>
	///  バトルリザルトキャンセル選択時の処理
	/// </summary>
	/// <param name="apiResult"></param>
	/// <param name="dialog"></param>
	void BattleResultCancelSelect( Dictionary<string, object> apiResult, Dialog dialog = null )
	{
		// The battle kind is cleared first. Success and failure both dismiss the given dialog and
		// continue the popup chain, so a failed fetch does not hold up the remaining popups.
		SingletonMonoBehaviour<PlayerManager>.Instance.ResetBattleKind();

		// 二重送信防止
		MenuManager.OpenTapGuard( 0, true );

		// 結果獲得のAPIを直接走らせる
		NetworkAPI_TeamGetResult api = new NetworkAPI_TeamGetResult();
		api.Run( ( a ) => { OnSuccessResultAPI( a ); if ( dialog != null ) { dialog.Dismiss(); } MypagePopup( apiResult ); },
			( a ) => { OnFailedResultAPI( a ); if ( dialog != null ) { dialog.Dismiss(); } MypagePopup( apiResult ); } );
	}

	/// <summary>
	/// レンタルユニットの削除ポップアップの処理
	/// </summary>
	/// <param name="apiResult"></param>
	void RentalUnitDeletePopup( Dictionary<string, object> apiResult )
	{
		// Deletion is requested only when both hold: at least one rental unit (rentalFlag 1) has
		// an end time before the current server time, and the server's
		// rentalUnitReturnFeasibleFlag is non-zero. That key is read without a presence check.
		DateTime serverTime = NetworkAPI.GetServerTime();

		// 期限切れのレンタルユニットを保持しているか
		bool rentalUnitExistsExpired = false;
		foreach ( UserUnitData userUnitData in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values)
		{
			// レンタルユニット
			if ( userUnitData.rentalFlag == 1 )
			{
				if ( userUnitData.rentalEndTime.CompareTo( serverTime ) < 0 )
				{
					// 期限切れ
					rentalUnitExistsExpired = true;
					break;
				}
			}
		}

		// レンタルユニットの削除が可能な状態か
		bool rentalUnitReturnFeasibleFlag = DataGetter.GetDictData<int>( apiResult, "rentalUnitReturnFeasibleFlag" ) != 0;


		// 期限切れのレンタルユニットが存在し、かつレンタルユニットの削除が可能状態？
		if ( rentalUnitExistsExpired && rentalUnitReturnFeasibleFlag )
		{
			// 二重送信防止
			MenuManager.OpenTapGuard( 0, true );

			// 期限切れのレンタルユニット削除のAPIを直接走らせる
			NetworkAPI_DeleteExpiredRentalUnit api = new NetworkAPI_DeleteExpiredRentalUnit();
			// On success an alert is shown first. The unit list is updated, the tap guard closed
			// and the chain continued only when that alert closes. On failure the guard is closed
			// and the chain continues at once.
			api.Run( (a) =>
						SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
							TextGetter.Get( "MyPage_RentalUnit_Delete_Title" ),
							TextGetter.Get( "MyPage_RentalUnit_Delete_SuccessMessage" ),
							TextGetter.Get( "Popup_Ok" ),
							( d, index ) => { d.Dismiss(); },
							( dialog ) => { OnSuccessRentalUnitDeleteAPI( a, apiResult ); MypagePopup( apiResult ); }
							),
					(a) => { OnFailedRentalUnitDeleteAPI( apiResult ); MypagePopup( apiResult ); }
				);
		}
		else
		{
			MypagePopup( apiResult );
		}
	}

	/// <summary>
	/// 期限切れのレンタルユニットの削除成功
	/// </summary>
	/// <param name="api"></param>
	/// <param name="apiResult"></param>
	void OnSuccessRentalUnitDeleteAPI( NetworkAPI_Base api, Dictionary<string, object> apiResult )
	{
		// 二重送信停止終了
		MenuManager.CloseTapGuard();

		// Replaces the unit list with the one returned after deletion. This runs from the alert's
		// close callback, so the tap guard stays up until then.
		Dictionary<string, object> result = api.responce.GetResult();

		// ユーザユニットリスト更新
		List<object> userUnitList = DataGetter.GetDictData<List<object>>( result, "userUnitList" );
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList( userUnitList );
	}
	/// <summary>
	/// 期限切れのレンタルユニットの削除失敗
	/// </summary>
	/// <param name="apiResult"></param>
	void OnFailedRentalUnitDeleteAPI( Dictionary<string, object> apiResult )
	{
		// 二重送信停止終了
		MenuManager.CloseTapGuard();
	}

	/// <summary>
	/// バトル未参加の場合の警告ポップアップ処理
	/// </summary>
	/// <param name="apiResult"></param>
	void NonPaarticipationBattlePopup( Dictionary<string, object> apiResult )
	{
		if ( apiResult.ContainsKey( "noResultFlag" ) == true
			&& DataGetter.GetDictData<int>( apiResult, "noResultFlag" ) == TorokkoConst.API_RESPONSE_FLAG_TRUE_VALUE )
		{
			// The chain continues from the button handler, after dismissing.
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( string.Empty
				, TextGetter.Get( "Popup_NonPaarticipation_Battle_Message" )
				, TextGetter.Get( "Popup_Ok" )
				, ( dialog, button ) => { dialog.Dismiss(); MypagePopup( apiResult ); }
				, null );
		}
		else
		{
			MypagePopup( apiResult );
		}
	}

	/// <summary>
	/// リスト取得用関数
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="key">キー</param>
	List<object> GetListData( Dictionary<string, object> data, string key )
	{
		// Returns null rather than failing when the key is absent; callers check for null before
		// use.
		if ( data.ContainsKey ( key ) == false )
		{
			return null;
		}
		return DataGetter.GetDictData<List<object>>( data, key );
	}

	/// <summary>
	/// キャッシュ用データ
	/// </summary>
	[Serializable]
	public class CacheImageData
	{
		/// <summary>
		/// キャッシュリスト
		/// </summary>
		public List<CacheImageEntryData> cacheImageList;

		/// <summary>
		/// キャッシュイメージエントリデータ
		/// </summary>
		[Serializable]
		public class CacheImageEntryData
		{
			/// <summary>
			/// 画像名
			/// </summary>
			public string imageName;

			/// <summary>
			/// バージョン
			/// </summary>
			public int version;

			/// <summary>
			/// CacheImageData
			/// </summary>
			/// <param name="_imageName">画像名</param>
			/// <param name="_version">バージョン</param>
			public CacheImageEntryData( string _imageName, int _version )
			{
				imageName = _imageName;
				version = _version;
			}
		}
	}

	/// <summary>
	/// 画像ファイルキャッシュ
	/// </summary>
	/// <param name="baseUrl">ダウンロード元URL</param>
	/// <param name="boardImagePath">Board image path.</param>
	/// <param name="onEndCacheListener">キャッシュ完了時の処理</param>
	/// <param name="imgListTxtFileName">キャッシュリストのファイル名</param>
	public static void CacheImage( string baseUrl, List<string> boardImagePath, Action onEndCacheListener, string imgListTxtFileName ) 
	{
		// ダウンロードファイル保存パスを作成
		string textFilePath = Util.MakeDownloadDataPath( imgListTxtFileName, CACHE_IMAGE_LIST_TEXT_PATH );

		// 前にキャッシュしたファイルの情報
		CacheImageData cacheImageData					= null;
		// 最新のキャッシュファイルの情報
		List<object> downLoadInfoList					= new List<object>();
		// responseDatas starts as every image named in this response and ends holding only the
		// entries newly cached this time. cacheImageData holds the list saved by the previous run,
		// or stays null when no list file exists.
		CacheImageData responseDatas					= new CacheImageData();
		responseDatas.cacheImageList					= new List<CacheImageData.CacheImageEntryData>();

		if ( FileManager.IsFileExists( textFilePath ) )
		{
			FileManager.ReadCryptoNo( textFilePath, ( reader ) =>
			{
				string fileData	= reader.ReadToEnd();
				// The previous list is kept as JSON readable by JsonUtility, in the file named by
				// imgListTxtFileName under the image path.
				cacheImageData	= JsonUtility.FromJson<CacheImageData>( fileData );
				
			} );
		}

		// 今回チェックするファイル情報を格納
		for ( int i = 0; i < boardImagePath.Count; i++ ) 
		{
			// Each path may carry a version after '?'. "board/a.png?3" gives name "board/a.png"
			// and version 3; "board/b.png" gives version 0. The part after '?' must parse as an
			// integer for Convert.ToInt32.
			string[] tmpImageInfo = (boardImagePath[i]).ToString().Split(new char[]{'?'});

			// 画像バージョン情報が含まれていない場合はバージョン情報は0,
			if( tmpImageInfo.Length > 1 )
			{
				responseDatas.cacheImageList.Add( new CacheImageData.CacheImageEntryData( tmpImageInfo[ 0 ], Convert.ToInt32( tmpImageInfo[ 1 ] ) ) );
			}
			else
			{
				responseDatas.cacheImageList.Add( new CacheImageData.CacheImageEntryData( tmpImageInfo[ 0 ], 0 ) );	
			}
		}

		// 前回と今回で情報を比較し必要なファイルのみダウンロードリストに格納
		if ( cacheImageData != null )
		{
			// 今回のアップデートで無くなったファイルを除く
			for ( int i = cacheImageData.cacheImageList.Count - 1 ; i >= 0; i-- )
			{
				// Entries from the previous list that are absent from this response have their
				// files deleted and leave the list. The loop runs backwards so removals do not
				// skip items.
				bool isRemoved = true;

				for ( int j = 0; j < responseDatas.cacheImageList.Count; j++ ) 
				{
					if ( cacheImageData.cacheImageList[ i ].imageName.Equals( responseDatas.cacheImageList[ j ].imageName ) )
					{
						isRemoved = false;
						break;
					}
				}

				if ( isRemoved )
				{
					FileManager.DeleteFile( Util.GetDownloadDataPath() + cacheImageData.cacheImageList[ i ].imageName );
					cacheImageData.cacheImageList.Remove( cacheImageData.cacheImageList[ i ] );
				}
			}

			for ( int i = responseDatas.cacheImageList.Count -1 ; i >= 0; i-- )
			{
				// For each current image: the same name and version as before means no download,
				// and the entry is dropped from responseDatas. The same name with another version
				// deletes the old file and entry and downloads again. A new name downloads. Each
				// download request carries the image path and kind "2".
				bool needsDownload = true;

				// 前回と同じならばファイルをダウンロードしない
				for ( int j = 0; j < cacheImageData.cacheImageList.Count; j++ ) 
				{
					if ( cacheImageData.cacheImageList[ j ].imageName.Equals( responseDatas.cacheImageList[ i ].imageName ) )
					{
						if (cacheImageData.cacheImageList[j].version == responseDatas.cacheImageList[i].version)
						{
							needsDownload = false;
							break;
						}
						else
						{
							FileManager.DeleteFile(Util.GetDownloadDataPath() + cacheImageData.cacheImageList[j].imageName);
							cacheImageData.cacheImageList.Remove(cacheImageData.cacheImageList[j]);
							break;
						}
					}
				}

				if ( needsDownload )
				{
					Dictionary<string, object> fileInfo= new Dictionary<string, object>();
					fileInfo.Add( "path" , responseDatas.cacheImageList[i].imageName );
					fileInfo.Add( "kind" , "2" );

					downLoadInfoList.Add( fileInfo );
				}
				else
				{
					// 変更がないので削除
					responseDatas.cacheImageList.Remove( responseDatas.cacheImageList[ i ] );
				}
			}
		}
		else// キャッシュした情報がない場合は今回のファイルを全部キャッシュ
		{
			// With no previous list, every image in the response is downloaded.
			for ( int i = 0; i < responseDatas.cacheImageList.Count; i++ ) 
			{
				Dictionary<string, object> fileInfo= new Dictionary<string, object>();
				fileInfo.Add( "path" , responseDatas.cacheImageList[i].imageName );
				fileInfo.Add( "kind" , "2" );

				downLoadInfoList.Add( fileInfo );
			}
		}

		// 保存する情報
		string saveJson	= string.Empty;

		// Example: previous {a v1, b v1, c v1}, response {a v1, b v2, d}. c is deleted, a is kept
		// without a download, and b and d are downloaded; the saved list becomes {a v1, b v2, d
		// v0}. If the download fails, responseDatas is cleared and only {a v1} is saved, so b and
		// d are fetched again next time.
		if( downLoadInfoList.Count > 0 )
		{
			// ダウンロード処理
			SingletonMonoBehaviour<DownloadManager>.Instance.OtherDataDownloadStart( baseUrl ,downLoadInfoList, false, ( success, dlver ) => {
				// ダウンロード失敗時は今回の画像をキャッシュ済みとして保存しない
				if ( !success )
				{
					responseDatas.cacheImageList.Clear();
				}
				// キャッシュする最新情報を作成
				if ( cacheImageData != null )
				{
					cacheImageData.cacheImageList.AddRange( responseDatas.cacheImageList );
					saveJson = JsonUtility.ToJson( cacheImageData );
				}
				else
				{
					saveJson = JsonUtility.ToJson( responseDatas );
				}

				// The completion callback runs only after the list has been written, on both the
				// download and the no-download paths.
				FileManager.WriteCryptoNo( textFilePath, ( writer ) => {
					writer.Write( saveJson );
					if ( onEndCacheListener != null )
					{
						onEndCacheListener();
					}
				} );
			} );
		}
		else
		{
			// キャッシュする最新情報を作成
			if ( cacheImageData != null )
			{
				cacheImageData.cacheImageList.AddRange( responseDatas.cacheImageList );
				saveJson = JsonUtility.ToJson( cacheImageData );
			}
			else
			{
				saveJson = JsonUtility.ToJson( responseDatas );
			}

			FileManager.WriteCryptoNo( textFilePath, ( writer ) => {
				writer.Write( saveJson );
				if ( onEndCacheListener != null )
				{
					onEndCacheListener();
				}
			} );
		}
	}

	#endregion

	#region 画面遷移
	
	/// <summary>
	/// 世界地図画面の表示に必要な情報をAPIにリクエストし、ダウンロード成功時に呼ばれます
	/// </summary>
	void DungeonScreenTransitions( eBattleKind _battleKind, Dictionary<string, object> _result )
	{
		// Tutorial step Town_1_2 is cleared and advanced as in
		// OnSuccessDownloadBattleModeSelectInfo. The back target is set to the dungeon list.
		// Normal, tutorial and debug battles go to the team screen with the info popup flag; any
		// other kind goes to the dungeon list with the downloaded result.
		TutorialController tutorial = TutorialController.Instance;
		eTutorialMenuStep step = tutorial.GetCurrentStep();
		switch( step )
		{
		case eTutorialMenuStep.Town_1_2:
			// 矢印を消して、一時画面を消して、矢印を強制ダンジョンリストを開いて、そのまま放置
			tutorial.DestroyArrow( tutorial.GetCurrentStep() );
			tutorial.CloseBalloon( tutorial.GetCurrentStep() );
			tutorial.StepNext();
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_WORLDMAP_SHOW_AREA_DUNGEON_KIND", TorokkoConst.TUTORIAL_DUNGEON_KIND );
			break;
		}

		// リスト画面で戻るが押せるように
		SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_GROUPING_BACKMENU", eScreenId.DungeonListMenu );

		if ( _battleKind == eBattleKind.NormalBattle ||
			_battleKind == eBattleKind.TutorialBattle ||
			_battleKind == eBattleKind.DebugBattle )
		{
			MenuManager.OpenFadeView( () => {
				// 二重送信停止終了
				MenuManager.CloseTapGuard();

				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "DUNGEON_INFO_POP" ,true);
				ScreenTransitions( eScreenId.GroupingMenu, true);
			} );
		}
		else
		{
			MenuManager.OpenFadeView( () => {
				// 二重送信停止終了
				MenuManager.CloseTapGuard();

				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_DUNGEON_INFO_DATA", _result );
				ScreenTransitions( eScreenId.DungeonListMenu, true);
				
			} );
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.ResetBattleKind();
	}

	/// <summary>
	/// バトルフロントボタンタップ時.
	/// </summary>
	public void OnClickBattleFront()
	{
		// During the tutorial this button only toggles its unlock text. Outside it, the
		// battle-front info request is sent.
		if ( TutorialController.Instance.IsTutorial == true )
		{
			if ( m_IsBattleFrontUnlockText == true )
			{
				this.CloseUnlockText( m_BattleFrontUnlockText, m_BattleFrontLockIcon );
				m_IsBattleFrontUnlockText = false;
			}
			else
			{
				this.OpenUnlockText( m_BattleFrontUnlockText, m_BattleFrontLockIcon );
				m_IsBattleFrontUnlockText = true;
			}
		}
		else
		{
			// 二重送信停止開始
			MenuManager.OpenTapGuard( 0.5f, false );
			NetworkAPI_BattleFrontInfo api = new NetworkAPI_BattleFrontInfo();
			api.Run( OnSuccessGetFirstInfo, OnErrorGetFirstInfo );
		}
	}

	void OnSuccessGetFirstInfo( NetworkAPI_BaseType<BattleFrontInfoData> api )
	{
		m_BattleFrontInfoData = api.Response;
		SingletonMonoBehaviour<PlayerManager>.Instance.SetPreBattleFrontInfoData( api.Response );

		// Promotion, campaign and guild competition battles go to the team screen, with the back
		// target set to the battle-front top. A free battle goes to its team screen if the player
		// has a team id above 0, otherwise to the top menu with its popup flag set. Any other kind
		// opens the top menu with the downloaded info.
		if( m_BattleFrontInfoData.BattleKind == eBattleKind.PromotionBattle )
		{
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_GROUPING_BACKMENU", eScreenId.BattleFrontTopMenu );
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData( eBattleFrontMenu.PromotionExam ));
			MenuManager.OpenFadeView( () => {
				// 二重送信停止終了
				MenuManager.CloseTapGuard();
				ScreenTransitions( eScreenId.GroupingMenu, true );
			} );
		}
		else if (m_BattleFrontInfoData.BattleKind == eBattleKind.BattleCampaign)
		{
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_GROUPING_BACKMENU", eScreenId.BattleFrontTopMenu);
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.BattleCampaign));
			MenuManager.OpenFadeView(() => {
				// 二重送信停止終了
				MenuManager.CloseTapGuard();
				ScreenTransitions(eScreenId.GroupingMenu, true);
			});
		}
		else if(m_BattleFrontInfoData.BattleKind == eBattleKind.FreeBattle)
		{
			// フリーバトル
			if( PlayerManager.FreeBattleTeamId > 0 )
			{
				// フリーバトルチーム所属済み
				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_GROUPING_BACKMENU", eScreenId.BattleFrontTopMenu );
				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData( eBattleFrontMenu.FreeBattleTop ) );
				MenuManager.OpenFadeView( () => {
					// 二重送信停止終了
					MenuManager.CloseTapGuard();
					ScreenTransitions( eScreenId.FreeBattleGroupingMenu, true );
				} );
			}else {
				// チーム未所属
				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( KeyConst.KEY_FREEBATTLE_SHOW_POPUP, 1 );
				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleTop ) );
				MenuManager.OpenFadeView( () => {
					// 二重送信停止終了
					MenuManager.CloseTapGuard();
					ScreenTransitions( eScreenId.BattleFrontTopMenu, true );
				} );
			}
		}
		else if(m_BattleFrontInfoData.BattleKind == eBattleKind.GuildCompetition)
		{
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_GROUPING_BACKMENU", eScreenId.BattleFrontTopMenu );
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData( eBattleFrontMenu.GuildCompetition ) );
			MenuManager.OpenFadeView( () => {
				// 二重送信停止終了
				MenuManager.CloseTapGuard();
				ScreenTransitions( eScreenId.GroupingMenu, true );
			} );
		}
		else
		{
			SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( KeyConst.KEY_FROM_MAINMENU_TO_BATTLEFRONT, m_BattleFrontInfoData );
			MenuManager.OpenFadeView( () => {
				// 二重送信停止終了
				MenuManager.CloseTapGuard();
				ScreenTransitions( eScreenId.BattleFrontTopMenu, true );
			} );
		}
	}

	void OnErrorGetFirstInfo( NetworkAPI_BaseType<BattleFrontInfoData> api )
	{
		//二重送信停止終了
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert( api, ( alert, which ) => { alert.Dismiss(); } );
	}
	
	/// <summary>
	/// バーボタンタップ時.
	/// </summary>
	public void OnClickBar()
	{
		var tutorialController = TutorialController.Instance;
		// The lock test matches TutorialBtnLock: during the tutorial, the bar stays locked up to
		// and including Town_6_3.
		if (tutorialController.IsTutorial == true && tutorialController.GetCurrentStep() <= eTutorialMenuStep.Town_6_3)
		{
			if ( m_IsBarUnlockText == true )
			{
				this.CloseUnlockText( m_BarUnlockText, m_BarLockIcon );
				m_IsBarUnlockText = false;
			}
			else
			{
				this.OpenUnlockText( m_BarUnlockText, m_BarLockIcon );
				m_IsBarUnlockText = true;
			}
		}
		else
		{
			MenuManager.OpenFadeView( () => { 
				ScreenTransitions( eScreenId.BarMenu, true ); 
			} );
		}
	}

	/// <summary>
	/// ギルドボタンタップ時.
	/// </summary>
	public void OnClickGuild()
	{
		if ( TutorialController.Instance.IsTutorial == true )
		{
			if ( m_IsGuildUnlockText == true )
			{
				this.CloseUnlockText( m_GuildUnlockText, m_GuildLockIcon );
				m_IsGuildUnlockText = false;
			}
			else
			{
				this.OpenUnlockText( m_GuildUnlockText, m_GuildLockIcon );
				m_IsGuildUnlockText = true;
			}
		}
		else
		{
			// A guild boss battle in progress goes straight to the guild team screen. The battle
			// kind is cleared afterwards in either case.
			if ( PlayerManager.BattleKind == eBattleKind.GuildBossBattle )
			{
				MenuManager.OpenFadeView( () => {
					ScreenTransitions( eScreenId.GuildGroupingMenu, true );
				} );
			}
			else
			{
				MenuManager.OpenFadeView( () => {
					ScreenTransitions( eScreenId.GuildMenu, true );
				} );
			}
			SingletonMonoBehaviour<PlayerManager>.Instance.ResetBattleKind();
		}
	}

	/// <summary>
	/// 運営ボード遷移処理
	/// </summary>
	public void OnClickInformationBoard()
	{
		// The board view gets the current badge state and SetInfoBadge to change it. Once its own
		// caching is done, it refreshes the mini board with the image paths.
		MenuManager.OpenPopup<InformationBoardMenuView>( ( v ) => {
			v.Init( 
				this.m_InfoBadge.activeSelf, 
				SetInfoBadge,
				( imagePathes ) => {
					// 画像ファイル情報キャッシュ完了後ミニボードの更新を行う
					m_InformationMiniBoard.MiniBoardUpdate( imagePathes );
				} );
		}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly );
	}

	/// <summary>
	/// 世界地図ボタンタップ時.
	/// </summary>
	public void OnClickWorldMap()
	{
		BattleModeSelectApi();
	}

	/// <summary>
	/// ログインボーナスボタンタップ時.
	/// </summary>
	public void OnClickLoginBonus( int count = 0 )
	{
		// Shows one popup per login bonus status in turn: closing the popup for index count opens
		// the one for count + 1. Recursion stops once count reaches the list length. Example with
		// three statuses: indices 0, 1 and 2 are shown, and the call with 3 returns at once. Each
		// popup's callbacks refresh the login bonus and present badges.
		List<LoginBonusStatusData> loginBonusStatusList = PlayerManager.LoginBonusStatusList;
		if(loginBonusStatusList.Count <= count)
		{
			return;
		}

		MenuManager.OpenPopup<LoginBonusView>( (v) => {
			v.Init( loginBonusStatusList[count].loginBonusId, ()=>SetLoginBonusBadge(), ()=>SetPresentBadge() ); 
		}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, (d) => {
			count +=1;
			this.OnClickLoginBonus( count );
		} );
	}

	/// <summary>
	/// デイリーミッションボタンタップ時.
	/// </summary>
	public void OnClicDailyMission( int count = 0 )
	{
		MenuManager.OpenPopup<DailyMissionView>( (v) => {
			// The view reports badge changes back through UpdateDailyMissionBadge and asks for the
			// battle-front badge to be redrawn.
			v.Initialize( ( kind ) => UpdateDailyMissionBadge( kind), ( ) => SetBattleFrontBadge() );
		}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly );
	}

	/// <summary>
	/// デイリーミッションのバッジを更新
	/// </summary>
	/// <param name="_kind">変更するバッジのタイプ</param>
	void UpdateDailyMissionBadge( DailyMissionView.eDailyMissionNoticeKind _kind )
	{
		// GetMission and NewMission differ only in which balloon shows; both put the login bonus
		// figure in its jumping state and show the post. Any other kind hides the badge and
		// balloons, and shows the waiting figure with the empty post.
		switch( _kind )
		{
		// 吹き出し：ゲット！
		// ポスト：赤
		case DailyMissionView.eDailyMissionNoticeKind.GetMission:
			m_ObjLoginBonusBadgeCast.SetActive( true );
			m_ObjLoginBonusJump.SetActive( true );
			m_ObjLoginBonusWait.SetActive( false );

			m_ObjLoginBonusBadge.SetActive( true );
			m_ObjDailyMissionAddBalloon.SetActive( false );
			m_ObjDailyMissionGetBalloon.SetActive( true ); 
			m_ObjDailyMissionPost.SetActive( true );
			m_ObjDailyMissionEmptyPost.SetActive( false );
			break;
		case DailyMissionView.eDailyMissionNoticeKind.NewMission:
			m_ObjLoginBonusBadgeCast.SetActive( true );
			m_ObjLoginBonusJump.SetActive( true );
			m_ObjLoginBonusWait.SetActive( false );
			
			m_ObjLoginBonusBadge.SetActive( true );
			m_ObjDailyMissionAddBalloon.SetActive( true );
			m_ObjDailyMissionGetBalloon.SetActive( false );
			m_ObjDailyMissionPost.SetActive( true );
			m_ObjDailyMissionEmptyPost.SetActive( false );
			break;
		default:
			m_ObjLoginBonusBadgeCast.SetActive( false );
			m_ObjLoginBonusJump.SetActive( false );
			m_ObjLoginBonusWait.SetActive( true );
			
			m_ObjLoginBonusBadge.SetActive( false );
			m_ObjDailyMissionAddBalloon.SetActive( false );
			m_ObjDailyMissionGetBalloon.SetActive( false );
			m_ObjDailyMissionPost.SetActive( false );
			m_ObjDailyMissionEmptyPost.SetActive( true );
			break;
		}
	}
	
	/// <summary>
	/// ユニットリストボタンタップ時.
	/// </summary>
	public void OnClickUnitList()
	{
		MenuManager.OpenPopup<UnitMenuUnitListView>( ( v ) => { 
			v.Initialize( TextGetter.Get( "Unit_List_Title" ), TextGetter.Get( "Unit_List_Title_EN" ), null, TextGetter.Get( "Unit_List_ReturnBack_Town" ), eGroupingType.None );
		}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly );
	}

	/// <summary>
	/// アイテム一覧のポップアップ
	/// </summary>
	public void OnClickItemList()
	{
		MenuManager.OpenPopup<ItemListView>( ( view ) => { }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, ( dialog ) => { }, null );
	}

	/// <summary>
	/// ショップ
	/// </summary>
	public void OnClickShop()
	{
		MenuManager.OpenPopup<ShopListView>( ( v ) => { 
			v.Initialize( TextGetter.Get( "Shop_Popup_Title" ), TextGetter.Get( "Shop_Popup_Title_EN" ), null, TextGetter.Get( "Unit_List_ReturnBack_Town" ) );
		}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly );
	}

	/// <summary>
	/// フレンドボタンタップ時
	/// </summary>
	public void OnClickFriend()
	{
		MenuManager.OpenPopup<FriendListView>((v) => v.Initialize(FriendListView.eFriendListViewMenu.FriendListMenu, this.m_IsFriendBadge, this.SetFriendBadge), Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
	}

	/// <summary>
	/// プレゼントボタンタップ時
	/// </summary>
	public void OnClickPresent()
	{
		// プレゼントポップアップ表示
		MenuManager.OpenPopup<PresentMenuView>( ( v ) => { v.Init( SetBattleFrontBadge ); }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly );
	}

	/// <summary>
	/// プロフィールのメニュー
	/// </summary>
	public void OnClickProfile()
	{
		MenuManager.OpenPopup<ProfileMenuView>( ( v ) => { }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly );
	}

	public void OnClickOtherMenu()
	{
		MenuManager.OpenPopup<OtherMenuView>( ( v ) => {}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly );
	}

	/// <summary>
	/// デバッグポップアップを開く
	/// </summary>
	public void OnClickDebugPopup()
	{
		MenuManager.OpenPopup<DebugPopup>( ( v ) => { v.Init(); }, null );
	}

	/// <summary>
	/// 戻るボタンが押された場合は何もしない
	/// </summary>
	public override void OnClickBack()
	{
	}

	/// <summary>
	/// DEBUG:戦闘結果メニューに遷移する
	/// </summary>
	public void OnClickDebugResult()
	{
		// Sets a normal battle as the mode, then opens the result screen directly, without a fade.
		SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "KEY_BATTLE_MODE", eBattleKind.NormalBattle );
		ScreenTransitions( eScreenId.BattleResultMenu, true );
	}
	
	/// <summary>
	/// 任意の文言を出す
	/// </summary>
	/// <param name="_unlockTxt">Unlock text.</param>
	/// <param name="_lockIcon">Lock icon.</param>
	void OpenUnlockText( RectTransform _unlockTxt, RectTransform _lockIcon ) 
	{
		// The tap guard stays up until OnCompleteOpenTween. The text starts at scale 0.01, and the
		// icon at full size at y 0. The icon then shrinks to 0.68 and rises to y 34 over 0.1 s;
		// when the move ends, OnMoveEndOpenTween grows the text to full size over 0.15 s.
		MenuManager.OpenTapGuard( 0.0f, false );
		m_MoveingUnclockTxtRect = _unlockTxt;
		m_MoveingUnclockIconRect = _lockIcon;
		m_MoveingUnclockTxtRect.gameObject.SetActive( true );
		m_MoveingUnclockTxtRect.SetScale( 0.01f );
		m_MoveingUnclockIconRect.SetScale( 1.0f );
		m_MoveingUnclockIconRect.SetPosY( CONST_UNLOCK_MOVE_INIT_POSY );
		Hashtable scaleHash = new Hashtable();
		scaleHash.Add( "x", CONST_UNLOCK_MOVE_SCALE );
		scaleHash.Add( "y", CONST_UNLOCK_MOVE_SCALE );
		scaleHash.Add( "time", CONST_UNLOCK_MOVE_TIME );
		scaleHash.Add( "isLocal", true );
		scaleHash.Add( "easetype", iTween.EaseType.linear );
		Hashtable moveHash = new Hashtable();
		moveHash.Add( "y", CONST_UNLOCK_MOVE_POSY );
		moveHash.Add( "time", CONST_UNLOCK_MOVE_TIME );
		moveHash.Add( "isLocal", true );
		// iTween looks up the completion method by this name on the oncompletetarget object.
		// Renaming this or any other completion method therefore requires changing these strings
		// too.
		moveHash.Add( "oncomplete", "OnMoveEndOpenTween" );
		moveHash.Add( "oncompletetarget", this.gameObject );
		moveHash.Add( "easetype", iTween.EaseType.linear );
		iTween.ScaleTo( m_MoveingUnclockIconRect.gameObject, scaleHash );
		iTween.MoveTo( m_MoveingUnclockIconRect.gameObject, moveHash );
	}
	
	/// <summary>
	/// アイコン移動完了後、文言を開く
	/// </summary>
	void OnMoveEndOpenTween()
	{
		// Second stage of opening: only the text is scaled here, and its completion releases the
		// tap guard.
		Hashtable scaleHash = new Hashtable();
		scaleHash.Add( "x", 1 );
		scaleHash.Add( "y", 1 );
		scaleHash.Add( "time", CONST_UNLOCK_MOVE_OPEN_TEXTFIELD_TIME );
		scaleHash.Add( "isLocal", true );
		scaleHash.Add( "oncomplete", "OnCompleteOpenTween" );
		scaleHash.Add( "oncompletetarget", this.gameObject );
		scaleHash.Add( "easetype", iTween.EaseType.linear );
		iTween.ScaleTo( m_MoveingUnclockTxtRect.gameObject, scaleHash );
	}
	
	/// <summary>
	/// 任意の文言を閉じる
	/// </summary>
	/// <param name="_unlockTxt">Unlock text.</param>
	/// <param name="_lockIcon">Lock icon.</param>
	void CloseUnlockText( RectTransform _unlockTxt, RectTransform _lockIcon ) 
	{
		// Closing runs the opening in reverse. Text and icon are first snapped to their open
		// state, and the text shrinks to 0.01 over 0.1 s. OnMoveEndCloseTween then returns the
		// icon to scale 1 at y 0.
		MenuManager.OpenTapGuard( 0.0f, false );
		m_MoveingUnclockTxtRect = _unlockTxt;
		m_MoveingUnclockIconRect = _lockIcon;
		m_MoveingUnclockTxtRect.SetScale( 1.0f );
		m_MoveingUnclockIconRect.SetScale( CONST_UNLOCK_MOVE_SCALE );
		m_MoveingUnclockIconRect.SetPosY( CONST_UNLOCK_MOVE_POSY );
		Hashtable scaleHash = new Hashtable();
		scaleHash.Add( "x", 0.01f );
		scaleHash.Add( "y", 0.01f );
		scaleHash.Add( "time", CONST_UNLOCK_MOVE_CLOSE_TEXTFIELD_TIME );
		scaleHash.Add( "isLocal", true );
		scaleHash.Add( "oncomplete", "OnMoveEndCloseTween" );
		scaleHash.Add( "oncompletetarget", this.gameObject );
		scaleHash.Add( "easetype", iTween.EaseType.linear );
		iTween.ScaleTo( m_MoveingUnclockTxtRect.gameObject, scaleHash );
	}
	
	/// <summary>
	/// 文言を閉じた後、アイコンを元の位置に戻す
	/// </summary>
	void OnMoveEndCloseTween()
	{
		// Both tweens take CONST_UNLOCK_MOVE_TIME; the completion is attached to the move tween
		// only.
		Hashtable scaleHash = new Hashtable();
		scaleHash.Add( "x", 1f );
		scaleHash.Add( "y", 1f );
		scaleHash.Add( "time", CONST_UNLOCK_MOVE_TIME );
		scaleHash.Add( "isLocal", true );
		scaleHash.Add( "easetype", iTween.EaseType.linear );
		Hashtable moveHash = new Hashtable();
		moveHash.Add( "y", CONST_UNLOCK_MOVE_INIT_POSY );
		moveHash.Add( "time", CONST_UNLOCK_MOVE_TIME );
		moveHash.Add( "isLocal", true );
		moveHash.Add( "oncomplete", "OnCompleteCloseTween" );
		moveHash.Add( "oncompletetarget", this.gameObject );
		moveHash.Add( "easetype", iTween.EaseType.linear );
		iTween.MoveTo( m_MoveingUnclockIconRect.gameObject, moveHash );
		iTween.ScaleTo( m_MoveingUnclockIconRect.gameObject, scaleHash );
	}
	
	/// <summary>
	/// 文言を開く演出の完了
	/// </summary>
	void OnCompleteOpenTween()
	{
		this.m_MoveingUnclockTxtRect = null;
		this.m_MoveingUnclockIconRect = null;
		MenuManager.CloseTapGuard();
	}
	
	/// <summary>
	/// 文言を閉じる演出の完了
	/// </summary>
	void OnCompleteCloseTween()
	{
		// The text object stays active after closing, only scaled down to 0.01; OpenUnlockText
		// activates it again before the next opening.
		this.m_MoveingUnclockTxtRect = null;
		this.m_MoveingUnclockIconRect = null;
		MenuManager.CloseTapGuard();
	}

	#region 次のシンのメニューへ遷移するときに便利なクラスを宣言

	/// <summary>
	///次の画面への遷移で使うﾃﾞｰﾀ
	/// </summary>
	public class MypageTransferData
	{
		/// <summary>
		/// Carries the menu id and one optional parameter handed to this screen under
		/// KEY_MAINMENU_TRANSFERDATA. Both properties are set only by this constructor.
		/// </summary>
		public MypageTransferData( eMypageTransMenu _transMenu, object _param1 = null )
		{
			m_eTransMenu = _transMenu; 
			m_param1 = _param1;
		}
		/// <summary>画面番号</summary>
		public eMypageTransMenu m_eTransMenu { get; private set; }	
		/// <summary>パラメータ</summary>
		public object m_param1 { get; private set; }
	}

	#endregion
	#endregion
}
