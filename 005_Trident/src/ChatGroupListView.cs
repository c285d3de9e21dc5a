/*
 * Shows the chat groups the player belongs to as a popup list, and opens a small settings menu
 * beside a row for viewing members, inviting, leaving or renaming that group. The host passes in
 * its shared group dictionary, its sorted ID list and a set of callbacks through Initialize, which
 * must run before the popup is shown. OnPostShow fetches the group list from the server. The
 * success handler reconciles the host's data through the add and remove callbacks, re-sorts the
 * IDs and rebuilds the list. The settings menu grows and shrinks with iTween tweens guarded by
 * m_isAnimating, and m_SelectChatGroupListItem holds the row the settings buttons act on.
 * Button-driven requests open a tap guard, and their success and error handlers close it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;



/// <summary>
/// チャットグループリストビュー
/// </summary>
public class ChatGroupListView : BasePopupView
{
	/// <summary>グループ名の最大文字列長</summary>
	private const int CONST_MAX_GROUPNAME_LENGTH = 16;

	/// <summary>設定リスト上表示時のY座標</summary>
	private const float CONST_UP_SETTING_LIST_POS_Y = 146f;
	/// <summary>設定リスト下表示時のY座標</summary>
	private const float CONST_DOWN_SETTING_LIST_POS_Y = -211f;

	/// <summary>設定ラベル</summary>
	[SerializeField]
	private Text[] m_Text = new Text[(int)eBtnImages.Num];

	/// <summary>設定ラベルにアタッチされているアウトライン</summary>
	[SerializeField]
	private CircleOutline[] m_TextOutline = new CircleOutline[(int)eBtnImages.Num];

	/// <summary>設定有効時の枠名</summary>
	private const string SETTINGS_ENABLE_FRAME_NAME = "button_type_23_BG";
	/// <summary>設定無効時の枠名</summary>
	private const string SETTINGS_DISABLE_FRAME_NAME = "button_type_23_BG_off";
	/// <summary>設定ラベルで使用する背景色</summary>
	[SerializeField]
	private AlphaSplitImage[] m_ImgBgs = new AlphaSplitImage[(int)eBtnImages.Num];
	/// <summary>設定有効時の背景名</summary>
	private const string SETTINGS_ENABLE_BG_NAME = "button_type_23_39FFB8";
	/// <summary>設定無効時の背景名</summary>
	private const string SETTINGS_DISABLE_BG_NAME = "button_type_23_C6B6B1";
	/// <summary>設定ラベルで使用するフレーム画像</summary>
	[SerializeField]
	private AlphaSplitImage[] m_ImgFrames = new AlphaSplitImage[(int)eBtnImages.Num];
	/// <summary>設定ラベルで使用するアイコン画像</summary>
	[SerializeField]
	private AlphaSplitImage[] m_ImgIcons = new AlphaSplitImage[(int)eBtnImages.Num];
	/// <summary>設定有効時の招待アイコン名</summary>
	private const string SETTINGS_ENABLE_INVITATATION_ICON_NAME = "chat_btnIcon_in";
	/// <summary>設定無効時の招待アイコン名</summary>
	private const string SETTINGS_DISABLE_INVITATATION_ICON_NAME = "btnIcon_member_off";
	/// <summary>設定有効時の脱退アイコン名</summary>
	private const string SETTINGS_ENABLE_LEAVE_ICON_NAME = "chat_btnIcon_out";
	/// <summary>設定無効時の脱退アイコン名</summary>
	private const string SETTINGS_DISABLE_LEAVE_ICON_NAME = "btnIcon_out_off";
	/// <summary>設定有効時の名前変更アイコン名</summary>
	private const string SETTINGS_ENABLE_NAMECHANGE_ICON_NAME = "chat_btnIcon_rename";
	/// <summary>設定無効時の名前変更アイコン名</summary>
	private const string SETTINGS_DISABLE_NAMECHANGE_ICON_NAME = "btnIcon_rename_off";

	/// <summary>設定UIを使用するか否か</summary>
	private bool IsDetailChatView
	{
		// True only when Initialize received a non-null ChatView; this chooses between the two
		// paths in OnClickGroupBtn and decides whether OnPreClose hands control back to the
		// ChatView.
		get
		{
			return m_ChatView != null;
		}
	}

	/// <summary>
	/// スクリュール可能な矩形領域への参照
	/// </summary>
	[SerializeField]
	private ScrollRect m_ScrollRect = null;
	/// <summary>
	/// チャットグループリストの参照
	/// </summary>
	[SerializeField]
	private ChatGroupListComponent m_ListParts = null;
	/// <summary>　
	/// 設定メニュー本体の参照
	/// </summary>
	[SerializeField]
	private RectTransform m_objSetting = null;
	/// <summary>
	/// 設定メニュールート部の参照
	/// </summary>
	[SerializeField]
	private RectTransform m_objSettingRoot = null;
	/// <summary>
	/// 設定メニュー背景部の参照
	/// </summary>
	[SerializeField]
	private RectTransform m_SettingBg = null;
	/// <summary>
	/// 設定メニューのボタンルート部の参照
	/// </summary>
	[SerializeField]
	private RectTransform m_objSettingBtnRoot = null;
	/// <summary>
	/// 設定メニューのメンバーリストボタンの参照
	/// </summary>
	[SerializeField]
	private Button m_btnInvitation = null;
	/// <summary>
	/// 設定メニューのグループ脱退ボタンの参照
	/// </summary>
	[SerializeField]
	private Button m_btnLeave = null;
	/// <summary>
	/// 設定メニューのグループ名変更ボタンの参照
	/// </summary>
	[SerializeField]
	private Button m_btnNameChange = null;
	/// <summary>
	/// グループ作成回数 表示
	/// </summary>
	[SerializeField]
	private Text m_txtCanCreateGroup;


	/// <summary>
	/// Holds the host's own dictionary object. This view reads it and updates existing entries in
	/// place, but new keys are added and stale keys removed only through m_AddChatIdDataKeyList and
	/// m_RemoveChatIdDataKeyList.
	/// </summary>
	private Dictionary<ulong, BaseChatMenu.ChatIdData> m_ChatDataDic = null;
	/// <summary>
	/// Replaced by the host's list in Initialize; OnChatGroupListSuccessCallback clears and refills
	/// that same object, so the host sees the new order without any reassignment.
	/// </summary>
	private List<ulong> SortChatIdList = new List<ulong>();
	/// <summary>
	/// Group the chat is currently on; set to 0 whenever that group is no longer in the dictionary.
	/// </summary>
	private ulong m_ulCurrentChatGroupId = 0;
	/// <summary>
	/// Not used for any decision here; it is only forwarded to ChatView.Refresh.
	/// </summary>
	private bool m_isCurrentAbleToConnect = false;
	private ChatView m_ChatView;
	/// <summary>
	/// Set from the start of a settings-menu scale tween until its iTween completion callback;
	/// while it is set, both OpenSettingView and CloseSettingView return at once, so taps during
	/// the tween are ignored.
	/// </summary>
	private bool m_isAnimating = false;
	/// <summary>
	/// Row the open settings menu acts on. It is set after the open tween starts and cleared as
	/// soon as closing starts, and every settings button handler does nothing while it is null.
	/// </summary>
	private ChatGroupListItem m_SelectChatGroupListItem = null;

	// チャットデータ追加コールバック
	private System.Action<ulong, BaseChatMenu.ChatIdData> m_AddChatIdDataKeyList = null;
	// チャットデータ削除コールバック
	private System.Action<ulong> m_RemoveChatIdDataKeyList = null;
	// チャットメニュー切り替えコールバック
	private System.Action<ulong> m_SwitchChatMenuCallback = null;
	// チャットグループ脱退コールバック
	private System.Action<ulong, bool> m_ChatGroupLeaveCallback = null;
	// チャットグループ変更コールバック
	private System.Action<ulong, string> m_ChatGroupNameChangeCallback = null;
	// メッセージ送信コールバック
	private System.Action<string, bool, System.Action<NetworkAPI_Base>, System.Action<NetworkAPI_Base>> m_SendMessageCallback = null;
	// スタンプ送信コールバック
	private System.Action<int> m_SendStampCallback = null;
	//  接続通知コールバック
	private System.Action<bool> m_SetConnectCallback = null;
	// 接続確認コールバック
	private System.Func<bool> m_IsOtherNewChatCallback = null;
	// データ追加予約確認
	private System.Func<bool> m_IsReservedAddChatDataCallback = null;
	// チャットグループ更新後コールバック
	private System.Action m_GroupListUpdateAfterCallback = null;
	// ビュー遷移コールバック
	private System.Action<BasePopupView, BasePopupView> m_ChangeChatCallback = null;

	/// <summary>グループ作成可能回数</summary>
	private int m_CanCreateGroupCount = 0;


	//ヘルプID
	public override int HelpId { get { return (int)HelpManager.eHelpType.CHAT_GROUP_LIST; } }

	/// <summary>
	/// Only stores references, so the dictionary and list stay shared with the caller. It must run
	/// before the view is shown, because the group-list request started in OnPostShow and its
	/// handlers use these fields and callbacks.
	/// </summary>
	public void Initialize(ChatView _chatView,
						   Dictionary<ulong, BaseChatMenu.ChatIdData> _dataDic,
						   List<ulong> _sortChatIdList,
						   ulong _currentChatId,
						   bool _currentAbleToConnect,
						   // チャットデータ追加コールバック
						   System.Action<ulong, BaseChatMenu.ChatIdData> _addChatIdDataKeyList,
						   // チャットデータ削除コールバック
						   System.Action<ulong> _removeChatIdDataKeyList,
						   // 接続確認コールバック
						   System.Func<bool> _isOtherNewChatCallback,
						   // データ追加予約確認コールバック
						   System.Func<bool> _isReservedAddChatDataCallback,
						   // チャットメニュー切り替えコールバック
						   System.Action<ulong> _switchChatMenu,
						   // チャットグループ脱退コールバック
						   System.Action<ulong, bool> _chatGroupLeaveCallback,
						   // チャットグループ変更コールバック
						   System.Action<ulong, string> _chatGroupNameChangeCallback,
						   // メッセージ通信コールバック
						   System.Action<string, bool,System.Action<NetworkAPI_Base> , System.Action<NetworkAPI_Base>> _sendMessageCallback,
						   // スタンプ送信コールバック
						   System.Action<int> _sendStampCallback,
						   // 接続通知コールバック
						   System.Action<bool> _setConnectCallback,
						   // グループ変更後コールバック
						   System.Action _groupListUpdateAfterCallback,
						   // ビュー遷移コールバック
						   System.Action<BasePopupView, BasePopupView> _changeCallback)
	{
		m_ChatView = _chatView;
		// Starts with the guard cleared so the first OpenSettingView call is accepted.
		m_isAnimating = false;
		
		// 各種データ
		m_ChatDataDic = _dataDic;
		SortChatIdList = _sortChatIdList;
		m_ulCurrentChatGroupId = _currentChatId;
		m_isCurrentAbleToConnect = _currentAbleToConnect;

		// コールバック
		m_AddChatIdDataKeyList = _addChatIdDataKeyList;
		m_RemoveChatIdDataKeyList = _removeChatIdDataKeyList;
		m_SwitchChatMenuCallback = _switchChatMenu;
		m_ChatGroupLeaveCallback = _chatGroupLeaveCallback;
		m_ChatGroupNameChangeCallback = _chatGroupNameChangeCallback;
		m_SendMessageCallback = _sendMessageCallback;
		m_SendStampCallback = _sendStampCallback;
		m_SetConnectCallback = _setConnectCallback;
		m_IsOtherNewChatCallback = _isOtherNewChatCallback;
		m_IsReservedAddChatDataCallback = _isReservedAddChatDataCallback;
		m_GroupListUpdateAfterCallback = _groupListUpdateAfterCallback;
		m_ChangeChatCallback = _changeCallback;
	}

	/// <summary>
	/// Rebuilds the list component from every entry in the shared dictionary, in the dictionary's
	/// enumeration order rather than SortChatIdList order. Row taps go to OnClickGroupBtn and
	/// settings taps go to OnClickSetting.
	/// </summary>
	private void CreateList()
	{
		List<BaseChatMenu.ChatIdData> tmpList = m_ChatDataDic.Values.ToList();
		List<ChatGroupData> groupDataList = new List<ChatGroupData>();
		for( int i=0; i<tmpList.Count; i++ )
		{
			groupDataList.Add( tmpList[i].ChatGroup );
		}

		m_ListParts.Initialize(m_ulCurrentChatGroupId, groupDataList, OnClickGroupBtn, null, OnClickSetting, TextGetter.Get("Chat_Group_List_None"), (int)ADVSettingData.eType.SE_UIPOP2);
	}

	/// <summary>
	/// 設定UIを開く
	/// </summary>
	private void OpenSettingView(ChatGroupListItem item)
	{
		// アニメーション中は処理しない
		if (m_isAnimating == true)
		{
			return;
		}

		// The buttons are enabled only for group kinds at or after PARTY in eKind's declared
		// order. Lower kinds still open the menu, but every button is greyed out and cannot be
		// pressed.
		SetBtnColors(item.GetChatGroupData().kind >= ChatGroupData.eKind.PARTY);	// ボタンの色変え

		// アニメーション開始処理
		m_isAnimating = true;

		// 画像初期化(表示/非表示をまたがると、画像が描画更新されない場合がある)
		m_objSetting.gameObject.SetActive(true);

		// UIの位置初期化
		m_objSettingRoot.SetWorldPosY(item.GetRectTransform().GetWorldPosY());
		// The menu root is placed at the tapped row's world Y, then moved down 45 units.
		m_objSettingRoot.AddPosY(-45f);
		// Starting at 0.01 lets the tween grow the menu to full size. isUp then compares the
		// scroll rect's world Y with the row's bottom edge (centre minus half of height times
		// scale). For example, with the scroll rect at 0 and a row centred at -100 with height 80
		// at scale 1, the bottom is -140 and 0 > -140, so the background is flipped 180° on X and
		// the buttons are placed at 146 instead of -211.
		m_objSettingRoot.SetScale(0.01f);

		// 上側に表示するか
		bool isUp = m_ScrollRect.transform.GetWorldPosY() >
			item.transform.GetWorldPosY() - (item.GetRectTransform().GetHeight() * item.GetRectTransform().lossyScale.y) / 2.0f;

		// 設定メニューの背景
		m_SettingBg.SetRotX(isUp ? 180.0f : 0.0f);

		// ボタンルートの座標
		m_objSettingBtnRoot.SetPosY(isUp ? CONST_UP_SETTING_LIST_POS_Y : CONST_DOWN_SETTING_LIST_POS_Y);

		// Scales the root to 1 in local space over 0.2 s with ease-out. iTween calls
		// OnSettingShowCallback by name on this GameObject when it finishes; that callback is the
		// only thing that clears m_isAnimating after opening, so the method name and this string
		// must match.
		Hashtable param = new Hashtable();
		param.Add("x", 1);
		param.Add("y", 1);
		param.Add("time", 0.2f);
		param.Add("isLocal", true);
		param.Add("oncomplete", "OnSettingShowCallback");
		param.Add("oncompletetarget", this.gameObject);
		param.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(m_objSettingRoot.gameObject, param);

		// Stored only after the tween has started; if the call returned early because of the
		// animation guard, the previous selection stays.
		m_SelectChatGroupListItem = item;
	}

	/// <summary>
	/// 設定UIを閉じる
	/// </summary>
	private void CloseSettingView(float _speed = 0.2f)
	{
		// アニメーション中は処理しない
		if (m_isAnimating == true)
		{
			// Close requests that arrive during any running tween are dropped, not queued.
			return;
		}

		// アニメーション開始処理
		m_isAnimating = true;

		// Forces full size first so the shrink always starts from scale 1.
		m_objSettingRoot.SetScale(1f);

		Hashtable param = new Hashtable();
		param.Add("x", 0.01f);
		param.Add("y", 0.01f);
		param.Add("time", _speed);
		param.Add("isLocal", true);
		// OnSettingCloseCallback is called by name when the shrink ends; it clears the guard and
		// deactivates the menu object.
		param.Add("oncomplete", "OnSettingCloseCallback");
		param.Add("oncompletetarget", this.gameObject);
		param.Add("easetype", iTween.EaseType.easeInCubic);
		iTween.ScaleTo(m_objSettingRoot.gameObject, param);

		// Cleared immediately, so the settings buttons do nothing while the menu is still
		// shrinking.
		m_SelectChatGroupListItem = null;
	}

	/// <summary>
	/// ボタンの色を設定( true : 有効化状態 / false : 無効化状態 )
	/// </summary>
	private void SetBtnColors(bool _isSettin)
	{
		// The loop below indexes all five serialized arrays with eBtnImages values 0 to 2, so each
		// array needs at least three elements in invitation, leave, name-change order.
		m_btnInvitation.interactable	= _isSettin;
		m_btnLeave.interactable			= _isSettin;
		m_btnNameChange.interactable	= _isSettin;

		// ボタンは文字色とアウトラインの色も変更する
		for (int i = 0; i < (int)eBtnImages.Num; i++)
		{
			// 設定ラベルの文字色を変更
			m_Text[i].color = _isSettin ? UtilColor.FontTextColor : UtilColor.FontGray;

			// 設定ラベルのアウトラインの色を変更
			m_TextOutline[i].EffectColor = _isSettin ? UtilColor.FontOutLine : UtilColor.FontGrayOutLine;

			// 設定ラベルのフレーム色を変更
			m_ImgBgs[i].SetSprite(_isSettin ? SETTINGS_ENABLE_BG_NAME : SETTINGS_DISABLE_BG_NAME);

			// 設定ラベルで使用するフレーム画像
			m_ImgFrames[i].SetSprite(_isSettin ? SETTINGS_ENABLE_FRAME_NAME : SETTINGS_DISABLE_FRAME_NAME);


			// 設定ラベルで使用するアイコン画像
			string iconName;
			// Each index maps to its own icon pair; the background and frame sprites are the same
			// for all three buttons.
			switch ( (eBtnImages)i )
			{
			case eBtnImages.InvitationIcon:

				iconName = _isSettin ? SETTINGS_ENABLE_INVITATATION_ICON_NAME : SETTINGS_DISABLE_INVITATATION_ICON_NAME;
				break;
			case eBtnImages.LeaveIcon:

				iconName = _isSettin ? SETTINGS_ENABLE_LEAVE_ICON_NAME : SETTINGS_DISABLE_LEAVE_ICON_NAME;
				break;
			case eBtnImages.NameChangeIcon:

				iconName = _isSettin ? SETTINGS_ENABLE_NAMECHANGE_ICON_NAME : SETTINGS_DISABLE_NAMECHANGE_ICON_NAME;
				break;
			default:

				iconName = SETTINGS_ENABLE_INVITATATION_ICON_NAME;
				break;
			}
			m_ImgIcons[i].SetSprite(iconName);
		}
	}

	//-----------------------------------------------------------------------------------------
	// API接続
	//-----------------------------------------------------------------------------------------

	/// <summary>
	/// チャットを退室する
	/// </summary>
	private void ChatLeaveAPI()
	{
		// Closed by OnChatLeaveSuccessCallback or OnErrorCallback.
		MenuManager.OpenTapGuard();

		NetworkAPI_ChatLeave api = new NetworkAPI_ChatLeave();
		// Sends the selected row's whole ChatGroupData; the success handler reads it back from the
		// API object for the alert text and the host callback.
		api.Run(m_SelectChatGroupListItem.GetChatGroupData(), OnChatLeaveSuccessCallback, OnErrorCallback);
	}

	/// <summary>
	/// チャットの名前を変更する
	/// </summary>
	/// <param name="_name">変更後チャットグループ名</param>
	private void ChatChangeNameAPI(string _name)
	{
		MenuManager.OpenTapGuard();

		NetworkAPI_ChatChangeName api = new NetworkAPI_ChatChangeName();
		// Sends the selected group's ID with the name already cleaned and trimmed in
		// KeyboardCallback.
		api.Run(m_SelectChatGroupListItem.GetChatGroupData().chatGroupId, _name, OnChatChangeNameSuccessCallback, OnErrorCallback);
	}

	/// <summary>
	/// チャットに招待できるユーザー情報一覧を取得する
	/// </summary>
	/// <param name="_chatGroupId">メンバー追加対象のチャットグループ(0だと新規作成用リストを取得)</param>
	private void ChatInviteUserListAPI(ulong _chatGroupId = 0)
	{
		// An ID of 0 comes from OnClickCreateGroup. The success handler reads the ID back from the
		// API object to choose between group creation and adding members.
		MenuManager.OpenTapGuard();

		NetworkAPI_ChatInviteUserList api = new NetworkAPI_ChatInviteUserList();
		api.Run(_chatGroupId, OnChatInviteUserListSuccessCallback, OnErrorCallback);
	}

	/// <summary>
	/// 自分が参加している仲間のチャットグループ一覧を取得する
	/// </summary>
	private void OnAPIChatGroupList()
	{
		// No tap guard is opened here. OnChatGroupCreateCallback opens one before calling, and
		// both result handlers close it.
		NetworkAPI_ChatGroupList api = new NetworkAPI_ChatGroupList();
		api.Run(OnChatGroupListSuccessCallback, OnChatGroupListErrorCallback);
	}

	/// <summary>
	/// 指定チャットグループに参加しているメンバー一覧を取得する
	/// </summary>
	/// <param name="_chatGroupId">対象チャットグループID</param>
	private void OnAPIChatMemberList(ulong _chatGroupId)
	{
		NetworkAPI_ChatMemberList api = new NetworkAPI_ChatMemberList();
		api.Run(_chatGroupId, OnChatMemberListSuccessCallback, OnErrorCallback);
	}

	/// <summary>
	/// Passed to ChatMemberView as its completion action after a group is created, so the list is
	/// fetched again and the new group appears.
	/// </summary>
	private void OnChatGroupCreateCallback()
	{
		MenuManager.OpenTapGuard();
		OnAPIChatGroupList();
	}

	//-----------------------------------------------------------------------------------------
	// クリック
	//-----------------------------------------------------------------------------------------
	private void OnClickGroupBtn(object param)
	{
		//選択情報を取得
		ChatGroupListItem item = param as ChatGroupListItem;

		if (IsDetailChatView)							// チャットビューから開いた時の処理
		{
			// The old ID is kept so ChatView.Refresh receives both the previous and the newly
			// chosen group.
			ulong prevId = m_ulCurrentChatGroupId;

			//現在グループIDを更新
			m_ulCurrentChatGroupId = item.GetChatGroupData().chatGroupId;

			// このビューを閉じる
			MenuManager.ClosePopup<ChatGroupListView>();

			// チャット本体をスライドさせて表示
			m_ChangeChatCallback(this, m_ChatView);

			// チャットデータを更新
			m_ChatView.Refresh(item.GetChatGroupData().chatGroupId, m_ChatDataDic, SortChatIdList, prevId, m_isCurrentAbleToConnect);
		}
		else											// チャットメニューから開いた時の処理
		{
			// チャットメニューのデータを更新する処理
			if (m_SwitchChatMenuCallback != null)
			{
				// Chat-menu path: the host switches to the tapped group, and then this popup
				// dismisses itself.
				m_SwitchChatMenuCallback(item.GetChatGroupData().chatGroupId);
			}

			// このビューを閉じる
			Dismiss();
		}
	}

	/// <summary>
	/// Forwards to OpenSettingView, which ignores the tap while a tween is running.
	/// </summary>
	private void OnClickSetting(object param)
	{
		//選択情報を取得
		ChatGroupListItem item = param as ChatGroupListItem;
		OpenSettingView(item);
	}



	//-----------------------------------------------------------------------------------------
	// コールバック
	//-----------------------------------------------------------------------------------------

	/// <summary>
	/// 設定メニュー表示終了コールバック
	/// </summary>
	private void OnSettingShowCallback()
	{
		// Opening has finished, so the next open or close request is accepted.
		m_isAnimating = false;
	}

	/// <summary>
	/// 設定メニュー閉じる終了コールバック
	/// </summary>
	private void OnSettingCloseCallback()
	{
		// Clearing the guard before deactivating lets a new OpenSettingView start as soon as the
		// shrink ends.
		m_isAnimating = false;

		// 画像初期化(表示/非表示をまたがると、画像が描画更新されない場合がある)
		m_objSetting.gameObject.SetActive(false);
	}

	/// <summary>
	/// 入力完了コールバック
	/// </summary>
	/// <param name="keyboardInfo">コールバック情報</param>
	private void KeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
	{
		// 戻る || 送信
		if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK &&
			keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
		{
			// Only CloseOK and CloseInterruption go on to a rename; any other keyboard state
			// leaves the name unchanged.
			return;
		}

		// 環境依存文字を除外する
		string text = keyboardInfo.text.GetRemoveEnvironmentChar();

		// 先頭と末尾のスペースを除去
		text = TorokkoUtil.GetRemoveSpace(text);

		// 空文字な場合はアラートを出す(空文字は弾くため、環境依存の空白を除外した後に処理)
		if (string.IsNullOrEmpty(text) == true)
		{
			// アラート
			MenuManager.Instance.OpenAlert(TextGetter.Get("Chat_Group_Name_Change_Popup_Title"),
										   TextGetter.Get("Chat_Group_Name_Change_Popup_Error"),
										   TextGetter.Get("Popup_Ok"),
										   (AlertDialog alert, AlertDialog.eButton which) =>
			{
				alert.Dismiss();
			});
			// Environment-dependent characters are removed before trimming, so input made only of
			// those characters or spaces becomes empty and ends here, after the alert, with no
			// request.
			return;
		}

		// API(指定のチャットグループの名前を変更する)
		ChatChangeNameAPI(text);
	}

	/// <summary>
	/// Closes the tap guard and shows a result alert. The host removal, the counter update and the
	/// list rebuild are in the second delegate given to OpenAlert, not in the OK handler.
	/// </summary>
	private void OnChatLeaveSuccessCallback(NetworkAPI_Base _baseApi)
	{
		MenuManager.CloseTapGuard();

		NetworkAPI_ChatLeave api = _baseApi as NetworkAPI_ChatLeave;
		ChatGroupData chatGroupData = api.GetChatGroupData();

		MenuManager.Instance.OpenAlert(TextGetter.Get("Chat_Group_Leave_Popup_Title"),
									   string.Format(TextGetter.Get("Chat_Group_Leave_Popup_SccessMessage"), chatGroupData.name),
									   TextGetter.Get("Popup_Ok"),
									   (AlertDialog alert, AlertDialog.eButton which) =>
		{
			alert.Dismiss();
		}, (Dialog d) =>
		{
			// 母艦のチャットメニューのデータを脱退処理
			if (m_ChatGroupLeaveCallback != null)
			{
				// Passes false as the second argument; CreateList runs after this call, so it
				// reads the dictionary after the host has handled the leave.
				m_ChatGroupLeaveCallback(chatGroupData.chatGroupId, false);
			}

			// 作成可能
			m_CanCreateGroupCount++;
			// Leaving frees one creation slot; for example, a count of 2 becomes 3 and the label
			// shows 3. The menu then closes with a faster 0.05 s tween.
			m_txtCanCreateGroup.text = m_CanCreateGroupCount.ToString();

			// 設定メニューを閉じる
			CloseSettingView(0.05f);

			// リストの再生成
			CreateList();
		});
	}

	/// <summary>
	/// The host is told about the new name first, then the row is renamed in place without
	/// rebuilding the list.
	/// </summary>
	private void OnChatChangeNameSuccessCallback(NetworkAPI_Base _baseApi)
	{
		MenuManager.CloseTapGuard();

		NetworkAPI_ChatChangeName api = _baseApi as NetworkAPI_ChatChangeName;

		// 母艦のチャット名を変更
		if (m_ChatGroupNameChangeCallback != null)
		{
			m_ChatGroupNameChangeCallback(api.GetChangeChatGroupId(), api.GetChangeName());
		}

		// リスト自体を変更する
		m_SelectChatGroupListItem.SetChangeName(api.GetChangeName());
	}

	private void OnChatInviteUserListSuccessCallback(NetworkAPI_Base _baseApi)
	{
		MenuManager.CloseTapGuard();

		NetworkAPI_ChatInviteUserList api = _baseApi as NetworkAPI_ChatInviteUserList;
		ulong chat_group_id = api.GetChatGroupId();

		// An ID of 0 opens the creation view with OnChatGroupCreateCallback as its completion
		// action; any other ID opens the member-adding view.
		ChatMemberView.eMemberViewType type = (chat_group_id == 0) ? ChatMemberView.eMemberViewType.GroupCreate : ChatMemberView.eMemberViewType.InviteAdd;

		ChatMemberView view = MenuManager.OpenPopup<ChatMemberView>((_view) =>
		{
			_view.Initialize(type,
							 api.GetFriendChatGroupList(),
							 api.GetGuildChatGroupList(),
							 api.GetLINEFriendChatGroupList(),
							 null,
							 TextGetter.Get("Chat_Group_MemberList_ChatGroupSelect_Title"),
							 OnChatGroupCreateCallback,
							 m_ChangeChatCallback,
							 chat_group_id);
		});

		// ViewをPushして現在のPopupViewを非表示
		m_ChangeChatCallback(null, view);

		// When creating a group, no row is selected, so the settings menu is left alone.
		if (null != m_SelectChatGroupListItem)
		{
			CloseSettingView();
		}
	}

	/// <summary>
	/// Runs in this order: update the creation count, remove groups missing from the response,
	/// sort, rebuild SortChatIdList while adding or updating entries, notify the host, rebuild the
	/// list, and finally reset the current group if it is gone.
	/// </summary>
	private void OnChatGroupListSuccessCallback(NetworkAPI_Base _baseApi)
	{
		MenuManager.CloseTapGuard();
		NetworkAPI_ChatGroupList api = _baseApi as NetworkAPI_ChatGroupList;


		List<ChatGroupData> newGroupList = api.GetChatGroupList();

		//パーティー作成可能回数を保存
		Dictionary<string, object> dicResult = api.responce.GetResult();
		if (dicResult.ContainsKey("createGroupCount"))
		{
			// Only overwritten when the response carries the key; otherwise the previous count and
			// label stay.
			m_CanCreateGroupCount = dicResult.GetDictDataIntZ("createGroupCount");
			m_txtCanCreateGroup.text = m_CanCreateGroupCount.ToString();
		}

		// 削除チェック
		List<ulong> removeCheckList = m_ChatDataDic.Keys.ToList();
		// The keys were copied with ToList first, so the host's remove callback can change the
		// dictionary while this loop runs. Each key is kept only if some response entry has the
		// same ID.
		for (int i = 0; i < removeCheckList.Count; i++)
		{
			bool isDelete = true;

			for (int j = 0; j < newGroupList.Count; j++)
			{
				// チャットデータが新しく届いたものに入っていればFalseにする
				if (removeCheckList[i] == newGroupList[j].chatGroupId)
				{
					isDelete = false;
					break;
				}
			}

			// 削除対象
			if (isDelete)
			{
				// 母艦側のデータを削除
				if (m_RemoveChatIdDataKeyList != null)
				{
					m_RemoveChatIdDataKeyList(removeCheckList[i]);
				}

				// 無効なIDはクリア
				if (m_ulCurrentChatGroupId == removeCheckList[i])
				{
					// The current group was removed, so the ID falls back to 0.
					m_ulCurrentChatGroupId = 0;
				}
			}
		}

		// ソートする
		if (0 < newGroupList.Count)
		{
			// Sorts by kind ascending, then by group ID ascending. For example, two groups of the
			// same kind with IDs 7 and 3 give 7 - 3 = 4, which is positive, so ID 3 comes first.
			newGroupList.Sort
			(
				// # ソート基準
				//①チャットアイコン
				//②チャットグループid
				(ChatGroupData a, ChatGroupData b) =>
				{
					// ①
					int type = (int)a.kind - (int)b.kind;

					if (type == 0)
					{
						// ②
						return (int)(a.chatGroupId - b.chatGroupId);
					}

					return type;
				}
			);
		}

		//ソートIDリストをクリア
		SortChatIdList.Clear();

		// 更新処理
		for (int i = 0; i < newGroupList.Count; i++)
		{
			// ソートIDリストに追加
			SortChatIdList.Add(newGroupList[i].chatGroupId);

			//初登録者
			if (m_ChatDataDic.ContainsKey(newGroupList[i].chatGroupId) == false)
			{
				// 母艦側のデータを追加
				if (m_AddChatIdDataKeyList != null)
				{
					// A new group gets a fresh ChatIdData through the host; this view does not
					// insert it into the dictionary itself.
					m_AddChatIdDataKeyList(newGroupList[i].chatGroupId, new BaseChatMenu.ChatIdData(newGroupList[i]));
				}
			}
			// 通知取得
			else
			{
				// An existing entry keeps its ChatIdData object and only has its group data
				// replaced.
				m_ChatDataDic[newGroupList[i].chatGroupId].UpdateChatGroupData(newGroupList[i]);
			}
		}

		// チャットグループリスト更新後コールバック
		if (m_GroupListUpdateAfterCallback != null)
		{
			// Runs before CreateList, so anything the host changes here is included in the rebuilt
			// list.
			m_GroupListUpdateAfterCallback();
		}

		// チャットグループリスト(ビュー生成済みの場合の処理)
		if (gameObject != null)
		{
			CreateList();
		}

		// 存在しないIDの場合は0(仲間チャットからの通知)
		if (false == m_ChatDataDic.ContainsKey(m_ulCurrentChatGroupId))
		{
			// Covers both a removed current group and a current ID of 0 that has no dictionary
			// entry; in either case the host is told to switch to 0.
			m_ulCurrentChatGroupId = 0;

			m_SwitchChatMenuCallback(m_ulCurrentChatGroupId);
		}


	}

	private void OnChatMemberListSuccessCallback(NetworkAPI_Base _baseApi)
	{
		MenuManager.CloseTapGuard();

		NetworkAPI_ChatMemberList api = _baseApi as NetworkAPI_ChatMemberList;
		ulong chat_group_id = api.GetChatGroupId();
		// Member viewing always uses GroupMemberFind with only the member list and no completion
		// action.
		ChatMemberView.eMemberViewType type = ChatMemberView.eMemberViewType.GroupMemberFind;

		ChatMemberView view = MenuManager.OpenPopup<ChatMemberView>((_view) =>
		{
			_view.Initialize(type, null, null, null, api.GetChatMemberList(), TextGetter.Get("Chat_Group_MemberList_ChatGroupMember_Title"), null, m_ChangeChatCallback, chat_group_id);
		});

		// ViewをPushして現在のPopupViewを非表示
		m_ChangeChatCallback(null, view);

		if (null != m_SelectChatGroupListItem)
		{
			CloseSettingView();
		}
	}

	/// <summary>
	/// Like OnErrorCallback, but when the alert's second delegate runs it also closes this popup,
	/// so a failed list fetch never leaves a stale list open.
	/// </summary>
	private void OnChatGroupListErrorCallback(NetworkAPI_Base _baseApi)
	{
		PopupData popupData = _baseApi.GetPopupData();

		MenuManager.CloseTapGuard();

		// アラート
		MenuManager.Instance.OpenAPIErrorAlert(_baseApi,
											   (AlertDialog alert, AlertDialog.eButton which) =>
		{
			alert.Dismiss();
		}, (Dialog d) =>
		{
			MenuManager.ClosePopup<ChatGroupListView>();
			//トップに戻る
			if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
			{
				// Only when the error popup data carries a left-button URL does the app move to
				// it.
				SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
			}
		});

	}

	private void OnErrorCallback(NetworkAPI_Base _baseApi)
	{
		// The popup data is read before the guard is closed so the delegate below can use it
		// later.
		PopupData popupData = _baseApi.GetPopupData();

		MenuManager.CloseTapGuard();

		// アラート
		MenuManager.Instance.OpenAPIErrorAlert(_baseApi,
											   (AlertDialog alert, AlertDialog.eButton which) =>
		{
			alert.Dismiss();
		}, (Dialog d) =>
		{
			//トップに戻る
			if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
			{
				SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
			}
		});
	}



	/// <summary>
	/// 設定メニューを閉じる
	/// </summary>
	public void OnCloseSetting()
	{
		// Public entry point for the UI, using the default 0.2 s close.
		CloseSettingView();
	}

	/// <summary>
	/// メンバーリストボタンのハンドラ
	/// </summary>
	public void OnClickMemberList()
	{
		if (m_SelectChatGroupListItem != null)
		{
			// The guard is opened here because OnAPIChatMemberList does not open one itself.
			MenuManager.OpenTapGuard();
			ChatGroupListItem item = m_SelectChatGroupListItem;
			OnAPIChatMemberList(item.GetChatGroupData().chatGroupId);
		}
	}

	/// <summary>
	/// 招待ボタンのハンドラ
	/// </summary>
	public void OnClickInvitation()
	{
		if (m_SelectChatGroupListItem != null)
		{
			// A selected group always has its own ID, which the success handler turns into the
			// member-adding view.
			ChatInviteUserListAPI(m_SelectChatGroupListItem.GetChatGroupData().chatGroupId);
		}
	}

	/// <summary>
	/// 脱退ボタンのハンドラ
	/// </summary>
	public void OnClickLeave()
	{
		// Asks for confirmation first: Yes dismisses the alert and calls ChatLeaveAPI, while No
		// only dismisses it.
		if (m_SelectChatGroupListItem != null)
		{
			// アラート
			MenuManager.Instance.OpenAlert(TextGetter.Get("Chat_Group_Leave_Popup_Title"),
										   string.Format(TextGetter.Get("Chat_Group_Leave_Popup_Message"),
										   m_SelectChatGroupListItem.GetChatGroupData().name),
										   TextGetter.Get("Popup_Yes"),
										   (AlertDialog alert, AlertDialog.eButton which) =>
			{
				alert.Dismiss();

				// API(指定のチャットグループから脱退する)
				ChatLeaveAPI();
			},
										   TextGetter.Get("Popup_No"),
										   (AlertDialog alert, AlertDialog.eButton which) =>
			{
				alert.Dismiss();
			});
		}
	}

	/// <summary>
	/// 名前変更ボタンのハンドラ
	/// </summary>
	public void OnClickNameChange()
	{
		// The keyboard starts with the current name and a 16-character limit, and its result goes
		// to KeyboardCallback.
		if (m_SelectChatGroupListItem != null)
		{
			// キーボードの起動
			InputManager.StartOpenKeyboard(m_SelectChatGroupListItem.GetChatGroupData().name,
				InputManager.eKeyboardType.Default,
				KeyboardCallback,
				false,
				CONST_MAX_GROUPNAME_LENGTH,
				TextGetter.Get("Keyboard_Send_Message_Default"));
		}
	}

	// グループを作成する
	public void OnClickCreateGroup()
	{
		// An ID of 0 requests the list used to create a new group.
		ChatInviteUserListAPI();
	}

	/// <summary>
	/// 閉じるボタンのハンドラ
	/// </summary>
	public override void OnClickClose()
	{
		//共通の処理を呼ぶ
		base.OnClickClose();
	}

	public override void OnPreShow()
	{
	}

	/// <summary>
	/// The group list is fetched again every time the popup finishes showing.
	/// </summary>
	public override void OnPostShow()
	{
		OnAPIChatGroupList();
	}

	//閉じる前処理	:アニメーション直前 閉じるボタンが押されると毎回呼ばれるので注意
	public override void OnPreClose()
	{
		// チャット本体から呼ばれていた時
		if (IsDetailChatView)
		{
			// Only on the ChatView path: updates are switched back on for the current group, which
			// may be 0 if that group disappeared during the last refresh.
			m_ChatView.SetUpdate(enable: true, _chatId: m_ulCurrentChatGroupId);
			m_ChatView.SetParam();
		}
	}

	//後閉	:アニメーション直後
	public override void OnPostClose()
	{
	}

	/// <summary>
	/// 設定ボタンの画像種別
	/// </summary>
	private enum eBtnImages : int
	{
		/// <summary>
		/// These values index the five serialized arrays, and Num is the length those arrays are
		/// created with.
		/// </summary>
		InvitationIcon = 0,
		LeaveIcon = 1,
		NameChangeIcon = 2,
		Num = 3,
	}
}
