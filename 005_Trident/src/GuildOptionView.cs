/*
 * Hosts a two-tab guild settings popup, Info and Recruit, each backed by its own menu component
 * that exposes its current GuildData. Initialize stores the guild data, member list, request count
 * and update callback, sets the request badge, then shows the Info tab. Each tab switch first
 * pulls GuildData, and from Recruit also the member list, back from the tab being left, then
 * activates and initializes the new tab with it. OnPreClose does the same pull and reports data,
 * members and request count through the callback, while the Recruit menu reports count changes
 * through SetRequestBadgeSub, which drives the badge.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildOptionView : BasePopupView
{
	/// <summary>
	/// Anchored Y of the selected tab button; the unselected button sits lower, at
	/// TAB_NONEACTIVE_MENU_POS_Y.
	/// </summary>
	private const float TAB_ACTIVE_MENU_POS_Y = -5f;
	private const float TAB_NONEACTIVE_MENU_POS_Y = -13.5f;
	private enum eMenuType	// 表示するメニュー
	{
		InfoMenu,			// Infoメニュー
		RecruitMenu,		// 勧誘設定メニュー
		/// <summary>
		/// Num is the tab count and sizes m_TabButtons, so the button order in the array follows
		/// the enum order.
		/// </summary>
		Num					// 最大値
	}
	[SerializeField]
	private UnityEngine.UI.Button[] m_TabButtons = new UnityEngine.UI.Button[(int)eMenuType.Num];
	[SerializeField]
	private GuildOptionInfoMenu m_InfoMenu;
	[SerializeField]
	private GuildOptionRecruitMenu m_RecruitMenu;
	[SerializeField]
	private GameObject m_ObjRequestBadge;
	[SerializeField]
	private UnityEngine.UI.Text m_TxtRequestBadge;
	private GuildData m_GuildData;
	private List<GuildMemberData> m_GuildMemberList;
	/// <summary>
	/// Latest pending-request count, replaced by each SetRequestBadgeSub call and sent out in
	/// OnPreClose.
	/// </summary>
	private int m_RequestCount;
	private System.Action<GuildData, List<GuildMemberData>, int> m_DataUpdateCallback;

	private eMenuType m_MenuType;		// 現在表示しているメニュー

	/// <summary>
	/// ポップアップの初期化
	/// </summary>
	/// <param name="_guildData">ギルドデータ</param>
	/// <param name="_guildMemberList">ギルドメンバーリスト</param>
	/// <param name="_requestCount">ギルド申請数</param>
	/// <param name="_dataUpdateCallback">データ更新コールバック</param>
	public void Initialize(GuildData _guildData, List<GuildMemberData> _guildMemberList, int _requestCount,
		System.Action<GuildData, List<GuildMemberData>, int> _dataUpdateCallback)
	{
		this.m_GuildData = _guildData;
		this.m_GuildMemberList = _guildMemberList;
		this.m_RequestCount = _requestCount;
		this.m_DataUpdateCallback = _dataUpdateCallback;

		// 初期値
		this.m_MenuType = eMenuType.InfoMenu;

		// The badge is set from the passed count before any tab is shown.
		this.SetRequestBadgeSub(_requestCount);

		// メニューを設定する
		this.ChangeTab(this.m_MenuType);
	}

	/// <summary>
	/// ギルド情報を更新する
	/// </summary>
	/// <param name="_guildData">ギルドデータ</param>
	/// <param name="_guildMemberList">ギルドメンバーリスト</param>
	/// <param name="_requestCount">ギルド申請数</param>
	public void SetParamUpdate(GuildData _guildData, List<GuildMemberData> _guildMemberList, int _requestCount)
	{
		// Only the stored values are replaced; the visible menu is not reinitialized until the
		// next tab change.
		this.m_GuildData = _guildData;
		this.m_GuildMemberList = _guildMemberList;
		this.m_RequestCount = _requestCount;
	}

	/// <summary>
	/// タブを変更する
	/// </summary>
	/// <param name="_tab">表示するメニュー</param>
	private void ChangeTab(eMenuType _tab)
	{
		// データ更新
		GuildData guilddata = null;
		// m_MenuType still names the tab being left, so its edits carry into the tab being opened.
		// On the call from Initialize it is InfoMenu, and if the Info menu returns null the stored
		// data is kept.
		switch (this.m_MenuType)
		{
			case eMenuType.InfoMenu:		// Infoメニューの場合
				guilddata = this.m_InfoMenu.GuildData;
				break;
			case eMenuType.RecruitMenu:		// 勧誘設定メニューの場合
				guilddata = this.m_RecruitMenu.GuildData;

				this.m_GuildMemberList = this.m_RecruitMenu.GuildMemberList;
				break;
			default:
				break;
		}

		if (guilddata != null)
		{
			this.m_GuildData = guilddata;
		}

		switch (_tab)
		{
			case eMenuType.InfoMenu:		// Infoメニューの場合
				this.m_RecruitMenu.gameObject.SetActive(false);
				this.m_InfoMenu.gameObject.SetActive(true);

				// The shown tab's button is disabled and raised to the active Y, while the other
				// button is enabled and lowered; a disabled button cannot trigger a second switch
				// to the same tab.
				this.m_TabButtons[(int)eMenuType.InfoMenu].interactable = false;
				this.m_TabButtons[(int)eMenuType.InfoMenu].GetRectTransform().SetAnchoredPositionY(TAB_ACTIVE_MENU_POS_Y);
				this.m_TabButtons[(int)eMenuType.RecruitMenu].interactable = true;
				this.m_TabButtons[(int)eMenuType.RecruitMenu].GetRectTransform().SetAnchoredPositionY(TAB_NONEACTIVE_MENU_POS_Y);
				this.m_InfoMenu.Initialize(this.m_GuildData);
				break;
			case eMenuType.RecruitMenu:		// 勧誘設定メニューの場合
				this.m_RecruitMenu.gameObject.SetActive(true);
				this.m_InfoMenu.gameObject.SetActive(false);

				this.m_TabButtons[(int)eMenuType.InfoMenu].interactable = true;
				this.m_TabButtons[(int)eMenuType.InfoMenu].GetRectTransform().SetAnchoredPositionY(TAB_NONEACTIVE_MENU_POS_Y);
				this.m_TabButtons[(int)eMenuType.RecruitMenu].interactable = false;
				this.m_TabButtons[(int)eMenuType.RecruitMenu].GetRectTransform().SetAnchoredPositionY(TAB_ACTIVE_MENU_POS_Y);
				// The Recruit menu receives SetRequestBadgeSub so it can push new request counts
				// to the badge.
				this.m_RecruitMenu.Initialize(this.m_GuildData, this.m_GuildMemberList, this.SetRequestBadgeSub);
				break;
			default:
				break;
		}

		// Assigned last so the next switch or OnPreClose reads from this tab.
		this.m_MenuType = _tab;
	}

	/// <summary>
	/// Infoタブタップ
	/// </summary>
	public void OnClickInfoTabCallback()
	{
		this.ChangeTab(eMenuType.InfoMenu);
	}

	/// <summary>
	/// 勧誘設定タブタップ
	/// </summary>
	public void OnClickRecruitTabCallback()
	{
		this.ChangeTab(eMenuType.RecruitMenu);
	}

	/// <summary>
	/// 申請バッジを設定する
	/// </summary>
	/// <param name="badgeCount">申請数</param>
	private void SetRequestBadgeSub(int badgeCount)
	{
		// 通信の取得数を継続して使用する
		this.m_RequestCount = badgeCount;

		// A count of zero or less hides the badge; a count of 3, for example, shows the text "3".
		if (this.m_RequestCount > 0)
		{
			this.m_TxtRequestBadge.text = this.m_RequestCount.ToString();
			this.m_ObjRequestBadge.SetActive(true);
		}
		else
		{
			this.m_ObjRequestBadge.SetActive(false);
		}
	}

	#region MonoBehaviour

	public override void OnPreClose()
	{
		// Same pull as in ChangeTab, so edits made in the open tab reach the callback even without
		// a tab switch.
		GuildData guilddata = null;
		switch (this.m_MenuType)
		{
			case eMenuType.InfoMenu:		// Infoメニューの場合
				guilddata = this.m_InfoMenu.GuildData;
				break;
			case eMenuType.RecruitMenu:		// 勧誘設定メニューの場合
				guilddata = this.m_RecruitMenu.GuildData;

				this.m_GuildMemberList = this.m_RecruitMenu.GuildMemberList;
				break;
			default:
				break;
		}

		if (guilddata != null)
		{
			this.m_GuildData = guilddata;
		}

		// ギルド情報更新
		this.m_DataUpdateCallback(this.m_GuildData, this.m_GuildMemberList, this.m_RequestCount);
	}

	#endregion
}
