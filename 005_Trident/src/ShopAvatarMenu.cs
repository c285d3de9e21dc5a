/*
 * Runs the avatar shop tab. It fetches the Avatar-kind exchange list from the server and turns
 * each entry into a list row. Each row is marked sold out against the player's units, avatars and
 * vehicles, and the rows go to the list component. Tapping a row opens a confirm popup chosen by
 * the row's kind, and confirming sends an exchange request. On success, player data is updated
 * from the response, the row is re-marked, the InitData gold callback runs and the list is
 * refreshed without sorting. SetItemListData always rebuilds m_ItemDataList from m_ChangeItemList,
 * so the exchange list must be fetched before rows can exist.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップアバター画面
/// </summary>
public class ShopAvatarMenu : ShopListBaseMenu
{
	[SerializeField] GameObject					m_LoadingObject;
	[SerializeField] ShopItemListComponent		m_ShopItemListParts;
	private UnitLevelupEffectComponent			m_LvUpEffectComponent;
	/// <summary>
	/// Used as the position argument of every OpenPopup call in OnTapBuyItem.
	/// </summary>
	private static readonly Vector3 CONFIRM_POPUP_Z = new Vector3( 0, 0, -500 );	//!< 削除ポップアップのz値

	/// <summary>
	/// イニシャルデータ
	/// </summary>
	public struct InitData
	{
		/// <summary>
		/// Invoked after each successful exchange so the owner can redraw the player's gold.
		/// </summary>
		private System.Action m_SetUserGold;
		/// <summary>
		/// Shown by ShowLevelup after a character exchange; Initialize copies it into
		/// m_LvUpEffectComponent.
		/// </summary>
		private UnitLevelupEffectComponent m_EffectComponent;
		
		public InitData( System.Action _setUserGold, UnitLevelupEffectComponent _effectComponent )
		{
			m_SetUserGold = _setUserGold;
			m_EffectComponent = _effectComponent;
		}

		public System.Action SetUserGold => m_SetUserGold;
		public UnitLevelupEffectComponent LvUpEffectComponent => m_EffectComponent;
		
	}

	/// <summary>
	/// Kept from Initialize so the success handlers can reach the gold callback.
	/// </summary>
	private InitData m_InitData;
	/// <summary>
	/// Stays null until the first SetItemListData; Initialize uses that null to decide whether the
	/// exchange list must be requested.
	/// </summary>
	private List<ItemListItemData> m_ItemDataList;
	/// <summary>
	/// Raw server entries, empty until OnSuccessChangeItemList; SetItemListData reads them each
	/// time rows are rebuilt.
	/// </summary>
	private List<ChangeItemData> m_ChangeItemList = new List<ChangeItemData>();
	/// <summary>
	/// Chooses between the list component's one-time Initialize and its later Refresh calls.
	/// </summary>
	private bool m_IsListInit = false;

	protected override void OnAwake()
	{

	}

	protected override void OnDestroyMenu()
	{
	}

	/// <summary>
	/// _obj must be a boxed InitData; the unboxing cast fails for any other value.
	/// </summary>
	public override void Initialize(object _obj)
	{
		var initData = (InitData)_obj;
		m_LvUpEffectComponent = initData.LvUpEffectComponent;
		m_InitData   = (InitData)_obj;

		// アイテムの初期化が済んでいたら
		if (m_ItemDataList != null)
		{
			// Rebuilds rows from the already fetched entries so sold-out flags follow ownership
			// changes made while the tab was away, without a new request.
			SetItemListData();
			CreateList( true );
		}
		else
		{
			// アイテムの初期化が終わってなければAPI呼ぶ
			ChangeItemListApi();
		}
	}

    /// <summary>
    /// The first call binds OnTapBuyItem as the row tap handler and hides the loading object; every
    /// later call only refreshes with the new rows.
    /// </summary>
    private void CreateList(bool isSortFlag = true)
    {
		if (m_IsListInit)
		{
			// CreateList(false) after an exchange passes false for both flags, so rows keep their
			// order.
			m_ShopItemListParts.Refresh( m_ItemDataList, isSortFlag, isSortFlag );
		}
		else
		{
			m_ShopItemListParts.Initialize( m_ItemDataList, OnTapBuyItem );
			m_LoadingObject.SetActive( false );
			m_IsListInit = true;
		}
	}

	/// <summary>
	/// API送信：交換リスト取得
	/// </summary>
	private void ChangeItemListApi()
	{
		// Requests only the Avatar shop kind; results go to OnSuccessChangeItemList and failures
		// to OnErrorAPI.
		var api = new NetworkAPI_ChangeItemList();
		api.Run(
			NetworkAPI_ChangeItemList.eShopKind.Avatar,
			OnSuccessChangeItemList,
			OnErrorAPI
		);
	}

	/// <summary>
	/// API送信：アイテム交換
	/// </summary>
	/// <param name="_changeItemData">交換するアイテム</param>
	/// <param name="_changeCount">交換個数</param>
	private void ChangeItemAPI( ItemListItemData _changeItemData, int _changeCount, uint _exchangeItemId )
	{
		// Opened before the ownership check, so each branch below must close it: the else branch
		// directly, the request through its success or error callback.
		MenuManager.OpenTapGuard( 0.5f, true, null ); // _tapguard
		uint rewardId = _changeItemData.CastedRewardData.rewardId;
		var rewardData = _changeItemData.CastedRewardData;

		// Only the CharaAvatar case can clear this. It does so when the player has no non-rental
		// unit for the avatar's unitId, and then no request is sent.
		bool isExist = true;
		// Filled from the master for the reward's kind and formatted into the success message.
		string changeItemName = string.Empty;
		switch ((TorokkoConst.eRewardType)rewardData.rewardKind)
		{
			case TorokkoConst.eRewardType.CharaAvatar:
			{
				var masterData = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.Get(rewardData.rewardId.ToString());
				var targetUnit = PlayerManager.Instance.userUnitList.Values.FirstOrDefault(ud => ud.unitId == masterData.unitId && ud.rentalFlag == 0);
				if (targetUnit != null)
				{
					changeItemName = masterData.name;
				}
				else
				{
					isExist = false;
				}
				break;
			}
			case TorokkoConst.eRewardType.TorokkoAvatar:
				var vehicleMasterData = MasterBase<MasterVehicle, MasterVehicle.MasterVehicleData>.Get(rewardData.rewardId.ToString());
				changeItemName = vehicleMasterData.name;
				break;
			default:
			{
				var masterData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get(rewardData.rewardId.ToString());
				changeItemName = masterData.name;
				break;
			}
		}

		if (isExist)
		{
			var apiChangeItem = new NetworkAPI_ChangeItem();
			// The lambda captures the reward id, payment item id and name, so the handler can
			// re-mark the row and word its message.
			apiChangeItem.Run(
				_changeItemData.ChangeItemId,
				_changeCount,
				( NetworkAPI_Base _api ) => OnSuccessChangeItem(_api, rewardId, _exchangeItemId, changeItemName),
				OnErrorAPI );
		}
		else
		{
			MenuManager.CloseTapGuard();
			// 選択キャラクターはすでに未所持です
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				string.Empty,
				TextGetter.Get( "Not_Buy_Hunter_Message" ),
				TextGetter.Get( "Popup_Ok" ),
				( AlertDialog alert, AlertDialog.eButton which ) => alert.Dismiss(),
				null );
		}
	}

	/// <summary>
	/// コールバック：API完了　交換リスト取得
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessChangeItemList( NetworkAPI_Base api )
	{
		// Rows are rebuilt before the IsClose check, so data is kept even when the tab is closed;
		// only the list component waits for the tab to be open.
		Dictionary<string, object> result = api.responce.GetResult();
		m_ChangeItemList = DataGetter.GetDictDataList<ChangeItemData>( result, "changeItemList", ( d ) => new ChangeItemData( d as Dictionary<string, object> ) );
		SetItemListData();
		if (IsClose) { return; }

		CreateList();
	}

	/// <summary>
	/// ポップアップを閉じたあとの挙動
	/// </summary>
	/// <param name="itemId">選択されたアイテムID</param>
	private void SetSoldOut( uint itemId )
	{
		// Matches on reward id alone and takes the first hit; if no row matches, nothing changes.
		var changeItemDataIndex = m_ItemDataList.FindIndex( ( a ) => a.CastedRewardData.rewardId == itemId );
		if ( changeItemDataIndex < 0 )
		{
			return;
		}
		var changeItemData = m_ItemDataList[ changeItemDataIndex ];

		switch ( ( TorokkoConst.eRewardType )changeItemData.CastedRewardData.rewardKind )
		{
			// A character row is only sold out when the player's non-rental unit of that id is at
			// max level; an unowned character stays buyable.
			case TorokkoConst.eRewardType.Chara:
				var unitDataDictionary = new Dictionary< uint, UserUnitData >();
				foreach( UserUnitData userUnitData in PlayerManager.Instance.userUnitList.Values )
				{
					if ( userUnitData.rentalFlag == 1 )
					{
						continue;
					}
					// Rental units are skipped; if several owned units share a unitId, the last
					// one in the list wins.
					unitDataDictionary[ userUnitData.unitId ] = userUnitData;
				}
				if ( unitDataDictionary.ContainsKey( changeItemData.CastedRewardData.rewardId ) )
				{
					var targetUnit = unitDataDictionary[ changeItemData.CastedRewardData.rewardId ];
					changeItemData.SetSoldOut( targetUnit.isLevelMax );
				}
				else
				{
					changeItemData.SetSoldOut( false );
				}
				break;
			default:
				// Every other kind is final after one exchange, so its row is marked sold out.
				m_ItemDataList[ changeItemDataIndex ].SetSoldOut( true );
				break;
		}
	}

	/// <summary>
	/// Builds one row per server entry, in server order, passing the entry index to SetData.
	/// Entries of an unhandled kind hit continue, so they get no price and are not added. For
	/// example, entries [Chara, unknown, Item] give two rows with indexes 0 and 2.
	/// </summary>
	private void SetItemListData()
	{
		m_ItemDataList = new List<ItemListItemData>();

		// Handed to every CharaAvatar row's SetData.
		var unitAvatarDataList = MasterUnitAvatar.ToArray();
		// Lookup of the player's non-rental units by unitId, used by the Chara case.
		var unitDataDict = new Dictionary<uint, UserUnitData>();
		foreach(UserUnitData userUnitData in PlayerManager.Instance.userUnitList.Values)
		{
			if (userUnitData.rentalFlag == 1)
			{
				continue;
			}
			unitDataDict[userUnitData.unitId] = userUnitData;
		}
		for (int iCnt = 0; iCnt < m_ChangeItemList.Count; iCnt++)
		{
			var itemData = m_ChangeItemList[iCnt];

			var data = new ItemListItemData();
			switch ((TorokkoConst.eRewardType)m_ChangeItemList[iCnt].rewardKind)
			{
				case TorokkoConst.eRewardType.Chara:
					var unit = MasterUnit.Get(itemData.rewardId.ToString());
					data.SetData(unit, iCnt);

					if (unitDataDict.ContainsKey(itemData.rewardId))
					{
						var userUnitData = unitDataDict[itemData.rewardId];
						data.SetSoldOut(userUnitData.isLevelMax);
					}
					else
					{
						data.SetSoldOut(false);
					}
					break;
				case TorokkoConst.eRewardType.CharaAvatar:
					var masterData = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.Get(itemData.rewardId.ToString());
					var targetUnit = PlayerManager.Instance.userUnitList.Values.FirstOrDefault(ud => ud.unitId == masterData.unitId && ud.rentalFlag == 0);
					// Avatar data built from the master, since the player may not own this avatar.
					var dummyUnit = new UnitAvatarData(masterData.unitId, masterData.avatarNo, masterData.name);
					data.SetData(dummyUnit, unitAvatarDataList, iCnt);
					// Sold out when a non-rental unit of that unitId already has this avatarNo.
					// Without such a unit, SetSoldOut is not called here.
					if (targetUnit != null)
					{
						data.SetSoldOut( targetUnit.haveAvatarNoList.Contains(dummyUnit.avatarNo) );
					}
					break;
				case TorokkoConst.eRewardType.TorokkoAvatar:
					data.SetData(new UserVehicleData(itemData.rewardId), iCnt);
					// Sold out when any owned vehicle has this id.
					data.SetSoldOut(PlayerManager.Instance.userVehicleList.Values.Any(v => v.vehicleId == itemData.rewardId));
					break;
				case TorokkoConst.eRewardType.Item:
					// Item rows are never marked sold out when the list is built.
					data.SetData(new UserItemData(itemData.changeItemId, itemData.rewardId, (int)itemData.rewardCount), iCnt);
					break;
				default:
					continue;
			}
			// count is the cost and itemId the item paid with; OnTapBuyItem reads both back as
			// Price and ItemId.
			data.SetPrice(itemData.count);
			data.SetChangeItemId(itemData.changeItemId);
			data.SetItemId(itemData.itemId);
			m_ItemDataList.Add(data);
		}
	}

	private void OnSuccessChangeItem( NetworkAPI_Base api, uint _rewardId, uint _exchangeItemId, string _itemName )
	{
		// When the response has a result, player data, units, items, vehicles and release unit
		// data are all updated from it before the popup, so SetSoldOut later sees current
		// ownership.
		Dictionary<string, object> result = api.responce.GetResult();
		if ( result != null )
		{
			// 渡された結果で更新
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData( result );
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList( result );
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList( result );
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserVehicleList( result );
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateReleaseUnitDatas();
		}
		string titleKey = "ItemList_ExChange_PopupTitle";
		string messageKey = "ItemList_ExChange_PopupSuccessText";
		// Paying with ITEM_FREE_GOLD_ID uses the buy wording; any other payment item uses the
		// exchange wording.
		if ( _exchangeItemId == TorokkoConst.ITEM_FREE_GOLD_ID )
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
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( TextGetter.Get( titleKey ),
			string.Format( TextGetter.Get( messageKey ), _itemName ),
			TextGetter.Get( "Popup_Ok" ), ( AlertDialog d, AlertDialog.eButton button ) =>
			{
				d.Dismiss();
			},
			( Dialog dialog ) =>
			{
				// Runs in the dialog's close callback, so the row, gold and list update only after
				// the player dismisses the popup.
				SetSoldOut( _rewardId );
				m_InitData.SetUserGold.Invoke();
				CreateList(false);
			}
		);
	}

	/// <summary>
	/// Handed to ScoutPopup as the character-exchange callback. It updates player data the same
	/// way, then plays the level-up effect for the unit in "addUnitData". The row, gold and list
	/// are updated right away, while the effect is still running.
	/// </summary>
	private void OnSuccessCharaExchange( NetworkAPI_Base api, string _title, string _message, uint _rewardId )
	{
		Dictionary<string, object> result = api.responce.GetResult();
		if ( result != null )
		{
			// 渡された結果で更新
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData( result );
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList( result );
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList( result );
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserVehicleList( result );
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateReleaseUnitDatas();
		}

		MenuManager.CloseTapGuard();
		var unitDictionary = DataGetter.GetDictData<Dictionary<string, object>>( result, "addUnitData", false);
		var unitData = new GetUnitData( unitDictionary );
		CallbackShowLevelup( unitData, _title, _message );
		SetSoldOut( _rewardId );
		m_InitData.SetUserGold.Invoke();
		CreateList(false);
	}

	/// <summary>
	/// When the tab is closed it returns at once. Otherwise it closes the guard and shows the API
	/// error alert. Popup data is read first so that, on dismissal, a non-empty left button URL
	/// triggers a screen transition.
	/// </summary>
	private void OnErrorAPI( NetworkAPI_Base api )
	{
		if (IsClose) { return; }

		MenuManager.CloseTapGuard();
		PopupData popupData = api.GetPopupData( true );
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert( api, ( AlertDialog alert, AlertDialog.eButton which ) => alert.Dismiss(), ( Dialog d ) =>
		{
			if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
			{
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
			}
		} );
	}

	/// <summary>
	/// param must be a ShopItemListItem. before is the player's current amount of the payment item:
	/// gold for ITEM_FREE_GOLD_ID, the owned count otherwise, or 0 if none is owned. For example,
	/// owning 30 at a price of 10 passes 30 and 10 to the popup.
	/// </summary>
	private void OnTapBuyItem( object param )
	{
		var item = param as ShopItemListItem;
		ItemListItemData data = item.ItemListItemData;

		int before = 0;
		int price = 0;

		if (data.ItemId == TorokkoConst.ITEM_FREE_GOLD_ID)
		{
			before = PlayerManager.Instance.myData.gold;
			price  = data.Price;
		}
		else
		{
			var targetItemData = PlayerManager.Instance.userItemList.Values.FirstOrDefault( v => v.itemId == data.ItemId );
			if ( targetItemData == null )
			{
				before = 0;
				price  = data.Price;
			}
			else
			{
				before = targetItemData.count;
				price  = data.Price;
			}
		}

		// The cost shown to the player as an Item reward; its rewardId becomes ChangeItemAPI's
		// _exchangeItemId.
		var displayChangeItem = new RewardData( (byte)TorokkoConst.eRewardType.Item, data.ItemId, data.Price, string.Empty);
		switch (data.Kind)
		{
			// Characters go through ScoutPopup, which uses the player's own non-rental unit data
			// when owned and the row's dummy unit otherwise. That path runs its own exchange and
			// reports to OnSuccessCharaExchange rather than ChangeItemAPI.
			case ItemListItemData.eKind.Chara:
				var unitDataDictionary = new Dictionary< uint, UserUnitData >();
				foreach( UserUnitData userUnitData in PlayerManager.Instance.userUnitList.Values )
				{
					if ( userUnitData.rentalFlag == 1 )
					{
						continue;
					}
					unitDataDictionary[ userUnitData.unitId ] = userUnitData;
				}
				var dummyUnitData = item.DummyUnit;
				if ( unitDataDictionary.ContainsKey( dummyUnitData.unitId ) )
				{
					dummyUnitData = unitDataDictionary[ dummyUnitData.unitId ];
				}
				
				MenuManager.OpenPopup<ScoutPopup>(
					( v ) =>
					{
						v.SetPopupType( ScoutPopup.ePopupType.Shop, data.ChangeItemId, data.CastedRewardData.rewardId, displayChangeItem.rewardId, data.Price, OnSuccessCharaExchange );
						v.Initialize( dummyUnitData, null, null, null, SortingLayer.NameToID( "Popup" ), 1 );
					}, CONFIRM_POPUP_Z, 
					TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, null, null );
				break;
			case ItemListItemData.eKind.CharaAvatar:
				// Confirming calls ChangeItemAPI with a count of 1, as do the vehicle and item
				// cases.
				MenuManager.OpenPopup<ItemChangeConfirmPopup>( ( v ) => v.Init( displayChangeItem, item.DummyUnit, data.CastedRewardData, before, price, () => ChangeItemAPI( data, 1, displayChangeItem.rewardId ) ), CONFIRM_POPUP_Z,
					TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, ( Dialog d ) =>
					{
					}, null );
				break;
			case ItemListItemData.eKind.TorokkoAvatar:
				var vehicleMasterData = MasterVehicle.Get(data.VehicleAvatarData.vehicleId.ToString());
				MenuManager.OpenPopup<ItemChangeConfirmPopup>(( v ) => 
					{
						v.Init(displayChangeItem, data.CastedRewardData.rewardId, data.CastedRewardData, before, price, () => ChangeItemAPI(data, 1, displayChangeItem.rewardId));
					}, 
					CONFIRM_POPUP_Z,
					TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, ( Dialog d ) =>
					{
					}, null );
				break;
			case ItemListItemData.eKind.Item:
				var rewardData = data.CastedRewardData;
				var masterData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get(rewardData.rewardId.ToString());
				MenuManager.OpenPopup<ItemChangeConfirmPopup>(( v ) => v.Init(displayChangeItem, data.CastedRewardData, before, price, () => ChangeItemAPI( data, 1, displayChangeItem.rewardId )), CONFIRM_POPUP_Z,
					TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, ( Dialog d ) =>
					{
					}, null );
				break;
			default:
				break;
		}
	}

	private void CallbackShowLevelup( GetUnitData _data, string _title, string _message )
	{
		StartCoroutine( ShowLevelup( _data, _title, _message ) );		
	}

	/// <summary>
	/// Waits 0.15 s, shows the effect, then hides it and opens the result alert only when the
	/// effect reports it has finished.
	/// </summary>
	private IEnumerator ShowLevelup( GetUnitData _data, string _title, string _message )
	{
		yield return new WaitForSeconds(0.15f);
		m_LvUpEffectComponent.gameObject.SetActive( true );
		m_LvUpEffectComponent.Initialize( _data, 
			()=>
			{
				m_LvUpEffectComponent.gameObject.SetActive( false );
				OpenResultPopup( _title, _message );
			} );
	}

	/// <summary>
	/// Title and message are the ones OnSuccessCharaExchange received from ScoutPopup.
	/// </summary>
	private void OpenResultPopup( string _title, string _message )
	{
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( _title, 
			_message,
			TextGetter.Get( "Popup_Ok" ), 
			( AlertDialog alert, AlertDialog.eButton button ) =>
			{
				alert.Dismiss();
			},
			null );
	}

	public override void ChangeOpenTab()
	{
		base.ChangeOpenTab();
	}

	public override void ChangeCloseTab()
	{
		base.ChangeCloseTab();
	}
}
