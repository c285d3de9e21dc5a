/*
 * Shows friend, guild and line-friend user lists behind three tabs, lets the player pick one user,
 * confirms the choice and sends a registration request for that user. Initialize stores the three
 * lists, sets the title and tab look, and starts a coroutine on TorokkoManager that fills the
 * shared list component once this popup is active. Tab clicks restyle the tabs through TabSet and
 * rebuild the list through ChangeList. Tapping a row stores m_SelectUserId and refreshes the list,
 * which checks each row through CallbackActiveCheck. OnClickOk finds that id in the lists, asks
 * for confirmation, then calls the network API and closes the popup on success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FairyLanthanumView : BasePopupView
{
	/// <summary>
	/// Sprite names for a selected or unselected tab; TabSet picks one pair per tab by whether it
	/// is the current tab.
	/// </summary>
	private static readonly string TAB_FRAME_ON  = "button_type_11_woodFrame";
	private static readonly string TAB_FRAME_OFF = "button_type_11_woodFrame_off";
	private static readonly string TAB_BG_ON     = "button_type_11_F0FF5C";
	private static readonly string TAB_BG_OFF    = "button_type_11_F0FF5C_off";

	/// <summary>
	/// The selected tab sits at y -6 instead of -14, with a 57-high frame instead of 49 and a
	/// 36-high background instead of 39.
	/// </summary>
	private const float TAB_TAB_POSY_ON          = -6f;
	private const float TAB_TAB_POSY_OFF         = -14f;
	private const float TAB_FRAME_HEIGHT_ON      = 57f;
	private const float TAB_FRAME_HEIGHT_OFF     = 49f;
	private const float TAB_BG_HEIGHT_ON         = 36f;
	private const float TAB_BG_HEIGHT_OFF        = 39f;

	/// <summary>
	/// Wraps a per-tab list of images in a serializable class so that each tab's list can be set in
	/// the inspector as one array element.
	/// </summary>
	[System.Serializable]
	public class ColorChangeObjectList
	{
		public List<Image> m_ColorObjectList = new List<Image>();
		public ColorChangeObjectList( List<Image> _list ){
			m_ColorObjectList = _list;
		}
	}

	/// <summary>
	/// Values are used as indices into the per-tab arrays, so their order must match the inspector
	/// order; Num is the tab count.
	/// </summary>
	private enum eTabType
	{
		Friend,
		Guild,
		LineFriend,
		Num,
	}

	[SerializeField] private ScrollRect m_ScrollRect;
	[SerializeField] private Text m_Title;
	/// <summary>
	/// TabSet reads every slot of these arrays, so all three entries of each must be assigned.
	/// </summary>
	[SerializeField] private RectTransform[] m_Tab = new RectTransform[(int)eTabType.Num];
	[SerializeField] private UnityUI.AlphaSplitImage[] m_TabFrames  = new UnityUI.AlphaSplitImage[(int)eTabType.Num];
	[SerializeField] private UnityUI.AlphaSplitImage[] m_TabBgs     = new UnityUI.AlphaSplitImage[(int)eTabType.Num];
	[SerializeField] private TorokkoButton[] m_TabBtns              = new TorokkoButton[(int)eTabType.Num];
	[SerializeField] private Text[] m_TabTexts                      = new Text[(int)eTabType.Num];
	[SerializeField] private CircleOutline[] m_TabTextOutlines      = new CircleOutline[(int)eTabType.Num];
	[SerializeField] private ColorChangeObjectList[] m_TabColorChangeObjects = new ColorChangeObjectList[(int)eTabType.Num];
	[SerializeField] private FairyLanthanumListComponent m_ListParts;
	[SerializeField] private Text m_BtnNoSendText;
	[SerializeField] private Text m_BtnOkText;

	private eTabType m_eTabType;
	private List<FairyLanthanumUserData> m_FriendUserList;
	private List<FairyLanthanumUserData> m_GuildUserList;
	private List<FairyLanthanumUserData> m_LineFriendUserList;
	/// <summary>
	/// Zero means no user has been tapped yet.
	/// </summary>
	private ulong m_SelectUserId;

	/// <summary>
	/// Set in OnPreClose and reset in Initialize; it lets a waiting CreateList coroutine stop.
	/// </summary>
	private bool m_isClose = false;

	#region overrides
	/// <summary>
	/// The scroll view is disabled from OnPreShow until OnPostShow.
	/// </summary>
	public override void OnPreShow()
	{
		m_ScrollRect.enabled = false;
	}
	public override void OnPostShow()
	{
		m_ScrollRect.enabled = true;
	}

	public override void OnPreClose()  {
		m_isClose = true;
	}
	public override void OnPostClose()
	{
	}
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( List<FairyLanthanumUserData> _friendUserList, List<FairyLanthanumUserData> _guildUserList, List<FairyLanthanumUserData> _linefriendUserList, string _title )
	{
		// SetParam styles the tabs from this value, so it must be set before that call.
		m_eTabType = eTabType.LineFriend;
		m_isClose = false;
		m_FriendUserList = _friendUserList;
		m_GuildUserList = _guildUserList;
		m_LineFriendUserList = _linefriendUserList;

		SetParam( _title );

		// Starts on the LineFriend tab and list; the eTabType argument is only mapped to a member
		// kind in CreateList, so it must match the list passed here.
		TorokkoManager.Instance.StartCoroutine( CreateList( m_LineFriendUserList, eTabType.LineFriend, TextGetter.Get( "Chat_Group_MemberList_LineFriend_None" ) ) );

		// テキストを入れる
		m_BtnOkText.text = TextGetter.Get("Common_Submit");
		m_BtnNoSendText.text = TextGetter.Get("FairyLanthanum_NoSend");
	}

	/// <summary>
	/// パラメータを設定
	/// </summary>
	private void SetParam( string _title )
	{
		m_Title.text = _title;
		TabSet( m_eTabType );
	}

	// ***************************************************************************
	/// <summary>
	/// タブの切り替え
	/// </summary>
	/// <param name="_tabType">Tab type.</param>
	private void TabSet( eTabType _tabType )
	{
		// Only the tab matching _tabType gets the "on" look; its button is made non-interactable
		// so it cannot be clicked again.
		for( int i = 0, tabCount = (int)eTabType.Num; i < tabCount; i++ ) {
			bool isOn = ( _tabType == (eTabType)i );

			m_Tab[i].SetPosY(		isOn ? TAB_TAB_POSY_ON : TAB_TAB_POSY_OFF );

			m_TabFrames[i].SetSprite(		isOn ? TAB_FRAME_ON : TAB_FRAME_OFF, false );
			m_TabFrames[i].GetRectTransform().SetHeight(	isOn ? TAB_FRAME_HEIGHT_ON : TAB_FRAME_HEIGHT_OFF );
			m_TabBgs[i].SetSprite(			isOn ? TAB_BG_ON : TAB_BG_OFF, false );
			m_TabBgs[i].GetRectTransform().SetHeight(		isOn ? TAB_BG_HEIGHT_ON : TAB_BG_HEIGHT_OFF );
			m_TabBtns[i].interactable 					= !isOn;

			List<Image> imageList = m_TabColorChangeObjects[i].m_ColorObjectList;
			for( int index = 0; index < imageList.Count; index++ )
			{
				imageList[index].color = isOn ? UtilColor.White : UtilColor.GrayAlpha255;
			}
		}
	}

	/// <summary>
	/// リストの切り替え
	/// </summary>
	/// <param name="_tabType">Tab type.</param>
	private void ChangeList( eTabType _tabType )
	{
		// Each case pairs a tab with its own list and empty-list text key; Num matches no case and
		// does nothing.
		switch( _tabType ) {
		case eTabType.Friend:// フレンド
			TorokkoManager.Instance.StartCoroutine( CreateList( m_FriendUserList, _tabType, TextGetter.Get( "Chat_Group_MemberList_Friend_None" ) ) );
			break;
		case eTabType.Guild: // ギルドリスト
			TorokkoManager.Instance.StartCoroutine( CreateList( m_GuildUserList, _tabType, TextGetter.Get( "Chat_Group_MemberList_Guild_None" ) ) );
			break;
		case eTabType.LineFriend: // ラインリスト
			TorokkoManager.Instance.StartCoroutine( CreateList( m_LineFriendUserList, _tabType, TextGetter.Get( "Chat_Group_MemberList_LineFriend_None" ) ) );
			break;
		}
	}

	/// <summary>
	/// リストの生成
	/// </summary>
	private IEnumerator CreateList( List<FairyLanthanumUserData> _userList, eTabType _tabType, string _noneText )
	{
		// Because the coroutine runs on TorokkoManager, it keeps running while this popup is
		// inactive, so it waits one frame at a time until the popup is active and quits if closing
		// has begun.
		while(!gameObject.activeInHierarchy)  {
			if (m_isClose) { yield break; }
			yield return null;
		}

		// Stays None only when no case matches, which means Num.
		eMemberKind kind = eMemberKind.None;

		switch( _tabType ) {
		case eTabType.Friend:// フレンド
			kind = eMemberKind.Friend;
			break;
		case eTabType.Guild: // ギルドリスト
			kind = eMemberKind.Guild;
			break;
		case eTabType.LineFriend: // ラインリスト
			kind = eMemberKind.LineFriend;
			break;
		}

		// Hands the list its row-tap and row-active callbacks; the list calls back into this popup
		// for both.
		m_ListParts.Initialize( _userList, kind, OnTapItemCallback, null, CallbackActiveCheck, _noneText );
	}

	// ***************************************************************************
	#region [GUI Event]
	/// <summary>
	/// タブクリック
	/// </summary>
	public void OnClickFriendTab()
	{
		// The selected id is not cleared here, so a user picked on one tab stays selected after
		// switching tabs.
		m_eTabType = eTabType.Friend;
		TabSet( m_eTabType );
		ChangeList( m_eTabType );
	}
	public void OnClickGuildTab()
	{
		m_eTabType = eTabType.Guild;
		TabSet( m_eTabType );
		ChangeList( m_eTabType );
	}
	public void OnClickLineFriendTab()
	{
		m_eTabType = eTabType.LineFriend;
		TabSet( m_eTabType );
		ChangeList( m_eTabType );
	}

	/// <summary>
	/// OKボタンクリックイベント
	/// </summary>
	public void OnClickOk()
	{
		// m_SelectUserId is unsigned, so this is true only for 0, meaning nothing was tapped.
		if( m_SelectUserId <= 0 ) {
			MenuManager.Instance.OpenAlert( TextGetter.Get( "FairyLanthanum_Title" ), TextGetter.Get( "FairyLanthanum_SelectUser_None" ),
				TextGetter.Get( "Popup_Ok" ), ( AlertDialog alert, AlertDialog.eButton which ) => { alert.Dismiss(); },
				null );
			return;
		}

		// 最終確認
		FairyLanthanumUserData selectData = null;
		// Searches friends, then guild, then line friends; the first match wins, so an id present
		// in several lists resolves to the friend entry.
		for( int i = 0; i < m_FriendUserList.Count; i++ ) {
			if( m_FriendUserList[i].userId == m_SelectUserId ) {
				selectData = m_FriendUserList[i];
				break;
			}
		}
		if(selectData == null) {
			for( int i = 0; i < m_GuildUserList.Count; i++ ) {
				if( m_GuildUserList[i].userId == m_SelectUserId ) {
					selectData = m_GuildUserList[i];
					break;
				}
			}
		}
		if( selectData == null ) {
			for( int i = 0; i < m_LineFriendUserList.Count; i++ ) {
				if( m_LineFriendUserList[i].userId == m_SelectUserId ) {
					selectData = m_LineFriendUserList[i];
					break;
				}
			}
		}

		// Reached when the stored id is in none of the three lists.
		if( selectData == null ) {
			MenuManager.Instance.OpenAlert( TextGetter.Get( "FairyLanthanum_Title" ), TextGetter.Get( "FairyLanthanum_SelectUser_None" ),
				TextGetter.Get( "Popup_Ok" ), ( AlertDialog alert, AlertDialog.eButton which ) => { alert.Dismiss(); },
				null );
			return;
		}



		// Yes dismisses the dialog and then sends the request; No only dismisses it.
		MenuManager.Instance.OpenAlert( TextGetter.Get( "FairyLanthanum_Title" ), string.Format(TextGetter.Get( "FairyLanthanum_SelectUser_Send" ), selectData.userName), 
			TextGetter.Get( "Popup_Yes" ), ( AlertDialog alert, AlertDialog.eButton which ) => { alert.Dismiss(); 
				SendRareTreasureRegist( selectData );
		},
			TextGetter.Get( "Popup_No" ), ( AlertDialog alert, AlertDialog.eButton which ) => { alert.Dismiss(); },
			null, null );
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void OnClickClose()
	{
		base.OnClickClose();
	}
	#endregion [GUI Event]

	// ***************************************************************************
	private void OnTapItemCallback( object param )
	{
		FairyLanthanumListItem _param = param as FairyLanthanumListItem;

		// The list is then refreshed so its rows are redrawn against the new id.
		m_SelectUserId = _param.GetUserId();
		m_ListParts.ListRefresh();
	}

	public bool CallbackActiveCheck( ulong _userUnitId )
	{
		// True only for the row whose id equals the current selection; with nothing selected, only
		// an id of 0 would match.
		return m_SelectUserId == _userUnitId ? true : false;
	}

	// ***************************************************************************
	#region [Network]
	private void SendRareTreasureRegist( FairyLanthanumUserData _data )
	{
		// The tap guard blocks input while the request runs; both the success and the error
		// handler close it.
		MenuManager.OpenTapGuard( 0.5f, false, null );

		NetworkAPI_RareTreasureRegist api = new NetworkAPI_RareTreasureRegist();
		api.Run( _data, OnSuccessRareTreasureRegist, OnErrorRareTreasureRegist );
	}

	private void OnSuccessRareTreasureRegist( NetworkAPI_Base _api )
	{
		NetworkAPI_RareTreasureRegist api = ( NetworkAPI_RareTreasureRegist )_api;

		MenuManager.CloseTapGuard();

		// Stays true unless the OK button closed the alert; the close callback then dismisses the
		// popup itself, so the popup is dismissed once either way.
		bool isBackKey = true;
		MenuManager.Instance.OpenAlert( TextGetter.Get( "FairyLanthanum_Title" ), string.Format( TextGetter.Get( "FairyLanthanum_SelectUser_Send_Success" ), api.GetUserName() ),
			TextGetter.Get( "Popup_Ok" ), ( AlertDialog alert, AlertDialog.eButton which ) => { isBackKey = false; alert.Dismiss(); Dismiss(); },
			( Dialog d ) => {
				if(isBackKey){
					Dismiss();
				}
			} );
	}

	private void OnErrorRareTreasureRegist( NetworkAPI_Base _api )
	{
		MenuManager.CloseTapGuard();
		// Shows the response message from the API; the popup stays open, so the player can choose
		// again.
		MenuManager.Instance.OpenAlert( TextGetter.Get( "Popup_Head_Error" ), _api.GetResCodeMsg(),
			TextGetter.Get( "Popup_Ok" ), ( AlertDialog alert, AlertDialog.eButton which ) => { alert.Dismiss(); },
			null );
	}
	#endregion [Network]
}
