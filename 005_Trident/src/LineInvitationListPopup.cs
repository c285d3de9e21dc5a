/*
 * Shows a paged list of friends who can be invited. Initialize stores the first page and the page
 * count, fills the page label, and starts a coroutine that fills the list component once the popup
 * is active. Tapping an entry sends an invitation request using that entry's id, and closing the
 * success alert reloads the current page. The left and right buttons wrap m_PageNow around the
 * page count and request that page. Each request opens a tap guard and shows the loading object,
 * and each success or error callback closes both before updating the UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LineInvitationListPopup : BasePopupView
{
	//=================
	// [ LINE招待ページ ] 
	//=================

	[SerializeField]
	private ScrollRect m_ScrollRect;
	[SerializeField]
	private FriendListComponent m_ListParts;

	[SerializeField]
	private Text m_PageText;
	[SerializeField]
	private Text m_PageNumText;

	private List<FriendListData> m_inviteFriendList;

	[SerializeField]
	private GameObject m_LoadingObj;
	private bool m_isClose = false;

	private int m_PageNow;
	private int m_PageMax;

	private bool m_IsTop;

	public void Initialize(List<FriendListData> _inviteFriendList, int _maxPage)
	{
		m_inviteFriendList = _inviteFriendList;
		m_PageMax = _maxPage;

		// Unity will not start a coroutine on an inactive GameObject, so the coroutine runs on
		// TorokkoManager and waits for this popup to become active itself.
		TorokkoManager.Instance.StartCoroutine(CreateList(m_inviteFriendList));
		
		m_PageText.text = TextGetter.Get("Friend_Invite_LineFriend_Page");
		PageTextUpdate();

		// The first page arrives through Initialize, so no request is pending and the loading
		// object starts hidden.
		m_LoadingObj.SetActive(false);
	}

	//リスト作成
	private IEnumerator CreateList(List<FriendListData> _invitationFriendList)
	{
		// Polls once per frame until the popup is active in the hierarchy; if OnPreClose sets
		// m_isClose first, the list is never built.
		while(!gameObject.activeInHierarchy)
		{
			if( m_isClose )
			{
				yield break;
			}
			yield return null;
		}
		// LineInvitation is the handler the list component calls for an entry; the object it
		// passes becomes the invitation id through ToString.
		m_ListParts.Initialize(_invitationFriendList, TextGetter.Get( "Friend_Invite_LineFriend_None" ), LineInvitation);
	}

	//ページテキスト更新
	private void PageTextUpdate()
	{
		//該当の招待フレンドがいない場合は、0/0
		if (m_inviteFriendList.Count <= 0)
		{
			m_PageNumText.text = m_PageNow + "/" + m_PageMax;
		}
		else
		{
			// m_PageNow is zero-based and shown one-based, so index 2 of 5 pages prints 3/5.
			m_PageNumText.text = (m_PageNow + 1) + "/" + m_PageMax;
		}
	}

	public override void OnClickClose()
	{
		base.OnClickClose();
	}

	//OK押下処理
	public void LineInvitation(object obj)
	{
		//ボタン連続押下防止
		MenuManager.OpenTapGuard(0.5f);

		m_LoadingObj.SetActive(true);
		// The id is whatever ToString returns on the object the list component passed in.
		string invitionId = obj.ToString();

		NetworkAPI_LineInvitation api = new NetworkAPI_LineInvitation();
		api.Run(invitionId, OnLineInviteSuccessCallback, OnLineInviteErrorCallback);
	}

	private void OnLineInviteSuccessCallback(NetworkAPI_Base _baseApi)
	{
		MenuManager.CloseTapGuard();
		m_LoadingObj.SetActive(false);
		// Pressing OK on the completion alert reloads the current page with _isTop false, so
		// ListRefresh receives true.
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, TextGetter.Get( "Friend_Invite_LineFriend_Complete" ), TextGetter.Get("Popup_Ok"), (alert, button) =>
		{
			LineInvitationListUpdate(false);
			alert.Dismiss();
		}, null);
	}

	private void OnLineInviteErrorCallback(NetworkAPI_Base _baseApi)
	{
		MenuManager.CloseTapGuard();
		m_LoadingObj.SetActive(false);
		// The popup data is read before the alert opens; if it carries a leftBtnUrl, closing the
		// alert moves to that screen.
		var errorData = _baseApi.GetPopupData(true);
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), _baseApi.GetResCodeMsg(), TextGetter.Get("Popup_Ok"), (alert, button) =>
		{
			if (errorData != null
				&& !string.IsNullOrEmpty(errorData.leftBtnUrl))
			{
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(errorData.leftBtnUrl);
			}
			alert.Dismiss();
		}, null);
	}

	private void LineInvitationListUpdate(bool _isTop)
	{
		MenuManager.OpenTapGuard(0.5f);
		m_LoadingObj.SetActive(true);
		// Kept in a field because OnSuccessGetInviteFriendList needs it, and the API callback does
		// not carry it; ListRefresh receives its negation.
		m_IsTop = _isTop;
		NetworkAPI_InviteFriendList api = new NetworkAPI_InviteFriendList();
		api.Run(m_PageNow, OnSuccessGetInviteFriendList, OnErrorGetInviteFriendList);
	}

	private void OnSuccessGetInviteFriendList(NetworkAPI_BaseType<FriendListDataArray> _baseApi)
	{
		MenuManager.CloseTapGuard();
		m_LoadingObj.SetActive(false);

		// The response replaces both the list and the page count, so m_PageMax can change between
		// page requests.
		m_inviteFriendList = _baseApi.Response.InviteFriendList;
		m_PageMax = _baseApi.Response.MaxPage;

		m_ListParts.ListRefresh(m_inviteFriendList, !m_IsTop);
		PageTextUpdate();
	}

	void OnErrorGetInviteFriendList(NetworkAPI_BaseType<FriendListDataArray> _baseApi)
	{
		MenuManager.CloseTapGuard();
		m_LoadingObj.SetActive(false);
		// Here the URL transition runs in the second delegate of OpenAPIErrorAlert, separate from
		// the button handler that dismisses the alert.
		var errorData = _baseApi.GetPopupData();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(_baseApi,
			(alert, which) =>
			{
				alert.Dismiss();
			},
			d =>
			{
				if (errorData != null
					&& !string.IsNullOrEmpty(errorData.leftBtnUrl))
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(errorData.leftBtnUrl);
				}
			}
		);
	}

	public void OnClickLeft()
	{
		// With one page or none, paging does nothing and sends no request.
		if (m_PageMax <= 1)
		{
			return;
		}
		m_PageNow--;
		// Wraps from the first page to the last; with m_PageMax 4, index 0 becomes -1 and then 3.
		if (0 > m_PageNow)
		{
			m_PageNow = m_PageMax - 1;
			if( 0 > m_PageNow )
			{
				m_PageNow = 0;
			}
		}
		LineInvitationListUpdate(true);
	}

	public void OnClickRight()
	{
		if (m_PageMax <= 1)
		{
			return;
		}
		m_PageNow++;
		// Wraps past the last page to the first; with m_PageMax 3, index 2 becomes 3 and then 0.
		if (m_PageMax <= m_PageNow)
		{
			m_PageNow = 0;
		}
		LineInvitationListUpdate(true);
	}

	public override void OnPreShow ()
	{
	}

	public override void OnPostShow ()
	{
		m_FooterAnimator.SetActive (true);
	}

	public override void OnPreClose ()
	{
		// CreateList reads this flag, so a popup that closes before it becomes active never builds
		// its list.
		m_isClose = true;
	}

	public override void OnPostClose ()
	{
	}
}
