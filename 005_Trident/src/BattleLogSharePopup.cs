/*
 * Lets the player share one battle log to a chat group. Initialize stores the log and the current
 * chat group id and sets the title. Once the popup is shown, it requests the chat group list and
 * fills its list component with the result. Tapping a group sends the log's battle id and that
 * group's id to the share API under a tap guard, and the success alert then closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleLogSharePopup : BasePopupView
{
	//------------------------------
	//creating unity corresponding Class
	//------------------------------
	[Header("----- BattleLogSharePopup -----------------")]
	[SerializeField]
	private BattleLogShareListComponent m_ListParts;

	[SerializeField]
	private Text m_TitleText;

	[SerializeField]
	private ScrollRect m_ScrollRect;

	//------------------------------
	// facility work field
	//------------------------------
	private ulong m_ulCurrentChatGroupId;
	private BattleLogData m_BattleLogData;

	public BattleLogSharePopup() { }

	//Popup before open process
	public override void OnPreShow() { }

	public override void OnPostShow()
	{
		//Request API chat group list
		this.OnAPIChatGroupList();
	}

	public override void OnPreClose() { }
	public override void OnPostClose() { }


	//Field initialization
	public void Initialize(BattleLogData _data, ulong _currentChatId)
	{
		this.m_BattleLogData = _data;
		this.m_ulCurrentChatGroupId = _currentChatId;

		this.m_TitleText.text = TextGetter.Get("BattleLog_BattleLog_Share_Title");
	}

	void OnAPIChatGroupList()
	{
		NetworkAPI_ChatGroupList api = new NetworkAPI_ChatGroupList();
		api.Run(OnChatGroupListSuccessCallback, OnChatGroupListErrorCallback);
	}

	void OnAPIShareBattleLog(ulong _battleId, ulong _chatGroupId)
	{
		//tap guard
		MenuManager.OpenTapGuard(0.5f);

		NetworkAPI_BattlefrontShareBattleLog api = new NetworkAPI_BattlefrontShareBattleLog();
		api.Run(_battleId, _chatGroupId, OnShareBattleLogSuccessCallback, OnShareBattleLogErrorCallback);
	}

	void OnChatGroupListSuccessCallback(NetworkAPI_Base _baseApi)
	{
		// Unity's overloaded equality makes a destroyed popup compare equal to null, so a response
		// that arrives after the popup is gone is dropped.
		if (this == null)
		{
			return;
		}

		NetworkAPI_ChatGroupList api = (_baseApi as NetworkAPI_ChatGroupList);
		List<ChatGroupData> list = api.GetChatGroupList();

		this.m_ScrollRect.enabled = true;

		// Group taps come back through OnClickGroupBtn.
		this.m_ListParts.Initialize(this.m_ulCurrentChatGroupId, list, OnClickGroupBtn, TextGetter.Get("BattleLog_BattleLog_Share_List_None"), 8);

	}

	void OnChatGroupListErrorCallback(NetworkAPI_Base _baseApi)
	{
		// Popup data is read before the alert opens so that the alert's close callback can close
		// this popup and, if the response supplied a left-button URL, move to that app screen.
		PopupData popupData = _baseApi.GetPopupData(true);

		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(_baseApi, (alert, which) =>
		{
			alert.Dismiss();
		},
		(d) =>
		{
			MenuManager.ClosePopup<BattleLogSharePopup>();

			if (null != popupData)
			{
				if (false == string.IsNullOrEmpty(popupData.leftBtnUrl))
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
				}
			}
		});
	}

	void OnShareBattleLogSuccessCallback(NetworkAPI_BaseType<NoneResponseData> _api)
	{
		//tap guard out
		MenuManager.CloseTapGuard();
		// Stays true unless the OK button dismisses the alert. The close callback calls Dismiss
		// only when the alert was closed some other way, so the popup is dismissed exactly once on
		// either path.
		bool isBackKey = true;
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("BattleLog_BattleLog_Share"), TextGetter.Get("BattleLog_BattleLog_Share_SuccessMessage"), TextGetter.Get("Popup_Ok")
		, (alert, which) =>
		{
			isBackKey = false;
			alert.Dismiss();
			Dismiss();
		}
		, (d) =>
		{
			if (isBackKey)
			{
				Dismiss();
			}
		});
	}

	void OnShareBattleLogErrorCallback(NetworkAPI_BaseType<NoneResponseData> _api)
	{
		PopupData popupData = _api.GetPopupData();
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(_api, (alert, which) =>
		{
			alert.Dismiss();

		 },
		(d) =>
		{
			// Unlike the chat list error path, a share failure leaves this popup open.
			if (null != popupData)
			{
				if (false == string.IsNullOrEmpty(popupData.leftBtnUrl))
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
				}
			}
		});
	}

	void OnClickGroupBtn(object param)
	{
		BattleLogShareListItem listItem = param as BattleLogShareListItem;
		// param is expected to be the tapped BattleLogShareListItem.
		ulong chatGroupId = listItem.GetChatGroupData().chatGroupId;

		this.OnAPIShareBattleLog(m_BattleLogData.BattleId, chatGroupId);
	}
}
