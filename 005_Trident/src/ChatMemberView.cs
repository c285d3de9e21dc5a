/*
 * Chat member picker popup. In create and invite modes it shows three tabs of candidate users and
 * keeps, for each tab, a map from user id to a selected flag. On OK it merges the selected ids and
 * sends them to the create or invite network API. In member-find mode it lists the group's members
 * instead, and a tap opens a user detail popup. Initialize must run first: it stores the lists,
 * resets every map to false, styles the tabs and starts the coroutine that fills the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using UnityUI;

public class ChatMemberView : BasePopupView
{
	/// <summary>
	/// Sprite names for the selected and unselected tab frame and background; TabSet picks one of
	/// each pair for every tab.
	/// </summary>
	private static readonly string TAB_FRAME_ON = "button_type_11_woodFrame";
	private static readonly string TAB_FRAME_OFF = "button_type_11_woodFrame_off";
	private static readonly string TAB_BG_ON = "button_type_11_F0FF5C";
	private static readonly string TAB_BG_OFF = "button_type_11_F0FF5C_off";
	/// <summary>
	/// Tab layout pairs: a selected tab sits at y -7 with a 57-high frame and 36-high background,
	/// an unselected one at -14 with 49 and 39.
	/// </summary>
	private const float TAB_TAB_POSY_ON = -7f;
	private const float TAB_TAB_POSY_OFF = -14f;
	private const float TAB_FRAME_HEIGHT_ON = 57f;
	private const float TAB_FRAME_HEIGHT_OFF = 49f;
	private const float TAB_BG_HEIGHT_ON = 36f;
	private const float TAB_BG_HEIGHT_OFF = 39f;
	/// <summary>
	/// Each width pair holds equal values, so both modes get the same widths; only the member-find
	/// mode sets the two heights below.
	/// </summary>
	private const float LIST_WIDTH = 912f;
	private const float LIST_WIDTH_NONE_TOGGLE = 912f;
	private const float FRAME_WIDTH = 945f;
	private const float FRAME_WIDTH_NONE_TOGGLE = 945f;
	private const float FRAME_HEIGHT_NONE_TOGGLE = 525f;
	private const float LIST_HEIGHT_NONE_TOGGLE = 504f;

	/// <summary>
	/// Wraps a per-tab image list so the inspector can hold one list per array slot; Unity does not
	/// serialize a list nested directly in an array.
	/// </summary>
	[System.Serializable]
	public class ColorChangeObjectList
	{
		public List<Image>	m_ColorObjectList = new List<Image>();
		public ColorChangeObjectList( List<Image> _list )
		{
			m_ColorObjectList = _list;
		}
	}

	/// <summary>
	/// GroupCreate and InviteAdd share the values of CraeteGroup and InviteGroup, so a switch case
	/// on either name matches both.
	/// </summary>
	public enum eMemberViewType
	{
		CraeteGroup,
		InviteGroup,
		GroupMemberFind,
		GroupCreate = CraeteGroup,
		InviteAdd = InviteGroup,
	}

	/// <summary>
	/// Order matches the indices of the per-tab arrays; Num is the tab count that sizes them and
	/// bounds TabSet's loop.
	/// </summary>
	private enum eTabType
	{
		Friend,
		Guild,
		LineFriend,

		Num
	}

	[SerializeField] private ScrollRect m_ScrollRect;
	[SerializeField] private RectTransform m_FrameRoot;
	[SerializeField] private RectTransform m_ListRoot;
	[SerializeField] private ChatMemberListComponent m_ListParts;
	[SerializeField] private Text m_Title;

	[SerializeField] private GameObject m_TabRoot;
	/// <summary>
	/// Each per-tab array is indexed by eTabType and needs all Num slots filled in the inspector,
	/// because TabSet reads every index.
	/// </summary>
	[SerializeField] private RectTransform[]	m_Tab = new RectTransform[(int)eTabType.Num];
	[SerializeField] private AlphaSplitImage[]	m_TabFrames = new AlphaSplitImage[(int)eTabType.Num];
	[SerializeField] private AlphaSplitImage[]	m_TabBgs = new AlphaSplitImage[(int)eTabType.Num];
	[SerializeField] private TorokkoButton[]	m_TabBtns = new TorokkoButton[(int)eTabType.Num];
	[SerializeField] private ColorChangeObjectList[] m_TabColorChangeObjects = new ColorChangeObjectList[(int)eTabType.Num];

	[SerializeField] private Button m_OkBtn;
	[SerializeField] private Text m_OkBtnText;
	
	/// <summary>
	/// Lists are held by reference as passed to Initialize, so FriendListRefresh removing an entry
	/// also changes the caller's friend list.
	/// </summary>
	private List<ChatUserData> m_FriendUserDataList;
	private List<ChatUserData> m_GuildUserList;
	private List<ChatUserData> m_LineFriendUserDataList;
	private List<ChatUserData> m_ChatUserList;

	/// <summary>
	/// Selection flags per tab, keyed by user id; a user present in several lists has a key in each
	/// map, and the tap handler keeps those keys flipped together.
	/// </summary>
	private Dictionary<ulong, bool>	m_FriendUserSelectDict = new Dictionary<ulong,bool>();
	private Dictionary<ulong, bool>	m_GuildUserSelectDict = new Dictionary<ulong,bool>();
	private Dictionary<ulong, bool>	m_LineFriendUserSelectDict = new Dictionary<ulong,bool>();

	/// <summary>
	/// Target group for the invite and member-list APIs; stays 0 when Initialize is called without
	/// one.
	/// </summary>
	private ulong m_ChatGroupId = 0UL;
	private eMemberViewType m_eType;
	private eTabType m_eTabType;

	/// <summary>
	/// Set by OnPreClose so a CreateList coroutine still waiting for activation exits instead of
	/// filling a closed view.
	/// </summary>
	private bool m_isClose = false;

	/// <summary>
	/// Id of the last tapped selectable row, compared by CallbackActiveCheck.
	/// </summary>
	private ulong m_SelectUserId = 0UL;

	/// <summary>
	/// Run after a create or invite succeeds, just before this popup dismisses;
	/// m_ChangeChatCallback receives null and the new popup each time a user detail popup opens
	/// from here.
	/// </summary>
	private System.Action m_ChatGroupCraeteCallback;
	private System.Action<BasePopupView,BasePopupView> m_ChangeChatCallback;

	public ChatMemberView()
	{

	}


	/// <summary>
	/// A null list leaves its map empty; duplicate ids in one list collapse to a single false
	/// entry. Create and invite modes show the tabs and OK button and load the LineFriend tab's
	/// list. Member-find shows neither, applies the fixed heights and lists m_ChatUserList with a
	/// tap handler only.
	/// </summary>
	public void Initialize( eMemberViewType _type
						 , List<ChatUserData> _friendUserList
						 , List<ChatUserData> _guildUserList
						 , List<ChatUserData> _lineFriendUserList
						 , List<ChatUserData> _chatUserList
						 , string _title
						 , System.Action _chatGroupCraeteCallback
						 , System.Action<BasePopupView,BasePopupView> _changeCallback
						 , ulong _chatGroupId = 0
						 )
	{
		m_eType = _type;
		// Starting tab; SetParam highlights it and CreateList derives the member kind from it.
		m_eTabType = eTabType.LineFriend;
		m_isClose = false;
		m_FriendUserDataList = _friendUserList;
		m_GuildUserList = _guildUserList;
		m_LineFriendUserDataList = _lineFriendUserList;
		m_ChatUserList = _chatUserList;
		m_ChatGroupCraeteCallback = _chatGroupCraeteCallback;
		m_ChatGroupId = _chatGroupId;
		m_ChangeChatCallback = _changeCallback;

		m_FriendUserSelectDict.Clear();
		if( null != m_FriendUserDataList )
		{
			for( int i=0; i<m_FriendUserDataList.Count; i++ )
			{
				m_FriendUserSelectDict[m_FriendUserDataList[i].userId] = false;
			}
		}

		m_GuildUserSelectDict.Clear();
		if( null != m_GuildUserList )
		{
			for( int i=0; i<m_GuildUserList.Count; i++ )
			{
				m_GuildUserSelectDict[m_GuildUserList[i].userId] = false;
			}
		}

		m_LineFriendUserSelectDict.Clear();
		if( null != m_LineFriendUserDataList )
		{
			for( int i=0; i<m_LineFriendUserDataList.Count; i++ )
			{
				m_LineFriendUserSelectDict[m_LineFriendUserDataList[i].userId] = false;
			}
		}

		// Tabs are styled before the list coroutine starts, so the first frame already shows the
		// active tab.
		SetParam( _title );
		switch( m_eType )
		{
		case eMemberViewType.CraeteGroup:
		case eMemberViewType.InviteGroup:
			m_TabRoot.SetActive(true);
			m_OkBtn.gameObject.SetActive(true);
			m_FrameRoot.SetWidth(FRAME_WIDTH);
			m_ListRoot.SetWidth(LIST_WIDTH);
			// The coroutine is started on the TorokkoManager singleton because this view may not
			// be active yet, and Unity cannot start a coroutine on an inactive object; CreateList
			// itself waits for activation.
			SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine( CreateList( m_LineFriendUserDataList, TextGetter.Get("Chat_Group_MemberList_Friend_None"), OnTapSelectMemberItemCallback, OnLongTapSelectMemberItemCallback, m_LineFriendUserSelectDict ) );
			break;
		case eMemberViewType.GroupMemberFind:
			m_TabRoot.SetActive(false);
			m_OkBtn.gameObject.SetActive(false);
			m_FrameRoot.SetWidth(FRAME_WIDTH_NONE_TOGGLE);
			m_FrameRoot.SetHeight(FRAME_HEIGHT_NONE_TOGGLE);
			m_ListRoot.SetWidth(LIST_WIDTH);
			m_ListRoot.SetHeight(LIST_HEIGHT_NONE_TOGGLE);
			// No long-tap handler and no selection map, so rows here are not selectable.
			SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine( CreateList( m_ChatUserList, TextGetter.Get("Chat_Group_MemberList_ChatGroup_None"), OnTapMemberListItemCallback, null ) );
			break;
		}
		// Set in every mode, even when the OK button is hidden.
		m_OkBtnText.text = TextGetter.Get("Popup_Ok");
	}

	private void SetParam( string _title )
	{
		m_Title.text = _title;
		TabSet(m_eTabType);
	}

	/// <summary>
	/// For each tab index, only the chosen one gets the on sprites and sizes, a white tint and a
	/// disabled button, so the active tab cannot be re-clicked. Example: _type Guild (index 1) puts
	/// tab 1 at y -7 with heights 57 and 36, and tabs 0 and 2 at y -14 with heights 49 and 39, gray
	/// and clickable.
	/// </summary>
	private void TabSet( eTabType _type )
	{
		for( int i=0,iMax=(int)eTabType.Num; i<iMax; i++ )
		{
			bool _isOn = (int)_type == i;
			m_Tab[i].SetPosY( (_isOn) ? TAB_TAB_POSY_ON : TAB_TAB_POSY_OFF );
			m_TabFrames[i].SetSprite( (_isOn) ? TAB_FRAME_ON : TAB_FRAME_OFF );
			m_TabFrames[i].GetRectTransform().SetHeight( (_isOn) ? TAB_FRAME_HEIGHT_ON : TAB_FRAME_HEIGHT_OFF );
			m_TabBgs[i].SetSprite( (_isOn) ? TAB_BG_ON : TAB_BG_OFF );
			m_TabBgs[i].GetRectTransform().SetHeight( (_isOn) ? TAB_BG_HEIGHT_ON : TAB_BG_HEIGHT_OFF );
			m_TabBtns[i].interactable = !_isOn;

			List<Image> _list = m_TabColorChangeObjects[i].m_ColorObjectList;
			for( int j=0; j<_list.Count; j++ )
			{
				_list[j].color = (_isOn) ? UtilColor.White : UtilColor.GrayAlpha255;
			}
		}
	}

	/// <summary>
	/// Waits one frame at a time until the view is active in the hierarchy, and gives up if
	/// OnPreClose ran meanwhile. The member kind is read from m_eTabType after the wait, so callers
	/// must set the tab first. In member-find mode Initialize leaves the tab at LineFriend, so that
	/// list also gets the LineFriend kind.
	/// </summary>
	private IEnumerator CreateList( List<ChatUserData> _userList, string _noneText, System.Action<object> _tapCallback, System.Action<object> _longTapCallback, Dictionary<ulong,bool> _selectDict = null )
	{
		while (this.gameObject.activeInHierarchy == false)
		{
			if (m_isClose == true) { yield break; }
			yield return null;
		}

		eMemberKind kind = eMemberKind.None;
		switch( m_eTabType )
		{
		case eTabType.Friend:	kind = eMemberKind.Friend;		break;
		case eTabType.Guild:	kind = eMemberKind.Guild;		break;
		case eTabType.LineFriend:	kind = eMemberKind.LineFriend;	break;
		}

		m_ListParts.Initialize(_userList , kind, _tapCallback, _longTapCallback, _noneText, _selectDict);
	}
	/// <summary>
	/// Rebuilds the list for a tab from its data list, empty-list text key and selection map; all
	/// three tabs share the same tap and long-tap handlers.
	/// </summary>
	private void ChangeList( eTabType _tabType )
	{
		switch( _tabType )
		{
		case eTabType.Friend:
			SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine( CreateList( m_FriendUserDataList, TextGetter.Get("Chat_Group_MemberList_Friend_None"), OnTapSelectMemberItemCallback, OnLongTapSelectMemberItemCallback, m_FriendUserSelectDict ) );
			break;
		case eTabType.Guild:
			SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine( CreateList( m_GuildUserList, TextGetter.Get("Chat_Group_MemberList_Guild_None"), OnTapSelectMemberItemCallback, OnLongTapSelectMemberItemCallback, m_GuildUserSelectDict ) );
			break;
		case eTabType.LineFriend:
			SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine( CreateList( m_LineFriendUserDataList, TextGetter.Get("Chat_Group_MemberList_LineFriend_None"), OnTapSelectMemberItemCallback, OnLongTapSelectMemberItemCallback, m_LineFriendUserSelectDict ) );
			break;
		}
	}

	/// <summary>
	/// Refetches the group's members from the server rather than editing the shown list locally.
	/// </summary>
	private void MemberListRefresh()
	{
		OnAPIChatMemberList();
	}

	/// <summary>
	/// Drops the first entry with this id, and its selection flag, from the friend data only; guild
	/// and line friend lists keep the user. The list is rebuilt only when the friend tab is
	/// showing, and other tabs pick up the change on their next rebuild.
	/// </summary>
	private void FriendListRefresh( ulong _userId )
	{
		for( int i=0; i<m_FriendUserDataList.Count; i++ )
		{
			if( m_FriendUserDataList[i].userId == _userId )
			{
				m_FriendUserDataList.RemoveAt(i);
				break;
			}
		}

		if( m_FriendUserSelectDict.ContainsKey(_userId) )
		{
			m_FriendUserSelectDict.Remove(_userId);
		}

		//表示中のタブがフレンドタブの場合は再表示する
		if( eTabType.Friend == m_eTabType )
		{
			ChangeList(eTabType.Friend);
		}
	}

	/// <summary>
	/// Returns null when the result is null or has no "noEntryUserList" key, and callers treat null
	/// as "nothing to show"; an empty array still yields a non-null empty list, which does open the
	/// popup.
	/// </summary>
	private List<ChatUserData> GetNoneInvieteMemberList( Dictionary<string, object> result )
	{
		List<ChatUserData> _list = null;
		if( null != result && result.ContainsKey("noEntryUserList") )
		{
			_list = new List<ChatUserData>();
			List<object> _objList = result["noEntryUserList"]  as List<object>;
			for( int i=0;i<_objList.Count; i++ )
			{
				Dictionary<string,object> _userInfoDict = _objList[i] as Dictionary<string,object>;
				_list.Add( new ChatUserData( _userInfoDict ) );
			}
		}
		return _list;
	}

	//グループ作成API
	private void ChatGroupCreateAPI( List<ulong> _ids )
	{
		// Blocks taps while the request runs; the success and error callbacks both close the
		// guard.
		MenuManager.OpenTapGuard( 0.5f, false );
		NetworkAPI_ChatCreateGroup _api = new NetworkAPI_ChatCreateGroup();
		_api.Run( _ids , OnChatCraeteSuccessCallback , OnErrorCallback );
	}

	//グループ招待API
	private void ChatGroupInviteAPI( List<ulong> _ids )
	{
		MenuManager.OpenTapGuard( 0.5f, false );
		NetworkAPI_ChatInviteGroup _api = new NetworkAPI_ChatInviteGroup();
		// Uses the group id given to Initialize.
		_api.Run( m_ChatGroupId, _ids , OnChatInviteSuccessCallback , OnErrorCallback );
	}

	//メンバー一覧API
	private void OnAPIChatMemberList()
	{
		MenuManager.OpenTapGuard( 0.5f, false );

		NetworkAPI_ChatMemberList _api = new NetworkAPI_ChatMemberList();
		_api.Run( m_ChatGroupId, OnChatMemberListSuccessCallback , OnErrorCallback );
	}
	
	/// <summary>
	/// Records the id, flips it in the current tab's map, then flips the same id in any other map
	/// that has it. Example: user 42 is in Friend and LineFriend, both false; a tap on the Friend
	/// tab sets both true, and OnClickOk sends 42 once. The current map is indexed directly, so the
	/// id must be a key there, which holds for rows built from that tab's list.
	/// </summary>
	private void OnTapSelectMemberItemCallback( object param )
	{
		ChatMemberListItem _item = param as ChatMemberListItem;
		ulong _userId = _item.GetChatUserId();
		m_SelectUserId = _userId;

		switch( m_eTabType )
		{
		case eTabType.Friend:
			m_FriendUserSelectDict[_userId] = !m_FriendUserSelectDict[_userId];
			if( m_GuildUserSelectDict.ContainsKey(_userId) )
			{
				m_GuildUserSelectDict[_userId] = !m_GuildUserSelectDict[_userId];
			}
			if( m_LineFriendUserSelectDict.ContainsKey(_userId) )
			{
				m_LineFriendUserSelectDict[_userId] = !m_LineFriendUserSelectDict[_userId];
			}
			break;
		case eTabType.Guild:
			m_GuildUserSelectDict[_userId] = !m_GuildUserSelectDict[_userId];
			if( m_FriendUserSelectDict.ContainsKey(_userId) )
			{
				m_FriendUserSelectDict[_userId] = !m_FriendUserSelectDict[_userId];
			}
			if( m_LineFriendUserSelectDict.ContainsKey(_userId) )
			{
				m_LineFriendUserSelectDict[_userId] = !m_LineFriendUserSelectDict[_userId];
			}
			break;
		case eTabType.LineFriend:
			m_LineFriendUserSelectDict[_userId] = !m_LineFriendUserSelectDict[_userId];
			if( m_FriendUserSelectDict.ContainsKey(_userId) )
			{
				m_FriendUserSelectDict[_userId] = !m_FriendUserSelectDict[_userId];
			}
			if( m_GuildUserSelectDict.ContainsKey(_userId) )
			{
				m_GuildUserSelectDict[_userId] = !m_GuildUserSelectDict[_userId];
			}
			break;
		}
	}

	/// <summary>
	/// Member-find tap: opens that user's detail popup, with UserViewCloseCallback as its close
	/// callback, and hands the popup to m_ChangeChatCallback.
	/// </summary>
	private void OnTapMemberListItemCallback( object param)
	{
		ChatMemberListItem _item = param as ChatMemberListItem;
		ChatUserData _userData = _item.ChatUserData;
		UserDetailView _view = MenuManager.OpenPopup<UserDetailView>(
										(v) =>
										{
											v.Initialize( _userData.userId, false, UserDetailView.eUserDetailType.Information, UserViewCloseCallback );
										},
										Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
		m_ChangeChatCallback(null,_view);
	}

	/// <summary>
	/// In the selection modes a short tap selects and a long tap shows the same detail popup as a
	/// member-find tap.
	/// </summary>
	private void OnLongTapSelectMemberItemCallback( object param )
	{
		ChatMemberListItem _item = param as ChatMemberListItem;
		ChatUserData _userData = _item.ChatUserData;
		UserDetailView _view = MenuManager.OpenPopup<UserDetailView>(
										(v) =>
										{
											v.Initialize( _userData.userId, false, UserDetailView.eUserDetailType.Information, UserViewCloseCallback );
										},
										Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
		m_ChangeChatCallback(null,_view);
	}

	/// <summary>
	/// Runs only if the detail popup reports a friend action. Selection modes drop that user from
	/// the friend list, while member-find reloads the member list from the server.
	/// </summary>
	private void UserViewCloseCallback( object param )
	{
		UserDetailView _userview = param as UserDetailView;
		if( _userview.IsFriendAction() )
		{
			switch( m_eType )
			{
			case eMemberViewType.CraeteGroup:
			case eMemberViewType.InviteGroup:
				FriendListRefresh( _userview.GetUserInfoData().UserId );
				break;
			case eMemberViewType.GroupMemberFind:
				MemberListRefresh();
				break;
			}
		}
	}

	/// <summary>
	/// Closes the guard, reads the users who were not added, then shows a success alert. Its
	/// follow-up handler either opens ChatNoneInviteMemberView, and on that popup's close runs the
	/// stored callback and dismisses, or does both at once when the list is null. The callback
	/// always runs before Dismiss.
	/// </summary>
	private void OnChatCraeteSuccessCallback( NetworkAPI_Base _baseApi )
	{
		MenuManager.CloseTapGuard();
		Dictionary<string,object> result = _baseApi.responce.GetResult();
		List<ChatUserData> _noneInviteMemberList = GetNoneInvieteMemberList(result);

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get("Chat_Group_MemberList_ChatGroupCreate_Title"),
		                                                       TextGetter.Get("Chat_Group_MemberList_ChatGroupCreate_MessageSuccess"),
		                                                       TextGetter.Get("Popup_Ok"),
		                                                       (alert, which) =>
		                                                       {
																	alert.Dismiss();
																},
																(d) =>
																{
																	if( null != _noneInviteMemberList )
																	{
																		MenuManager.OpenPopup<ChatNoneInviteMemberView>(
																			(v) =>
																			{
																				v.Initialize( _noneInviteMemberList );
																			},
																			Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly,
																			(obj) =>
																			{
																				if( null != m_ChatGroupCraeteCallback )
																				{
																					m_ChatGroupCraeteCallback.Invoke();
																				}
																				Dismiss();
																			}
																			);
																	}
																	else
																	{
																		if( null != m_ChatGroupCraeteCallback )
																		{
																			m_ChatGroupCraeteCallback.Invoke();
																		}
																		Dismiss();
																	}
																}
		);
	}

	/// <summary>
	/// Same flow as create success with invite texts; it also runs m_ChatGroupCraeteCallback.
	/// </summary>
	private void OnChatInviteSuccessCallback( NetworkAPI_Base _baseApi )
	{
		MenuManager.CloseTapGuard();
		Dictionary<string,object> result = _baseApi.responce.GetResult();
		List<ChatUserData> _noneInviteMemberList = GetNoneInvieteMemberList(result);

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get("Chat_Group_MemberList_ChatGroupInvite_Title"),
		                                                       TextGetter.Get("Chat_Group_MemberList_ChatGroupInvite_MessageSuccess"),
		                                                       TextGetter.Get("Popup_Ok"),
		                                                       (alert, which) =>
		                                                       {
																	alert.Dismiss();
																},
																(d) =>
																{
																	if( null != _noneInviteMemberList )
																	{
																		MenuManager.OpenPopup<ChatNoneInviteMemberView>(
																			(v) =>
																			{
																				v.Initialize( _noneInviteMemberList );
																			},
																			Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly,
																			(obj) =>
																			{
																				if( null != m_ChatGroupCraeteCallback )
																				{
																					m_ChatGroupCraeteCallback.Invoke();
																				}
																				Dismiss();
																			}
																			);
																	}
																	else
																	{
																		if( null != m_ChatGroupCraeteCallback )
																		{
																			m_ChatGroupCraeteCallback.Invoke();
																		}
																		Dismiss();
																	}
																}
		);
	}

	/// <summary>
	/// Replaces the rows through ListRefresh with the members parsed by the API, without rebuilding
	/// via CreateList.
	/// </summary>
	private void OnChatMemberListSuccessCallback( NetworkAPI_Base _baseApi )
	{
		MenuManager.CloseTapGuard();
		NetworkAPI_ChatMemberList _api = _baseApi as NetworkAPI_ChatMemberList;
		m_ListParts.ListRefresh( _api.GetChatMemberList() );
	}

	/// <summary>
	/// Shows the server-provided message and left button label; the follow-up handler moves to the
	/// leftBtnUrl screen only when that string is non-empty.
	/// </summary>
	private void OnErrorCallback( NetworkAPI_Base _baseApi )
	{
		PopupData _popupData = _baseApi.GetPopupData(true);
		MenuManager.CloseTapGuard();
	
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(	TextGetter.Get("Popup_Head_Error"), _popupData.message,
		                                                       _popupData.leftBtnName,
		                                                       (alert, which) =>
		                                                       {
																	alert.Dismiss();
																},
																(d) =>
																{
																	if(!string.IsNullOrEmpty(_popupData.leftBtnUrl))
																	{
																		SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(_popupData.leftBtnUrl);
																	}
																}
		);
	}

	/// <summary>
	/// True when the id matches the last tapped row; before any tap the stored id is 0, so it
	/// matches only 0.
	/// </summary>
	public bool CallbackActiveCheck( ulong _userUnitId )
	{
		return ( m_SelectUserId == _userUnitId );
	}




	/// <summary>
	/// The field is set before ChangeList because CreateList reads m_eTabType to choose the member
	/// kind; existing selections are kept across tab switches.
	/// </summary>
	public void OnClickFriendTab()
	{
		m_eTabType = eTabType.Friend;
		TabSet(eTabType.Friend);
		ChangeList( eTabType.Friend );

	}

	public void OnClickGuildTab()
	{
		m_eTabType = eTabType.Guild;
		TabSet(eTabType.Guild);
		ChangeList( eTabType.Guild );
	}

	public void OnClickLineFriendTab()
	{
		m_eTabType = eTabType.LineFriend;
		TabSet(eTabType.LineFriend);
		ChangeList( eTabType.LineFriend );
	}

	/// <summary>
	/// Collects ids flagged true from the friend, guild and line friend maps, in that order,
	/// skipping ids already added, so a user selected on two tabs is sent once. With no ids it
	/// shows an error alert and returns. Otherwise a yes/no confirmation calls the create or invite
	/// API with the ids. GroupMemberFind has no case and does nothing.
	/// </summary>
	public void OnClickOk()
	{
		List<ulong> ids = new List<ulong>();

		List<ulong> _friendIdList = m_FriendUserSelectDict.Keys.ToList();
		for( int i=0; i<_friendIdList.Count; i++ )
		{
			if( m_FriendUserSelectDict[_friendIdList[i]] )
			{
				if( !ids.Contains( _friendIdList[i] ) )
				{
					ids.Add( _friendIdList[i] );
				}
			}
		}

		List<ulong> _guildIdList = m_GuildUserSelectDict.Keys.ToList();
		for( int i=0; i<_guildIdList.Count; i++ )
		{
			if( m_GuildUserSelectDict[_guildIdList[i]] )
			{
				if( !ids.Contains( _guildIdList[i] ) )
				{
					ids.Add( _guildIdList[i] );
				}
			}
		}

		List<ulong> _otherFriendIdList = m_LineFriendUserSelectDict.Keys.ToList();
		for( int i=0; i<_otherFriendIdList.Count; i++ )
		{
			if( m_LineFriendUserSelectDict[_otherFriendIdList[i]] )
			{
				if( !ids.Contains( _otherFriendIdList[i] ) )
				{
					ids.Add( _otherFriendIdList[i] );
				}
			}
		}

		if( ids.Count <= 0 )
		{
			// The error title depends on the view type: CraeteGroup gets the create title, and
			// every other type gets the invite title.
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( (m_eType==eMemberViewType.CraeteGroup) ?
			                                                       TextGetter.Get("Chat_Group_MemberList_ChatGroupCreate_Title") : TextGetter.Get("Chat_Group_MemberList_ChatGroupInvite_Title"),
			                                                       TextGetter.Get("Chat_Group_MemberList_ChatGroupCreateInvite_MessageError"),
			                                                       TextGetter.Get("Popup_Ok"),
																   (alert, which) =>
																   {
																		alert.Dismiss();
				                                                   }
			        );
			return;
		}

		switch( m_eType )
		{
		case eMemberViewType.CraeteGroup:
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get("Chat_Group_MemberList_ChatGroupCreate_Title"),
			                                                       TextGetter.Get("Chat_Group_MemberList_ChatGroupCreate_Message"),
			                                                       TextGetter.Get("Popup_Yes"),
				                                                   (alert, which) =>
				                                                   {
																		alert.Dismiss();
																		//チャットグループ作成API
																		ChatGroupCreateAPI(ids);
					                                                   },
					                                               TextGetter.Get("Popup_No"),
																	(alert, which) =>
																	{
																		alert.Dismiss();
					                                                }
				);
			break;

		case eMemberViewType.InviteGroup:
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get("Chat_Group_MemberList_ChatGroupInvite_Title"),
			                                                       TextGetter.Get("Chat_Group_MemberList_ChatGroupInvite_Message"),
			                                                       TextGetter.Get("Popup_Yes"),
				                                                   (alert, which) =>
				                                                   {
																		alert.Dismiss();
																		ChatGroupInviteAPI(ids);
					                                                   },
					                                               TextGetter.Get("Popup_No"),
																	(alert, which) =>
																	{
			                                                            alert.Dismiss();
				                                                    }
				);
			break;
		}
	}

	public override void	OnClickClose()
	{
		base.OnClickClose();
	}
	
	public override void OnPreShow() {}
	public override void OnPostShow() {}
	/// <summary>
	/// Stops any CreateList coroutine still waiting for this view to become active.
	/// </summary>
	public override void OnPreClose(){ m_isClose = true; }
	public override void OnPostClose(){}
}
