/*
 * Shows a battle arena ranking popup with two tabs, the player's own ranking and the top ranking.
 * Init and each tab click set the current type, rearrange the tabs, then request that type's list
 * while a tap guard blocks input. The success callback keeps the list for its type and builds or
 * refreshes the list component. Both callbacks close the tap guard, one frame later if the popup
 * is still active. ResolutionChange scales the popup to fit the root width.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BARankingPopup : BasePopupView
{
	/// <summary>
	/// Reference width for scaling; a root 886 or wider gives scale 1.
	/// </summary>
	private const float CONST_DELTASIZE_X      = 886.0f;
	private static readonly Vector3 CONST_MY_RANKING_NOT_SELECT_POS  = new Vector3(-152.0f,   0.0f, 0.0f);
	private static readonly Vector3 CONST_MY_RANKING_SELECT_POS      = new Vector3(-152.0f, -14.0f, 0.0f);
	private static readonly Vector3 CONST_TOP_RANKING_NOT_SELECT_POS = new Vector3(152.0f,     0.0f, 0.0f);
	private static readonly Vector3 CONST_TOP_RANKING_SELECT_POS     = new Vector3(152.0f,   -14.0f, 0.0f);

	/// <summary>
	/// Values start at 1, so topRanking is 2; the value goes to the ranking request and to the list
	/// component.
	/// </summary>
	public enum eBattleArenaRankingListType
	{
		myRanking = 1,
		topRanking,
	}

	[SerializeField] GameObject                   m_objParent;
	[SerializeField] BattleArenaRankingListComponent    m_ListComponent;
	[SerializeField] GameObject                   m_MyListTitle;
	[SerializeField] GameObject                   m_TopListTitle;

	[SerializeField] GameObject                   m_TabParent;
	[SerializeField] GameObject                   m_TabLeftParent;
	[SerializeField] TorokkoButton                m_TabLeft = null;
	[SerializeField] GameObject                   m_TabRightParent;
	[SerializeField] TorokkoButton                m_TabRight = null;
	[SerializeField] RectTransform                m_ItemRect = null;

	BattleArenaData m_data;
	BARankingPopup.eBattleArenaRankingListType m_RankingType;
	List<BattleArenaRankingData> m_MyRankingList;
	List<BattleArenaRankingData> m_TopRankingList;


	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(BattleArenaData _data)
	{
		//初期化
		m_RankingType = BARankingPopup.eBattleArenaRankingListType.myRanking;
		SetRankibgListTab(m_RankingType);
		// Must be set before the request below, which reads BattleArenaId from it.
		m_data = _data;
		
		//インジケータ
		m_ListComponent.ShowIndicator();

		//ランキング情報
		BattleCampaignRankingAPI();
	
	}

	
	private void CreateList(List<BattleArenaRankingData> _datalist)
	{
		// The first list builds the component and registers the row tap handler; later lists,
		// including tab switches, only replace its contents with the new type.
		if(!m_ListComponent.IsInit) {
			m_ListComponent.Initialize(_datalist, m_RankingType, OnTapListItemCallback);
		}else{
			m_ListComponent.ListUpdate(_datalist, m_RankingType);
		}
	}

	/// <summary>
	/// With myRanking the left tab sits at y 0 and the right at y -14; with topRanking it is the
	/// reverse. The current tab's button is disabled so only the other tab can be tapped, and only
	/// the matching title is shown.
	/// </summary>
	private void SetRankibgListTab(BARankingPopup.eBattleArenaRankingListType type)
	{
		if (type == BARankingPopup.eBattleArenaRankingListType.myRanking)
		{
			m_TabLeftParent.transform.localPosition = CONST_MY_RANKING_NOT_SELECT_POS;
			m_TabRightParent.transform.localPosition = CONST_TOP_RANKING_SELECT_POS;
		}
		else
		{
			m_TabLeftParent.transform.localPosition = CONST_MY_RANKING_SELECT_POS;
			m_TabRightParent.transform.localPosition = CONST_TOP_RANKING_NOT_SELECT_POS;
		}

		m_TabLeft.interactable = type == BARankingPopup.eBattleArenaRankingListType.topRanking;
		m_TabRight.interactable = type == BARankingPopup.eBattleArenaRankingListType.myRanking;
		
		m_MyListTitle.SetActive(type == BARankingPopup.eBattleArenaRankingListType.myRanking);
		m_TopListTitle.SetActive(type == BARankingPopup.eBattleArenaRankingListType.topRanking);
	}

	#region リサイズ
	private void ResolutionChange()
	{
		RectTransform rtPop      = m_objParent.GetRectTransform();
		RectTransform rtTab      = m_TabParent.GetRectTransform();
		RectTransform rtRoot     = this.GetRectTransform();

		// Scale is root width over 886, capped at 1 so the popup never grows; e.g. a width of 665
		// gives 0.75 and an item height of 110 × 0.75 = 82.5.
		float iTablSize = rtRoot.rect.size.x / CONST_DELTASIZE_X;
		if ( iTablSize > 1.0f )
			iTablSize = 1.0f;

		rtPop.localScale = new Vector3(iTablSize, iTablSize, 1.0f);
		rtTab.localScale = new Vector3(iTablSize, iTablSize, 1.0f);

		m_ItemRect.SetHeight(110.0f * iTablSize);
	}
	#endregion

	#region APIコール
	/// <summary>
	/// ランキング一覧取得
	/// </summary>
	private void BattleCampaignRankingAPI()
	{
		MenuManager.OpenTapGuard();
		NetworkAPI_BattleArenaRanking api = new NetworkAPI_BattleArenaRanking();
		api.Run(
		m_data.BattleArenaId
			, m_RankingType
			, this.OnCampaignRankingListSuccessCallback
			, this.OnCampaignRankingListErrorCallback
		);
	}
	#endregion

	#region CallBack

	/// <summary>
	/// A response may arrive after the popup was hidden. Then it closes the tap guard opened by the
	/// request and returns at once.
	/// </summary>
	private void OnCampaignRankingListSuccessCallback(NetworkAPI_BaseType<BattleArenaRankingDataArray> api)
	{
		if(!this.gameObject.activeInHierarchy) { MenuManager.CloseTapGuard(); return; }
		// The tap guard closes one frame after the coroutine starts, not at once.
		StartCoroutine(WaitAnimation());
		BattleArenaRankingDataArray data = api.Response;

		if (m_RankingType == BARankingPopup.eBattleArenaRankingListType.myRanking)
		{
			m_MyRankingList = data.BattleArenaRankingList;
		}else
		{
			m_TopRankingList = data.BattleArenaRankingList;
		}
		
		CreateList(data.BattleArenaRankingList);
	}
	private void OnCampaignRankingListErrorCallback(NetworkAPI_BaseType<BattleArenaRankingDataArray> api)
	{
		// A coroutine cannot start on an inactive object, so the guard is closed directly there.
		if(!this.gameObject.activeInHierarchy) MenuManager.CloseTapGuard(); else StartCoroutine(WaitAnimation());
		MenuManager.Instance.OpenAPIErrorAlert(
			 api
			, (AlertDialog alert, AlertDialog.eButton which) =>
			{
				alert.Dismiss();
			}
			, (Dialog d) =>
			{
				// The second callback moves to the popup data's left-button URL only when that
				// data exists and the URL is non-empty.
				PopupData p = api.GetPopupData();
				if (p == null) return;
				if (string.IsNullOrEmpty(p.leftBtnUrl)) return;
				SceneControlManager.Instance.ScreenTransitionAppLayer(p.leftBtnUrl);
			}
		);
	}
	
	private void OnTapListItemCallback(object param)
	{
		BattleArenaRankingListItem item = param as BattleArenaRankingListItem;
		// Opens the user detail popup for the tapped row's user at 0.85 scale with a fade-only
		// animation.
		MenuManager.OpenPopup<UserDetailView>(
			(UserDetailView v) =>
			{
				v.Initialize(item.UserId, false, UserDetailView.eUserDetailType.Information, null, null);
			},
		 	Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, null, null);
	}

	public void OnClickButton(GameObject obj)
	{
		// Any object whose name differs from the left tab's selects topRanking, and the list is
		// fetched again even if one was stored before.
		m_RankingType = (obj.name == m_TabLeft.gameObject.name)
			 ? BARankingPopup.eBattleArenaRankingListType.myRanking : BARankingPopup.eBattleArenaRankingListType.topRanking;
			SetRankibgListTab(m_RankingType);

		//ランキング情報
		BattleCampaignRankingAPI();
	}
	#endregion CallBack

	#region coroutine
	private IEnumerator WaitAnimation()
	{
		yield return null;
		MenuManager.CloseTapGuard();
	}
	#endregion 
}
