/*
 * Shows a popup listing the character avatars and vehicle avatars that can be obtained by
 * exchanging one item, and how many of that item the player holds. Initialize must run before
 * showing, because OnPreShow calls UpdateInitializeDatas, which reads the stored exchange item and
 * list. UpdateItemDatas sorts the exchange entries by reward kind and builds list data, marking
 * owned rewards as sold out. RemakeItemListRowData then lays that data out in titled rows and
 * restores the selection. Clicking a row updates the left panel, and a successful exchange API
 * call refreshes player data and rebuilds the whole list once its alert is dismissed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
			
public class ItemExchangeAvatarView : BasePopupView{
	[SerializeField]
	MenuPopupTitle m_Title;

	[SerializeField]
	ItemIconComponent[] m_TitleItemIconArray = new ItemIconComponent[0];

	const string TITLE_TEXT_ITEM_KEY = "ItemList_ExChange_Title";
	const string TITLE_SUB_TEXT_ITEM_KEY = "ItemList_SubTitle";
	const string TITLE_SPRITE_NAME_ICON_AVATAR = "icon_avatar";
	const string TITLE_SPRITE_NAME_ICON_ITEM = "icon_ExItem";
	const string TITLE_SPRITE_NAME_ICON_TOROKKO = "icon_TorokkoAvatar";

	const string TEXT_TITLE_AVATAR = "ItemList_HunterAvatar";
	const string TEXT_TITLE_ITEM = "ItemList_ExChange_Item";
	const string TEXT_TITLE_TOROKKO = "ItemList_TorokkoAvatar";

	static readonly Vector3 CONFIRM_POPUP_Z = new Vector3(0, 0, -500.0f);

	[SerializeField]
	ItemListComponent m_ItemListComponent;

	[SerializeField]
	ItemListLeftExchangeUnitAvatar m_LeftContentUnit;

	[SerializeField]
	ItemListLeftExchangeVehicleAvatar m_LeftContentVehicle;

	[SerializeField]
	GameObject m_RootNoItemText;

	/// <summary>
	/// Width of one list cell, used to work out how many columns fit in the visible list.
	/// </summary>
	[SerializeField]
	float m_RowItemWidth = DEFAULT_ROW_ITEM_WIDTH;
	int m_ColumnCount;

	[SerializeField]
	Text m_HaveCountText;

	[SerializeField]
	ItemIconComponent m_HaveCountIcon;

	const float DEFAULT_ROW_ITEM_WIDTH = 140f;

	/// <summary>
	/// Rows fed to the list component, holding section title rows and item rows padded to full
	/// width.
	/// </summary>
	List<ItemListRowData> m_ItemListRowDataList = new List<ItemListRowData>();

	List<ItemListItemData> m_ExchangeVehicleDataList = new List<ItemListItemData>();
	List<ItemListItemData> m_ExchangeCharaAvatarDataList = new List<ItemListItemData>();

	/// <summary>
	/// Entries from m_ExchangeAllDataList, split by reward kind; entries of any other kind are
	/// dropped.
	/// </summary>
	List<ChangeItemData> m_ExchangeCharaAvatarList = new List<ChangeItemData>();
	List<ChangeItemData> m_ExchangeVehicleAvatarList = new List<ChangeItemData>();

	/// <summary>
	/// The full exchange list as passed to Initialize. FindChangeItemData searches it to map a
	/// selected list entry back to its exchange entry.
	/// </summary>
	List<ChangeItemData> m_ExchangeAllDataList = new List<ChangeItemData>();

	NetworkAPI_ChangeItem m_ChangeItemAPI = new NetworkAPI_ChangeItem();

	//キャラアバター選択時
	ItemListItemData m_SelectedItemData;
	/// <summary>
	/// The row widget that last showed the selection, kept apart from m_SelectedItemData because a
	/// rebuild replaces the data objects.
	/// </summary>
	ItemListRowItem m_SelectedItem;

	/// <summary>
	/// False until the first list build. It decides whether the list component is initialized or
	/// refreshed, and whether the selection is kept or reset to the first entry.
	/// </summary>
	bool m_IsInitialized = false;

	/// <summary>
	/// After each UpdateItemDatas this holds the player's current count of the exchange item, not
	/// the count passed to Initialize.
	/// </summary>
	RewardData m_DisplayExchangeItem;

	public override void OnPreShow()
	{
		base.OnPreShow();

		UpdateInitializeDatas();
	}

	void UpdateInitializeDatas()
	{
		for (int i = 0; i < m_TitleItemIconArray.Length; i++)
		{
			m_TitleItemIconArray[i].Initialize(m_DisplayExchangeItem, null, false, null);
		}

		// Master data is keyed by the id as a string.
		var itemMaster = MasterBase<MasterItem, MasterItem.MasterItemData>.Get(m_DisplayExchangeItem.rewardId.ToString());

		// The title is the item's name followed by a localized suffix, with its English name as
		// the subtitle.
		m_Title.SetTitleDirect(itemMaster.name + TextGetter.Get(TITLE_TEXT_ITEM_KEY), itemMaster.englishName, null);

		m_LeftContentUnit.Initialize(OnClickLeftButtonCharaAvatar);
		m_LeftContentVehicle.Initialize(OnClickLeftButtonVehicleAvatar);

		m_HaveCountIcon.Initialize(m_DisplayExchangeItem, null, false, null);

		UpdateItemDatas();
	}

	public void Initialize(List<ChangeItemData> exchangeItemDataList, RewardData exchangeItem)
	{
		// Resetting the flag makes the next show build the list from scratch and select the first
		// entry again.
		m_IsInitialized = false;
		m_DisplayExchangeItem = exchangeItem;
		// The caller's list itself is kept, not a copy, so later changes to it show up on the next
		// rebuild.
		m_ExchangeAllDataList = exchangeItemDataList;
	}

	/// <param name="exchangeItemDataList"></param>
	void UpdateExchangeItemList(IList<ChangeItemData> exchangeItemDataList)
	{
		// Cleared first so repeated rebuilds do not add the same entries twice.
		m_ExchangeCharaAvatarList.Clear();
		m_ExchangeVehicleAvatarList.Clear();

		for (int i = 0, cnt = exchangeItemDataList.Count; i < cnt; i++)
		{
			var exchangeItem = exchangeItemDataList[i];

			switch (exchangeItem.rewardKind)
			{
				case (byte)eRewardKind.CHARA_AVATAR:
					m_ExchangeCharaAvatarList.Add(exchangeItem);
					break;
				case (byte)eRewardKind.TOROKKO_AVATAR:
					m_ExchangeVehicleAvatarList.Add(exchangeItem);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// アイテム一覧アイテム作成
	/// </summary>

	void UpdateItemDatas()
	{
		UpdateExchangeItemList(m_ExchangeAllDataList);

		//キャラクタアバター
		m_ExchangeCharaAvatarDataList.Clear();

		//アバター
		var unitAvatarMasterData = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.ToArray();
		for (int i = 0, cnt = m_ExchangeCharaAvatarList.Count; i < cnt; i++)
		{
			var exchange = m_ExchangeCharaAvatarList[i];

			var masterData = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.Get(exchange.rewardId.ToString());

			// Only a unit the player owns and has not rented counts. Avatars for any other unit
			// are left out of the list entirely.
			var userUnitData = SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values.FirstOrDefault(ud => ud.unitId == masterData.unitId && (ud.rentalFlag == 0));
			if (userUnitData == null)
			{
				continue;
			}

			var data = new UnitAvatarData(masterData.unitId, masterData.avatarNo, masterData.name);
			var itemData = new ItemListItemData();
			itemData.SetData(data, unitAvatarMasterData, 0);
			// An avatar is sold out when its number is already in the owned unit's avatar list.
			itemData.SetSoldOut(userUnitData.haveAvatarNoList.Contains(data.avatarNo));
			m_ExchangeCharaAvatarDataList.Add(itemData);
		}

		//乗り物
		m_ExchangeVehicleDataList.Clear();

		for (int i = 0, cnt = m_ExchangeVehicleAvatarList.Count; i < cnt; i++)
		{
			var vehicleChangeItem = m_ExchangeVehicleAvatarList[i];
			var itemData = new ItemListItemData();
			itemData.SetData(new UserVehicleData(vehicleChangeItem.rewardId), 0);

			// A vehicle is sold out when the player already owns a vehicle with that id.
			itemData.SetSoldOut(SingletonMonoBehaviour<PlayerManager>.Instance.userVehicleList.Values.Any(v => v.vehicleId == vehicleChangeItem.rewardId));

			m_ExchangeVehicleDataList.Add(itemData);
		}

		//スクロールリスト内容更新
		if (m_IsInitialized)
		{
			//選択中アイテム情報更新
			switch (m_SelectedItemData.Kind)
			{
				case ItemListItemData.eKind.CharaAvatar:
					m_SelectedItemData = UtilList.Find(m_ExchangeCharaAvatarDataList, m_SelectedItemData, (data, listData) => data.EqualsData(listData));
					break;
				case ItemListItemData.eKind.TorokkoAvatar:
					m_SelectedItemData = UtilList.Find(m_ExchangeVehicleDataList, m_SelectedItemData, (data, listData) => data.EqualsData(listData));
					break;
				default:
					m_SelectedItemData = null;
					break;
			}

			RemakeItemListRowData();
		}
		else
		{
			// On the first build, character avatars take priority over vehicles. With both lists
			// empty, the selection stays as it was.
			if (m_ExchangeCharaAvatarDataList.Count > 0)
			{
				m_SelectedItemData = m_ExchangeCharaAvatarDataList[0];
			}
			else if (m_ExchangeVehicleDataList.Count > 0)
			{
				m_SelectedItemData = m_ExchangeVehicleDataList[0];
			}

			RemakeItemListRowData();
			m_IsInitialized = true;
		}

		//選択中アイテム情報更新
		if (m_SelectedItemData != null)
		{
			// Looks for the row widget now showing the selection and clicks it, which moves the
			// highlight and refreshes the left panel.
			var rowBaseItemAry = m_ItemListComponent.View.GetListItems();
			for (int i = 0, cnt = rowBaseItemAry.Count; i < cnt; i++)
			{
				var rowItem = rowBaseItemAry[i].GetComponent<ItemListRowBaseItem>();
				if (rowItem == null)
				{
					continue;
				}

				// Matches by reference, so it relies on m_SelectedItemData being one of the
				// objects just built.
				var listItem = rowItem.FindRow(m_SelectedItemData, (item, data) => item.Data == data);
				if (listItem != null)
				{
					OnClickListItem(listItem);
					break;
				}
			}
		}

		// The held count is read back from the player's items after every rebuild. If the player
		// holds none of the exchange item, the count is shown as zero.
		UserItemData haveItem = SingletonMonoBehaviour<PlayerManager>.Instance.userItemList.Values.FirstOrDefault(v => v.itemId == m_DisplayExchangeItem.rewardId) ?? new UserItemData(0, m_DisplayExchangeItem.rewardId, 0);

		// The kind is fixed to ITEM and the count replaced by the held count, which the exchange
		// buttons then read.
		m_DisplayExchangeItem = new RewardData((byte)eRewardKind.ITEM, haveItem.itemId, haveItem.count, string.Empty);

		m_HaveCountText.text = TorokkoUtil.GetSpaceFormatGold(m_DisplayExchangeItem.rewardCount);
	}

	/// <summary>
	/// リストの行データ再作成
	/// </summary>
	void RemakeItemListRowData()
	{
		float currentWidth = m_ItemListComponent.GetCurrentDisplayRect().width;

		// Column count is the visible list width divided by the per-item width, truncated. For
		// example, 700 / 140 gives 5 columns. A width narrower than one item still gives 1.
		m_ColumnCount = Mathf.Max(1, (int)(currentWidth / m_RowItemWidth));

		m_ItemListRowDataList.Clear();

		Action<List<ItemListItemData>, int> addRowListItem = (list, columnCount) =>
		{
			// Row count is the item count divided by columns, rounded up. With 7 items and 5
			// columns this gives 2 rows, and the second row is filled with 3 padding entries.
			for (int i = 0, loopCnt = Mathf.CeilToInt((float)list.Count / columnCount); i < loopCnt; i++)
			{
				var exchangeList = new List<ItemListItemData>();
				for (int j = 0; j < columnCount; j++)
				{
					int index = j + i * columnCount;
					if (index < list.Count)
					{
						exchangeList.Add(list[index]);
					}
					else
					{
						exchangeList.Add(ItemListItemData.GetPaddingData());
					}
				}

				m_ItemListRowDataList.Add(new ItemListRowData(exchangeList));
			}
		};

		//キャラクタアバター
		if (m_ExchangeCharaAvatarDataList.Count > 0)
		{
			// Each non-empty section gets a title row before its item rows.
			m_ItemListRowDataList.Add(new ItemListRowData(new ItemListTitleData(TITLE_SPRITE_NAME_ICON_AVATAR, TextGetter.Get(TEXT_TITLE_AVATAR))));
			addRowListItem(m_ExchangeCharaAvatarDataList, m_ColumnCount);
		}

		//乗り物
		if (m_ExchangeVehicleDataList.Count > 0)
		{
			m_ItemListRowDataList.Add(new ItemListRowData(new ItemListTitleData(TITLE_SPRITE_NAME_ICON_TOROKKO, TextGetter.Get(TEXT_TITLE_TOROKKO))));
			addRowListItem(m_ExchangeVehicleDataList, m_ColumnCount);
		}

		//リストの位置調整
		if (m_IsInitialized)
		{
			// Keeps the scroll position across a refresh so the list does not jump back after an
			// exchange.
			var position = m_ItemListComponent.View.NormalizedPosition;
			m_ItemListComponent.Refresh(m_ItemListRowDataList);
			m_ItemListComponent.View.NormalizedPosition = position;
		}
		else
		{
			// This method is passed to the component as a callback, along with the row setup
			// handler.
			m_ItemListComponent.Initialize(m_ItemListRowDataList, OnInitializeRowBaseItem, RemakeItemListRowData);
		}

		// The no-item text appears only when both sections are empty.
		m_RootNoItemText.SetActive(m_ItemListRowDataList.Count == 0);
	}

	void UpdateLeftContents()
	{
		// With nothing selected, both left panels are hidden.
		if (m_SelectedItemData == null)
		{
			m_LeftContentUnit.SetActive(false);
			m_LeftContentVehicle.SetActive(false);
			return;
		}

		// Only the panel matching the selected kind stays visible.
		m_LeftContentUnit.SetActive(m_SelectedItemData.Kind == ItemListItemData.eKind.CharaAvatar);
		m_LeftContentVehicle.SetActive(m_SelectedItemData.Kind == ItemListItemData.eKind.TorokkoAvatar);

		switch (m_SelectedItemData.Kind)
		{
			case ItemListItemData.eKind.CharaAvatar:
				var avatarChangeItem = FindChangeItemData(m_SelectedItemData);

				// The sold-out flag is passed along so the panel can reflect that the reward is
				// already owned.
				m_LeftContentUnit.Show(avatarChangeItem, m_SelectedItemData.SoldOut);
				break;
			case ItemListItemData.eKind.TorokkoAvatar:

				var vehicleChangeItem = FindChangeItemData(m_SelectedItemData);

				m_LeftContentVehicle.Show(vehicleChangeItem, m_SelectedItemData.SoldOut);
				break;
			default:
				break;
		}
	}

	/// <param name="itemData"></param>
	ChangeItemData FindChangeItemData(ItemListItemData itemData)
	{
		byte kind;
		Func<ItemListItemData, ChangeItemData, byte, bool> pred;

		switch (itemData.Kind)
		{
			case ItemListItemData.eKind.CharaAvatar:
				kind = (byte)eRewardKind.CHARA_AVATAR;
				// Avatar entries are matched by looking up their master data and comparing both
				// unit id and avatar number.
				pred = (item, changeItem, findKind) =>
				{
					if (findKind != changeItem.rewardKind)
					{
						return false;
					}
					var avatarMaster = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.Get(changeItem.rewardId.ToString());
					return avatarMaster.unitId == item.UnitAvatarData.unitId && avatarMaster.avatarNo == item.UnitAvatarData.avatarNo;
				};
				break;
			case ItemListItemData.eKind.TorokkoAvatar:
				kind = (byte)eRewardKind.TOROKKO_AVATAR;
				pred = (item, changeItem, findKind) =>
				{
					if (findKind != changeItem.rewardKind)
					{
						return false;
					}
					// Vehicle entries are matched directly on vehicle id against the reward id.
					return item.VehicleAvatarData.vehicleId == changeItem.rewardId;
				};
				break;
			default:
				return null;
		}

		// Returns the first matching entry in list order, or null when nothing matches.
		for (int i = 0, cnt = m_ExchangeAllDataList.Count; i < cnt; i++)
		{
			var changeItemData = m_ExchangeAllDataList[i];

			if (pred(m_SelectedItemData, changeItemData, kind))
			{
				return changeItemData;
			}
		}
		return null;
	}

	void OnInitializeRowBaseItem(ItemListRowBaseItem itemBase)
	{
		// Each row widget reports clicks back to OnClickListItem.
		itemBase.Initialize(OnClickListItem);
	}

	/// <summary>
	/// リストのアイテム選択
	/// </summary>
	/// <param name="item"></param>
	void OnClickListItem(ItemListRowItem item)
	{
		// Clears the old highlight. If the stored widget still shows the old data, the widget is
		// unselected; otherwise only the data's flag is cleared.
		if (m_SelectedItemData != null)
		{
			if (m_SelectedItem != null && m_SelectedItem.Data == m_SelectedItemData)
			{
				m_SelectedItem.SetSelect(false);
			}
			else
			{
				m_SelectedItemData.SetSelect(false);
			}
		}

		m_SelectedItem = item;
		m_SelectedItemData = item.Data;
		m_SelectedItem.SetSelect(true);

		// The left panel always follows the newest selection.
		UpdateLeftContents();
	}

	/// <summary>
	/// アバター交換ボタン
	/// </summary>
	void OnClickLeftButtonCharaAvatar(ChangeItemData avatarData)
	{
		var avatarMaster = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.Get(avatarData.rewardId.ToString());
		var unitMaster = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(avatarMaster.unitId.ToString());

		int afterCount = m_DisplayExchangeItem.rewardCount;
		int inputCount = m_DisplayExchangeItem.rewardCount - avatarData.count;
	}

	/// <summary>
	/// トロッコアバター交換ボタン
	/// </summary>
	void OnClickLeftButtonVehicleAvatar(ChangeItemData vehicleData)
	{
		var vehicleMaster = MasterBase<MasterVehicle, MasterVehicle.MasterVehicleData>.Get(vehicleData.rewardId.ToString());
		int inputCount = m_DisplayExchangeItem.rewardCount;
	}

	void OnSuccessChangeAvatarAPI(NetworkAPI_Base api)
	{
		// Player data is updated from the response before the list is rebuilt, so sold-out flags
		// and the held count reflect the exchange.
		var result = api.responce.GetResult();
		if (result != null)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserVehicleList(result);
		}

		// The tap guard is closed before the alert so the alert can receive input.
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("ItemList_ExChange_PopupTitle"),
			TextGetter.Get("ItemList_ExChange_PopupSuccessText"),
			TextGetter.Get("Popup_Ok"),
			(d, button) =>
			{
				d.Dismiss();
			},
			d =>
			{
				// The rebuild runs only after the success alert is dismissed.
				UpdateItemDatas();
				UpdateLeftContents();
			});
	}

	void OnErrorAPI(NetworkAPI_Base api)
	{
		MenuManager.CloseTapGuard();

		//エラー処理
		PopupData errorData = api.GetPopupData(true);

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, which) => alert.Dismiss(),
		d =>
		{
			// A scene transition happens only when the error supplies a non-empty button URL.
			if (errorData != null && !string.IsNullOrEmpty(errorData.leftBtnUrl))
			{
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(errorData.leftBtnUrl);
			}
		});
	}
}
