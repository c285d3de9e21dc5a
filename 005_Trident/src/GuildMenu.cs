/*
 * Guild main screen. At start, a pending bingo result shows its popup first, and guild info loads
 * only after it closes; otherwise guild info loads at once. Guild info comes either from a cached
 * PlayerManager result (when a transfer flag is 1) or from the server. It fills the header, chat,
 * member list and request badge, then enables polling. OnUpdate then fetches the login-member list
 * every 10 seconds, one request at a time. That list orders the member component, and it forces a
 * guild info reload when it names an unknown user or the server asks for one. Errors open alerts
 * that may leave the screen or clear guild chat.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GuildMenu : TorokkoBaseMenu {
	/// <summary>
	/// Read from scene transfer data under GuildMenuStartType after each guild info load;
	/// OpenGuildSearch opens the search view.
	/// </summary>
	public enum eGuildMenuStartType {
		NormalGuildMenu = 0,
		OpenGuildSearch = 1
	}

	/// <summary>
	/// Seconds between login-member polls in OnUpdate.
	/// </summary>
	const float CONST_LOGIN_MEMBER_API_INTERVAL = 10.0f;

	private List<GuildMemberData>	mGuildMemberList = new List<GuildMemberData>();
	private GuildData mGuildData;
	/// <summary>
	/// Pending count shown on the badge. It is only overwritten when a guild info response contains
	/// requestCount.
	/// </summary>
	private int m_RequestCount = 0;
	[SerializeField] private GuildChatMemberListComponent m_GuildChatMemberListComp;
	[SerializeField] private Text m_TxtGuildName = null;
	[SerializeField] private IconComponent m_GuildIcon = null;
	[SerializeField] private GuildRankIconComponent m_GuildRankIcon = null;
	[SerializeField] private Text m_TxtGuildMemberCount = null;
	[SerializeField] private GameObject m_ObjRequestBadge = null;
	[SerializeField] private Text m_TxtRequestBadge = null;

	private IconResource m_IconRes = null;
	private IconResource m_GuildIconResource = null;
	/// <summary>
	/// True while a login-member poll is outstanding. Only OnSuccessLoginMemberList clears it, and
	/// OnUpdate starts no poll while it is set.
	/// </summary>
	private bool	m_IsConnecting = false;
	/// <summary>
	/// Gates polling. MemberIconSet sets it true; a kick-out or leaving the guild sets it false.
	/// </summary>
	private bool	IsAbleToConnect = false;
	/// <summary>
	/// Countdown to the next poll, not elapsed time. Zero makes the next allowed OnUpdate poll at
	/// once.
	/// </summary>
	private float m_ElapsedTimeSinceLastGet = 0.0f;
	/// <summary>
	/// Open guild info popup, or null. Each guild info load pushes fresh data into it.
	/// </summary>
	private GuildViewStateMenu m_GuildInfoView = null;
	private List<ulong>		m_LoginUserList = new List<ulong>();
	private List<GuildSortMemberData> m_SortUserList = new List<GuildSortMemberData>();
	/// <summary>
	/// When true at bingo-result close, the guild info load is skipped. That close resets it to
	/// false, but only when the token has not expired.
	/// </summary>
	public static bool IsResultBingoError = false;
	/// <summary>
	/// Selects Initialize for the first member-list build and ListRefresh for later ones.
	/// </summary>
	private bool		m_IsMemberListInit = false;

	[SerializeField] private GuildChatMenu m_GuildChatMenu = null;

	[SerializeField] private Animator m_HeaderAnimator = null;
	[SerializeField] private Animator m_FooterAnimator = null;

	public override bool IsAutoFadeOut {
		get {
			return false;
		}
	}

	public override void OnAwake() {
	}

	public override void OnStart() {
		OnInit();
	}

	/// <summary>
	/// With a 10 s interval at 60 fps, about 600 frames pass between polls. A poll that never
	/// succeeds leaves m_IsConnecting set.
	/// </summary>
	public override void OnUpdate() {
		if (!IsAbleToConnect) {
			return;
		}

		m_ElapsedTimeSinceLastGet -= Time.deltaTime;

		if (m_IsConnecting == false) {
			if (m_ElapsedTimeSinceLastGet <= 0.0f) {
				m_IsConnecting = true;
				m_ElapsedTimeSinceLastGet = CONST_LOGIN_MEMBER_API_INTERVAL;
				OnLoginMemberListApi();
			}
		}
	}

	public void OnFadeOutStart() {
	}

	public void OnFadeOutComplete() {
	}

	private void OnInit() {
		// The bingo popup's close callback runs the guild info load, so nothing below the popup is
		// filled until it closes.
		if (PlayerManager.IsGuildBingoResult) {
			MenuManager.OpenPopup<GuildBingoView>
			(
				(view) => { view.Initialize(true); },
				UnityEngine.Vector3.zero,
				0.85f,
				MenuManager.eAnimType.Anim,
				(popup)=>
				{
					//バトル終了時にフラグを落とす
					PlayerManager.SetDisableGuildBingoResultFlag();

					// An expired token skips both the load and the flag reset.
					if(!SingletonMonoBehaviour<PlayerManager>.Instance.CheckTokenExpired())
					{
						if( !IsResultBingoError )
						{
							//ポップアップを閉じた時のみ下の情報更新処理を走らせる
							ConnectGuildInfoApi();
						}
						IsResultBingoError = false;
					}
				},
				(obj) =>
				{
					// Closes a still-open fade, but only after chat reports IsFadeCreateChat.
					if( MenuManager.FadeIsOpen() )
					{
						StartCoroutine( CloseFadeWait() );
					}
				}
			);
		}
		else
		{
			ConnectGuildInfoApi();
		}
	}

	/// <summary>
	/// Releases the icon resources loaded for this menu.
	/// </summary>
	void OnDestroy() {
		if (m_IconRes != null) {
			m_IconRes.Release();
			m_IconRes = null;
		}
		if (m_GuildIconResource != null) {
			m_GuildIconResource.Release();
		}
	}

	private void MenuStartType() {
		//GuildMenuの始まり方を指定する
		object obj = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData( "GuildMenuStartType", true );
		// Any other value, or no transfer data, leaves the menu as is.
		if( obj != null ) {
			eGuildMenuStartType	startType = (eGuildMenuStartType)obj;

			if( startType == eGuildMenuStartType.OpenGuildSearch ) {
				OpenGuildSearchView();
			}
			else {
			}
		}
		else {
		}
	}

	private IEnumerator CloseFadeWait() {
		// Waits frame by frame with no time limit, so the fade stays until chat sets
		// IsFadeCreateChat.
		while (!m_GuildChatMenu.IsFadeCreateChat)
		{
			yield return null;
		}
		CloseFade();
	}

	/// <summary>
	/// リクエスト数を表示
	/// </summary>
	private void SetRequestBadge() {
		// A count of zero or less hides the badge; 3 shows "3".
		if ( m_RequestCount > 0 ) {
			m_TxtRequestBadge.text = m_RequestCount.ToString();
			m_ObjRequestBadge.SetActive( true );
		}
		else {
			m_ObjRequestBadge.SetActive( false );
		}
	}

	//トークンで取得したデータからアイコンを判定してくれる関数
	private void MemberIconSet()
	{
		List<GuildMemberData> memberDataList = new List<GuildMemberData>();
		for(int count01 = 0;count01 < m_LoginUserList.Count;count01 ++)
		{
			for(int count02 = 0;count02 < mGuildMemberList.Count;count02 ++)
			{
				if(m_LoginUserList[count01] == mGuildMemberList[count02].userId)
				{
					memberDataList.Add(mGuildMemberList[count02]);
					break;
				}
			}
		}

		// The component receives members in m_SortUserList order.
		List<GuildMemberData> sortList = GetSortGuildMemberList();
		if (m_IsMemberListInit == false)
		{
			m_GuildChatMemberListComp.Initialize( sortList, m_SortUserList, null );
			m_IsMemberListInit = true;
		}
		else
		{
			m_GuildChatMemberListComp.ListRefresh(sortList, m_SortUserList);
		}

		// Polling can only start after the member list has been shown once.
		IsAbleToConnect = true;
	}

	//定期通信で取得したデータからIcon表示・非表示を決めてくれる関数
	private void MemberIconEnable()
	{
		List<GuildMemberData> memberDataList = new List<GuildMemberData>();
		for(int count01 = 0;count01 < m_LoginUserList.Count;count01 ++)
		{
			// Each logged-in id must match a member record.
			bool isUpdate = false;
			for(int count02 = 0;count02 < mGuildMemberList.Count;count02 ++)
			{
				if( m_LoginUserList[count01] == mGuildMemberList[count02].userId)
				{
					isUpdate = true;
					memberDataList.Add(mGuildMemberList[count02]);
					break;
				}
			}
			// An unmatched id means the member list is stale, so guild info reloads without a tap
			// guard and this refresh is dropped. For example, login ids [5, 9] with members {5}
			// trigger a reload at 9.
			if (!isUpdate)
			{
				ConnectGuildInfoApi(false);
				return;
			}
		}
		List<GuildMemberData> sortList = GetSortGuildMemberList();
		m_GuildChatMemberListComp.ListRefresh(sortList, m_SortUserList);
	}

	/// <summary>
	/// Keeps m_SortUserList order and drops ids with no member record. Sort ids [7, 3, 8] with
	/// members {3, 7} give [7, 3].
	/// </summary>
	private List<GuildMemberData> GetSortGuildMemberList() {
		List<GuildMemberData> memberDataList = new List<GuildMemberData>();
		for(int count01 = 0;count01 < m_SortUserList.Count;count01 ++)
		{
			for(int count02 = 0;count02 < mGuildMemberList.Count;count02 ++)
			{
				if(m_SortUserList[count01].userId == mGuildMemberList[count02].userId)
				{
					memberDataList.Add(mGuildMemberList[count02]);
					break;
				}
			}
		}
		return memberDataList;
	}

	private void SetGuildTopInfoUpdate()
	{
		m_TxtGuildName.text = mGuildData.GuildName;
		SetGuildIcon();
	}

	/// <summary>
	/// ログインメンバー一覧API呼び出し
	/// </summary>
	private void OnLoginMemberListApi()
	{
		// A transfer value of 1 reuses PlayerManager's cached login-member result instead of
		// calling the server.
		bool isPreInfo = false;
		var preObj = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData( KeyConst.KEY_PRE_GUILD_LOGIN_MEMBER, true );
		if( preObj != null ) {
			isPreInfo = ( (int)preObj == 1 );
		}

		if( isPreInfo == true ) {
			OnSuccessLoginMemberList( SingletonMonoBehaviour<PlayerManager>.Instance.PreGuildLoginMemberApiResult );
		} else {
			NetworkAPI_GuildLoginMemberList api = new NetworkAPI_GuildLoginMemberList();
			api.Run(mGuildData.GuildId, (_baseApi) => OnSuccessLoginMemberList(_baseApi), (_baseApi) => OnErroLoginMemberList(_baseApi));
		}
	}

	/// <summary>
	/// ギルド情報API呼び出し
	/// </summary>
	private void ConnectGuildInfoApi(bool _isTapGuard = true) {
		// Polling-driven reloads pass false, so background refreshes do not block taps.
		if (_isTapGuard)
		{
			MenuManager.OpenTapGuard(0.5f);
		}

		bool isPreInfo = false;
		// Same cache rule as the login list: a value of 1 replays PreGuildMenuApiResult through
		// the success path.
		var preObj = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData( KeyConst.KEY_PRE_GUILD, true );
		if( preObj != null ) {
			isPreInfo = ( (int)preObj == 1 );
		}

		if( isPreInfo == true ) {
			OnSuccessGuildInfo(SingletonMonoBehaviour<PlayerManager>.Instance.PreGuildMenuApiResult);
		} else {
			var api = new NetworkAPI_GuildInfo();
			api.Run(_baseApi => OnSuccessGuildInfo(_baseApi), _baseApi => OnErrorGuildInfo(_baseApi));
		}
	}

	/// <summary>
	/// ギルドログインメンバーAPI成功時
	/// </summary>
	/// <param name="_baseApi">Base API.</param>
	private void OnSuccessLoginMemberList( NetworkAPI_Base _baseApi ) {
		//preInfoのためにデータ保持
		SingletonMonoBehaviour<PlayerManager>.Instance.SetPreGuildLoginMemberApiResult( _baseApi );

		NetworkAPI_GuildLoginMemberList api = _baseApi as NetworkAPI_GuildLoginMemberList;
		// Both lists are replaced as a whole on each poll.
		m_LoginUserList = api.GetLoginMemberList();
		m_SortUserList = api.GetSortMemberList();

		// IsReload asks for a full guild info reload. Otherwise only the member list's order and
		// visibility are refreshed.
		if (api.IsReload) {
			ConnectGuildInfoApi( false );
		} else {
			MemberIconEnable();
		}
		m_IsConnecting = false;
	}

	private void OnErroLoginMemberList(NetworkAPI_Base _baseApi)
	{
		// Errors are ignored while polling is off. Only a kick-out is handled: it stops polling
		// and shows an alert. Closing the alert goes to the popup's URL when one is given,
		// otherwise goes back, and clears guild chat in both cases.
		if (IsAbleToConnect)
		{
			var popupData = _baseApi.GetPopupData();
			if ((_baseApi.GetResCode() == (int)ResponseData.eApiResponseCode.GuildKickout))
			{
				IsAbleToConnect = false;
				SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), popupData.message, popupData.leftBtnName,
					(AlertDialog alert, AlertDialog.eButton which) =>
					{
						alert.Dismiss();
					},
					(d) =>
					{
						if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
						{
							SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
						}
						else
						{
							SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack(isHidden: true);
						}
						ClearGuildChat();
					}
				);
			}
		}	
	}


	/// <summary>
	/// ギルド情報API成功時
	/// </summary>
	/// <param name="api">API.</param>
	private void OnSuccessGuildInfo(NetworkAPI_Base api) {
		// Also serves replayed cached results, so closing the guard and fade must not depend on a
		// real request.
		MenuManager.CloseTapGuard();

		if ( MenuManager.FadeIsOpen() )
		{
			StartCoroutine( CloseFadeWait() );
		}

		//preInfoのためにデータ保持
		SingletonMonoBehaviour<PlayerManager>.Instance.SetPreGuildMenuApiResult(api);
		var dicResult = api.responce.GetResult();
		// guildData is read twice: once into mGuildData and once to update the player's guild id.
		mGuildData = new GuildData(DataGetter.GetDictData<Dictionary<string, object>>(dicResult, "guildData", false));
		SingletonMonoBehaviour<PlayerManager>.Instance.SetGuildId( DataGetter.GetDictData<Dictionary<string, object>>(dicResult, "guildData", false));

		// Without requestCount, the previous badge count is kept.
		if (dicResult.ContainsKey("requestCount")) {
			m_RequestCount = DataGetter.GetDictDataIntZ(dicResult, "requestCount");
		}

		List<object> memberList = DataGetter.GetDictData<List<object>>(dicResult, "guildMemberList", false);
		// Rebuilt from scratch. Each entry must be a string-keyed dictionary, or the foreach cast
		// throws.
		mGuildMemberList.Clear();
		foreach (Dictionary<string, object> data in memberList)
		{
			var guildMemberData = new GuildMemberData(data);
			mGuildMemberList.Add(guildMemberData);
		}
		// Zeroing the countdown makes the first poll start on the next OnUpdate after
		// MemberIconSet enables polling.
		m_ElapsedTimeSinceLastGet = 0.0f;

		m_TxtGuildName.text = mGuildData.GuildName;
		// The icon resource is created once, with SetGuildIcon also registered as its load
		// callback.
		if (m_GuildIconResource == null) {
			m_GuildIconResource = new IconResource( eAssetType.GuildIcon, SingletonMonoBehaviour<TorokkoManager>.Instance, SetGuildIcon, null, gameObject );
		}
		if (m_GuildIconResource != null) {
			SetGuildIcon();
		}
		m_GuildRankIcon.Initialize( (int)mGuildData.ClassKind, mGuildData.Ranking );
		// With 12 members and a maximum of 30, the localized format gets 12 and 30 for its two
		// placeholders.
		m_TxtGuildMemberCount.text = string.Format( TextGetter.Get( "Guild_Menu_MemberCount" ), mGuildMemberList.Count, TorokkoConst.CONST_GUILDMEMBER_MAX_COUNT );

		// Order matters. Chat is set up first, MemberIconSet builds the list and enables polling,
		// and then a requested start type may open the search view.
		InitChat();
		MemberIconSet();
		MenuStartType();
		SetRequestBadge();

		if( m_GuildInfoView != null ) {
			m_GuildInfoView.SetParamUpdate( mGuildData, mGuildMemberList, m_RequestCount );
		}
	}

	private void OnErrorCallback(NetworkAPI_Base _baseApi) {
		// Alerts with the server's popup text and only navigates when the popup carries a URL.
		var popupData = _baseApi.GetPopupData();
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), popupData.message, popupData.leftBtnName,
			(AlertDialog alert, AlertDialog.eButton which) =>
			{
				alert.Dismiss();
			},
			(d) =>
			{
				if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
				}
			}
		);
	}

	/// <summary>
	/// ギルド情報API失敗時
	/// </summary>
	/// <param name="api">API.</param>
	private void OnErrorGuildInfo(NetworkAPI_Base api) {
		var popupData = api.GetPopupData();
		MenuManager.CloseTapGuard();
		// A server error returns to the pre-main menu. NoneGuildJoin opens guild search with a
		// fade close. Any other code shows the server's popup, then follows its URL or clears
		// guild chat and goes back.
		if (api.GetResCode() == (int)ResponseData.eApiResponseCode.ServerError){
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), TextGetter.Get("Popup_Ok"),
				(AlertDialog alert, AlertDialog.eButton which) =>
				{
					alert.Dismiss();
				},
				(d) =>
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionPreMainMenuBack();
				}
			);
		} else if (api.GetResCode() == (int)ResponseData.eApiResponseCode.NoneGuildJoin){
			OpenGuildSearchView(
				() =>
				{
					// On search close, the header and footer animations play with false. A true
					// GuildInfoInit transfer value then reloads guild info and returns true;
					// otherwise the menu goes back and returns false.
					if (m_HeaderAnimator != null)
					{
						TorokkoUtil.PlayAnimator(m_HeaderAnimator, false, 0.2f, null, null);
					}
					if (m_FooterAnimator != null)
					{
						TorokkoUtil.PlayAnimator(m_FooterAnimator, false, 0.2f, null, null);
					}
					var initObj = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData( "GuildInfoInit", true );
					if (initObj != null && (bool)initObj)
					{
						ConnectGuildInfoApi();
						return true;
					}
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack(isHidden: true);
					return false;
				},
				true
			);
		} else {
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), popupData.message, popupData.leftBtnName,
				(AlertDialog alert, AlertDialog.eButton which) =>
				{
					alert.Dismiss();
				},
				(d) =>
				{
					if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
					{
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
					}
					else
					{
						ClearGuildChat();
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack(isHidden: true);
					}
				}
			);
		}
	}

	/// <summary>
	/// ギルド再考調査画面を開く
	/// </summary>
	/// <param name="_closeCallback">Close callback.</param>
	private void OpenGuildSearchView(System.Func<bool> _closeCallback = null, bool _isOpenFade = false) {
		// The search view is told whether guild data has loaded. The last callback closes a
		// still-open fade only when _isOpenFade is true.
		MenuManager.OpenPopup<GuildSearchView>(
			( v ) => { v.Initialize( _closeCallback, ( mGuildData != null ) ); },
			Vector3.zero,
			0.85f,
			MenuManager.eAnimType.FadeOnly,
			(obj)=>{},
			(d)=>
			{
				if( _isOpenFade && MenuManager.FadeIsOpen() ) 
				{
					StartCoroutine( CloseFadeWait() );
				}
			}
		);
	}

	/// <summary>
	/// ギルド情報画面閉じるcallback
	/// </summary>
	/// <param name="_guildData">Guild data.</param>
	/// <param name="_memberList">Member list.</param>
	/// <param name="_requestCount">Request count.</param>
	private void OnGuildInfoCloseCallback( GuildData _guildData, List<GuildMemberData> _memberList, int _requestCount ) {
		// Adopts the popup's lists as given rather than copying them. MemberIconEnable may then
		// reload guild info if a logged-in id is no longer a member.
		mGuildData = _guildData;
		mGuildMemberList = _memberList;
		m_RequestCount = _requestCount;
		m_TxtGuildMemberCount.text = string.Format( TextGetter.Get( "Guild_Menu_MemberCount" ), mGuildMemberList.Count, TorokkoConst.CONST_GUILDMEMBER_MAX_COUNT );

		MemberIconEnable();
		SetRequestBadge();
		SetGuildTopInfoUpdate();
	}

	/// <summary>
	/// ギルド脱退・解散後のコールバック
	/// </summary>
	private void OnLeaveCallback() {
		// Stops OnUpdate from starting further polls.
		IsAbleToConnect = false;
	}

	//戻るボタンを押す処理
	public override void OnClickBack()
	{
		// 開いてるスタンプ一覧を閉じる
		if (m_GuildChatMenu.IsStampList || m_GuildChatMenu.IsStampAnimation)
		{
			// Back first closes an open or animating stamp list and stays on this menu.
			m_GuildChatMenu.CloseStampList();
			return;
		}

		base.OnClickBack();
	}

	//ギルド情報ボタンクリック時
	public void OnClickGuildInfo() {
		// Stored so later guild info loads can update the open popup. It is cleared when the popup
		// closes.
		m_GuildInfoView = MenuManager.OpenPopup<GuildViewStateMenu>(
			(view) => { view.Ininitialize( mGuildData, mGuildMemberList, m_RequestCount, OnGuildInfoCloseCallback, OnLeaveCallback ); },
			Vector3.zero,
			0.85f,
			MenuManager.eAnimType.FadeOnly,
				(d) =>
				{
					m_GuildInfoView = null;
				}
		);
	}

	//ギルドビンゴボタンクリック時
	public void OnClickGuildBingo() {
		MenuManager.OpenPopup<GuildBingoView>( ( view ) => { view.Initialize( false ); }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly );
	}

	//ギルド再考調査ボタンクリック時
	public void OnClickGuildSearch() {
		OpenGuildSearchView();
	}

	private UnityUI.AlphaSplitAtlas GetUserAtlas( string _atlasName ) {
		return m_IconRes.LoadAtlas( _atlasName, eAssetType.UserIcon );
	}

	private void SetGuildIcon() {
		// Runs both as the icon resource callback and after each load, so mGuildData must already
		// be set.
		m_GuildIcon.gameObject.SetActive( true );
		string iconUrl	= MasterGuildIcons.GetIconName( mGuildData.IconId );
		string atlasUrl = MasterGuildIcons.GetAtlasName();
		m_GuildIcon.Initialize( iconUrl, atlasUrl, false, m_GuildIconResource.LoadAtlas );
	}

	private void InitChat()
	{
		// When the chat group id is 0, chat is first switched to the guild kind and resent.
		if ( m_GuildChatMenu.CurrentChatGroupId == 0)
		{
			FindChangeGuildChat();
		}
		// Reassigned on each guild info load. A kick-out on send stops polling and clears guild
		// chat.
		m_GuildChatMenu.OnSendFailed = (api) =>
		{
			if (api.GetResCode() == (int)ResponseData.eApiResponseCode.GuildKickout)
			{
				IsAbleToConnect = false;
				ClearGuildChat();
			}
		};
		m_GuildChatMenu.StartInitialize();
	}

	private void FindChangeGuildChat()
	{
		m_GuildChatMenu.SwitchKind( BaseChatMenu.eChatKind.Guild, isResend:true);
		var chat = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
	}

	private void ClearGuildChat() {
		var chat = SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu();
		// Clears only the guild kind of the shared chat menu.
		chat.Clear(BaseChatMenu.eChatKind.Guild);
	}

	/// <summary>
	/// チャットの最後に表示されているユーザーアイコンを更新します.
	/// </summary>
	/// <param name="chatData"></param>
	private void ShowChatOnMember(ChatData chatData) {
	}
}
