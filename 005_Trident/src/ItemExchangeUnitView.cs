/*
 * Builds a screen where the player trades an item for units, and then replays the result of each
 * trade. Initialize records the item and its exchange entries, and UpdateDatas turns them into the
 * unit list that the list component shows. Selecting a unit (CallbackSelect, or the next and
 * previous handlers) sets the base class's active unit and fills the left panel through SetupInit.
 * A successful exchange response updates PlayerManager and then plays either a new-unit popup or a
 * level-up effect. The flow ends with a success alert whose dismissal calls RefreshList, which
 * rebuilds the data from PlayerManager and reselects the same unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム交換画面
/// </summary>
public class ItemExchangeUnitView : BaseUnitListView
{
	/// <summary>
	/// Localized suffix appended to the item's master name to form the screen title.
	/// </summary>
	private const string TITLE_TEXT_ITEM_KEY = "ItemList_ExChange_Title";

	[SerializeField]
	private ItemExchangeUnitListComponent m_ListComponent = null;

	[SerializeField]
	private ItemListLeftExchangeUnit m_LeftContent = null;

	[SerializeField]
	private ItemIconComponent m_HaveCountIcon = null;

	[SerializeField]
	private Text m_HaveCountItemText = null;

	[SerializeField]
	private ItemIconComponent[] m_TitleIconComponentArray = new ItemIconComponent[0];

	[SerializeField]
	private RectTransform m_RootPowerUp = null;

	private RewardData m_DisplayChangeItem;

	private List<ChangeItemData> m_ExchangeItemDataList;

	private List<UserUnitData> m_UserUnitDisplayList = new List<UserUnitData>();
	private NetworkAPI_ChangeItem m_ChangeItemAPI = new NetworkAPI_ChangeItem();

	// ユニットパワーアップ演出用
	private UnitEffectPowerUp m_PowerUpEffect;

	// 選択中のユニット(基底のm_ActiveUserUnit)と, 閉じる時に止めるコルーチン(基底のm_Coroutine)
	private UserUnitData SelectUnit { get { return m_ActiveUserUnit; } set { m_ActiveUserUnit = value; } }
	private Coroutine m_IENextPreview { get { return m_Coroutine; } set { m_Coroutine = value; } }

	/// <summary>
	/// Returns 0 while nothing is selected, and callers pass that id on to lookups that simply find
	/// no match.
	/// </summary>
	protected override ulong ActiveUserUnitId
	{
		get
		{
			if (SelectUnit == null)
			{
				return 0;
			}
			return SelectUnit.unitId;
		}
	}

	public override void OnPostShow()
	{
		// Passes the same list instance that UpdateDatas later clears and refills, so Initialize
		// should have populated it before the view is shown.
		m_ListComponent.Initialize(m_UserUnitDisplayList, 0, this.CallbackSelect, this.CallbackActiveCheck, this.CallbackInit);

		// The power-up effect is created once per show under its root, and the root stays hidden
		// until a trade levels up an owned unit.
		m_PowerUpEffect = Instantiate<UnitEffectPowerUp>(UnitEffectPowerUp.LoadPrefab(), m_RootPowerUp, false);
		m_RootPowerUp.gameObject.SetActive(false);
	}

	public void Initialize(
		RewardData displayChangeItem, List<ChangeItemData> exchangeItemDataList, Action _onBack)
	{
		MasterItem.MasterItemData masterItemData = MasterItem.Get(displayChangeItem.rewardId.ToString());
		base.Initialize(masterItemData.name + TextGetter.Get(TITLE_TEXT_ITEM_KEY), masterItemData.englishName, _onBack, null);

		m_HaveCountIcon.Initialize(displayChangeItem, null, false);

		for (int i = 0; i < m_TitleIconComponentArray.Length; i++)
		{
			m_TitleIconComponentArray[i].Initialize(displayChangeItem, null, false);
		}

		m_ExchangeItemDataList = exchangeItemDataList;

		m_DisplayChangeItem = displayChangeItem;

		m_LeftContent.Initialize(OnClickLeftButton);

		// Must run after m_ExchangeItemDataList and m_DisplayChangeItem are assigned, because
		// UpdateDatas reads both.
		UpdateDatas();
	}

	private void UpdateDatas()
	{
		// The owned stack for the shown item is re-read from the player's item list so the count
		// reflects the latest server state after a trade; FirstOrDefault yields null if the player
		// holds none of that item, and the count is then shown as zero.
		var find = SingletonMonoBehaviour<PlayerManager>.Instance.userItemList.Values.FirstOrDefault(v => v.itemId == m_DisplayChangeItem.rewardId);
		if (find != null)
		{
			m_DisplayChangeItem = new RewardData((byte)MenuRewardData.eType.item, find.itemId, find.count, string.Empty);
		}
		else
		{
			m_DisplayChangeItem = new RewardData((byte)MenuRewardData.eType.item, m_DisplayChangeItem.rewardId, 0, string.Empty);
		}

		// Units with the rental flag are skipped, so a rented unit is never counted as owned. If
		// two entries share a unitId, the later one overwrites the earlier.
		Dictionary<uint, UserUnitData> haveUnitData = new Dictionary<uint, UserUnitData>();
		foreach (UserUnitData userUnitData in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values)
		{
			if ( userUnitData.rentalFlag == (byte)eBHV_SkillSetFlag.Rental )
			{
				continue;
			}

			haveUnitData[userUnitData.unitId] = userUnitData;
		}

		m_UserUnitDisplayList.Clear();
		if (m_UserUnitList == null)
		{
			m_UserUnitList = new Dictionary<ulong, UserUnitData>();
		}
		else
		{
			m_UserUnitList.Clear();
		}

		// Each exchange entry becomes one row: the owned unit when the player has one whose unitId
		// equals the entry's rewardId, otherwise a freshly built placeholder. Duplicate entries
		// give duplicate rows but share a single dictionary slot.
		for (int i = 0, count = m_ExchangeItemDataList.Count; i < count; i++)
		{
			var changeItem = m_ExchangeItemDataList[i];

			UserUnitData data;
			if (haveUnitData.ContainsKey(changeItem.rewardId))
			{
				data = haveUnitData[changeItem.rewardId];
			}
			else
			{
				data = new UserUnitData(changeItem.rewardId, 0, 1, false);
			}

			m_UserUnitList[data.unitId] = data;
			m_UserUnitDisplayList.Add(data);
		}
		// Shows the owned item count re-read above, or 0 when the player holds none.
		m_HaveCountItemText.text = TorokkoUtil.GetSpaceFormatGold(m_DisplayChangeItem.rewardCount);
	}

	private void RefreshList()
	{
		UpdateDatas();
		m_ListComponent.ListRefresh();
		// Reselects the previous id against the rebuilt dictionary, so the left panel shows the
		// updated unit object. If the id is gone, CallbackSelect returns without changing
		// anything.
		this.CallbackSelect(ActiveUserUnitId);
	}

	/// <summary>
	/// 交換API成功時
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessChangeAPI(NetworkAPI_Base api)
	{
		var resultData = api.responce.GetResult();

		// 最新状態に更新
		if (resultData != null)
		{
			// Updating PlayerManager first lets the later RefreshList pick up the new unit and
			// item counts.
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData(resultData);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList(resultData);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList(resultData);
		}

		MenuManager.CloseTapGuard();
		// When rewardImg is null or empty, the atlas stays null and an empty sprite name is passed
		// on.
		string spriteName = m_DisplayChangeItem.rewardImg;
		string atlasName = null;
		if (!string.IsNullOrEmpty(spriteName))
		{
			atlasName = MasterItemIcons.Get(spriteName);
		}
		else
		{
			spriteName = string.Empty;
		}

		// 入手時
		if (SelectUnit.count <= 0)
		{
			OnGetNewUnit(spriteName, atlasName);
			return;
		}

		// 所持済みの場合
		var addData = (Dictionary<string, object>)DataGetter.GetDictData<object>(resultData, "addUnitData");
		AddUnitData addUnitData = new AddUnitData(addData);
		OnGetAlreadyOwnUnit(addUnitData);
	}

	/// <summary>
	/// 取得済みユニットだった時
	/// </summary>
	private void OnGetAlreadyOwnUnit(AddUnitData addUnitData)
	{
		if (addUnitData.isLevelup)
		{
			m_RootPowerUp.gameObject.SetActive(true);
			m_PowerUpEffect.gameObject.SetActive(true);
			// The success alert is opened from the effect's completion callback, so the list
			// refresh waits until the animation ends.
			m_PowerUpEffect.Startup((uint)addUnitData.unitId, addUnitData.beforeLevel, addUnitData.afterLevel, () =>
			{
				ShowExchangedMessage(RefreshList);
				m_PowerUpEffect.gameObject.SetActive(false);
				m_RootPowerUp.gameObject.SetActive(false);
			},
			(int)UnitEffectPowerUp.eType.Exchange);
		}
		else
		{
			ShowExchangedMessage(RefreshList);
		}
	}

	/// <summary>
	/// 新ユニット取得演出
	/// </summary>
	private void OnGetNewUnit(string spriteName, string atlasName)
	{
		// The birth popup is pushed forward on z to draw above the list. The alert and refresh
		// happen in the close callback, after the popup dismisses itself when its queue finishes.
		MenuManager.OpenExclusivePopup<UnitBirthPopup>(view =>
		{
			view.GetRectTransform().anchoredPosition3D = new Vector3(0, 0, -750f);
			view.PlayQueue(new List<uint> { SelectUnit.unitId },
			new List<string> { atlasName },
			new List<string> { spriteName },
			() =>
			{
				view.Dismiss();
			});
		},
		d => { ShowExchangedMessage(RefreshList); });
	}

	/// <summary>
	/// The OK button only dismisses the alert, and onFinished runs from the dismiss callback, so
	/// any way of closing the alert triggers it.
	/// </summary>
	private void ShowExchangedMessage(Action onFinished)
	{
		// 完了ポップアップ出す
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get("ItemList_ExChange_PopupTitle"),
			TextGetter.Get("ItemList_ExChange_PopupSuccessText"),
			TextGetter.Get ("Popup_Ok"),
			(d, button) =>
			{
				d.Dismiss();
			},
			(dialog) =>
			{
				onFinished?.Invoke();
			});
	}

	/// <summary>
	/// API失敗時
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorAPI(NetworkAPI_Base api)
	{
		MenuManager.CloseTapGuard();

		// Popup data is read before the alert opens, and a non-empty leftBtnUrl triggers a screen
		// transition once the alert is dismissed.
		var popupData = api.GetPopupData(true);
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api,
			(alert, which) =>
			{
				alert.Dismiss();
			},
			(d) =>
			{
				if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
				}
			});
	}

	private void OnClickLeftButton(UserUnitData userUnitData)
	{
		var changeItem = m_ExchangeItemDataList.Find(change => change.rewardId == userUnitData.unitId);
		if (changeItem == null)
		{
			return;
		}

		int haveCount = m_DisplayChangeItem.rewardCount;
	}

	protected override void CallbackInit(ulong _selectId)
	{
		base.CallbackInit(_selectId);
	}

	protected override void SetupInit(ulong _userUnitId)
	{
		var changeItem = m_ExchangeItemDataList.Find(item => item.rewardId == _userUnitId);
		if (changeItem != null)
		{
			m_LeftContent.Show(m_UserUnitList[_userUnitId], changeItem);
		}

		// The zoom and info buttons are enabled whether or not a matching exchange entry was
		// found.
		m_BtnZoom.interactable = true;
		m_BtnInfo.interactable = true;
		m_BtnCharaInfo.interactable = true;
	}

	private void CallbackSelect(ulong _selectId)
	{
		// An id that is not in the current list is ignored, leaving the previous selection and
		// panel unchanged.
		if (m_UserUnitList.ContainsKey(_selectId))
		{
			SelectUnit = m_UserUnitList[_selectId];
		}
		else
		{
			return;
		}

		// The list is refreshed before SetupInit so the highlighted row matches the new selection.
		m_ListComponent.ListRefresh();
		SetupInit(ActiveUserUnitId);
	}

	protected override void UnitDetailInitialize(UserUnitData unitData)
	{
		// Reinitializes the open detail popup with the player's own id and name and no extra
		// buttons.
		m_UnitDetailPopup.Init(
			unitData,
			SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId,
			SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName, new ButtonData[0], false
			);
	}

	public override void OnClickInfo()
	{
		MenuManager.OpenPopup<UnitDetailView>(v =>
		{
			v.Init(m_LeftContent.Data,
			SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId,
			SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName, new ButtonData[0], false);

			// Wires the popup's next and previous buttons to the base class's unit-stepping
			// handlers, which end up in ActiveNextUnitData and ActivePrevUnitData.
			v.SetButtonCallback(OnShowNextUnit, OnShowPrevUnit, null);
			m_UnitDetailCanvas.overrideSorting = true;

			m_UnitDetailPopup = v;
			// While the detail popup is open, the left panel moves 500 units forward on z and some
			// of its objects are hidden. Closing restores both and scrolls the list to the active
			// unit.
			m_LeftContent.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition + new Vector3(0, 0, -500);
			m_LeftContent.SetActiveDetailHideObject(false);
		},
		POPUP_OFFSET - new Vector3(0.0f, 0.0f, transform.localPosition.z), POPUP_TAPGUARD_COLOR,
		MenuManager.eAnimType.FadeOnly,
		d =>
		{
			m_UnitDetailCanvas.overrideSorting = false;
			m_UnitDetailPopup = null;
			m_LeftContent.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition;

			m_LeftContent.SetActiveDetailHideObject(true);

			m_ListComponent.ListPosChange(ActiveUserUnitId);
		});
	}

	public override void OnClickZoom()
	{
		MenuManager.OpenPopup<UnitPreviewPopup>(view =>
		{
			// Marks that a preview is open until the popup's close callback clears it.
			m_IsPreviewUnit = true;
			view.InitWithCanvas(m_LeftContent.Data,
				SortingLayer.NameToID("Popup"),
				1);
		},
		POPUP_OFFSET, POPUP_TAPGUARD_COLOR,
		MenuManager.eAnimType.FadeOnly,
		d =>
		{
			m_IsPreviewUnit = false;
		});
	}

	protected override UserUnitData ActiveNextUnitData()
	{
		// The list component works out which unit is next after the current id. That result
		// becomes the selection and drives the same refresh-then-setup order as CallbackSelect.
		UserUnitData nextUserUnits = m_ListComponent.NextUnitData(ActiveUserUnitId);
		SelectUnit = nextUserUnits;
		m_ListComponent.ListRefresh();
		SetupInit(ActiveUserUnitId);
		return nextUserUnits;
	}

	public override void OnPreClose()
	{
		// Stops the coroutine held in the base m_Coroutine so that it does not keep running after
		// the view closes.
		if (m_IENextPreview != null)
		{
			StopCoroutine(m_IENextPreview);
			m_IENextPreview = null;
		}
	}

	protected override UserUnitData ActivePrevUnitData()
	{
		// Mirrors ActiveNextUnitData, asking the list component for the unit before the current
		// one.
		UserUnitData prevUserUnits = m_ListComponent.PrevUnitData(ActiveUserUnitId);
		SelectUnit = prevUserUnits;
		m_ListComponent.ListRefresh();
		SetupInit(ActiveUserUnitId);
		return prevUserUnits;
	}
}
