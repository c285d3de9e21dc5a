/*
 * Guild search popup that searches either by guild name or by a member-count kind picked from a
 * dropdown, and shows the results in a shared list component. A mode flag decides which search the
 * search button runs and which half of the panel is drawn active. Typing or opening the keyboard
 * selects name mode, and opening the dropdown selects member mode. Every request opens a tap
 * guard, which both the success callback and the error callback close. Closing goes through an
 * optional callback that can keep the popup open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GuildSearchView : BasePopupView
{
	/// <summary>
	/// Maximum character count handed to the native keyboard in OnClickNativeKeyboard.
	/// </summary>
	private const int CONST_GUILD_NAME_MAX_LENGTH = 8;

	[SerializeField]
	private GuildInfoComponent m_Component;

	[SerializeField]
	private InputField m_GuildNameInput;

	[SerializeField]
	private Dropdown m_MemberCountKindDropdown;

	[SerializeField]
	private RectTransform m_RectDropdownBtn;

	[SerializeField]
	private GameObject m_objNativeKeyboardBtn;

	[SerializeField]
	private Image[] m_ImgGuildNameSearchObjs;

	[SerializeField]
	private Text m_TxtGuildSearchTitle;

	[SerializeField]
	private Image[] m_ImgGuildMemberSearchObjs;

	[SerializeField]
	private Text m_TxtGuildMemberTitle;

	[SerializeField]
	private GameObject m_ObjCreateRequestBtnRoot;

	[SerializeField]
	private Text m_TxtGuildSerachResultTitle;

	/// <summary>
	/// Maps each localized member-count label to its kind number, 1 to 4. The labels also become
	/// the dropdown options, so they must be distinct or Dictionary.Add throws in Awake.
	/// </summary>
	private Dictionary<string, byte> m_MemberCountKindDict = new Dictionary<string, byte>();

	private List<string> m_MemberCountDropdownValueList = new List<string>();

	/// <summary>
	/// Member-count kind picked in the dropdown. 0 means nothing has been picked yet; otherwise it
	/// is the dropdown index plus one, which lines up with the 1 to 4 values in
	/// m_MemberCountKindDict.
	/// </summary>
	private int m_SelectedDropdownIndex;

	/// <summary>
	/// True while the name half of the panel is active. It picks the search that OnClickSearch runs
	/// and the colors that ChangeColor applies.
	/// </summary>
	private bool m_isNameSearch = true;

	/// <summary>
	/// True until the first result arrives, so the list component is initialized once with its tap
	/// callbacks and only refreshed after that.
	/// </summary>
	private bool m_IsListFirst = true;

	/// <summary>
	/// Optional close hook; when it is set, its return value decides whether the popup is actually
	/// dismissed.
	/// </summary>
	private Func<bool> m_CloseCallback;

	private void Awake()
	{
		string text = string.Empty;
		text = TextGetter.Get("Guild_MemberKind1");
		m_MemberCountKindDict.Add(text, 1);
		m_MemberCountDropdownValueList.Add(text);
		text = TextGetter.Get("Guild_MemberKind2");
		m_MemberCountKindDict.Add(text, 2);
		m_MemberCountDropdownValueList.Add(text);
		text = TextGetter.Get("Guild_MemberKind3");
		m_MemberCountKindDict.Add(text, 3);
		m_MemberCountDropdownValueList.Add(text);
		text = TextGetter.Get("Guild_MemberKind4");
		m_MemberCountKindDict.Add(text, 4);
		m_MemberCountDropdownValueList.Add(text);
		m_MemberCountKindDropdown.options.Clear();
		m_MemberCountKindDropdown.AddOptions(m_MemberCountKindDict.Keys.ToList());
		// A blank option is appended, selected and removed again, so the dropdown starts with no
		// real option selected. Picking any option afterwards, even the first, then changes the
		// value and raises onValueChanged.
		Dropdown.OptionData optionData = new Dropdown.OptionData();
		m_MemberCountKindDropdown.options.Add(optionData);
		m_MemberCountKindDropdown.value = m_MemberCountKindDropdown.options.Count - 1;
		m_MemberCountKindDropdown.options.Remove(optionData);
		// The listener is attached only after the value was set above, so that setup does not call
		// OnValueChangedMemberCountKind.
		m_MemberCountKindDropdown.onValueChanged.AddListener(OnValueChangedMemberCountKind);
		// The caption is overwritten with the neutral prompt text until the player picks an
		// option.
		m_MemberCountKindDropdown.captionText.text = TextGetter.Get("Guild_MemberKind0");
		if (m_objNativeKeyboardBtn != null)
		{
			m_objNativeKeyboardBtn.SetActive(value: true);
		}
	}

	public void Initialize(Func<bool> _closeCallback, bool isGuildJoin = false)
	{
		StartCoroutine(InitializeCoroutine(_closeCallback, isGuildJoin));
	}

	private IEnumerator InitializeCoroutine(Func<bool> _closeCallback, bool isGuildJoin = false)
	{
		// Waits until the menu fade has finished before resetting state and starting the first
		// search.
		while (MenuManager.FadeIsOpen())
		{
			yield return null;
		}
		m_TxtGuildSerachResultTitle.text = TextGetter.Get("Guild_Search_Result_Title_Recommend");
		// When the popup is opened from the guild join flow, the create and request buttons are
		// hidden.
		m_ObjCreateRequestBtnRoot.gameObject.SetActive(!isGuildJoin);
		m_CloseCallback = _closeCallback;
		// Resetting this flag makes the next result rebuild the list with Initialize rather than
		// refresh it.
		m_IsListFirst = true;
		m_GuildNameInput.text = string.Empty;
		m_isNameSearch = true;
		m_SelectedDropdownIndex = 0;
		// The first result list comes from the recommended search, kind 0.
		GuildRecruitSearchApi(0);
		ChangeColor();
	}

	/// <summary>
	/// Shared result handler for both searches. It releases the tap guard opened by the request,
	/// then either fills the list or refreshes it.
	/// </summary>
	private void OnSuccessGuildSearch(List<GuildListData> _dataList)
	{
		MenuManager.CloseTapGuard();
		if (m_IsListFirst)
		{
			m_Component.Initialize(_dataList, OnTapListItem, OnLongTapListItem, TextGetter.Get("Guild_Search_None"));
			m_IsListFirst = false;
		}
		else
		{
			m_Component.ListRefresh(_dataList);
		}
	}

	private void GuildNameSearchApi()
	{
		MenuManager.OpenTapGuard();
		NetworkAPI_GuildNameSearch networkAPI_GuildNameSearch = new NetworkAPI_GuildNameSearch();
		networkAPI_GuildNameSearch.Run(m_GuildNameInput.text, OnSuccessGuildNameSearch, OnErrorGuildSearch);
	}

	private void GuildRecruitSearchApi(int _memberCount)
	{
		MenuManager.OpenTapGuard();
		NetworkAPI_GuildSearchOffer networkAPI_GuildSearchOffer = new NetworkAPI_GuildSearchOffer();
		// Kind 0 asks for recommended guilds, and 1 to 4 come from the dropdown through
		// m_SelectedDropdownIndex. The other two arguments are always 0 here.
		networkAPI_GuildSearchOffer.Run(0, _memberCount, 0, OnSuccessGuildRecruitSearch, OnErrorGuildSearch);
	}

	private void OnSuccessGuildRecruitSearch(NetworkAPI_Base base_api)
	{
		NetworkAPI_GuildSearchOffer networkAPI_GuildSearchOffer = base_api as NetworkAPI_GuildSearchOffer;
		// The result title follows the kind echoed back by the request: 0 gives the recommended
		// title, and any picked kind gives the name-search title.
		if (networkAPI_GuildSearchOffer.SearchMemberCountKind == 0)
		{
			m_TxtGuildSerachResultTitle.text = TextGetter.Get("Guild_Search_Result_Title_Recommend");
		}
		else
		{
			m_TxtGuildSerachResultTitle.text = TextGetter.Get("Guild_Search_Result_Title_Name");
		}
		OnSuccessGuildSearch(networkAPI_GuildSearchOffer.GetGuildListData());
	}

	private void OnSuccessGuildNameSearch(NetworkAPI_Base base_api)
	{
		NetworkAPI_GuildNameSearch networkAPI_GuildNameSearch = base_api as NetworkAPI_GuildNameSearch;
		m_TxtGuildSerachResultTitle.text = TextGetter.Get("Guild_Search_Result_Title_Name");
		OnSuccessGuildSearch(networkAPI_GuildNameSearch.GetGuildListData());
	}

	/// <summary>
	/// Error path for both searches. It closes the tap guard and shows the server-provided message.
	/// The button only dismisses the alert, and the second callback moves to leftBtnUrl when one is
	/// given.
	/// </summary>
	private void OnErrorGuildSearch(NetworkAPI_Base api)
	{
		PopupData popupData = api.GetPopupData();
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), popupData.message, popupData.leftBtnName, delegate(AlertDialog alert, AlertDialog.eButton which)
		{
			alert.Dismiss();
		}, delegate
		{
			if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
			{
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
			}
		});
	}

	private void OnTapListItem(object param)
	{
		// The tapped row is cast to GuildInfoListItem, and its guild ID opens GuildRecruitView.
		// That view's callback sets GuildInfoInit in the scene transfer data, which
		// GuildView.OnPreClose reads, and closes this popup without the cancel sound.
		GuildInfoListItem targetItem = param as GuildInfoListItem;
		MenuManager.OpenPopup(delegate(GuildRecruitView v)
		{
			v.Initialize(targetItem.GetGuildListData().GuildId, delegate
			{
				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("GuildInfoInit", true);
				CloseAction(isSe: false);
			});
		});
	}

	private void GuildEntryCallback()
	{
		CloseAction(isSe: false);
	}

	private void OnLongTapListItem(object param)
	{
	}

	public void OnClickGuildCreate()
	{
		MenuManager.OpenPopup(delegate(GuildCreateView view)
		{
			// Closes this popup without sound once the create view reports back.
			view.Initialize(delegate
			{
				CloseAction(isSe: false);
			});
		});
	}

	public void OnClickGuildRequest()
	{
		MenuManager.OpenPopup(delegate(GuildApprovalRequestView view)
		{
			view.Initialize();
		});
	}

	public override void OnClickClose()
	{
		CloseAction();
	}

	/// <summary>
	/// Plays the cancel sound only when isSe is true. If a close callback exists, the popup stays
	/// open when it returns false; with no callback, the popup is always dismissed.
	/// </summary>
	private void CloseAction(bool isSe = true)
	{
		if (isSe)
		{
			TorokkoSound.PlayCancelSe();
		}
		if (m_CloseCallback != null)
		{
			if (m_CloseCallback())
			{
				Dismiss();
			}
		}
		else
		{
			Dismiss();
		}
	}

	private void GuildNameNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
	{
		// Only the two closing states apply the typed text. The text passes through
		// GetRemoveEnvironmentChar and then has its spaces removed.
		if (keyboardInfo.state == InputManager.KeyBoardCallbackInfo.eState.CloseOK || keyboardInfo.state == InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
		{
			OnInputChangeGuildName(keyboardInfo.text);
			SearchNameChangeEndEditRemoveSpace();
		}
	}

	public void OnInputChangeGuildName(string text)
	{
		m_GuildNameInput.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
	}

	public void OnClickSearch()
	{
		// Name mode searches with the current input text, while member mode needs a picked kind.
		if (m_isNameSearch)
		{
			GuildNameSearchApi();
			return;
		}
		// 0 means no dropdown option was picked, so an alert is shown instead of a request being
		// sent.
		if (0 >= m_SelectedDropdownIndex)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), TextGetter.Get("Guild_Search_Error"), TextGetter.Get("Popup_Ok"), delegate(AlertDialog alert, AlertDialog.eButton which)
			{
				alert.Dismiss();
			});
			return;
		}
		GuildRecruitSearchApi(m_SelectedDropdownIndex);
	}

	public override void OnPreShow()
	{
	}

	public override void OnPostShow()
	{
	}

	public override void OnPreClose()
	{
	}

	public override void OnPostClose()
	{
	}

	public void OnClickRecommend()
	{
		GuildRecruitSearchApi(0);
	}

	public void OnClickNativeKeyboard()
	{
		// Switches to name mode before the keyboard opens. The keyboard is seeded with the current
		// input and capped at CONST_GUILD_NAME_MAX_LENGTH characters.
		OnTapTextEdit();
		InputManager.StartOpenKeyboard(m_GuildNameInput.text, InputManager.eKeyboardType.Default, GuildNameNativeKeyboardCallback, isMultiLine: false, CONST_GUILD_NAME_MAX_LENGTH, TextGetter.Get("Keyboard_Send_Message_Default"));
	}

	private void OnValueTapMemberCountKind()
	{
		TorokkoSound.PlaySubmitSe();
		m_isNameSearch = false;
		ChangeColor();
	}

	/// <summary>
	/// Opening the dropdown list switches to member mode and turns the arrow upside down;
	/// OnDestroyDropDownList turns it back.
	/// </summary>
	public void OnCreateDropDownList()
	{
		OnValueTapMemberCountKind();
		m_RectDropdownBtn.SetRotZ(180f);
	}

	public void OnDestroyDropDownList()
	{
		m_RectDropdownBtn.SetRotZ(0f);
	}

	public void OnDropDownItemTap()
	{
		TorokkoSound.PlaySelectSe();
	}

	public void OnValueChangedMemberCountKind(int index)
	{
		TorokkoSound.PlaySelectSe();
		// Example: picking the third option (index 2) stores 3, which OnClickSearch sends as the
		// member-count kind.
		m_SelectedDropdownIndex = index + 1;
	}

	public void OnTapTextEdit()
	{
		m_isNameSearch = true;
		ChangeColor();
	}

	/// <summary>
	/// Recolors both halves as a pair. In name mode the name images are white with normal text and
	/// the member half is grayed. In member mode the two are swapped, including the input
	/// placeholder and the dropdown caption.
	/// </summary>
	private void ChangeColor()
	{
		Color color = ((!m_isNameSearch) ? ((Color)UtilColor.GrayAlpha255) : ((Color)UtilColor.White));
		for (int i = 0; i < m_ImgGuildNameSearchObjs.Length; i++)
		{
			m_ImgGuildNameSearchObjs[i].color = color;
		}
		color = ((!m_isNameSearch) ? ((Color)UtilColor.FontGrayTextColor) : ((Color)UtilColor.FontTextColor));
		m_TxtGuildSearchTitle.color = color;
		m_GuildNameInput.textComponent.color = color;
		color = ((!m_isNameSearch) ? ((Color)UtilColor.FontGrayTextAlpha128Color) : ((Color)UtilColor.FontTextAlpha128Color));
		m_GuildNameInput.placeholder.color = color;
		color = ((!m_isNameSearch) ? ((Color)UtilColor.White) : ((Color)UtilColor.GrayAlpha255));
		for (int j = 0; j < m_ImgGuildMemberSearchObjs.Length; j++)
		{
			m_ImgGuildMemberSearchObjs[j].color = color;
		}
		color = ((!m_isNameSearch) ? ((Color)UtilColor.FontTextColor) : ((Color)UtilColor.FontGrayTextColor));
		m_TxtGuildMemberTitle.color = color;
		m_MemberCountKindDropdown.captionText.color = color;
	}

	/// <summary>
	/// Strips spaces from the whole input. The keyboard callback calls this after applying the
	/// typed text.
	/// </summary>
	public void SearchNameChangeEndEditRemoveSpace()
	{
		m_GuildNameInput.text = TorokkoUtil.GetRemoveSpace(m_GuildNameInput.text);
	}
}
