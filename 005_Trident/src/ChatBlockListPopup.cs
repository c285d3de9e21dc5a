/*
 * Shows a popup that lists chat users in one of two kinds of mode. In the group create and invite
 * modes, Friend, Guild and LineFriend tabs each keep a dictionary of selected users, and OK sends
 * the chosen ids to the server. In GroupMemberFind mode the tabs and OK button are hidden, and
 * tapping a listed user asks whether to lift that user's chat block. Initialize stores the lists
 * and callbacks, sets every selection to false and styles the tabs. It then starts a coroutine on
 * TorokkoManager that fills m_ListParts once this popup is active. Each network request opens a
 * tap guard, and its success or error callback closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ASClientOperations;
using ASBattleMasterData;
using UnityUI;

// チャットブロックユーザー一覧View
public class ChatBlockListPopup : BasePopupView {
	
	// タブの色替え用のデータ
	[System.Serializable]
	public class ColorChangeObjectList {
		/// <summary>
		/// Images tinted white when their tab is selected and gray when it is not, set in TabSet.
		/// </summary>
		public List< UnityEngine.UI.Image >	m_ColorObjectList = new List< UnityEngine.UI.Image >();	// 色を変更するオブジェクト達

		public ColorChangeObjectList( List< UnityEngine.UI.Image > _list ) { m_ColorObjectList = _list; }
	}

    // リストタイプ
    public enum eMemberViewType {
        /// <summary>
        /// CraeteGroup and InviteGroup show the tabs and OK button and keep per-tab selections.
        /// GroupMemberFind lists m_ChatUserList, where a tap offers to unblock the user.
        /// </summary>
        CraeteGroup             // チャットグループ作成
       ,InviteGroup				// グループ招待
       ,GroupMemberFind			// グループメンバー参照
	}

	// タブタイプ
	private enum eTabType {
		/// <summary>
		/// Values are also indices into the tab arrays, and Num is both their length and the loop
		/// bound in TabSet.
		/// </summary>
		Friend = 0	// フレンド
	   ,Guild			// クラン
	   ,LineFriend		// LINEフレンド
	   ,Num
	}

	#region 定数
	/// <summary>
	/// Sprite names passed to AlphaSplitImage.SetSprite by TabSet, the ON ones for the selected
	/// tab.
	/// </summary>
	private static readonly string	TAB_FRAME_ON				= "button_type_11_woodFrame";			// オープンタブの画像パス
	private static readonly string	TAB_FRAME_OFF				= "button_type_11_woodFrame_off";		// オフタブの画像パス
	private static readonly string	TAB_BG_ON					= "button_type_11_F0FF5C";				// オープンタブの画像パス
	private static readonly string	TAB_BG_OFF					= "button_type_11_F0FF5C_off";			// オフタブの画像パス
	/// <summary>
	/// The selected tab sits higher (-7 against -14) with a taller frame (57 against 49), while its
	/// background is shorter (36 against 39).
	/// </summary>
	private const float				TAB_TAB_POSY_ON				= -7f;									// タブのポジションYON
	private const float				TAB_TAB_POSY_OFF			= -14f;									// タブのポジションYOFF
	private const float				TAB_FRAME_HEIGHT_ON			= 57f;									// オープンタブ時の縦幅
	private const float				TAB_FRAME_HEIGHT_OFF		= 49f;									// オフタブ時の縦幅
	private const float				TAB_BG_HEIGHT_ON			= 36f;									// オープンタブ時の背景の縦幅
	private const float				TAB_BG_HEIGHT_OFF			= 39f;									// オフタブ時の背景の縦幅
	private const float				LIST_WIDTH					= 912f;									// リストの横幅
	private const float				LIST_WIDTH_NONE_TOGGLE		= 912f;									// リストの横幅(切り替えなし)
	private const float				FRAME_WIDTH					= 945f;									// フレームの横幅
	private const float				FRAME_WIDTH_NONE_TOGGLE		= 945f;									// フレームの横幅(切り替えなし)
	/// <summary>
	/// The height values are applied only in GroupMemberFind mode. The create and invite modes set
	/// widths only.
	/// </summary>
	private const float				FRAME_HEIGHT_NONE_TOGGLE	= 525f;									// フレームの縦幅(切り替えなし)
	private const float				LIST_HEIGHT_NONE_TOGGLE		= 504f;									// フレームの縦幅(切り替えなし)
	#endregion

	#region SerializeField
	[SerializeField]
	private UnityEngine.UI.ScrollRect		m_ScrollRect;		// リストスクロール
	[SerializeField]
	private RectTransform					m_FrameRoot;		// フレーム全体
	[SerializeField]
	private RectTransform					m_ListRoot;			// リスト(Vertical Layout Groupを使用しているのでそこを更新)
	[SerializeField]
	private ChatMemberListComponent			m_ListParts;		// リストパーツ
	[SerializeField]
	private UnityEngine.UI.Text				m_Title;			// タイトルテキスト
	[SerializeField]
	private RectTransform[]					m_Tab				= new RectTransform[ ( int )eTabType.Num ];	// タブオブジェクト
	[SerializeField]
	private UnityUI.AlphaSplitImage[]		m_TabFrames			= new UnityUI.AlphaSplitImage[ ( int )eTabType.Num ];	// タブのフレーム
	[SerializeField]
	private UnityUI.AlphaSplitImage[]		m_TabBgs			= new UnityUI.AlphaSplitImage[ ( int )eTabType.Num ];	// タブの背景
	[SerializeField]
	private GameObject						m_TabRoot;												// 全体のタブの親オブジェクト
	[SerializeField]
	private TorokkoButton[]					m_TabBtns			= new TorokkoButton[ ( int )eTabType.Num ];				// タブのボタン
	[SerializeField]
	private ColorChangeObjectList[]			m_TabColorChangeObjects	= new ColorChangeObjectList[ ( int )eTabType.Num];		// タブの色替えのオブジェクトリスト

	[SerializeField]
	private UnityEngine.UI.Button				m_OkBtn;				// OKボタン
	[SerializeField]
	private UnityEngine.UI.Text					m_OkBtnText;			// OKボタンテキスト
    #endregion

    #region プライベート変数
    // フレンド、ギルド、LINEそれぞれのデータリスト
    private List<ChatUserData> m_FriendUserDataList = null;
	private List<ChatUserData> m_GuildUserList = null;
	private List<ChatUserData> m_LineFriendUserDataList = null;
	/// <summary>
	/// Used only by GroupMemberFind mode as the list of blocked users.
	/// </summary>
	private List<ChatUserData> m_ChatUserList = null;
    
    /// <summary>
    /// Group used by the invite and member-list requests; it is 0 when Initialize is called without
    /// it.
    /// </summary>
    private ulong m_ChatGroupId;

    // 表示モード
    private eMemberViewType m_eType;
	// 表示タブ
	private eTabType m_eTabType;

	/// <summary>
	/// Per-tab selection keyed by userId. Initialize seeds each to false, the tap handler flips
	/// them and OnClickOk reads all three.
	/// </summary>
	private Dictionary<ulong, bool> m_FriendUserSelectDict = new Dictionary<ulong, bool>();
	private Dictionary<ulong, bool> m_GuildUserSelectDict = new Dictionary<ulong, bool>();
	private Dictionary<ulong, bool> m_LineFriendUserSelectDict = new Dictionary<ulong, bool>();

	/// <summary>
	/// Set in OnPreClose so that a CreateList coroutine still waiting for activation stops instead
	/// of filling the list of a closing popup.
	/// </summary>
	private bool m_isClose = false;

	/// <summary>
	/// Last tapped user id, compared by CallbackActiveCheck; it is 0 until a tap.
	/// </summary>
	private ulong m_SelectUserId = 0;
	private System.Action m_ChatGroupCraeteCallback	= null;
	private System.Action<BasePopupView, BasePopupView>	m_ChangeChatCallback		= null;
	#endregion

	/// <summary>
	/// Any list may be null; the seeding loops skip null lists. The starting tab is LineFriend, so
	/// create and invite open on the LINE friends list.
	/// </summary>
	public void Initialize( eMemberViewType _type, List< ChatUserData > _friendUserList, List< ChatUserData > _guildUserList, List< ChatUserData > _lineFriendUserList, List< ChatUserData > _chatUserList, string _title
	                      , System.Action _chatGroupCraeteCallback, System.Action<BasePopupView, BasePopupView>	_changeCallback, ulong _chatGroupId=0 ) {

        m_eType				= _type;
		m_eTabType			= eTabType.LineFriend;
		m_isClose			= false;
		m_FriendUserDataList	= _friendUserList;
		m_GuildUserList		= _guildUserList;
		m_LineFriendUserDataList= _lineFriendUserList;
		m_ChatUserList		= _chatUserList;

		m_ChatGroupCraeteCallback	= _chatGroupCraeteCallback;
		m_ChatGroupId = _chatGroupId;
		m_ChangeChatCallback		= _changeCallback;

		// Clearing first keeps selections from an earlier Initialize from carrying over. A userId
		// repeated within one list collapses into one key.
		m_FriendUserSelectDict.Clear();
		if( null != m_FriendUserDataList ) {
			for( int i = 0; i < m_FriendUserDataList.Count; i++)
			{
				m_FriendUserSelectDict[ m_FriendUserDataList[ i ].userId ] = false;
			}
		}

		m_GuildUserSelectDict.Clear();
		if( null != m_GuildUserList ) {
			for( int i = 0; i < m_GuildUserList.Count; i++)
			{
				m_GuildUserSelectDict[ m_GuildUserList[ i ].userId ] = false;
			}
		}

		m_LineFriendUserSelectDict.Clear();
		if( null != m_LineFriendUserDataList ) {
			for( int i = 0; i < m_LineFriendUserDataList.Count; i++)
			{
				m_LineFriendUserSelectDict[ m_LineFriendUserDataList[ i ].userId ] = false;
			}
		}

		// Styles the tabs for m_eTabType in every mode, even when the tab root is about to be
		// hidden.
		SetParam( _title );


        switch ( m_eType )
        {
        case eMemberViewType.CraeteGroup:
        case eMemberViewType.InviteGroup:
            m_TabRoot.SetActive( true );

			m_OkBtn.gameObject.SetActive( true );

			m_FrameRoot.SetWidth( FRAME_WIDTH );
			m_ListRoot.SetWidth( LIST_WIDTH );

			// The coroutine runs on TorokkoManager, so it can be started while this popup's
			// GameObject is still inactive, which Unity refuses for coroutines started on an
			// inactive object.
			TorokkoManager.Instance.StartCoroutine( CreateList( m_LineFriendUserDataList, TextGetter.Get( "Chat_Group_MemberList_Friend_None" ), OnTapSelectMemberItemCallback, OnLongTapSelectMemberItemCallback, m_LineFriendUserSelectDict ) );
            break;
		case eMemberViewType.GroupMemberFind:
			m_TabRoot.SetActive( false );

			m_OkBtn.gameObject.SetActive( false );

			m_FrameRoot.SetWidth( FRAME_WIDTH_NONE_TOGGLE );
			m_FrameRoot.SetHeight( FRAME_HEIGHT_NONE_TOGGLE );
			m_ListRoot.SetWidth( LIST_WIDTH_NONE_TOGGLE );
			m_ListRoot.SetHeight( LIST_HEIGHT_NONE_TOGGLE );

			// No long-tap handler and no selection dictionary; taps go to the unblock confirmation
			// instead.
			TorokkoManager.Instance.StartCoroutine( CreateList( m_ChatUserList, "ブロックしているユーザーはいません", OnTapMemberListItemCallback, null ) );
			break;
        default:
            // An unknown mode leaves the list unfilled, though the OK text below is still set.
            Debug.LogError( "使い方として想定外のものです。ケースの追加をしてください" );
            break;
        }

		m_OkBtnText.text = TextGetter.Get( "Popup_Ok" );
	}

	private void SetParam( string _title ) {
		// タイトルセット
		m_Title.text	= _title;

		TabSet( m_eTabType );
	}

	// 選択中のタブの色をセット
	private void TabSet( eTabType _type ) {
		// Every tab is restyled, so exactly one ends up in the ON state when _type is a real tab.
		for( int i = 0, max = ( int )eTabType.Num; i < max; i++) {
			bool isOn = ( eTabType )i == _type;

			m_Tab[ i ].SetPosY( isOn ? TAB_TAB_POSY_ON : TAB_TAB_POSY_OFF );
			m_TabFrames[ i ].SetSprite( isOn ? TAB_FRAME_ON : TAB_FRAME_OFF );
			m_TabFrames[ i ].GetRectTransform().SetHeight( isOn ? TAB_FRAME_HEIGHT_ON : TAB_FRAME_HEIGHT_OFF );
			m_TabBgs[ i ].SetSprite( isOn ? TAB_BG_ON : TAB_BG_OFF );
			m_TabBgs[ i ].GetRectTransform().SetHeight( isOn ? TAB_BG_HEIGHT_ON : TAB_BG_HEIGHT_OFF );
			// The open tab's button is disabled, so tapping it again does not rebuild the list.
			m_TabBtns[ i ].interactable = !isOn;

			List< UnityEngine.UI.Image > colorObjectList = m_TabColorChangeObjects[ i ].m_ColorObjectList;
			for( int j = 0; j < colorObjectList.Count; j++) {
				colorObjectList[ j ].color	= isOn ? UtilColor.White : UtilColor.GrayAlpha255;
			}
		}
	}

	// リスト一覧を作成
	private IEnumerator CreateList( List< ChatUserData > _userList, string _noneText
	                               , System.Action< object >	_tapCallback
	                               , System.Action< object >	_longTapCallback, Dictionary<ulong, bool> _selectDict = null ) {
        
		// Polls once per frame until the popup is active in the hierarchy, giving up if OnPreClose
		// has run.
		while (gameObject.activeInHierarchy == false)
		{
			if( m_isClose == true )
			{
				yield break;
			}
			yield return null;
		}

		// The member kind follows the current tab, with None left for any other value. In
		// GroupMemberFind mode it is whatever m_eTabType holds, which is LineFriend from
		// Initialize.
		eMemberKind				kind		= eMemberKind.None;
		switch( m_eTabType ) {
		case eTabType.Friend:		kind	= eMemberKind.Friend;		break;
		case eTabType.Guild:		kind	= eMemberKind.Guild;		break;
		case eTabType.LineFriend:	kind	= eMemberKind.LineFriend;	break;
		}
		m_ListParts.Initialize( _userList, kind, _tapCallback, _longTapCallback, _noneText, _selectDict );
	}

	/// <summary>
	/// Each tab passes its own list, empty-list text key and selection dictionary, and every call
	/// starts a new coroutine.
	/// </summary>
	private void ChangeList( eTabType _tabType ) {
		switch( _tabType ) {
		case eTabType.Friend:		TorokkoManager.Instance.StartCoroutine( CreateList( m_FriendUserDataList, TextGetter.Get( "Chat_Group_MemberList_Friend_None" ),		OnTapSelectMemberItemCallback, OnLongTapSelectMemberItemCallback, m_FriendUserSelectDict ) );		break;
		case eTabType.Guild:		TorokkoManager.Instance.StartCoroutine( CreateList( m_GuildUserList, TextGetter.Get( "Chat_Group_MemberList_Guild_None" ),			OnTapSelectMemberItemCallback, OnLongTapSelectMemberItemCallback, m_GuildUserSelectDict ) );		break;
		case eTabType.LineFriend:	TorokkoManager.Instance.StartCoroutine( CreateList( m_LineFriendUserDataList, TextGetter.Get( "Chat_Group_MemberList_LineFriend_None" ), OnTapSelectMemberItemCallback, OnLongTapSelectMemberItemCallback, m_LineFriendUserSelectDict ) );	break;
		default:
			Debug.LogError( "タブとして想定外のものです。ケースの追加をしてください" );
			break;
		}
	}

	private void MemberListRefresh()
	{
		OnAPIChatMemberList();
	}

	/// <summary>
	/// Removes the first friend entry with this id and its Friend selection. The Guild and
	/// LineFriend dictionaries are left as they are. The list is rebuilt only if the Friend tab is
	/// showing.
	/// </summary>
	private void FriendListRefresh( ulong _userId )
	{
		for( int i = 0; i < m_FriendUserDataList.Count; i++ )
		{
			if( m_FriendUserDataList[ i ].userId == _userId )
			{
				m_FriendUserDataList.RemoveAt( i );
				break;
			}
		}

		if( m_FriendUserSelectDict.ContainsKey( _userId ) ) m_FriendUserSelectDict.Remove( _userId );

		if( eTabType.Friend == m_eTabType ) {
			ChangeList( eTabType.Friend );
		}
	}

	// 招待に失敗したメンバーリストを取得
	private List< ChatUserData > GetNoneInvieteMemberList( Dictionary<string, object> result)
	{
		// Returns null when the result is null or has no noEntryUserList, so callers skip the
		// extra popup. A present but empty entry gives an empty list, which still opens it.
		List< ChatUserData > retList = null;
		if ( result != null && result.ContainsKey("noEntryUserList")) {
			retList = new List<ChatUserData>();
			List<object> noEntryUserList = result["noEntryUserList"] as List<object>;

			for ( int i = 0; i < noEntryUserList.Count; i++) {
				retList.Add( new ChatUserData( noEntryUserList[ i ] as Dictionary<string, object>));
			}
		}
		return retList;
	}

	// グループ作成リクエスト
	private void ChatGroupCreateAPI(List<UInt64> _ids) {
		// The guard is closed by OnChatCraeteSuccessCallback or OnErrorCallback.
		MenuManager.OpenTapGuard();
		NetworkAPI_ChatCreateGroup api = new NetworkAPI_ChatCreateGroup();
		api.Run(_ids, OnChatCraeteSuccessCallback, OnErrorCallback);
	}
	// グループ招待リクエスト
	private void ChatGroupInviteAPI(List<UInt64> _ids) {
		MenuManager.OpenTapGuard();
		NetworkAPI_ChatInviteGroup api = new NetworkAPI_ChatInviteGroup();
		api.Run( m_ChatGroupId, _ids, OnChatInviteSuccessCallback, OnErrorCallback);
	}

	/// <summary>
	/// チャットメンバー一覧を取得
	/// </summary>
	private	void OnAPIChatMemberList()
	{
		MenuManager.OpenTapGuard();

		NetworkAPI_ChatMemberList api = new NetworkAPI_ChatMemberList();
		api.Run(m_ChatGroupId, OnChatMemberListSuccessCallback, OnErrorCallback);
	}
	#region インターフェース

    /// <summary>
    /// Flips the user in the current tab's dictionary, where the id must already be a key. It also
    /// flips the same id in the other dictionaries that hold it, so entries that started equal stay
    /// equal. For example, user 42 in Friend and Guild, both false, tapped on the Friend tab
    /// becomes true in both.
    /// </summary>
    private void OnTapSelectMemberItemCallback(object param) {
        ChatMemberListItem item = param as ChatMemberListItem;
        ulong chatUserId = item.GetChatUserId();
        m_SelectUserId = chatUserId;
		switch( m_eTabType ) {
		case eTabType.Friend:
			m_FriendUserSelectDict[ chatUserId ] = !m_FriendUserSelectDict[ chatUserId ];
			if( m_GuildUserSelectDict.ContainsKey( chatUserId ) ) m_GuildUserSelectDict[ chatUserId ] = !m_GuildUserSelectDict[ chatUserId ];
			if( m_LineFriendUserSelectDict.ContainsKey( chatUserId ) ) m_LineFriendUserSelectDict[ chatUserId ] = !m_LineFriendUserSelectDict[ chatUserId ];
			break;
		case eTabType.Guild:
			m_GuildUserSelectDict[ chatUserId ] = !m_GuildUserSelectDict[ chatUserId ];
			if( m_FriendUserSelectDict.ContainsKey( chatUserId ) ) m_FriendUserSelectDict[ chatUserId ] = !m_FriendUserSelectDict[ chatUserId ];
			if( m_LineFriendUserSelectDict.ContainsKey( chatUserId ) ) m_LineFriendUserSelectDict[ chatUserId ] = !m_LineFriendUserSelectDict[ chatUserId ];
			break;
		case eTabType.LineFriend:
			m_LineFriendUserSelectDict[ chatUserId ] = !m_LineFriendUserSelectDict[ chatUserId ];
			if( m_FriendUserSelectDict.ContainsKey( chatUserId ) ) m_FriendUserSelectDict[ chatUserId ] = !m_FriendUserSelectDict[ chatUserId ];
			if( m_GuildUserSelectDict.ContainsKey( chatUserId ) ) m_GuildUserSelectDict[ chatUserId ] = !m_GuildUserSelectDict[ chatUserId ];
			break;
        default:
            Debug.LogError( "タブとして想定外のものです。ケースの追加をしてください" );
            break;
		}
    }

	//ブロック解除処理
	private void ChatDrillingProcess(object param)
	{
		// The guard stays open until one of the two unblock callbacks runs.
		MenuManager.OpenTapGuard();

		//選択しているユーザー情報を渡す
		ChatMemberListItem item = param as ChatMemberListItem;
		ChatUserData		chatUserData = item.ChatUserData;

		NetworkAPI_ChatSetDrillingMember api = new NetworkAPI_ChatSetDrillingMember();
		api.Run( chatUserData, this.ChatDrillingProcessSuccessCallback, this.ChatDrillingProcessErrorCallback);
	}

	/// <summary>
	/// Confirms the unblock by name, rebuilds the list from the server's blockMemberList, then
	/// resets the chat menu's group chat data.
	/// </summary>
	private void ChatDrillingProcessSuccessCallback( NetworkAPI_Base api )
	{
		MenuManager.CloseTapGuard();
		NetworkAPI_ChatSetDrillingMember drillingApi = api as NetworkAPI_ChatSetDrillingMember;

		string txt = string.Format( "{0}のブロック解除しました", drillingApi.GetChatUserData().userName );

		MenuManager.Instance.OpenAlert(string.Empty, txt ,
                              "はい",
                              (AlertDialog alert, AlertDialog.eButton button) => {
                                  alert.Dismiss();
                              }, null);

		// ブロック解除したリストを取得
		List<ChatUserData> chatUserList = new List<ChatUserData>();
		// If blockMemberList is absent, the list stays empty and the refresh shows the none text.
		var result = api.responce.GetResult();
		if (result.ContainsKey("blockMemberList")) {
			
			List<object> retList = result["blockMemberList"] as List<object>;
			for( int i = 0; i < retList.Count; i++) {
				
				ChatUserData userData = new ChatUserData( retList[ i ] as Dictionary<string, object>);
				chatUserList.Add( userData);
				Debug.Log("name : " + userData.userName);
			}
		}

        m_ListParts.ListRefresh_forChatBlock(chatUserList, "ブロックしているユーザーはいません");

        ChatMenu menu = MenuManager.Instance.GetChatMenu();
		// グループチャットのデータをリセットし、次のアクセス時に再取得
		menu.ResetGroupChatData( 0 );
	}

	/// <summary>
	/// Shows the API error alert. When it is dismissed, the app moves to leftBtnUrl if the popup
	/// data carries one.
	/// </summary>
	private void ChatDrillingProcessErrorCallback( NetworkAPI_Base api )
	{
		MenuManager.CloseTapGuard();
		PopupData popupData = api.GetPopupData(true);
		MenuManager.Instance.OpenAPIErrorAlert(api,
		                              (AlertDialog alert, AlertDialog.eButton which) =>
		                              {
			alert.Dismiss();
		}, (_dialog) =>
		                              {
			if ( popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
		});
	}

	/// <summary>
	/// Asks for confirmation first; only "はい" passes the tapped item on to ChatDrillingProcess.
	/// </summary>
	private void OnTapMemberListItemCallback( object param )
	{
		MenuManager.Instance.OpenAlert(string.Empty, "チャットのブロックを解除しますか？"
		                      , "はい"
		                      , (AlertDialog alert, AlertDialog.eButton button) => {
			alert.Dismiss();
			ChatDrillingProcess(param);
		}
		, "いいえ"
		, (AlertDialog alert, AlertDialog.eButton button) => {
			alert.Dismiss();
		}, null, null);
	}

    /// <summary>
    /// Long taps in the selection modes do nothing.
    /// </summary>
    private void OnLongTapSelectMemberItemCallback( object param )
    {
    }

    /// <summary>
    /// After a user detail view closes with a friend action, the selection modes drop that user
    /// from the friend list and GroupMemberFind fetches the member list again.
    /// </summary>
    private void UserViewCloseCallback( object param )
    {
        // フレンド申請をしたら
        UserDetailView view = param as UserDetailView;
        if( view.IsFriendAction() ) {
            switch ( m_eType )
            {
            case eMemberViewType.CraeteGroup:
            case eMemberViewType.InviteGroup:
                FriendListRefresh( view.GetUserInfoData().UserId );
                break;
            case eMemberViewType.GroupMemberFind:
                MemberListRefresh();
                break;
            default:
                Debug.LogError( "想定外のステートです" );
                break;
            }
            
        }
    }

	/// <summary>
	/// Closes the guard, collects the users who could not be invited, then shows the success alert.
	/// From the alert's second handler it either opens the not-invited popup, running the creation
	/// callback and Dismiss when that closes, or runs them at once.
	/// </summary>
	private void OnChatCraeteSuccessCallback( NetworkAPI_Base _baseApi ) {
		MenuManager.CloseTapGuard();

		// 招待に失敗したメンバーリスト
		List< ChatUserData > retNoneInviteList = GetNoneInvieteMemberList( _baseApi.responce.GetResult() );

		MenuManager.Instance.OpenAlert( TextGetter.Get( "Chat_Group_MemberList_ChatGroupCreate_Title" ),
		                               TextGetter.Get( "Chat_Group_MemberList_ChatGroupCreate_MessageSuccess" ),
		                               TextGetter.Get( "Popup_Ok" ), ( AlertDialog alert, AlertDialog.eButton which ) => {
			alert.Dismiss();
		}, ( Dialog _dialog) =>
		{
			if( null != retNoneInviteList ) {
				MenuManager.OpenPopup< ChatNoneInviteMemberView >( ( v ) => { v.Initialize( retNoneInviteList ); }, UnityEngine.Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, ( obj ) => {
					if( m_ChatGroupCraeteCallback != null ) m_ChatGroupCraeteCallback();
					Dismiss();
				}, null );
			}else{
				if( m_ChatGroupCraeteCallback != null ) m_ChatGroupCraeteCallback();
				Dismiss();
			}
		} );
	}

	//グループ招待成功
	private void OnChatInviteSuccessCallback( NetworkAPI_Base _baseApi ) {
		// Same flow as group creation, including the call to m_ChatGroupCraeteCallback.
		MenuManager.CloseTapGuard();

		// 招待に失敗したメンバーリスト
		List< ChatUserData > retNoneInviteList = GetNoneInvieteMemberList( _baseApi.responce.GetResult() );

		MenuManager.Instance.OpenAlert( TextGetter.Get( "Chat_Group_MemberList_ChatGroupInvite_Title" ),
		                               TextGetter.Get( "Chat_Group_MemberList_ChatGroupInvite_MessageSuccess" ),
		                               TextGetter.Get( "Popup_Ok" ), ( AlertDialog alert, AlertDialog.eButton which ) => {
			alert.Dismiss();
		}, ( Dialog _dialog) =>
		                               {
			if( null != retNoneInviteList ) {
				MenuManager.OpenPopup< ChatNoneInviteMemberView >( ( v ) => { v.Initialize( retNoneInviteList ); }, UnityEngine.Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, ( obj ) => {
					if( m_ChatGroupCraeteCallback != null ) m_ChatGroupCraeteCallback();
					Dismiss();
				}, null );
			}else{
				if( m_ChatGroupCraeteCallback != null ) m_ChatGroupCraeteCallback();
				Dismiss();
			}
		} );
	}


	// メンバーリスト作成成功時
	private void OnChatMemberListSuccessCallback(NetworkAPI_Base _baseApi)
	{
		// Replaces the list contents with the members returned by the request.
		MenuManager.CloseTapGuard();
		var api = _baseApi as NetworkAPI_ChatMemberList;
		m_ListParts.ListRefresh(api.GetChatMemberList());
	}


	// APIエラー
	private void OnErrorCallback(NetworkAPI_Base _baseApi) {
		// The popup data supplies the message, the button label and an optional leftBtnUrl that is
		// opened after the alert.
		PopupData popupData = _baseApi.GetPopupData(true);

		MenuManager.CloseTapGuard();
		MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), popupData.message,
		                               popupData.leftBtnName, ( AlertDialog alert, AlertDialog.eButton which ) => {
			alert.Dismiss();
		}, ( Dialog d ) => {
			if ( !string.IsNullOrEmpty( popupData.leftBtnUrl ) ) {
				SceneControlManager.Instance.ScreenTransitionAppLayer( popupData.leftBtnUrl );
			}
		} );
	}

	// このクラスのコールバックが有効かチェックする
	public bool CallbackActiveCheck( ulong _userUnitId ) {
		// True only when the id matches the last tapped user.
		return m_SelectUserId == _userUnitId;
	}
	#endregion

	#region ボタンアクション
	/// <summary>
	/// m_eTabType is set before ChangeList because CreateList and the tap handler read it. The same
	/// applies to the other two tab handlers.
	/// </summary>
	public void OnClickFriendTab() {
		m_eTabType	= eTabType.Friend;
		TabSet( eTabType.Friend );
		ChangeList( eTabType.Friend );
	}

	public void OnClickGuildTab() {
		m_eTabType	= eTabType.Guild;
		TabSet( eTabType.Guild );
		ChangeList( eTabType.Guild );
	}

	public void OnClickLineFriendTab() {
		m_eTabType	= eTabType.LineFriend;
		TabSet( eTabType.LineFriend );
		ChangeList( eTabType.LineFriend );
	}

	/// <summary>
	/// Merges the selected ids in Friend, Guild, LineFriend order, skipping ids already added. For
	/// example, 42 selected in Friend and Guild yields [42].
	/// </summary>
	public void OnClickOk() {
        List<UInt64> ids = new List<ulong>();
		List<ulong> friendKeys = m_FriendUserSelectDict.Keys.ToList();
		for( int i = 0; i < friendKeys.Count; i++) {
			if( m_FriendUserSelectDict[ friendKeys[ i ] ] ) {
                if( ids.Contains( friendKeys[i]) == false) ids.Add( friendKeys[ i ] );
			}
		}
		List<ulong> guildKeys = m_GuildUserSelectDict.Keys.ToList();
		for( int i = 0; i < guildKeys.Count; i++) {
			if( m_GuildUserSelectDict[ guildKeys[ i ] ] ) {
				if( ids.Contains( guildKeys[ i ] ) == false ) ids.Add( guildKeys[ i ] );
			}
		}
		List<ulong> lineFriendKeys = m_LineFriendUserSelectDict.Keys.ToList();
		for( int i = 0; i < lineFriendKeys.Count; i++) {
			if( m_LineFriendUserSelectDict[ lineFriendKeys[ i ] ] ) {
				if( ids.Contains( lineFriendKeys[ i ] ) == false ) ids.Add( lineFriendKeys[ i ] ) ;
			}
		}


		// With nothing selected, it shows the mode's error alert and sends no request.
		if( ids.Count <= 0 ) {
			MenuManager.Instance.OpenAlert( m_eType == eMemberViewType.CraeteGroup ? TextGetter.Get("Chat_Group_MemberList_ChatGroupCreate_Title") : TextGetter.Get( "Chat_Group_MemberList_ChatGroupInvite_Title" ),
			                      TextGetter.Get( "Chat_Group_MemberList_ChatGroupCreateInvite_MessageError" ), TextGetter.Get( "Popup_Ok" ), ( AlertDialog alert, AlertDialog.eButton which ) => {
				alert.Dismiss();
			}, null );
			return;
		}


		// Confirms before sending; the request runs only on Yes, with the ids captured by the
		// lambda.
		switch ( m_eType )
		{
		case eMemberViewType.CraeteGroup:
			
			//グループ作成
			MenuManager.Instance.OpenAlert( TextGetter.Get("Chat_Group_MemberList_ChatGroupCreate_Title" ) , TextGetter.Get( "Chat_Group_MemberList_ChatGroupCreate_Message" ),
			                      TextGetter.Get("Popup_Yes"), ( AlertDialog alert, AlertDialog.eButton which ) => {
				alert.Dismiss();
				ChatGroupCreateAPI( ids );
			}, TextGetter.Get("Popup_No"), ( AlertDialog alert, AlertDialog.eButton which ) => {
				alert.Dismiss();
			}, null, null );
			break;
		case eMemberViewType.InviteGroup:
			
			//グループチャットグループ招待確認ポップアップ表示
			MenuManager.Instance.OpenAlert( TextGetter.Get("Chat_Group_MemberList_ChatGroupInvite_Title" ),
			                       TextGetter.Get("Chat_Group_MemberList_ChatGroupInvite_Message"),
			                       TextGetter.Get("Popup_Yes"), ( AlertDialog alert, AlertDialog.eButton which ) => {
				alert.Dismiss();
				ChatGroupInviteAPI( ids );
			}, TextGetter.Get("Popup_No"), ( AlertDialog alert, AlertDialog.eButton which ) => {
				alert.Dismiss();
			}, null, null );
			break;
		default:
			Debug.LogError( "使い方として想定外のものです。処理を見直してください" );
			break;
		}
	}
    #endregion

	public override void OnClickClose()
	{
		base.OnClickClose ();
	}

	public override void OnPreShow()
	{
	}

	public override void OnPostShow()
	{
	}

	public override void OnPreClose()
	{
		// Stops any CreateList coroutine still waiting for the popup to become active.
		m_isClose = true;
	}

	public override void OnPostClose()
	{
	}
}
