/*
 * Drives a two-slot unit picker. Init records the starting slot ids, padding empty slots with -1,
 * and sets up optional restriction data. OnPostShow then builds the candidate list, which in
 * tutorial mode is a filtered copy, and hands it to the grouping list component along with the
 * select, check and limit callbacks. Those callbacks, and the change popup's close handler, move
 * ids into and out of m_SelectUnitIds while keeping m_SelectedCount, the LimitedCount tallies and
 * the slot detail panels in step. OnClickOk checks both slots before queueing a set-unit API call,
 * whose success closes the view and whose failure goes through the menu's error popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityUI;
using Coroutine = System.Collections.IEnumerator;


/// <summary>
/// ハンター一覧画面.
/// </summary>
public class UnitListView : BaseUnitListView
{
	/// <summary>
	/// 選択可能なハンター数.
	/// 空スロットも選択可能.
	/// </summary>
	private const int SELECT_MAX = 2;

	/// <summary>
	/// マリンちゃん
	/// </summary>
	private const uint MARIN_UNIT_ID = 20010U;

	// 選択中のユニット(基底のm_ActiveUserUnit)
	private UserUnitData m_RepresentationUserUnitData { get { return m_ActiveUserUnit; } set { m_ActiveUserUnit = value; } }

	[SerializeField]
	private UnitGroupingListComponent m_ListParts= default(UnitGroupingListComponent);
	[SerializeField]
	private Text m_BtnOkText= default(Text);
	[SerializeField]
	private Button m_BtnLock= default(Button);
	[SerializeField]
	private AlphaSplitImage m_LockImage= default(AlphaSplitImage);
	[SerializeField]
	private RectTransform m_BtnOkTransform= default(RectTransform);
	[SerializeField]
	private GameObject m_BtnBackObject= default(GameObject);
	[SerializeField]
	private GameObject m_ObjLimitedRoot= default(GameObject);
	[SerializeField]
	private Text m_TxtLimited= default(Text);
	[SerializeField]
	private SelectUnitDetail[] m_SelectUnitDetail = new SelectUnitDetail[SELECT_MAX];
	/// <summary>
	/// Holds one entry per slot, with -1 marking an empty slot. Ids are stored as long and cast to
	/// ulong for every m_UserUnitList lookup, so -1 is looked up as ulong.MaxValue.
	/// </summary>
	private List<long> m_SelectUnitIds = new List<long>();

	BaseGroupingMenu m_Menu;
	/// <summary>
	/// Raised and lowered by the select, cancel and change handlers. IsMaxSelected compares it with
	/// SELECT_MAX for the list component.
	/// </summary>
	int m_SelectedCount;
	Action m_SelectCallback;
	/// <summary>
	/// Called once per confirmed submit to build a fresh API object. Init defaults it to a
	/// NetworkAPI_TeamSetUnit factory when the caller passes none.
	/// </summary>
	Func<NetworkAPI_BaseSetUnit> m_GetSetUnitAPI;
	BaseGroupingData mGroupingData;
	bool m_IsTutorial;
	/// <summary>
	/// Null when no restriction kinds were given or the JSON failed to load. Every restriction
	/// check in this class treats null as "no restriction".
	/// </summary>
	LimitedCount m_LimitedCount;
	int[] m_LimitedKinds;
	IconResource m_UnitIconRes;
	UserUnitData m_TrainingSecUserUnitData;
	/// <summary>
	/// Filled lazily by IsLoadLimitedModeJson and reused by later calls.
	/// </summary>
	LimitedModeJsonData mLimitedModeJsonData;
	UnityEngine.Coroutine mCoroutine;

	/// <summary>
	/// The icon resource exists only if GetUnitIcon was called at least once, hence the null check
	/// before Release.
	/// </summary>
	protected override void OnDestroyMethod()
	{
		base.OnDestroyMethod();

		if (m_UnitIconRes != null)
		{
			m_UnitIconRes.Release();
		}
	}

    public override void OnPreShow()
	{
		base.OnPreShow();

		// The back button is hidden only during a scripted tutorial. It shows outside tutorials
		// and in tutorial free play.
		bool isMenuBackButtonVisible = !TutorialController.Instance.IsTutorial || TutorialController.Instance.IsTutorialFreePlay;
		m_BtnBackObject.SetActive(isMenuBackButtonVisible);
		m_BtnBackText.gameObject.SetActive(isMenuBackButtonVisible);

		// Each time the view is about to show, stores the current size of userUnitList as the
		// local hunter count and passes false to SetHunterBadgeFix.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetLocalHunterCount(SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Count);
		SingletonMonoBehaviour<PlayerManager>.Instance.SetHunterBadgeFix(false);

	}

	public override void OnPostShow()
	{
		// These sort settings are used only by the tutorial list below. InitListNormal reads them
		// again itself because it may run later through Invoke.
		int sortType = SingletonMonoBehaviour<PlayerManager>.Instance.GetSortParam(UserConfigData.eSortScene.Unit1);
		int orderType = SingletonMonoBehaviour<PlayerManager>.Instance.GetSortParam(UserConfigData.eSortScene.Unit2);

		if (m_IsTutorial)
		{
			// Tutorial mode skips base.OnPostShow and builds its own list. If MapId is not in
			// TUTORIAL_MAP_LIST, the list stays empty.
			m_UserUnitList = new Dictionary<ulong, UserUnitData>();
			if (TorokkoConst.TUTORIAL_MAP_LIST.ContainsKey(mGroupingData.MapId))
			{
				TutorialMapData mapData = TorokkoConst.TUTORIAL_MAP_LIST[mGroupingData.MapId];
				foreach (KeyValuePair<ulong, UserUnitData> item in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList)
				{
					// Only non-rental owned units matching the first tutorial unit id are copied.
					// Dictionary.Add throws if two copies share a UserUnitId.
					if (item.Value.unitId == mapData.TutorialUnitArray[0].UnitId && item.Value.rentalFlag == 0)
					{
						UserUnitData val = new UserUnitData();
						val.CreateTutrialUnitData(item.Value);
						m_UserUnitList.Add(val.UserUnitId, val);
					}
				}

				// On this map the second candidate is built from the owned non-rental unit whose
				// unitId equals MARIN_UNIT_ID. The copy carries the second tutorial unit id under
				// that owned unit's UserUnitId, so the list shows the tutorial unit while keeping
				// a real user unit id.
				if (mGroupingData.MapId == TorokkoConst.TUTORIAL_5_MAP_ID)
				{
					foreach (KeyValuePair<ulong, UserUnitData> item in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList)
					{
						if (item.Value.unitId == MARIN_UNIT_ID && item.Value.rentalFlag == 0)
						{
							UserUnitData val = new UserUnitData();
							UserUnitData val1 = new UserUnitData(mapData.TutorialUnitArray[1].UnitId, 0, 1, false, item.Value.UserUnitId);
							val.CreateTutrialUnitData(val1);
							m_TrainingSecUserUnitData = val;
							m_UserUnitList.Add(val.UserUnitId, val);
						}
					}
				}
				else
				{
					// On other tutorial maps the second candidate is copied directly from owned
					// non-rental units matching the second tutorial unit id.
					foreach (KeyValuePair<ulong, UserUnitData> item in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList)
					{
						if (item.Value.unitId == mapData.TutorialUnitArray[1].UnitId && item.Value.rentalFlag == 0)
						{
							UserUnitData val = new UserUnitData();
							val.CreateTutrialUnitData(item.Value);
							m_TrainingSecUserUnitData = val;
							m_UserUnitList.Add(val.UserUnitId, val);
						}
					}
				}
			}

		}
		else
		{
			base.OnPostShow();
		}

		// Replays the starting selections into the restriction tallies so command counts already
		// reflect the preselected units. Ids not present in the list, including empty -1 slots,
		// are skipped.
		if (m_LimitedCount != null)
		{
			for (int i = 0; i < m_SelectUnitIds.Count; i++)
			{
				ulong userUnitId = (ulong)m_SelectUnitIds[i];
				if (m_UserUnitList.ContainsKey(userUnitId))
				{
					m_LimitedCount.SelectUnit(m_UserUnitList[userUnitId].unitId);
				}
			}
		}

		// 選択ユニット詳細設定
		int detailIndex = 0;
		// Fills the panels in slot order and shows an empty panel for a slot whose id is missing
		// from the list. The loop stops early if there are more ids than panels.
		for (int i = 0; i < m_SelectUnitIds.Count; ++i)
		{
			if (detailIndex >= m_SelectUnitDetail.Length)
			{
				break;
			}
			ulong userUnitId = (ulong)m_SelectUnitIds[i];
			if (m_UserUnitList.ContainsKey(userUnitId))
			{
				m_SelectUnitDetail[detailIndex].Initialize(m_UserUnitList[userUnitId], GetUnitIcon);
			}
			else
			{
				m_SelectUnitDetail[detailIndex].Initialize(null, GetUnitIcon);
			}

			++detailIndex;
		}

		// ハンター選択リスト
		if (m_IsTutorial)
		{
			// The tutorial list routes taps to CallbackTutorialSelect instead of CallbackSelect.
			// StepTo and StepTutorial then place the guide arrow and mask for the current step.
			m_ListParts.Initialize(new List<UserUnitData>(m_UserUnitList.Values), sortType, orderType, m_IsTutorial, CallbackTutorialSelect, CallbackCheck, CallbackActiveCheck, null, IsMaxSelected, CallbackIsLimitedSelect);

			TutorialController.Instance.StepTo(TorokkoConst.UNIT_LIST_MENU_TUTORIAL_STEP_ARRAY);
			StepTutorial();
		}
		else
		{
			if (MenuManager.FadeIsOpen())
			{
				// Invoke looks the method up by name, so renaming InitListNormal silently stops
				// the list from appearing while a fade is open. The 0.4 s delay lets the header
				// and footer animation, delayed 0.3 s below, start first.
				Invoke("InitListNormal", 0.4f);
			}
			else
			{
				InitListNormal();
			}
		}

		if (MenuManager.FadeIsOpen())
		{
			Invoke("PlayHeaderFooterAnimaiton", 0.3f);
		}
		else
		{
			PlayHeaderFooterAnimaiton();
		}
	}

	public override void OnPreClose()
	{
		base.OnPreClose();

		TutorialController.Instance.HideMask();
		TutorialController.Instance.ClearAllShowingObject();

		// The tutorial advances on close only in scripted mode, never in free play.
		if (TutorialController.Instance.IsTutorial && !TutorialController.Instance.IsTutorialFreePlay)
		{
			TutorialController.Instance.StepNext();
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_selectList">初期選択ユニット.</param>
	/// <param name="_isTutorial">チュートリアルなら<c>true</c> そうでない場合は<c>false</c>.</param>
	public void Init(List<long> _selectList, BaseGroupingData _groupingData, Action _onSelect, Action _onBack, BaseGroupingMenu menu, bool _isTutorial, string _backText, int[] _limitedKinds, eGroupingType _groupingType = eGroupingType.None, Func<NetworkAPI_BaseSetUnit> _getSetUnitAPI = null)
	{
		// Init must run before the view is shown, because OnPostShow reads mGroupingData,
		// m_IsTutorial and m_SelectUnitIds set here. Slot ids are appended, not reset, by the loop
		// at the end.
		base.Initialize(TextGetter.Get("UnitSelect_Unit_NoSet_Title"), TextGetter.Get("UnitSelect_Unit_NoSet_Title_EN"), _onBack, _backText, _groupingType);

		m_SelectCallback = _onSelect;
		mGroupingData = _groupingData;
		m_Menu = menu;
		m_LimitedKinds = _limitedKinds;

		if(_getSetUnitAPI != null)
		{
			m_GetSetUnitAPI = _getSetUnitAPI;
		}
		else
		{
			m_GetSetUnitAPI = () => { return new NetworkAPI_TeamSetUnit(); };
		}

		m_IsTutorial = _isTutorial;
		m_BtnOkText.text = TextGetter.Get("Common_Submit");

		// The restriction view needs a non-empty kind array and loaded JSON. Otherwise the
		// restriction header is hidden and m_LimitedCount stays null.
		if (m_LimitedKinds != null && 0 < m_LimitedKinds.Length && IsLoadLimitedModeJson())
		{
			// If the JSON cannot be loaded, the restricted setup is skipped and the slot ids are
			// still filled below.
			
			m_LimitedCount = new LimitedCount(m_LimitedKinds, mLimitedModeJsonData);

			m_ObjLimitedRoot.SetActive(true);

			// The subtitle is the normal map-kind text followed by each restriction name,
			// separated by spaces. For example, kinds {3, 7} give "<normal> <name of 3> <name of
			// 7>". A kind with no JSON entry adds an empty name after its space.
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			// サブタイトル：通常編成の時
			builder.Append(TextGetter.Get("Map_Kind_" + (uint)eMapKind.Normal));

			for (int i = 0; i < m_LimitedKinds.Length; i++)
			{
				builder.Append(" ");
				builder.Append(GetLimitedBattleName(m_LimitedKinds[i]));
			}

			m_TxtLimited.text = builder.ToString();
		}
		else
		{
			m_ObjLimitedRoot.SetActive(false);
		}

		// 選択しているハンター群設定
		for (int i = 0; i < SELECT_MAX; ++i)
		{
			// Pads or trims to exactly SELECT_MAX entries. For example, {100} becomes [100, -1],
			// null becomes [-1, -1] and {1, 2, 3} becomes [1, 2].
			m_SelectUnitIds.Add(_selectList != null && i + 1 <= _selectList.Count ? _selectList[i] : -1);
		}
	}

	bool IsMaxSelected()
	{
		return m_SelectedCount >= SELECT_MAX;
	}

	protected override void UnitDetailInitialize(UserUnitData unitData)
	{
		// Does nothing unless a detail popup is currently open. The empty ButtonData array means
		// the popup is shown without extra buttons.
		if (m_UnitDetailPopup == null)
		{
			return;
		}

		//編成画面からはフレンドハンター詳細への詳細情報ボタンからは遷移しない
		m_UnitDetailPopup.Init(unitData, SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId,
							   SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName, new ButtonData[0], false, true, true);
	}

	public void PlayHeaderFooterAnimaiton()
	{
		if(m_HeaderAnimator != null)
		{
			m_HeaderAnimator.SetActive(true);
		}
		if(m_FooterAnimator != null)
		{
			m_FooterAnimator.SetActive(true);
		}
	}

	/// <summary>
	/// Public and parameterless so that Invoke("InitListNormal", ...) in OnPostShow can find it by
	/// name.
	/// </summary>
	public void InitListNormal()
	{
		m_ListParts.Initialize(new List<UserUnitData>(m_UserUnitList.Values),
							   SingletonMonoBehaviour<PlayerManager>.Instance.GetSortParam(UserConfigData.eSortScene.Unit1),
							   SingletonMonoBehaviour<PlayerManager>.Instance.GetSortParam(UserConfigData.eSortScene.Unit2),
							   m_IsTutorial, CallbackSelect, CallbackCheck, CallbackActiveCheck, null, IsMaxSelected, CallbackIsLimitedSelect);
	}

	#region EventHandling

	public void OnClickOk()
	{
		// Rejects submission while any slot is empty. The alert shows the 1-based slot number, so
		// an empty second slot reports 2.
		for (int i = 0; i < m_SelectUnitIds.Count; ++i)
		{
			if (m_SelectUnitIds[i] == -1)
			{
				SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("UnitSelect_Unit_NoSet_Title"), string.Format(TextGetter.Get("UnitSelect_Unit_NoSet"), i + 1), TextGetter.Get("Popup_Yes"), null, null);
				return;
			}
		}

        // Compares master unitId values from PlayerManager.userUnitList, so two different owned
        // copies of the same unit are also rejected.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList[(ulong)m_SelectUnitIds[0]].unitId ==
            SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList[(ulong)m_SelectUnitIds[1]].unitId)
        {
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("UnitSelect_Unit_NoSet_Title"), TextGetter.Get("UnitSelect_SameUnitSet"), TextGetter.Get("Popup_Yes"), null, null);
            return;
		}

        PostSetUnit(m_SelectUnitIds[0], m_SelectUnitIds[1]);
	}

	public override void OnClickClose()
	{
		// Only forwards to the caller's back callback; closing the view is left to that callback.
		if (m_BackCallback != null)
		{
			m_BackCallback();
		}
	}

	public override void OnClickInfo()
	{
		// While the popup is open, the detail canvas overrides sorting and is pushed 500 units
		// toward the camera. The close delegate undoes both and scrolls the list back to the
		// active unit.
		MenuManager.OpenPopup<UnitDetailView>(delegate (UnitDetailView v)
		{
			v.Init(m_UnitDetail.GetUnitData(), SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId,
				   SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName, new ButtonData[0], false, true, true);
			v.SetButtonCallback(OnShowNextUnit, OnShowPrevUnit, OnOpenChangeUnitView);
			m_UnitDetailCanvas.overrideSorting = true;
			m_UnitDetailPopup = v;
			m_UnitDetail.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition + new Vector3(0f, 0f, -500f);
		}, POPUP_OFFSET, POPUP_TAPGUARD_COLOR, MenuManager.eAnimType.FadeOnly, delegate
		{
			m_UnitDetailCanvas.overrideSorting = false;
			m_UnitDetailPopup = null;
			m_UnitDetail.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition;
			m_ListParts.ListPosChange(ActiveUserUnitId);
		}, null);
	}

	/// <summary>
	/// お気に入り
	/// </summary>
	public void OnClickLock()
	{
		// After the favorite flag changes, the list and the detail pane are refreshed so the lock
		// icon matches.
		m_UnitDetail.UnitFavorid(() => {
			m_ListParts.ListRefresh();
			SetupInit(ActiveUserUnitId);
		});
	}

	private void PostSetUnit(long _selectUnitId1, long _selectUnitId2)
	{
		// Blocks taps for 0.5 s and queues the API on the menu rather than running it at once. The
		// result arrives through OpenSuccessSetUnit or OpenErrorSetUnit.
		MenuManager.OpenTapGuard(0.5f);

		m_Menu.SetAPIQueue(() =>
		{
			NetworkAPI_BaseSetUnit api = m_GetSetUnitAPI();
			api.Run(
				_selectUnitId1,
				_selectUnitId2,
				(ret) => OpenSuccessSetUnit(ret),
				(ret) => OpenErrorSetUnit(ret)
				);
		});
	}

	private void OpenSuccessSetUnit(NetworkAPI_Base api)
	{
		// Order on success: drop the tap guard, dismiss this view, notify the caller, then clear
		// the menu's connecting state.
		MenuManager.CloseTapGuard();

		Dismiss();

		if (m_SelectCallback != null)
		{
			m_SelectCallback();
		}
		m_Menu.SetConnectingEnable(false);
	}

	private void OpenErrorSetUnit(NetworkAPI_Base api)
	{
		int resCode = api.GetResCode();
		// These codes mean the team, map or room no longer exists, so after the error popup the
		// user is sent back. A free battle menu returns to BattleFrontTopMenu; any other menu goes
		// back one screen. ServerError and every other code just end with
		// SetConnectingEnable(false).
		if (resCode == (int)ResponseData.eApiResponseCode.TeamNone ||
			resCode == (int)ResponseData.eApiResponseCode.TeamKickOut ||
			resCode == (int)ResponseData.eApiResponseCode.MapExpired ||
			resCode == (int)ResponseData.eApiResponseCode.TeamDissolution ||
			resCode == (int)ResponseData.eApiResponseCode.FreeBattleRoomAutoDissolution ||
			resCode == (int)ResponseData.eApiResponseCode.FreeBattleRoomDissolution)
        {
			m_Menu.OpenErrorPopup(api, () => {
				if (m_Menu is FreeBattleGroupingMenu)
				{
					(m_Menu as FreeBattleGroupingMenu).GoBackPrevScreen(eScreenId.BattleFrontTopMenu);
				}
				else
				{
					m_Menu.GoBackPrevScreen();
				}
			});
        }
        else if(resCode == (int)ResponseData.eApiResponseCode.ServerError)
        {
			m_Menu.OpenErrorPopup(api, () =>
			{
				m_Menu.SetConnectingEnable(false);
			});
        }
        else
        {
            m_Menu.OpenErrorPopup(api, () => {
				m_Menu.SetConnectingEnable(false);
			});
        }
    }

	/// <summary>
	/// 選択ボタン押下.
	/// </summary>
	/// <param name="_index">0=選択 1,2=キャンセル.</param>
	/// <param name="_selectId">選択されたユニットID.</param>
	public void CallbackSelect(int _index, ulong _selectId)
	{
		// Each pick takes two taps. The first tap on a unit only makes it active, because
		// editUnitId still holds the previous active id, and plays the select sound. A second tap
		// on the now-active unit commits it. _index 0 selects; 1 or 2 cancels slot _index - 1.
		ulong editUnitId = ActiveUserUnitId;
		SetUserData(_selectId);

		switch (_index)
		{
			// 選択
			case 0:
				if (editUnitId == _selectId)
				{
					// The unit goes into the first empty slot. For example, with [-1, 42] it goes
					// into slot 0; with no empty slot, initIndex stays -1.
					int initIndex = -1;
					// 選択可能かチェック
					for (int i = 0; i < SELECT_MAX; ++i)
					{
						if (m_SelectUnitIds[i] == -1)
						{
							initIndex = i;
							break;
						}
					}

					if (initIndex >= 0)
					{
						// A unit blocked by the restriction tallies only gets the select sound,
						// and no slot changes.
						if (m_LimitedCount != null && !m_LimitedCount.AbleSelectUnit(m_UserUnitList[_selectId].unitId))
						{
							TorokkoSound.PlaySelectSe();
						}
						else
						{
							TorokkoSound.PlaySubmitSe();
							m_SelectedCount++;
							m_SelectUnitIds[initIndex] = (long)_selectId;

							if (m_UserUnitList.ContainsKey(_selectId))
							{
								if (m_LimitedCount != null)
									m_LimitedCount.SelectUnit(m_UserUnitList[_selectId].unitId);

								m_SelectUnitDetail[initIndex].Initialize(m_UserUnitList[_selectId], GetUnitIcon);
							}
						}
					}
					else
					{
						// With both slots already filled, committing a unit opens the change popup
						// so the user can pick which slot to replace.
						TorokkoSound.PlaySubmitSe();

						OpenChangeUnitView(_selectId);
					}
				}
				else
				{
					TorokkoSound.PlaySelectSe();
				}

				// The list and detail are refreshed after every tap, committed or not, so
				// highlights follow the active unit.
				m_ListParts.ListRefresh();
				SetupInit(_selectId);
				break;
			// キャンセル
			case 1:
			case 2:
				// Cancel clears slot _index - 1 and lowers the count. The tally release and panel
				// reset run only if the unit is still in the list.
				if (editUnitId == _selectId)
				{
					TorokkoSound.PlayCancelSe();
					m_SelectedCount--;
					m_SelectUnitIds[_index - 1] = -1;

					if (m_UserUnitList.ContainsKey(_selectId))
					{
						if (m_LimitedCount != null)
							m_LimitedCount.SelectOutUnit(m_UserUnitList[_selectId].unitId);
						
						m_SelectUnitDetail[_index - 1].Initialize(null, GetUnitIcon);
					}
				}
				else
				{
					TorokkoSound.PlaySelectSe();
				}

				m_ListParts.ListRefresh();
				SetupInit(_selectId);
				break;
			default:
				break;
		}
	}

	public void CallbackTutorialSelect(int _index, ulong _selectId)
	{
		// Tutorial variant: the slot is chosen by the unit's position in TutorialUnitArray rather
		// than by the first empty slot, and restriction tallies are not touched. After the
		// selection logic it always advances the tutorial script.
		ulong editUnitId = ActiveUserUnitId;
		SetUserData(_selectId);

		switch (_index)
		{
			// 選択
			case 0:
				if (editUnitId == _selectId)
				{
					// 選択可能かチェック
					TutorialMapData mapData = TorokkoConst.TUTORIAL_MAP_LIST[mGroupingData.MapId];
					foreach (KeyValuePair<ulong, UserUnitData> item in m_UserUnitList)
					{
						if (item.Value.UserUnitId == _selectId)
						{
							
							// Matches the committed unit against the tutorial units; the first
							// tutorial unit goes to slot 0 and the second to slot 1. The bound i <
							// SELECT_MAX keeps extra array entries from indexing past the two
							// slots.
							for (int i = 0; i < mapData.TutorialUnitArray.Length && i < SELECT_MAX; ++i)
							{
								if (item.Value.unitId == mapData.TutorialUnitArray[i].UnitId)
								{
									TorokkoSound.PlaySubmitSe();
									m_SelectedCount++;
									m_SelectUnitIds[i] = (long)_selectId;
									m_SelectUnitDetail[i].Initialize(m_UserUnitList[_selectId], GetUnitIcon);
									break;
								}
							}
						}
					}
				}
				else
				{
					TorokkoSound.PlaySelectSe();
				}

				m_ListParts.ListRefresh();
				SetupInit(_selectId);
				break;
			// キャンセル
			case 1:
			case 2:
				if (editUnitId == _selectId)
				{
					TorokkoSound.PlayCancelSe();
					m_SelectedCount--;
					m_SelectUnitIds[_index - 1] = -1;
					m_SelectUnitDetail[_index - 1].Initialize(null, GetUnitIcon);
				}
				else
				{
					TorokkoSound.PlaySelectSe();
				}

				m_ListParts.ListRefresh();
				SetupInit(_selectId);
				break;
			default:
				break;
		}

		// チュートリアル
		TutorialController tutorial = TutorialController.Instance;
		// Runs on every tap, including first taps that only activate a unit. This lets each
		// _Select step advance on the activating tap and the following step advance on the
		// committing tap. CharaSelect_1_3 clears guides without advancing.
		switch (tutorial.GetCurrentStep())
		{
			case eTutorialMenuStep.CharaSelect_1_1_Select:
				tutorial.ClearAllShowingObject();
				tutorial.StepNext();
				break;
			case eTutorialMenuStep.CharaSelect_1_1:
				tutorial.ClearAllShowingObject();
				tutorial.StepNext();
				break;
			case eTutorialMenuStep.CharaSelect_1_2_Select:
				tutorial.DestroyArrow(eTutorialMenuStep.CharaSelect_1_2_Select);
				tutorial.StepNext();
				break;
			case eTutorialMenuStep.CharaSelect_1_2:
				tutorial.ClearAllShowingObject();
				tutorial.StepNext();
				break;
			case eTutorialMenuStep.CharaSelect_1_3:
				tutorial.ClearAllShowingObject();
				break;
		}
		tutorial.HideMask();
		// Hides the mask and then re-places arrow, balloon and mask for whatever step is now
		// current.
		StepTutorial();
	}

	protected override int CallbackCheck(ulong _userUnitId)
	{
		// Returns the 1-based slot holding the unit, or 0 if it is unselected. For example, an id
		// stored in m_SelectUnitIds[1] returns 2.
		for (int i = 0; i < m_SelectUnitIds.Count; ++i)
		{
			if (m_SelectUnitIds[i] == (long)_userUnitId)
			{
				return i + 1;
			}
		}
		return 0;
	}

	protected override void CallbackInit(ulong _selectId)
	{
		// The first slot's unit becomes the active detail when that slot is filled; otherwise the
		// unit chosen by the list does.
		if (m_SelectUnitIds[0] != -1)
		{
			SetUserData((ulong)m_SelectUnitIds[0]);
		}
		else
		{
			SetUserData(_selectId);
		}
		SetupInit(ActiveUserUnitId);
	}

	bool CallbackIsLimitedSelect(uint _unitId)
	{
		// With no restriction data every unit is selectable.
		if (m_LimitedCount == null)
		{
			return true;
		}
		return m_LimitedCount.AbleSelectUnit(_unitId);
	}

	protected override UserUnitData ActiveNextUnitData()
	{
		// Moves the active unit to its neighbor in the list's current order, then refreshes
		// highlight and detail to match.
		UserUnitData res = m_ListParts.NextUnitData(ActiveUserUnitId);
		m_RepresentationUserUnitData = res;

		m_ListParts.ListRefresh();
		SetupInit(ActiveUserUnitId);

		return res;
	}

	protected override UserUnitData ActivePrevUnitData()
	{
		UserUnitData res = m_ListParts.PrevUnitData(ActiveUserUnitId);
		m_RepresentationUserUnitData = res;

		m_ListParts.ListRefresh();
		SetupInit(ActiveUserUnitId);

		return res;
	}

	protected override UserUnitData ActiveUnitData()
	{
		return m_ListParts.CurrentUnitData(ActiveUserUnitId);
	}

    public override void OnDismissingAnimation(float value)
	{
		m_UnitDetail.OnDismissingAnimation(value);
	}

	#endregion

	#region UnitChange

	void OnOpenChangeUnitView(ulong _selectUsrUnitId)
	{
		// When the change popup closes, this restores the raised sorting and z offset that
		// OpenChangeUnitView lowered while the popup was open.
		OpenChangeUnitView(_selectUsrUnitId, delegate
		{
			m_UnitDetailCanvas.overrideSorting = true;
			m_UnitDetail.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition + new Vector3(0f, 0f, -500f);
		});
	}

	/// <summary>
	/// ユニットの変更が正常に終了したときに呼ばれるコールバック
	/// </summary>
	/// <param name="_oneSelectUnitData">1つ目に選択したユニット。</param>
	/// <param name="_twoSelectUnitData">2つ目に選択したユニット。</param>
	void OnCloseFinishChangeUnitView(UserUnitData _oneSelectUnitData, UserUnitData _twoSelectUnitData)
	{
		// Reconciles each slot with the popup's result. Null clears a filled slot. A different
		// unit raises the count only if the slot was empty, releases the old unit's tallies and
		// takes the new one's. The same unit changes nothing. For example, [10, -1] with result
		// (11, 12) releases 10, takes 11 and 12, and raises the count by one.
		if (_oneSelectUnitData == null)
		{
			var selectUserUnitId = m_SelectUnitIds[0];
			if (selectUserUnitId != -1)
			{
				m_SelectedCount--;
				m_SelectUnitIds[0] = -1;

				// The tally release and panel clear run only when the old unit is still in the
				// list.
				if (m_UserUnitList.ContainsKey((ulong)selectUserUnitId))
				{
					if (m_LimitedCount != null)
						m_LimitedCount.SelectOutUnit(m_UserUnitList[(ulong)selectUserUnitId].unitId);

					m_SelectUnitDetail[0].Initialize(null, GetUnitIcon);
				}
			}
		}
		else
		{
			var userUnitId = m_SelectUnitIds[0];
			if (userUnitId != (long)_oneSelectUnitData.UserUnitId)
			{
				if (userUnitId == -1)
				{
					m_SelectedCount++;
				}
				m_SelectUnitIds[0] = (long)_oneSelectUnitData.UserUnitId;

				if (m_LimitedCount != null)
				{
					// The previous occupant is released before the new unit is counted, so
					// swapping two units with a shared limited command leaves that command's
					// remaining count unchanged.
					if(m_UserUnitList.ContainsKey((ulong)userUnitId))
						m_LimitedCount.SelectOutUnit(m_UserUnitList[(ulong)userUnitId].unitId);

					m_LimitedCount.SelectUnit(_oneSelectUnitData.unitId);
				}

				m_SelectUnitDetail[0].Initialize(_oneSelectUnitData, GetUnitIcon);
			}
		}

		if (_twoSelectUnitData == null)
		{
			var selectUserUnitId = m_SelectUnitIds[1];
			if (selectUserUnitId != -1)
			{
				m_SelectedCount--;
				m_SelectUnitIds[1] = -1;
				if (m_UserUnitList.ContainsKey((ulong)selectUserUnitId))
				{
					if (m_LimitedCount != null)
						m_LimitedCount.SelectOutUnit(m_UserUnitList[(ulong)selectUserUnitId].unitId);

					m_SelectUnitDetail[1].Initialize(null, GetUnitIcon);
				}
			}
		}
		else
		{
			var userUnitId = m_SelectUnitIds[1];
			if (userUnitId != (long)_twoSelectUnitData.UserUnitId)
			{
				if (userUnitId == -1)
				{
					m_SelectedCount++;
				}
				m_SelectUnitIds[1] = (long)_twoSelectUnitData.UserUnitId;

				if (m_LimitedCount != null)
				{
					if (m_UserUnitList.ContainsKey((ulong)userUnitId))
						m_LimitedCount.SelectOutUnit(m_UserUnitList[(ulong)userUnitId].unitId);

					m_LimitedCount.SelectUnit(_twoSelectUnitData.unitId);
				}

				m_SelectUnitDetail[1].Initialize(_twoSelectUnitData, GetUnitIcon);
			}
		}

		m_ListParts.ListRefresh();
		SetupInit(ActiveUserUnitId);
	}

	AlphaSplitAtlas GetUnitIcon(string _atlasName)
	{
		// One IconResource is created on first use and shared by all slot panels. Its load
		// callback re-applies sprites on every panel, so icons appear once the atlas finishes
		// loading.
		if (m_UnitIconRes == null)
		{
			m_UnitIconRes = new IconResource(eAssetType.CharaIcon, this, delegate
			{
				for (int i = 0; i < m_SelectUnitDetail.Length; i++)
				{
					m_SelectUnitDetail[i].UpdateSprite();
				}
			}, null, gameObject);
		}
		return m_UnitIconRes.LoadAtlas(_atlasName);
	}

	void OpenChangeUnitView(ulong _selectUsrUnitId, System.Action _closeCallback = null)
	{
		// Gathers the current occupant of each slot, or null for empty slots and ids missing from
		// the list.
		UserUnitData selectOneUnitData = null;
		if (m_UserUnitList.ContainsKey((ulong)m_SelectUnitIds[0]))
		{
			selectOneUnitData = m_UserUnitList[(ulong)m_SelectUnitIds[0]];
		}

		UserUnitData selectTwoUnitData = null;
		if(m_UserUnitList.ContainsKey((ulong)m_SelectUnitIds[1]))
		{
			selectTwoUnitData = m_UserUnitList[(ulong)m_SelectUnitIds[1]];
		}

		UserUnitData changeSelectUnitData = null;
		// The tapped unit is offered as a replacement only if it is not already in a slot.
		if (!m_SelectUnitIds.Contains((long)_selectUsrUnitId) && m_UserUnitList.ContainsKey(_selectUsrUnitId))
		{
			changeSelectUnitData = m_UserUnitList[_selectUsrUnitId];
		}

		LimitedCount limitedCount = null;
		// The popup gets a fresh LimitedCount with no selections applied. If restriction kinds are
		// set but the JSON cannot be loaded, the method returns without opening the popup.
		if (m_LimitedKinds != null)
		{
			if (!IsLoadLimitedModeJson())
				return;

			limitedCount = new LimitedCount(m_LimitedKinds, mLimitedModeJsonData);
		}

		MenuManager.OpenPopup<UnitSelectChangeView>(v =>
		{
			if (m_IsTutorial)
			{
				TutorialMapData mapData = TorokkoConst.TUTORIAL_MAP_LIST[mGroupingData.MapId];
				v.SetTutorial(true, mapData.TutorialUnitArray[0].UnitId, mapData.TutorialUnitArray[1].UnitId);
			}

			// The popup draws on the "Popup" sorting layer at order 1, and the detail canvas drops
			// back so it does not cover the popup.
			v.InitWithCanvas(SortingLayer.NameToID("Popup"), 1, changeSelectUnitData, selectOneUnitData, selectTwoUnitData, limitedCount, OnCloseFinishChangeUnitView);

			m_UnitDetailCanvas.overrideSorting = false;
			m_UnitDetail.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition;

		}, POPUP_OFFSET, POPUP_TAPGUARD_COLOR, MenuManager.eAnimType.FadeOnly, (d) =>
		{
			if (_closeCallback != null)
			{
				_closeCallback();
			}
		});
	}
	#endregion

	#region Tutorial

	RectTransform GetTutorialTarget(uint _mapid, int _unitIndex)
	{
		// Finds the list item showing the tutorial unit at _unitIndex of the map's
		// TutorialUnitArray, matching on the item's UnitId.
		UnitGroupingListItem[] unitItemArray = m_ListParts.GetComponentsInChildren<UnitGroupingListItem>();
		uint needUnitId = TorokkoConst.TUTORIAL_MAP_LIST[_mapid].TutorialUnitArray[_unitIndex].UnitId;
		UnitGroupingListItem target = unitItemArray.Find<UnitGroupingListItem, uint>(needUnitId, delegate (UnitGroupingListItem unit, uint id)
			{
				return unit.UnitId == id;
			});
		return target.GetRectTransform();
	}

	Coroutine SetTutorialUnitIcon(uint _mapId, int _unitIndex, eTutorialMenuStep _tutorialStep, Vector3 _position, bool _isHighlighting, Vector3 _rotate, System.Action<RectTransform> _balloonCallback=null)
	{
		TutorialController tutorial = TutorialController.Instance;
		List<Transform> overMaskList = new List<Transform>();

		// List items may not exist until the list finishes refreshing, so the coroutine waits one
		// frame at a time before looking up the target.
		while (!m_ListParts.IsRefresh() || m_ListParts.IsListUpdate())
		{
			yield return null;
		}
		
		RectTransform chara_Select = GetTutorialTarget(_mapId, _unitIndex);
		tutorial.ShowArrow(_tutorialStep, chara_Select, _position, _isHighlighting, _rotate);

		if(_balloonCallback != null)
		{
			_balloonCallback(chara_Select);
		}
		overMaskList.Add(chara_Select);
		// The found item is exempt from the mask, so only it stays tappable.
		tutorial.ShowMask(MenuManager.RootPopup, 0f, null, overMaskList.ToArray());
	}

	void StepTutorial()
	{
		TutorialController tutorial = TutorialController.Instance;
		eTutorialMenuStep tutorialStep = tutorial.GetCurrentStep();
		List<Transform> overMaskList = new List<Transform>();

		// Each step first shows a mask with an empty exemption list, which blocks every tap. The
		// started coroutine later replaces it with a mask that exempts the target item. The 1_1
		// steps point at tutorial unit 0 and the 1_2 steps at unit 1, always using
		// TUTORIAL_5_MAP_ID.
		switch (tutorialStep)
		{
			case eTutorialMenuStep.CharaSelect_1_1_Select:
				{
					System.Action<RectTransform> balloonCallback = delegate (RectTransform _target) {
						// The _Select steps use a 0.5 delay for the balloon, while CharaSelect_1_1
						// uses 0.15; CharaSelect_1_2 shows no balloon.
						tutorial.ShowBalloon(tutorialStep, eTutorialBalloonPosition.Bottom, 0.5f, _target, new Vector3(0f, -85f, 0f));
					};
					StartCoroutine(SetTutorialUnitIcon(TorokkoConst.TUTORIAL_5_MAP_ID, 0, tutorialStep, new Vector3(10f, 10f, 0f), true, new Vector3(0f, 0f, 0f), balloonCallback));

					tutorial.ShowMask(MenuManager.RootPopup, 0f, null, overMaskList.ToArray());
					break;
				}
			case eTutorialMenuStep.CharaSelect_1_1:
				{
					System.Action<RectTransform> balloonCallback = delegate (RectTransform _target) {
						tutorial.ShowBalloon(tutorialStep, eTutorialBalloonPosition.Bottom, 0.15f, _target, new Vector3(0f, -85f, 0f));
					};
					StartCoroutine(SetTutorialUnitIcon(TorokkoConst.TUTORIAL_5_MAP_ID, 0, tutorialStep, new Vector3(10f, 10f, 0f), true, new Vector3(0f, 0f, 0f), balloonCallback));

					tutorial.ShowMask(MenuManager.RootPopup, 0f, null, overMaskList.ToArray());
					break;
				}
			case eTutorialMenuStep.CharaSelect_1_2_Select:
				{
					tutorial.ClearAllShowingObject();
					System.Action<RectTransform> balloonCallback = delegate (RectTransform _target) {
						tutorial.ShowBalloon(tutorialStep, eTutorialBalloonPosition.Bottom, 0.5f, _target, new Vector3(0f, -85f, 0f));
					};
					StartCoroutine(SetTutorialUnitIcon(TorokkoConst.TUTORIAL_5_MAP_ID, 1, tutorialStep, new Vector3(10f, 10f, 0f), true, new Vector3(0f, 0f, 0f), balloonCallback));

					tutorial.ShowMask(MenuManager.RootPopup, 0f, null, overMaskList.ToArray());

					break;
				}
			case eTutorialMenuStep.CharaSelect_1_2:
				{
					StartCoroutine(SetTutorialUnitIcon(TorokkoConst.TUTORIAL_5_MAP_ID, 1, tutorialStep, new Vector3(10f, 10f, 0f), true, new Vector3(0f, 0f, 0f)));

					tutorial.ShowMask(MenuManager.RootPopup, 0f, null, overMaskList.ToArray());
					break;
				}
			case eTutorialMenuStep.CharaSelect_1_3:
				{
					// The final step points at the OK button and exempts both the button and the
					// arrow from the mask.
					TutorialArrow arrow = tutorial.ShowArrow(tutorialStep, m_BtnOkTransform, new Vector3(50f, 10f, 0f), true, new Vector3(0f, 0f, 0f));
					overMaskList.Add(m_BtnOkTransform);
					overMaskList.Add(arrow.CachedTransform);

					tutorial.ShowMask(MenuManager.RootPopup, 0f, null, overMaskList.ToArray());
					break;
				}
		}
	}
	#endregion

	#region 制限バトル

	/// <summary>
	/// 制限バトルの制限名取得
	/// </summary>
	/// <returns></returns>
	string GetLimitedBattleName(int _limitedBattleKind)
	{
		// Returns the Name of the first JSON entry with a matching kind. It returns an empty
		// string when no entry matches or the JSON cannot be loaded.
		if (!IsLoadLimitedModeJson())
			return string.Empty;

		var list = mLimitedModeJsonData.LimitedModeList;
		for (int i = 0; i < list.Count; i++)
		{
			if ((int)list[i].LimitedKind == _limitedBattleKind)
			{
				return list[i].Name;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// 制限バトル用のjsonの読み込み
	/// </summary>
	/// <returns></returns>
	bool IsLoadLimitedModeJson()
	{
		// Caches the loaded data. While loading keeps failing, each call tries Load again.
		if (mLimitedModeJsonData == null)
		{
			mLimitedModeJsonData = LimitedModeJsonData.Load();
			if (mLimitedModeJsonData == null)
				return false;
		}

		return true;
	}
	#endregion

	/// <summary>
	/// 選択数
	/// </summary>
	public class LimitedCount
	{
		/// <summary>
		/// Maps a command id to how many more selected units may have that command; -1 means the
		/// command is listed but not limited.
		/// </summary>
		Dictionary<uint, int> m_DicCommandCount = new Dictionary<uint, int>();	// 制限コマンドごとに選べる数
		List<uint> m_HaveCommandList = new List<uint>();	// 必ず持ってないといけないコマンド

		/// <summary>
		/// If no data is given or loadable, both collections stay empty, and AbleSelectUnit then
		/// accepts every unit. For each kind, only the first JSON record with that kind is used. A
		/// count-limit kind sets that command's limit, overwriting an earlier kind for the same
		/// command. A required-command kind adds to the must-have list.
		/// </summary>
		public LimitedCount(int[] _limitedKind, LimitedModeJsonData _jsonData = null)
		{
			if (_jsonData == null)
			{
				_jsonData = LimitedModeJsonData.Load();
				if (_jsonData == null)
					return;
			}

			var list = _jsonData.LimitedModeList;

			for (int kindindex = 0; kindindex < _limitedKind.Length; kindindex++)
			{
				int kind = _limitedKind[kindindex];
				// 対象のバトル用制限データ取得
				LimitedModeJsonData.LimitedModeData find = list.Find<LimitedModeJsonData.LimitedModeData, int>(kind, (jsonData, targetKind) => jsonData.LimitedKind == targetKind);

				switch ((eLimitedTypeKind)find.LimitedTypeKind)
				{
					case eLimitedTypeKind.CommandCount:		// コマンド数制限
						{
							for (int index = 0; index < list.Count; index++)
							{
								if (list[index].LimitedKind == kind)
								{
									m_DicCommandCount[list[index].CommandId] = list[index].Count;
									break;
								}
							}
						}
						break;
					case eLimitedTypeKind.LimitHaveCommand:	// 持ってないといけない制限
						{
							for (int index = 0; index < list.Count; index++)
							{
								if (list[index].LimitedKind == kind)
								{
									m_HaveCommandList.Add(list[index].CommandId);
									break;
								}
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// 選んだ時に呼ぶ
		/// </summary>
		/// <param name="_unitId"></param>
		public void SelectUnit(uint _unitId)
		{
			// Takes one from each limited command the unit has. For example, a limit of 2 drops to
			// 1 after one such unit and to 0 after a second, after which AbleSelectUnit rejects a
			// third. A command listed twice in commandIdList is counted twice.
			MasterUnit.MasterUnitData masterUnitData = MasterUnit.Get(_unitId.ToString());
			List<uint> commandIdList = masterUnitData.commandIdList;

			for (int index = 0; index < commandIdList.Count; index++)
			{
				var commandId = commandIdList[index];
				// 比較対象としてあるかつチェック対象であれば
				if (m_DicCommandCount.ContainsKey(commandId)
					&& m_DicCommandCount[commandId] != -1)
				{
					m_DicCommandCount[commandId]--;
				}
			}
		}

		/// <summary>
		/// 対象外の時に呼ぶ
		/// </summary>
		/// <param name="_unitId"></param>
		public void SelectOutUnit(uint _unitId)
		{
			// The exact inverse of SelectUnit. It must be called once for each earlier SelectUnit
			// on the same unit to keep the counts correct.
			MasterUnit.MasterUnitData masterUnitData = MasterUnit.Get(_unitId.ToString());
			List<uint> commandIdList = masterUnitData.commandIdList;

			for (int index = 0; index < commandIdList.Count; index++)
			{
				var commandId = commandIdList[index];
				// 比較対象としてあるかつチェック対象であれば
				if (m_DicCommandCount.ContainsKey(commandId)
					&& m_DicCommandCount[commandId] != -1)
				{
					m_DicCommandCount[commandId]++;
				}
			}
		}

		/// <summary>
		/// 選択できるかどうか
		/// </summary>
		/// <param name="_unitId"></param>
		/// <returns></returns>
		public bool AbleSelectUnit(uint _unitId)
		{
			// A unit is rejected if any limited command it has has 0 remaining, or if it lacks any
			// command in the must-have list. Otherwise it is accepted.
			MasterUnit.MasterUnitData masterUnitData = MasterUnit.Get(_unitId.ToString());
			List<uint> commandIdList = masterUnitData.commandIdList;

			for (int index = 0; index < commandIdList.Count; index++)
			{
				var commandId = commandIdList[index];
				// 比較対象としてあるかつチェック対象であれば
				if (m_DicCommandCount.ContainsKey(commandId)
					&& m_DicCommandCount[commandId] != -1)
				{
					// 選択不している制限コマンドが0であれば制限対象
					if (m_DicCommandCount[commandId] == 0)
						return false;
				}
			}

			for (int index = 0; index < m_HaveCommandList.Count; index++)
			{
				// コマンドを持っていなかったら
				if (!commandIdList.Contains(m_HaveCommandList[index]))
				{
					return false;
				}
			}

			return true;
		}
	}
}
