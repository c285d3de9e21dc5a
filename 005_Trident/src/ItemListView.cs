/*
 * Builds the player's item list screen. Owned items with a positive count, non-default vehicles
 * and non-default chara avatars become entries, grouped under three title rows and laid out in
 * rows of fixed-width cells. Selecting an entry highlights it, clears its new flag and shows the
 * matching left-side panel. The unit and vehicle panels' buttons equip or unequip through network
 * calls, after which the equip markers in the list are updated. UpdateItemDatas runs on each show;
 * m_IsInitialized separates the first build, which initializes the list component, from later
 * rebuilds, which keep the scroll position and restore the selection by data equality.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemListView : BasePopupView
{
	/// <summary>
	/// Cell width used to derive how many columns fit in the list's display rect.
	/// </summary>
	private const float DEFAULT_ROW_ITEM_WIDTH = 140f;

	private const string TITLE_TEXT_ITEM_KEY = "ItemList_Title";

	private const string TITLE_SUB_TEXT_ITEM_KEY = "ItemList_SubTitle";

	private const string TITLE_SPRITE_NAME_ICON_AVATAR = "icon_avatar";

	private const string TITLE_SPRITE_NAME_ICON_ITEM = "icon_ExItem";

	private const string TITLE_SPRITE_NAME_ICON_TOROKKO = "icon_TorokkoAvatar";

	private const string TEXT_TITLE_AVATAR = "ItemList_HunterAvatar";

	private const string TEXT_TITLE_ITEM = "ItemList_ExChange_Item";

	private const string TEXT_TITLE_TOROKKO = "ItemList_TorokkoAvatar";

	[SerializeField]
	private MenuPopupTitle m_Title;

	[SerializeField]
	private ItemListComponent m_ItemListComponent;

	[SerializeField]
	private ItemListLeftItemContent m_LeftContentItem;

	[SerializeField]
	private ItemListLeftEquipUnitAvatarContent m_LeftContentUnit;

	[SerializeField]
	private ItemListLeftEquipVehicleAvatar m_LeftContentVehicle;

	[SerializeField]
	private float m_RowItemWidth = DEFAULT_ROW_ITEM_WIDTH;

	/// <summary>
	/// Recomputed from the current display width on every RemakeItemListRowData.
	/// </summary>
	private int m_ColumnCount;

	/// <summary>
	/// Data of the selected entry; m_SelectedItem is the widget last clicked, which OnClickListItem
	/// checks still shows this data before clearing its highlight.
	/// </summary>
	private ItemListItemData m_SelectedItemData;

	private ItemListRowItem m_SelectedItem;

	private List<ItemListRowData> m_ItemListRowDataList = new List<ItemListRowData>();

	private List<ItemListItemData> m_UserItemList = new List<ItemListItemData>();

	private List<ItemListItemData> m_UserVehicleList = new List<ItemListItemData>();

	private List<ItemListItemData> m_UserCharaAvatarList = new List<ItemListItemData>();

	private NetworkAPI_UnitChangeAvatar m_ChangeUnitAvatarAPI = new NetworkAPI_UnitChangeAvatar();

	private NetworkAPI_UserChangeVehicle m_ChangeVehicleAPI = new NetworkAPI_UserChangeVehicle();

	/// <summary>
	/// False until the first RemakeItemListRowData and reset on each OnPreShow.
	/// </summary>
	private bool m_IsInitialized;

	public override void OnPreShow()
	{
		base.OnPreShow();
		// Reset so that UpdateItemDatas takes the first-build path, which initializes the list
		// component instead of refreshing it.
		m_IsInitialized = false;
		m_Title.SetTitle("ItemList_Title", "ItemList_SubTitle", TorokkoConst.TEXT_KEY_BACK_TOWN);
		m_LeftContentUnit.Initialize(OnClickLeftButtonCharaAvatar);
		m_LeftContentVehicle.Initialize(OnClickLeftButtonVehicleAvatar);
		// Once the list view has initialized, the selected entry is looked up among the visible
		// rows and clicked again to restore its highlight and side panel.
		m_ItemListComponent.View.OnInitialized += delegate
		{
			RefreshSelectedItem();
		};
		UpdateItemDatas();
	}

	public override void OnPostShow()
	{
		m_HeaderAnimator.SetActive(true);
		// Records the current total item count and clears the item badge whenever the screen is
		// shown.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetLocalItemKindCount(SingletonMonoBehaviour<MenuManager>.Instance.GetAllItemCount());
		SingletonMonoBehaviour<PlayerManager>.Instance.SetItemBadgeFix(false);
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateBadge(false);
	}

	public override void OnPreClose()
	{
		// Hides only the left panel for the selected entry's kind; with no selection no panel is
		// touched.
		if (m_SelectedItemData != null)
		{
			switch (m_SelectedItemData.Kind)
			{
			case ItemListItemData.eKind.CharaAvatar:
				m_LeftContentUnit.SetActive(false);
				break;
			case ItemListItemData.eKind.TorokkoAvatar:
				m_LeftContentVehicle.SetActive(false);
				break;
			case ItemListItemData.eKind.Item:
				m_LeftContentItem.SetActive(false);
				break;
			default:
				break;
			}
		}
	}

	private void UpdateItemDatas()
	{
		m_UserItemList.Clear();
		// Items are sorted by id, and entries with a count of zero or less are dropped.
		foreach (UserItemData userItem in SingletonMonoBehaviour<PlayerManager>.Instance.userItemList.Values.OrderBy((UserItemData d) => d.itemId))
		{
			if (userItem.count > 0)
			{
				ItemListItemData itemListItemData = new ItemListItemData();
				itemListItemData.SetData(userItem);
				m_UserItemList.Add(itemListItemData);
			}
		}
		m_UserVehicleList.Clear();
		ulong userVehicleId = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userVehicleId;
		foreach (UserVehicleData userVehicle in SingletonMonoBehaviour<PlayerManager>.Instance.userVehicleList.Values.OrderBy((UserVehicleData d) => d.vehicleId))
		{
			// The default vehicle is never listed; the equip flag compares each user vehicle id
			// with myData.userVehicleId.
			if (userVehicle.vehicleId == TorokkoConst.DEFAULT_VEHICLE_ID)
			{
				continue;
			}
			ItemListItemData vehicleItemData = new ItemListItemData();
			vehicleItemData.SetData(userVehicle);
			vehicleItemData.SetEquip(userVehicleId == userVehicle.userVehicleId);
			vehicleItemData.SetNew(SingletonMonoBehaviour<PlayerManager>.Instance.IsNewVehicle(userVehicle.vehicleId));
			m_UserVehicleList.Add(vehicleItemData);
		}
		m_UserCharaAvatarList.Clear();
		MasterUnitAvatar.MasterUnitAvatarData[] unitAvatarDatas = MasterUnitAvatar.ToArray();
		foreach (UserUnitData userUnit in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values.OrderBy((UserUnitData d) => d.unitId))
		{
			List<int> haveAvatarNoList = userUnit.haveAvatarNoList;
			// Units owning one avatar or fewer are skipped. Otherwise every owned avatar except
			// the default one is listed, so a unit owning the default avatar plus two others
			// yields two entries.
			if (haveAvatarNoList.Count <= 1)
			{
				continue;
			}
			int i = 0;
			for (int count = haveAvatarNoList.Count; i < count; i++)
			{
				int avatarNo = haveAvatarNoList[i];
				if (avatarNo != TorokkoConst.DEFAULT_CHARA_AVATAR_NO)
				{
					ItemListItemData avatarItemData = new ItemListItemData();
					avatarItemData.SetData(new UnitAvatarData(userUnit.UserUnitId, userUnit.unitId, avatarNo), unitAvatarDatas);
					avatarItemData.SetEquip(userUnit.avatarNo == avatarNo);
					avatarItemData.SetNew(SingletonMonoBehaviour<PlayerManager>.Instance.IsNewUnitAvatar(userUnit.unitId, avatarNo));
					m_UserCharaAvatarList.Add(avatarItemData);
				}
			}
		}
		// On later builds the previous selection is matched against the freshly built list of its
		// kind with EqualsData, so the field points to the new entry object.
		if (m_IsInitialized)
		{
			switch (m_SelectedItemData.Kind)
			{
			case ItemListItemData.eKind.CharaAvatar:
				m_SelectedItemData = UtilList.Find(m_UserCharaAvatarList, m_SelectedItemData, (ItemListItemData data, ItemListItemData listData) => data.EqualsData(listData));
				break;
			case ItemListItemData.eKind.TorokkoAvatar:
				m_SelectedItemData = UtilList.Find(m_UserVehicleList, m_SelectedItemData, (ItemListItemData data, ItemListItemData listData) => data.EqualsData(listData));
				break;
			case ItemListItemData.eKind.Item:
				m_SelectedItemData = UtilList.Find(m_UserItemList, m_SelectedItemData, (ItemListItemData data, ItemListItemData listData) => data.EqualsData(listData));
				break;
			default:
				m_SelectedItemData = null;
				break;
			}
			RemakeItemListRowData();
		}
		else
		{
			RemakeItemListRowData();
			m_IsInitialized = true;
		}
		// With a selection, RefreshSelectedItem clicks its row, which also updates the left
		// panels; without one, all left panels are hidden.
		if (m_SelectedItemData != null)
		{
			RefreshSelectedItem();
		}
		else
		{
			UpdateLeftContents();
		}
	}

	/// <summary>
	/// Scans the visible row widgets for the one holding the selected data by reference and clicks
	/// it. If no visible row holds it, nothing changes.
	/// </summary>
	private void RefreshSelectedItem()
	{
		IList<RectTransform> listItems = m_ItemListComponent.View.GetListItems();
		int i = 0;
		for (int count = listItems.Count; i < count; i++)
		{
			ItemListRowBaseItem rowBaseItem = listItems[i].GetComponent<ItemListRowBaseItem>();
			if (!(rowBaseItem == null))
			{
				ItemListRowItem itemListRowItem = rowBaseItem.FindRow(m_SelectedItemData, (ItemListRowItem item, ItemListItemData data) => item.Data == data);
				if (itemListRowItem != null)
				{
					OnClickListItem(itemListRowItem);
					break;
				}
			}
		}
	}

	private void RemakeItemListRowData()
	{
		float width = m_ItemListComponent.GetCurrentDisplayRect().width;
		// For example, a 700-wide rect with 140-wide cells gives 5 columns; 12 items then need
		// ceil(12/5) = 3 rows, and the last row is filled with 3 padding entries.
		m_ColumnCount = (int)(width / m_RowItemWidth);
		m_ItemListRowDataList.Clear();
		System.Action<List<ItemListItemData>, int> addRows = delegate (List<ItemListItemData> list, int columnCount)
		{
			int rowCount = Mathf.CeilToInt(list.Count / (float)columnCount);
			// An empty section still gets one row of padding entries under its title.
			if (rowCount <= 0)
			{
				rowCount = 1;
			}
			for (int i = 0; i < rowCount; i++)
			{
				List<ItemListItemData> rowItems = new List<ItemListItemData>();
				for (int j = 0; j < columnCount; j++)
				{
					int itemIndex = j + i * columnCount;
					if (itemIndex < list.Count)
					{
						rowItems.Add(list[itemIndex]);
					}
					else
					{
						rowItems.Add(ItemListItemData.GetPaddingData());
					}
				}
				m_ItemListRowDataList.Add(new ItemListRowData(rowItems));
			}
		};
		// Sections follow in a fixed order of exchange items, chara avatars and vehicles, each
		// preceded by its title row.
		m_ItemListRowDataList.Add(new ItemListRowData(new ItemListTitleData("icon_ExItem", TextGetter.Get("ItemList_ExChange_Item"))));
		addRows(m_UserItemList, m_ColumnCount);
		m_ItemListRowDataList.Add(new ItemListRowData(new ItemListTitleData("icon_avatar", TextGetter.Get("ItemList_HunterAvatar"))));
		addRows(m_UserCharaAvatarList, m_ColumnCount);
		m_ItemListRowDataList.Add(new ItemListRowData(new ItemListTitleData("icon_TorokkoAvatar", TextGetter.Get("ItemList_TorokkoAvatar"))));
		addRows(m_UserVehicleList, m_ColumnCount);
		// Later rebuilds save and restore the scroll position around Refresh; the first build
		// passes this method itself to Initialize.
		if (m_IsInitialized)
		{
			float normalizedPosition = m_ItemListComponent.View.NormalizedPosition;
			m_ItemListComponent.Refresh(m_ItemListRowDataList);
			m_ItemListComponent.View.NormalizedPosition = normalizedPosition;
		}
		else
		{
			m_ItemListComponent.Initialize(m_ItemListRowDataList, OnInitializeRowBaseItem, RemakeItemListRowData);
		}
	}

	/// <summary>
	/// Shows only the panel that matches the selected kind and fills it from that entry's data.
	/// </summary>
	private void UpdateLeftContents()
	{
		if (m_SelectedItemData == null)
		{
			m_LeftContentUnit.SetActive(false);
			m_LeftContentVehicle.SetActive(false);
			m_LeftContentItem.SetActive(false);
			return;
		}
		m_LeftContentUnit.SetActive(m_SelectedItemData.Kind == ItemListItemData.eKind.CharaAvatar);
		m_LeftContentVehicle.SetActive(m_SelectedItemData.Kind == ItemListItemData.eKind.TorokkoAvatar);
		m_LeftContentItem.SetActive(m_SelectedItemData.Kind == ItemListItemData.eKind.Item);
		switch (m_SelectedItemData.Kind)
		{
		case ItemListItemData.eKind.CharaAvatar:
			m_LeftContentUnit.Show(m_SelectedItemData.UnitAvatarData);
			break;
		case ItemListItemData.eKind.TorokkoAvatar:
			m_LeftContentVehicle.Show(m_SelectedItemData.VehicleAvatarData);
			break;
		case ItemListItemData.eKind.Item:
			m_LeftContentItem.Show(m_SelectedItemData.ItemData);
			break;
		default:
			break;
		}
	}

	private void OnInitializeRowBaseItem(ItemListRowBaseItem itemBase)
	{
		itemBase.Initialize(OnClickListItem);
	}

	/// <summary>
	/// The previous highlight is cleared on its widget if that widget still holds the selected
	/// data, and otherwise on the data itself. If the new entry is marked new, the widget flag is
	/// cleared; avatars and vehicles are also removed from PlayerManager's new lists, items are
	/// not.
	/// </summary>
	private void OnClickListItem(ItemListRowItem item)
	{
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
		if (m_SelectedItemData.IsNew)
		{
			m_SelectedItem.SetNew(false);
			switch (m_SelectedItemData.Kind)
			{
			case ItemListItemData.eKind.CharaAvatar:
				SingletonMonoBehaviour<PlayerManager>.Instance.RemoveNewUnitAvatar(m_SelectedItemData.UnitAvatarData.unitId, m_SelectedItemData.UnitAvatarData.avatarNo);
				break;
			case ItemListItemData.eKind.TorokkoAvatar:
				SingletonMonoBehaviour<PlayerManager>.Instance.RemoveNewVehicle(m_SelectedItemData.VehicleAvatarData.vehicleId);
				break;
			default:
				break;
			}
		}
		UpdateLeftContents();
	}

	/// <summary>
	/// When PlayerManager.EquipUnitAvatar returns true for this avatar, the request sends the
	/// default avatar number; otherwise it sends the chosen one. The tap guard stays up until a
	/// success or error callback closes it.
	/// </summary>
	private void OnClickLeftButtonCharaAvatar(UnitAvatarData avatarData)
	{
		if (SingletonMonoBehaviour<PlayerManager>.Instance.EquipUnitAvatar(avatarData.unitId, avatarData.avatarNo))
		{
			MenuManager.OpenTapGuard(0f);
			m_ChangeUnitAvatarAPI.Run(avatarData.userUnitId, TorokkoConst.DEFAULT_CHARA_AVATAR_NO, OnSuccessChangeAvatarAPI, OnErrorAPI);
		}
		else
		{
			MenuManager.OpenTapGuard(0f);
			m_ChangeUnitAvatarAPI.Run(avatarData.userUnitId, avatarData.avatarNo, OnSuccessChangeAvatarAPI, OnErrorAPI);
		}
	}

	/// <summary>
	/// Follows the same pattern as the avatar button: a true result from EquipVehicle sends the
	/// default vehicle's user id, and otherwise the chosen vehicle's id is sent. Each success path
	/// stores the sent id in myData before flipping the list's equip markers.
	/// </summary>
	private void OnClickLeftButtonVehicleAvatar(UserVehicleData vehicleData)
	{
		if (SingletonMonoBehaviour<PlayerManager>.Instance.EquipVehicle(vehicleData.vehicleId))
		{
			// Relies on the default vehicle being in userVehicleList. If it is not, defaultVehicle
			// stays null and the request below throws.
			UserVehicleData defaultVehicle = null;
			foreach (UserVehicleData value in SingletonMonoBehaviour<PlayerManager>.Instance.userVehicleList.Values)
			{
				if (value.vehicleId == TorokkoConst.DEFAULT_VEHICLE_ID)
				{
					defaultVehicle = value;
				}
			}
			MenuManager.OpenTapGuard(0f);
			m_ChangeVehicleAPI.Run(defaultVehicle.userVehicleId, delegate
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.myData.SetUserVehicleId(defaultVehicle.userVehicleId);
				ChangeVehicleEquip();
				UpdateLeftContents();
				MenuManager.CloseTapGuard();
			}, OnErrorAPI);
		}
		else
		{
			MenuManager.OpenTapGuard(0f);
			m_ChangeVehicleAPI.Run(vehicleData.userVehicleId, delegate
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.myData.SetUserVehicleId(vehicleData.userVehicleId);
				ChangeVehicleEquip();
				UpdateLeftContents();
				MenuManager.CloseTapGuard();
			}, OnErrorAPI);
		}
	}

	/// <summary>
	/// Merges the response into my data and the unit list when a result is present, then flips the
	/// equip markers and redraws the panel before lifting the tap guard.
	/// </summary>
	private void OnSuccessChangeAvatarAPI(NetworkAPI_Base api)
	{
		Dictionary<string, object> result = api.responce.GetResult();
		if (result != null)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData(result);
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList(result);
		}
		ChangeHunterEquip();
		UpdateLeftContents();
		MenuManager.CloseTapGuard();
	}

	/// <summary>
	/// Lifts the tap guard and shows the API error alert; its second callback moves to the popup's
	/// leftBtnUrl when one is set.
	/// </summary>
	private void OnErrorAPI(NetworkAPI_Base api)
	{
		MenuManager.CloseTapGuard();
		PopupData popupData = api.GetPopupData(true);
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

	/// <summary>
	/// Finds another equipped avatar of the same unit as the selection and toggles the selected
	/// widget's equip marker. If the selected data then reports equipped, the other avatar's marker
	/// is cleared.
	/// </summary>
	private void ChangeHunterEquip()
	{
		ItemListItemData equippedItemData = null;
		for (int i = 0; i < m_UserCharaAvatarList.Count; i++)
		{
			if (m_UserCharaAvatarList[i].IsEquip && m_SelectedItemData != m_UserCharaAvatarList[i] && m_SelectedItemData.UnitAvatarData.unitId == m_UserCharaAvatarList[i].UnitAvatarData.unitId)
			{
				equippedItemData = m_UserCharaAvatarList[i];
				break;
			}
		}
		m_SelectedItem.SetEquip(!m_SelectedItemData.IsEquip);
		if (m_SelectedItemData.IsEquip && equippedItemData != null)
		{
			PurgeAvater(equippedItemData);
		}
	}

	/// <summary>
	/// Works like ChangeHunterEquip without the unit check, so the first other equipped vehicle in
	/// the list is the one whose marker gets cleared.
	/// </summary>
	private void ChangeVehicleEquip()
	{
		ItemListItemData equippedItemData = null;
		for (int i = 0; i < m_UserVehicleList.Count; i++)
		{
			if (m_UserVehicleList[i].IsEquip && m_SelectedItemData != m_UserVehicleList[i])
			{
				equippedItemData = m_UserVehicleList[i];
				break;
			}
		}
		m_SelectedItem.SetEquip(!m_SelectedItemData.IsEquip);
		if (m_SelectedItemData.IsEquip && equippedItemData != null)
		{
			PurgeAvater(equippedItemData);
		}
	}

	/// <summary>
	/// Clears the equip marker on the first visible row widget holding this data; if none is
	/// visible, no widget changes.
	/// </summary>
	private void PurgeAvater(ItemListItemData listItemData)
	{
		IList<RectTransform> listItems = m_ItemListComponent.View.GetListItems();
		int i = 0;
		for (int count = listItems.Count; i < count; i++)
		{
			ItemListRowBaseItem rowBaseItem = listItems[i].GetComponent<ItemListRowBaseItem>();
			if (!(rowBaseItem == null))
			{
				ItemListRowItem itemListRowItem = rowBaseItem.FindRow(listItemData, (ItemListRowItem item, ItemListItemData data) => item.Data == data);
				if (itemListRowItem != null)
				{
					itemListRowItem.SetEquip(false);
					break;
				}
			}
		}
	}
}
