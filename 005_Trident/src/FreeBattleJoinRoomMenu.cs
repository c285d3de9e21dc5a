/*
 * Reads a room number, either typed into the input field or entered through a native number-pad
 * keyboard capped at five characters, and sends a join request for that room. Initialize takes the
 * caller's DelegateTeamSelect out of its untyped argument and resets the field and placeholder.
 * Text that does not parse as an unsigned integer shows an alert instead of a request. A tap guard
 * is opened before the request; the success handler passes the returned room data to the stored
 * delegate, and the error handler shows the API error alert.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フリーバトルルーム参加画面
/// </summary>
public class FreeBattleJoinRoomMenu : BaseBattleFrontSubMenu
{
	/// <summary>
	/// Initialize expects a delegate of this signature as its object argument; it receives the room
	/// data returned by a successful join.
	/// </summary>
	public delegate void DelegateTeamSelect(FreeBattleRoomData _data);
	[SerializeField] private InputField m_InputRoomNo;
	[SerializeField] private Text m_Placeholder;
	[SerializeField] private GameObject m_ObjRoomNoNativeKeyboardBtn;

	/// <summary>
	/// Set with an as-cast in Initialize, so it is null when the argument is any other type.
	/// </summary>
	private DelegateTeamSelect m_Callback;

	/// <summary>
	/// Passed as the native keyboard's maximum length, so room numbers from that keyboard run up to
	/// 99999.
	/// </summary>
	readonly int CONST_ROOM_NO_MAX_LENGTH = 5;

	protected override void OnAwake()
	{
		m_ObjRoomNoNativeKeyboardBtn.SetActive(true);
	}

	protected override void OnStart()
	{
	}

	public override void Initialize(BattleFrontTopMenu _navi, object _obj)
	{
		base.Initialize(_navi, _obj);
		m_Callback = _obj as DelegateTeamSelect;
		m_Placeholder.text = TextGetter.Get("FreeBattle_JoinRoom_Placeholder");
		// Clears any number left from an earlier visit, so the screen opens empty each time.
		m_InputRoomNo.text = string.Empty;
		SetOldMenuType(eBattleFrontMenu.FreeBattleJoinRoom);
	}

	/// <summary>
	/// ルームへの参加
	/// </summary>
	/// <param name="_roomNo"></param>
	void JoinRoomAPI(uint _roomNo)
	{
		// Blocks taps while the request runs; each of the two result handlers closes it.
		MenuManager.OpenTapGuard();
		NetworkAPI_FreeBattleEntryRoom api = new NetworkAPI_FreeBattleEntryRoom();
		api.Run(_roomNo,
			OnSuccessJoinRoom,
			OnErrorJoinRoom);
	}

	/// <summary>
	/// ボタンタップ
	/// </summary>
	public void OnClickJoinRoom()
	{
		uint roomNo;
		// TryParse rejects text such as "-1", "12a" or anything above 4294967295, and those cases
		// reach the alert; "0" parses and is sent as room 0.
		if ( !string.IsNullOrEmpty(m_InputRoomNo.text)
			&& uint.TryParse(m_InputRoomNo.text, out roomNo))
		{
			JoinRoomAPI(roomNo);
		}
		else
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("FreeBattle_JoinRoom"),
																TextGetter.Get("FreeBattle_JoinRoom_FaultRoomNo"),
																TextGetter.Get("Popup_Ok"),
																(alert, which) =>
																{
																	alert.Dismiss();
																});
		}
	}

    #region ネイティブキーボード関連
    public void OnClickRoomNoNativeKeyboard()
	{
		InputManager.StartOpenKeyboard(m_InputRoomNo.text,
									 InputManager.eKeyboardType.NumberPad,
									 RoomNoNativeKeyboardCallback,
									 false,
									 CONST_ROOM_NO_MAX_LENGTH,
									 TextGetter.Get("Keyboard_Send_Message_Default"));
	}

	private void RoomNoNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
	{
		// Both a normal close and an interrupted close apply the keyboard text; any other state
		// leaves the field unchanged.
		if (keyboardInfo.state == InputManager.KeyBoardCallbackInfo.eState.CloseOK
			|| keyboardInfo.state == InputManager.KeyBoardCallbackInfo.eState.CloseInterruption) {
			OnInputChangeRoomNoValue(keyboardInfo.text);
		}
	}

	public void OnInputChangeRoomNoValue(string text)
	{
		// The field stores the string returned by TorokkoUtil.GetRemoveEnvironmentChar, not the
		// raw keyboard text.
		m_InputRoomNo.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
	}
	#endregion

	#region フリーバトルルーム参加関連
	void OnSuccessJoinRoom(NetworkAPI_BaseType<FreeBattleRoomData> _baseApi)
	{
		MenuManager.CloseTapGuard();
		m_Callback(_baseApi.Response);
	}

	void OnErrorJoinRoom(NetworkAPI_BaseType<FreeBattleRoomData> _baseApi)
	{
		MenuManager.CloseTapGuard();
		// Read before the alert opens so that the alert's close callback can use its leftBtnUrl.
		PopupData popupData = _baseApi.GetPopupData();

		//API失敗時はタップガードが残ってしまうので解除
		MenuManager.CloseTapGuard();

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(_baseApi,
			(alert, which) =>
			{
				alert.Dismiss();
			}, _ =>
			{
				// Navigates only when the popup data carries a non-empty leftBtnUrl; otherwise
				// closing the alert just returns to this screen.
				if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
				}
			});
	}
	#endregion

	void GoBackPrevScreen()
	{
		// The transfer data names the FreeBattleTop submenu and is stored under the battle-front
		// key before the transition is requested.
		SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleTop, null));
		m_NaviMenu.ScreenTransitions(eScreenId.BattleFrontTopMenu, true, false);
	}

}
