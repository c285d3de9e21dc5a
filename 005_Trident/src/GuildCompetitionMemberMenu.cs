/*
 * Lists the members taking part in a guild competition. Initialize shows the indicator, hides the
 * list and empty panels, and requests member info for the competition id in the passed
 * GuildCompetitionData. m_isConnect stops overlapping requests. On success, the list component is
 * built the first time and refreshed after that, keeping its scroll position; an empty list shows
 * the none text instead. The tap guard closes through WaitAnimation once the in/out animation
 * flags clear. Tapping a row opens the user detail popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ギルド対抗戦[メンバー]
public class GuildCompetitionMemberMenu : BaseBattleFrontSubMenu
{
	private const float CONST_DELTASIZE_X = 886.0f;

	[SerializeField]
	private RectTransform m_ScrollPrefab;	// プレハブ.
	[SerializeField]
	private Text m_txtListNone;				// リストが空.

	[SerializeField]
	private GameObject m_objListObject;
	[SerializeField]
	private GameObject m_objNoneObject;
	[SerializeField]
	private GameObject m_objIndicator;

	[SerializeField]
	private GameObject m_objRankingParent;					// ランキング一覧の親.
	[SerializeField]
	private GuildCompetitionMemberListComponent m_ListComponent;	// リストコンポーネント.
	[SerializeField]
	private RectTransform m_ItemRect;
	[SerializeField]
	private float m_RowItemWidth = 753.0f;					// 横幅

	/// <summary>
	/// Replaced by each successful response's list.
	/// </summary>
	private List<MemberGuildCompetitionData> m_memberGuildCompetitionList = new List<MemberGuildCompetitionData>();
	private List<GuildCompetitionMemberListRowData> m_List = new List<GuildCompetitionMemberListRowData>();

	private ResourceObj m_UserIconLoadObj;		//ユーザーアイコンを保持する変数
	// 列数.
	private int m_ColumnCount;
	private GuildCompetitionData m_GuildCompetitionData;
	private bool m_isConnect;
	/// <summary>
	/// Set after the first build, so later builds use Refresh instead of Initialize.
	/// </summary>
	private bool m_isCreateList;
	private float m_Size;

	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy()
	{
		if (m_UserIconLoadObj != null)
		{
			m_UserIconLoadObj.Release();
			m_UserIconLoadObj = null;
		}
	}

	public override void Initialize(BattleFrontTopMenu _navi, object _obj)
	{
		m_objIndicator.SetActive(true);
		m_objListObject.SetActive(false);
		m_objNoneObject.SetActive(false);

		m_GuildCompetitionData = _obj as GuildCompetitionData;

		m_ScrollPrefab.SetAnchoredPositionX(0);

		GuildCompetitionMemberInfoAPI();
	}

	/// <summary>
	/// リスト作成.
	/// </summary>
	private void CreateMemberList()
	{
		RemakeMemberListRowData();
		m_isCreateList = true;
	}

	/// <summary>
	/// メンバーリストデータ作成.
	/// </summary>
	private void RemakeMemberListRowData()
	{
		if (m_isCreateList)
		{
			// Saved before Refresh and restored after it, so the view stays where the user left
			// it.
			float normalPos = m_ListComponent.View.NormalizedPosition;
			m_ListComponent.Refresh(m_memberGuildCompetitionList);
			m_ListComponent.View.NormalizedPosition = normalPos;
		}
		else
		{
			m_ListComponent.Initialize(m_memberGuildCompetitionList, OnTapListItemCallback);
		}
	}

	/// <summary>
	/// 解像度変更
	/// </summary>
	private void ResolutionChange()
	{
		RectTransform rect = m_objRankingParent.GetRectTransform();

		RectTransform canvas = this.GetRectTransform();

		// 差分割合を出す
		m_Size = canvas.rect.size.x / CONST_DELTASIZE_X;
		// m_Size is width/886 clamped to 1; for example, 443 gives 0.5, which scales the list and
		// sets the row height to 178 × 0.5 = 89.
		if (m_Size > 1.0f)
		{
			m_Size = 1.0f;
		}

		// 表示枠のサイズを変更
		rect.localScale = new Vector3(m_Size, m_Size, 1f);

		m_ItemRect.SetHeight(178.0f * m_Size);
	}

	private void GuildCompetitionMemberInfoAPI()
	{
		// Returns while a request is in flight; both callbacks clear the flag.
		if (m_isConnect)
		{
			return;
		}
		// Closed by WaitAnimation, or directly when the menu is inactive on reply.
		MenuManager.OpenTapGuard(0.0f);

		m_isConnect = true;
		NetworkAPI_GuildCompetitionMemberInfo api = new NetworkAPI_GuildCompetitionMemberInfo();
		api.Run(
			m_GuildCompetitionData.GuildCompetitionId,
			OnCompetitionMemberInfoSuccessCallback,
			OnCompetitionMemberInfoErrorCallback
		);
	}

	private void OnCompetitionMemberInfoSuccessCallback(NetworkAPI_BaseType<MemberGuildCompetitionDataArray> api)
	{
		m_isConnect = false;

		// If the menu was hidden before the reply came, nothing is updated and the tap guard is
		// closed here, since WaitAnimation cannot be started.
		if (!this.gameObject.activeInHierarchy)
		{
			MenuManager.CloseTapGuard();
			return;
		}

		StartCoroutine(WaitAnimation());
		MemberGuildCompetitionDataArray data = api.Response;

		m_memberGuildCompetitionList = data.MemberGuildCompetitionList;

		if (m_memberGuildCompetitionList.Count > 0)
		{
			m_objNoneObject.SetActive(false);
			m_objListObject.SetActive(true);
			CreateMemberList();
		}
		else
		{
			m_objNoneObject.SetActive(true);
			m_objListObject.SetActive(false);
			m_txtListNone.text = TextGetter.Get("GuildCompetition_Member_NoneList");
		}

		m_objIndicator.SetActive(false);
	}

	private void OnCompetitionMemberInfoErrorCallback(NetworkAPI_BaseType<MemberGuildCompetitionDataArray> api)
	{
		// Coroutines can't start on an inactive object, so in that case the guard is closed right
		// away.
		if (this.gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitAnimation());
		}
		else
		{
			MenuManager.CloseTapGuard();
		}
		m_isConnect = false;
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(
			api,
			(AlertDialog alert, AlertDialog.eButton which) =>
			{
				alert.Dismiss();
			},
			(Dialog d) =>
			{
			}
		);
	}

	/// <summary>
	/// リストアイテムをタップした時.
	/// </summary>
	/// <param name="param"></param>
	private void OnTapListItemCallback(object param)
	{
		// param is expected to be the tapped row item, whose UserId selects the user to show.
		GuildCompetitionMemberListRowItem item = (param as GuildCompetitionMemberListRowItem);
		MemberGuildCompetitionData data = item.GuildCompetitionData;

		MenuManager.OpenPopup<UserDetailView>((v) =>
			{
				v.Initialize(item.UserId, false, UserDetailView.eUserDetailType.Information);
			});
	}

	IEnumerator WaitAnimation()
	{
		// Waits for the base class's in/out animation flags to clear before closing the guard.
		while (m_IsBCInAnimation || m_IsBCOutAnimation)
		{
			yield return null;
		}

		MenuManager.CloseTapGuard();
	}
}
