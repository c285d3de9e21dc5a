/*
 * Runs the arena-medal exchange shop. It fetches the exchange list from the server, turns each
 * entry into a list row and exchanges a row for its price item after a confirm popup. Initialize
 * stores the level-up effect from InitData and fills the footer medal count. It then either
 * rebuilds rows from the cached exchange list or requests the list (ChangeItemListApi,
 * OnSuccessChangeItemList, SetItemListData, CreateList). Character rows go through a scout popup
 * that reports to OnSuccessCharaExchange; the other kinds go through ChangeItemAPI and
 * OnSuccessChangeItem. Both paths update player data, mark the row sold out, redo the footer and
 * refresh the list unsorted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopArenaMedalMenu : ShopListBaseMenu
{
	/// <summary>
	/// Carries the level-up effect component that Initialize keeps for the animation played after a
	/// character exchange.
	/// </summary>
	public struct InitData
	{
		private UnitLevelupEffectComponent m_EffectComponent;

		public UnitLevelupEffectComponent LvUpEffectComponent
		{
			get
			{
				return m_EffectComponent;
			}
		}

		public InitData(UnitLevelupEffectComponent _effectComponent)
		{
			m_EffectComponent = _effectComponent;
		}
	}

	/// <summary>
	/// Stays visible until the first list build; only the first CreateList call hides it.
	/// </summary>
	[SerializeField]
	private GameObject m_LoadingObject;

	[SerializeField]
	private ShopItemListComponent m_ShopItemListParts;

	[SerializeField]
	private Text m_TxtArenaMedal;

	/// <summary>
	/// Set in Initialize and used by ShowLevelup, so Initialize must run before a character
	/// exchange can finish.
	/// </summary>
	private UnitLevelupEffectComponent m_LvUpEffectComponent;

	/// <summary>
	/// Null until SetItemListData first runs; each call replaces it with a new list. Initialize
	/// uses null to decide whether the server list is needed.
	/// </summary>
	private List<ItemListItemData> m_ItemDataList;

	/// <summary>
	/// Raw server entries; starts empty, so SetItemListData builds no rows until a response
	/// arrives.
	/// </summary>
	private List<ChangeItemData> m_ChangeItemList = new List<ChangeItemData>();

	/// <summary>
	/// Makes CreateList call Initialize once, then Refresh on every later call.
	/// </summary>
	private bool m_IsListInit;

	/// <summary>
	/// Z offset of -500 given to every confirm popup opened from OnTapBuyItem.
	/// </summary>
	private static readonly Vector3 CONFIRM_POPUP_Z = new Vector3(0f, 0f, -500f);

	protected override void OnAwake()
	{
	}

	protected override void OnDestroyMenu()
	{
	}

	/// <summary>
	/// _obj must be a boxed InitData; any other value makes the unboxing cast throw.
	/// </summary>
	public override void Initialize(object _obj)
	{
		InitData initData = (InitData)_obj;
		m_LvUpEffectComponent = initData.LvUpEffectComponent;
		SetFooterMedal();
		// Once rows exist, reopening rebuilds them from the cached m_ChangeItemList with fresh
		// ownership data instead of asking the server again.
		if (m_ItemDataList != null)
		{
			SetItemListData();
			CreateList();
		}
		else
		{
			ChangeItemListApi();
		}
	}

	/// <summary>
	/// isSortFlag is passed to both sort arguments of Refresh; after an exchange it is false so
	/// rows keep their positions.
	/// </summary>
	private void CreateList(bool isSortFlag = true)
	{
		if (m_IsListInit)
		{
			m_ShopItemListParts.Refresh(m_ItemDataList, isSortFlag, isSortFlag);
			return;
		}
		m_ShopItemListParts.Initialize(m_ItemDataList, OnTapBuyItem);
		m_LoadingObject.SetActive(false);
		m_IsListInit = true;
	}

	private void SetFooterMedal()
	{
		// Takes the first owned item whose id equals the arena medal id; with none owned the
		// footer shows 0.
		UserItemData userItemData = SingletonMonoBehaviour<PlayerManager>.Instance.userItemList.Values.FirstOrDefault((UserItemData v) => (long)v.itemId == TorokkoConst.ITEM_ARENA_MEDAL_ID);
		m_TxtArenaMedal.text = ((userItemData != null) ? userItemData.count.ToString() : 0.ToString());
	}

	private void ChangeItemListApi()
	{
		NetworkAPI_ChangeItemList networkAPI_ChangeItemList = new NetworkAPI_ChangeItemList();
		networkAPI_ChangeItemList.Run(NetworkAPI_ChangeItemList.eShopKind.ArenaMedal, OnSuccessChangeItemList, OnErrorAPI);
	}

	/// <summary>
	/// Opens a tap guard that stays up until OnSuccessChangeItem, OnErrorAPI or the cannot-exchange
	/// branch closes it.
	/// </summary>
	private void ChangeItemAPI(ItemListItemData _changeItemData, int _changeCount, uint _exchangeItemId)
	{
		MenuManager.OpenTapGuard(0.5f);
		RewardData castedRewardData = _changeItemData.CastedRewardData;
		uint rewardId = castedRewardData.rewardId;
		TorokkoConst.eRewardType rewardKind = castedRewardData.RewardKind;
		bool canExchange = true;
		string changeItemName = string.Empty;
		// Looks up the display name by reward kind; a character avatar also needs the player to
		// own its base unit as a non-rental copy (rentalFlag 0).
		switch (rewardKind)
		{
		case TorokkoConst.eRewardType.CharaAvatar:
		{
			MasterUnitAvatar.MasterUnitAvatarData masterUnitAvatarData = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.Get(rewardId.ToString());
			UserUnitData userUnitData = SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values.FirstOrDefault((UserUnitData ud) => ud.unitId == masterUnitAvatarData.unitId && ud.rentalFlag == 0);
			if (userUnitData != null)
			{
				changeItemName = masterUnitAvatarData.name;
			}
			else
			{
				// Without the base unit no request is sent and an alert is shown instead.
				canExchange = false;
			}
			break;
		}
		case TorokkoConst.eRewardType.TorokkoAvatar:
		{
			MasterVehicle.MasterVehicleData masterVehicleData = MasterBase<MasterVehicle, MasterVehicle.MasterVehicleData>.Get(rewardId.ToString());
			changeItemName = masterVehicleData.name;
			break;
		}
		default:
		{
			MasterItem.MasterItemData masterItemData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get(rewardId.ToString());
			changeItemName = masterItemData.name;
			break;
		}
		}
		if (canExchange)
		{
			NetworkAPI_ChangeItem networkAPI_ChangeItem = new NetworkAPI_ChangeItem();
			// The reward kind, id, price item id and name are captured here so the success handler
			// can title its popup and find the row to mark sold out.
			networkAPI_ChangeItem.Run(_changeItemData.ChangeItemId, _changeCount, delegate(NetworkAPI_Base a)
			{
				OnSuccessChangeItem(a, rewardKind, rewardId, _exchangeItemId, changeItemName);
			}, OnErrorAPI);
		}
		else
		{
			MenuManager.CloseTapGuard();
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, TextGetter.Get("Not_Buy_Hunter_Message"), TextGetter.Get("Popup_Ok"), delegate(AlertDialog alert, AlertDialog.eButton which)
			{
				alert.Dismiss();
			});
		}
	}

	/// <summary>
	/// Rows are rebuilt even if the menu has closed, but only drawn while it is open, so the next
	/// Initialize can reuse them.
	/// </summary>
	private void OnSuccessChangeItemList(NetworkAPI_Base api)
	{
		Dictionary<string, object> result = api.responce.GetResult();
		m_ChangeItemList = DataGetter.GetDictDataList(result, "changeItemList", (object d) => new ChangeItemData(d as Dictionary<string, object>));
		SetItemListData();
		if (!IsClose)
		{
			CreateList();
		}
	}

	/// <summary>
	/// Finds the first row with the same reward kind and id; no match changes nothing. A character
	/// row counts as sold out only while the owned unit is at max level; other kinds are always set
	/// sold out.
	/// </summary>
	private void SetSoldOut(TorokkoConst.eRewardType rewardKind, uint rewardId)
	{
		int itemIndex = m_ItemDataList.FindIndex((ItemListItemData a) => a.CastedRewardData.RewardKind == rewardKind && a.CastedRewardData.rewardId == rewardId);
		if (itemIndex >= 0)
		{
			ItemListItemData itemListItemData = m_ItemDataList[itemIndex];
			TorokkoConst.eRewardType rewardKind2 = itemListItemData.CastedRewardData.RewardKind;
			if (rewardKind2 == TorokkoConst.eRewardType.Chara)
			{
				// Rental copies (rentalFlag 1) are ignored; if two owned units share an id, the
				// later one wins.
				Dictionary<uint, UserUnitData> ownedUnits = new Dictionary<uint, UserUnitData>();
				foreach (UserUnitData value in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values)
				{
					if (value.rentalFlag != 1)
					{
						ownedUnits[value.unitId] = value;
					}
				}
				if (ownedUnits.ContainsKey(itemListItemData.CastedRewardData.rewardId))
				{
					UserUnitData userUnitData = ownedUnits[itemListItemData.CastedRewardData.rewardId];
					itemListItemData.SetSoldOut(userUnitData.isLevelMax);
				}
				else
				{
					itemListItemData.SetSoldOut(false);
				}
			}
			else
			{
				m_ItemDataList[itemIndex].SetSoldOut(true);
			}
		}
	}

	/// <summary>
	/// Builds one row per entry of a known reward kind; other kinds hit continue and are dropped.
	/// The index i passed to SetData is the entry's source position, so entries [Chara, unknown,
	/// Item] give rows with indices 0 and 2.
	/// </summary>
	private void SetItemListData()
	{
		m_ItemDataList = new List<ItemListItemData>();
		MasterUnitAvatar.MasterUnitAvatarData[] masterAvatarDatas = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.ToArray();
		Dictionary<uint, UserUnitData> ownedUnits = new Dictionary<uint, UserUnitData>();
		foreach (UserUnitData value in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values)
		{
			if (value.rentalFlag != 1)
			{
				ownedUnits[value.unitId] = value;
			}
		}
		for (int i = 0; i < m_ChangeItemList.Count; i++)
		{
			ChangeItemData itemData = m_ChangeItemList[i];
			ItemListItemData itemListItemData = new ItemListItemData();
			switch ((TorokkoConst.eRewardType)m_ChangeItemList[i].rewardKind)
			{
			case TorokkoConst.eRewardType.Chara:
			{
				MasterUnit.MasterUnitData data = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(itemData.rewardId.ToString());
				itemListItemData.SetData(data, i);
				if (ownedUnits.ContainsKey(itemData.rewardId))
				{
					UserUnitData userUnitData = ownedUnits[itemData.rewardId];
					itemListItemData.SetSoldOut(userUnitData.isLevelMax);
				}
				else
				{
					itemListItemData.SetSoldOut(false);
				}
				break;
			}
			case TorokkoConst.eRewardType.CharaAvatar:
			{
				MasterUnitAvatar.MasterUnitAvatarData masterData = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.Get(itemData.rewardId.ToString());
				UserUnitData baseUnitData = SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values.FirstOrDefault((UserUnitData ud) => ud.unitId == masterData.unitId && ud.rentalFlag == 0);
				UnitAvatarData unitAvatarData = new UnitAvatarData(masterData.unitId, masterData.avatarNo, masterData.name);
				itemListItemData.SetData(unitAvatarData, masterAvatarDatas, i);
				// Sold out when the base unit already has this avatar number; with no owned base
				// unit SetSoldOut is not called.
				if (baseUnitData != null)
				{
					itemListItemData.SetSoldOut(baseUnitData.haveAvatarNoList.Contains(unitAvatarData.avatarNo));
				}
				break;
			}
			case TorokkoConst.eRewardType.TorokkoAvatar:
			{
				UserVehicleData vehicleAvatarData = new UserVehicleData(itemData.rewardId);
				itemListItemData.SetData(vehicleAvatarData, i);
				// Sold out when any owned vehicle has this id.
				itemListItemData.SetSoldOut(SingletonMonoBehaviour<PlayerManager>.Instance.userVehicleList.Values.Any((UserVehicleData v) => v.vehicleId == itemData.rewardId));
				break;
			}
			case TorokkoConst.eRewardType.Item:
			{
				// Item rows are never marked sold out here.
				itemListItemData.SetData(new UserItemData(itemData.changeItemId, itemData.rewardId, (int)itemData.rewardCount), i);
				break;
			}
			default:
				continue;
			}
			// Fields set for every row kind that reached this point.
			itemListItemData.SetPrice(itemData.count);
			itemListItemData.SetChangeItemId(itemData.changeItemId);
			itemListItemData.SetItemId(itemData.itemId);
			m_ItemDataList.Add(itemListItemData);
		}
	}

	/// <summary>
	/// Updates player data from the response when one exists. A gold price item selects the buy
	/// texts; any other price item selects the exchange texts.
	/// </summary>
	private void OnSuccessChangeItem(NetworkAPI_Base api, TorokkoConst.eRewardType rewardKind, uint _rewardId, uint _exchangeItemId, string _itemName)
	{
		Dictionary<string, object> result = api.responce.GetResult();
		if (result != null)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserVehicleList(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateReleaseUnitDatas();
		}
		string titleKey;
		string messageKey;
		if ((long)_exchangeItemId == TorokkoConst.ITEM_FREE_GOLD_ID)
		{
			titleKey = "ItemList_Buy_PopupTitle";
			messageKey = "ItemList_Buy_PopupSuccessText";
		}
		else
		{
			titleKey = "ItemList_ExChange_PopupTitle";
			messageKey = "ItemList_ExChange_PopupSuccessText";
		}
		MenuManager.CloseTapGuard();
		// The item name fills the message's format placeholder. Row, footer and list updates run
		// in the second callback given to OpenAlert, not here.
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get(titleKey), string.Format(TextGetter.Get(messageKey), _itemName), TextGetter.Get("Popup_Ok"), delegate(AlertDialog d, AlertDialog.eButton button)
		{
			d.Dismiss();
		}, delegate
		{
			SetSoldOut(rewardKind, _rewardId);
			SetFooterMedal();
			CreateList(isSortFlag: false);
		});
	}

	/// <summary>
	/// Given to the scout popup as its success callback. It reads addUnitData with nullable false,
	/// then plays the level-up effect before the result popup, while the row, footer and list
	/// update at once.
	/// </summary>
	private void OnSuccessCharaExchange(NetworkAPI_Base api, string _title, string _message, uint _rewardId)
	{
		Dictionary<string, object> result = api.responce.GetResult();
		if (result != null)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserVehicleList(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateReleaseUnitDatas();
		}
		MenuManager.CloseTapGuard();
		Dictionary<string, object> dictData = DataGetter.GetDictData<Dictionary<string, object>>(result, "addUnitData", nullable: false);
		GetUnitData data = new GetUnitData(dictData);
		CallbackShowLevelup(data, _title, _message);
		SetSoldOut(TorokkoConst.eRewardType.Chara, _rewardId);
		SetFooterMedal();
		CreateList(isSortFlag: false);
	}

	/// <summary>
	/// Does nothing once the menu is closed. The alert's second callback moves to the popup's
	/// left-button URL only when one is set.
	/// </summary>
	private void OnErrorAPI(NetworkAPI_Base api)
	{
		if (!IsClose)
		{
			MenuManager.CloseTapGuard();
			PopupData popupData = api.GetPopupData();
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, delegate(AlertDialog alert, AlertDialog.eButton which)
			{
				alert.Dismiss();
			}, delegate
			{
				if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
				}
			});
		}
	}

	/// <summary>
	/// Works out before (the amount held of the price item) and price for the confirm popup. Gold
	/// is read from myData and other items from the item list, with 0 when not owned. Holding 120
	/// medals for a 30-medal row gives before 120 and price 30.
	/// </summary>
	private void OnTapBuyItem(object param)
	{
		ShopItemListItem shopItemListItem = param as ShopItemListItem;
		ItemListItemData itemListItemData = shopItemListItem.ItemListItemData;
		int before = 0;
		int price = 0;
		if ((long)itemListItemData.ItemId == TorokkoConst.ITEM_FREE_GOLD_ID)
		{
			before = SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold;
			price = itemListItemData.Price;
		}
		else
		{
			UserItemData userItemData = SingletonMonoBehaviour<PlayerManager>.Instance.userItemList.Values.FirstOrDefault((UserItemData v) => v.itemId == itemListItemData.ItemId);
			if (userItemData == null)
			{
				before = 0;
				price = itemListItemData.Price;
			}
			else
			{
				before = userItemData.count;
				price = itemListItemData.Price;
			}
		}
		// Describes the cost as the price item id and price. Its rewardId becomes ChangeItemAPI's
		// _exchangeItemId, which selects the success popup texts.
		RewardData displayChangeItem = new RewardData((int)TorokkoConst.eRewardType.ITEM, itemListItemData.ItemId, itemListItemData.Price);
		// Row kinds without a case open no popup.
		switch (itemListItemData.Kind)
		{
		case ItemListItemData.eKind.Chara:
		{
			Dictionary<uint, UserUnitData> dictionary = new Dictionary<uint, UserUnitData>();
			foreach (UserUnitData value in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values)
			{
				if (value.rentalFlag != 1)
				{
					dictionary[value.unitId] = value;
				}
			}
			// The row's placeholder unit is swapped for the player's own non-rental copy when
			// owned, so the popup shows that copy.
			UserUnitData userUnitData = shopItemListItem.DummyUnit;
			if (dictionary.ContainsKey(userUnitData.unitId))
			{
				userUnitData = dictionary[userUnitData.unitId];
			}
			// Character exchanges are sent from the scout popup, which calls
			// OnSuccessCharaExchange; ChangeItemAPI is not used for them.
			MenuManager.OpenPopup(delegate(ScoutPopup v)
			{
				v.SetPopupType(ScoutPopup.ePopupType.Shop, itemListItemData.ChangeItemId, itemListItemData.CastedRewardData.rewardId, displayChangeItem.rewardId, itemListItemData.Price, OnSuccessCharaExchange);
				v.Initialize(userUnitData, null, null, null, SortingLayer.NameToID("Popup"));
			}, CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, null, null);
			break;
		}
		case ItemListItemData.eKind.CharaAvatar:
			MenuManager.OpenPopup(delegate(ItemChangeConfirmPopup v)
			{
				v.Init(displayChangeItem, shopItemListItem.DummyUnit, itemListItemData.CastedRewardData, before, price, delegate
				{
					// Each confirmed exchange requests a count of 1.
					ChangeItemAPI(itemListItemData, 1, displayChangeItem.rewardId);
				});
			}, CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, delegate
			{
			});
			break;
		case ItemListItemData.eKind.TorokkoAvatar:
		{
			MasterVehicle.MasterVehicleData masterVehicleData = MasterBase<MasterVehicle, MasterVehicle.MasterVehicleData>.Get(itemListItemData.VehicleAvatarData.vehicleId.ToString());
			MenuManager.OpenPopup(delegate(ItemChangeConfirmPopup v)
			{
				v.Init(displayChangeItem, itemListItemData.CastedRewardData.rewardId, itemListItemData.CastedRewardData, before, price, delegate
				{
					ChangeItemAPI(itemListItemData, 1, displayChangeItem.rewardId);
				});
			}, CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, delegate
			{
			});
			break;
		}
		case ItemListItemData.eKind.Item:
		{
			RewardData castedRewardData = itemListItemData.CastedRewardData;
			MasterItem.MasterItemData masterData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get(castedRewardData.rewardId.ToString());
			MenuManager.OpenPopup(delegate(ItemChangeConfirmPopup v)
			{
				v.Init(displayChangeItem, itemListItemData.CastedRewardData, before, price, delegate
				{
					ChangeItemAPI(itemListItemData, 1, displayChangeItem.rewardId);
				});
			}, CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, delegate
			{
			});
			break;
		}
		}
	}

	private void CallbackShowLevelup(GetUnitData _data, string _title, string _message)
	{
		StartCoroutine(ShowLevelup(_data, _title, _message));
	}

	/// <summary>
	/// Waits 0.15 seconds, shows the effect, and when it finishes hides it and opens the result
	/// alert with the scout popup's title and message.
	/// </summary>
	private IEnumerator ShowLevelup(GetUnitData _data, string _title, string _message)
	{
		yield return new WaitForSeconds(0.15f);
		m_LvUpEffectComponent.gameObject.SetActive(value: true);
		m_LvUpEffectComponent.Initialize(_data, delegate
		{
			m_LvUpEffectComponent.gameObject.SetActive(value: false);
			OpenResultPopup(_title, _message);
		});
	}

	private void OpenResultPopup(string _title, string _message)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(_title, _message, TextGetter.Get("Popup_Ok"), delegate(AlertDialog alert, AlertDialog.eButton button)
		{
			alert.Dismiss();
		});
	}

	/// <summary>
	/// Both tab overrides only forward to the base class.
	/// </summary>
	public override void ChangeOpenTab()
	{
		base.ChangeOpenTab();
	}

	public override void ChangeCloseTab()
	{
		base.ChangeCloseTab();
	}
}
