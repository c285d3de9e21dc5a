/*
 * A popup holding four tabs of daily missions. Initialize creates the unit level-up effect and
 * requests the mission lists. On success it stores one list per tab, sets the badge on every tab
 * and opens the Login tab. ActiveTab shows one component and gives it its list plus callbacks: a
 * badge refresh, level-up playback, and a ready check that turns true in OnPostShow. It also
 * clears that tab's new-mission flag. On close, the per-tab notice kinds are reduced to one, with
 * GetMission over NewMission over None, and passed to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

public class DailyMissionView : BasePopupView
{
	public enum eDailyMissionNoticeKind
	{
		None,	// 問題なし
		NewMission,// 新しいミッションあり
		GetMission//　未受け取りミッションあり
	}

	public enum eDailyMissionViewMenu
	{
		Login = 0,
		Battle,
		Guild,
		Hunter,
		Num
	}

	[SerializeField] private GameObject m_LoadingObject = null;
	/// <summary>
	/// These arrays are indexed by eDailyMissionViewMenu and sized by Num, so each needs one entry
	/// per tab.
	/// </summary>
	[SerializeField] private DailyMissionComponent[] m_ComponentArray = new DailyMissionComponent[(int)eDailyMissionViewMenu.Num];
	[SerializeField] private GameObject[] m_ActiveTabArray = new GameObject[(int)eDailyMissionViewMenu.Num];
	[SerializeField] private GameObject[] m_ActiveTabNoticeBadgeArray = new GameObject[(int)eDailyMissionViewMenu.Num];
	[SerializeField] private GameObject[] m_NonActiveTabArray = new GameObject[(int)eDailyMissionViewMenu.Num];
	[SerializeField] private GameObject[] m_NonActiveTabNoticeBadgeArray = new GameObject[(int)eDailyMissionViewMenu.Num];

	[SerializeField] private RectTransform m_RootPowerUp = null;

	/// <summary>
	/// Each slot stays null until the list request succeeds; CheckNoticeKind tolerates null.
	/// </summary>
	List<DailyMissionData> [] m_MissionDataListArray = new List<DailyMissionData>[(int)eDailyMissionViewMenu.Num];

	/// <summary>
	///ポップアップ表示終了フラグ
	/// </summary>
	private bool m_IsOpenPopup = false;

	private System.Action m_PlayerLevelupFinishCallback;

	private Action<eDailyMissionNoticeKind> m_UpdateNoticeBadgeCallback;

	/// <summary>
	/// レベルアップ演出対象のユニットリスト
	/// </summary>
	private List<GetUnitData> m_GetUnitList;
	private UnitLevelupEffectComponent m_LvUpEffectComponent;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(
		System.Action<eDailyMissionNoticeKind> _updateNoticeBadgeCallback,
		System.Action _PlayerLevelupFinishCallback
		)
	{
		m_PlayerLevelupFinishCallback = _PlayerLevelupFinishCallback;
		m_UpdateNoticeBadgeCallback = _updateNoticeBadgeCallback;

		CreateLvUpEffectComponent();

		GetDailyMissionList();
	}

	/// <summary>
	/// 保持しているタブの切替
	/// </summary>
	private void ActiveTab(eDailyMissionViewMenu _tabIndex)
	{
		int tabCount = (int)eDailyMissionViewMenu.Num;
		int tabIndex = (int)_tabIndex;

		for (int i = 0; i < tabCount; i++)
		{
			// Exactly one component and one active-tab graphic are visible; every other tab shows
			// its inactive graphic.
			m_ComponentArray[i].gameObject.SetActive(i == tabIndex);
			m_ActiveTabArray[i].SetActive(i == tabIndex);
			m_NonActiveTabArray[i].SetActive(!(i == tabIndex));
		}

		// Called on every tab switch, but the component builds its list only the first time.
		m_ComponentArray[tabIndex].Initialize(
			_tabIndex, 
			SwitchNoticeBadge, 
			m_MissionDataListArray[tabIndex],
			CallbackShowLevelup , 
			m_PlayerLevelupFinishCallback,
			IsOpenPopupEnd
			);

		// Tab押下したら新規バッジ消えるようにする
		if (SingletonMonoBehaviour<PlayerManager>.Instance.IsNewDailyMission((byte)tabIndex))
		{
			// The new flag is cleared before the badge refresh, so this tab's badge then depends
			// only on achieved, unclaimed missions.
			SingletonMonoBehaviour<PlayerManager>.Instance.RemoveNewDailyMission((byte)tabIndex);
		}

		SwitchNoticeBadge(_tabIndex);
	}

	/// <summary>
	/// レベルアップエフェクトコンポーネントの作成
	/// </summary>
	private void CreateLvUpEffectComponent()
	{
		// レベルアップ演出生成
		m_LvUpEffectComponent = Instantiate(Resources.Load<UnitLevelupEffectComponent>("ClientEffect/EffectUnitGet"));
		m_LvUpEffectComponent.InitializeCanvas();
		m_LvUpEffectComponent.gameObject.transform.SetParent(m_RootPowerUp,false);
		m_LvUpEffectComponent.gameObject.SetActive(false);
	}

	private bool IsOpenPopupEnd( )
	{
		return m_IsOpenPopup;
	}

	/// <summary>
	/// ミッション受取情報の取得
	/// </summary>
	private void GetDailyMissionList()
	{
		m_LoadingObject.gameObject.SetActive(true);
		MenuManager.OpenTapGuard();

		NetworkAPI_MypageDailyMission api = new NetworkAPI_MypageDailyMission();
		api.Run(OnSuccessGetDailyMissionList, OnErrorGetDailyMissionList);
	}

	/// <summary>
	/// ミッション受取情報取得成功
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessGetDailyMissionList(NetworkAPI_BaseType<DailyMissionDataGroupList> api)
	{
		m_LoadingObject.gameObject.SetActive(false);
		MenuManager.CloseTapGuard();

		// Stores references, so the components sort and update these same lists.
		m_MissionDataListArray[(int)eDailyMissionViewMenu.Login] = api.Response.LoginMissionData.MissionInfoList;
		m_MissionDataListArray[(int)eDailyMissionViewMenu.Battle] = api.Response.BattleMissionData.MissionInfoList;
		m_MissionDataListArray[(int)eDailyMissionViewMenu.Guild] = api.Response.GuildMissionData.MissionInfoList;
		m_MissionDataListArray[(int)eDailyMissionViewMenu.Hunter] = api.Response.HunterMissionData.MissionInfoList;

		SwitchNoticeBadge(eDailyMissionViewMenu.Login);
		SwitchNoticeBadge(eDailyMissionViewMenu.Battle);
		SwitchNoticeBadge(eDailyMissionViewMenu.Guild);
		SwitchNoticeBadge(eDailyMissionViewMenu.Hunter);

		ActiveTab(eDailyMissionViewMenu.Login);
	}

	private void SwitchNoticeBadge(eDailyMissionViewMenu _viewIndex)
	{
		// Both new and unclaimed missions light the badge on the active and inactive tab graphics
		// alike.
		switch (CheckNoticeKind((int)_viewIndex))
		{
			case eDailyMissionNoticeKind.NewMission:
			case eDailyMissionNoticeKind.GetMission:
				m_ActiveTabNoticeBadgeArray[(int)_viewIndex].SetActive(true);
				m_NonActiveTabNoticeBadgeArray[(int)_viewIndex].SetActive(true);
				break;
			case eDailyMissionNoticeKind.None:
				m_ActiveTabNoticeBadgeArray[(int)_viewIndex].SetActive(false);
				m_NonActiveTabNoticeBadgeArray[(int)_viewIndex].SetActive(false);
				break;
			default:
				break;
		}
	}

	private eDailyMissionNoticeKind CheckNoticeKind(int _viewIndex)
	{
		eDailyMissionNoticeKind ret = eDailyMissionNoticeKind.None;

		if (SingletonMonoBehaviour<PlayerManager>.Instance.IsNewDailyMission((byte)_viewIndex))
		{
			ret = eDailyMissionNoticeKind.NewMission;
		}

		// Checked after the new flag, so an unclaimed mission overrides it; a tab that is new and
		// has an achieved mission reports GetMission.
		if (m_MissionDataListArray[_viewIndex] != null && m_MissionDataListArray[_viewIndex].Any((e) => e.State == DailyMissionData.eDailyMissionState.Archived))
		{
			ret = eDailyMissionNoticeKind.GetMission;
		}

		return ret;
	}

	/// <summary>
	/// ミッション受取情報取得失敗
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorGetDailyMissionList(NetworkAPI_BaseType<DailyMissionDataGroupList> api)
	{
		m_LoadingObject.gameObject.SetActive(false);
		MenuManager.CloseTapGuard();

		PopupData popupData = api.GetPopupData();

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(
						api, 	
			(AlertDialog alert, AlertDialog.eButton which) =>
			{
				alert.Dismiss();
			},
			(Dialog d) =>
			{
				// If the error data carries a link, closing the alert moves there; otherwise this
				// popup closes.
				if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
				}
				else
				{
					OnClickClose();
				}
			}
		);
	}

	//// ユニットのステータスの上昇演出
	private void CallbackShowLevelup(List<GetUnitData> _getUnitList, Action _finish)
	{
		m_GetUnitList = _getUnitList;

		// Starts the chain at the first unit. The list must be non-empty, which LeveUpEffect
		// ensures.
		StartCoroutine(ShowLevelup(0, _finish));
	}

	private IEnumerator ShowLevelup(int index, Action _finish)
	{
		// Waits briefly before each unit's effect.
		yield return new WaitForSeconds(0.15f);

		//レベルアップの演出
		m_LvUpEffectComponent.gameObject.SetActive(true);
		m_LvUpEffectComponent.Initialize(
			 m_GetUnitList[index]
			, () =>
			{
				m_LvUpEffectComponent.gameObject.SetActive(false);
				m_RootPowerUp.gameObject.SetActive(false);

				// Plays the effects one after another; with 3 units, indices 0, 1 and 2 play, and
				// then _finish runs.
				if (index + 1 < m_GetUnitList.Count)
				{
					//演出終了ってめんどくさい
					StartCoroutine(ShowLevelup(index + 1, _finish));
				}
				else
				{
					_finish();
				}
			}
		);
	}

	/// <summary>
	/// ログイン情報タブ押下
	/// </summary>
	public void OnClickLoginTab()
	{
		ActiveTab(eDailyMissionViewMenu.Login);
	}

	/// <summary>
	/// バトル情報タブ押下
	/// </summary>
	public void OnClickBattleTab()
	{
		ActiveTab(eDailyMissionViewMenu.Battle);
	}

	/// <summary>
	/// ギルド情報タブ押下
	/// </summary>
	public void OnClickGuildTab()
	{
		ActiveTab(eDailyMissionViewMenu.Guild);
	}

	/// <summary>
	/// ハンター情報タブ押下
	/// </summary>
	public void OnHunterTab()
	{
		ActiveTab(eDailyMissionViewMenu.Hunter);
	}

	public override void OnPreShow()
	{
		// Makes components wait again until the open animation finishes.
		m_IsOpenPopup = false;

		// レベルアップ演出生成
		m_LvUpEffectComponent = Instantiate(Resources.Load<UnitLevelupEffectComponent>("ClientEffect/EffectUnitGet"));
		m_LvUpEffectComponent.InitializeCanvas();
		m_LvUpEffectComponent.gameObject.transform.SetParent(gameObject.transform, false);
		m_LvUpEffectComponent.gameObject.transform.AddPosZ(-1000f);
		m_LvUpEffectComponent.gameObject.SetActive(false);
	}

	public override void OnPostShow()
	{
		m_IsOpenPopup = true;
	}

	public override void OnPreClose()
	{
		eDailyMissionNoticeKind noticeKind = eDailyMissionNoticeKind.None;

		int tabCount = (int)eDailyMissionViewMenu.Num;
		for (int i = 0; i < tabCount; i++)
		{
			// For example, tabs None, NewMission, GetMission and None reduce to GetMission.
			eDailyMissionNoticeKind viewNoticeKind = CheckNoticeKind(i);

			if (viewNoticeKind == eDailyMissionNoticeKind.GetMission)
			{
				noticeKind = viewNoticeKind;
			}
			else if (viewNoticeKind == eDailyMissionNoticeKind.NewMission && noticeKind != eDailyMissionNoticeKind.GetMission)
			{
				noticeKind = viewNoticeKind;
			}
		}

		// The caller gets one combined notice kind for all tabs.
		m_UpdateNoticeBadgeCallback(noticeKind);
	}

	public override void OnPostClose()
	{

	}
}
