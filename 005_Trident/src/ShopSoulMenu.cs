/*
 * Shows the shop tab where the player exchanges soul items, or free gold, for characters, avatars,
 * vehicles and items. Initialize writes the player's three soul counts into the footer and builds
 * the list, either again from the cached server list or by first fetching it from the
 * change-item-list API. SetItemListData turns the raw server entries into list rows and marks each
 * row sold out against the player data held by PlayerManager. A tap on a row opens a confirm
 * popup: characters go through ScoutPopup and end in OnSuccessCharaExchange with a level-up
 * effect, and other kinds go through ChangeItemAPI and end in OnSuccessChangeItem. After each
 * exchange the player data is updated from the response before the sold-out marks, the footer and
 * the list are refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップのソウルメニュー.
/// </summary>
public class ShopSoulMenu : ShopListBaseMenu
{
	/// <summary>
	/// Initialize()で入ってくる値を使いやすい形に.
	/// </summary>
	public struct InitData
	{
		/// <summary>
		/// Level-up effect that is shown after a character exchange; Initialize copies it into
		/// m_LvUpEffectComponent each time the tab is set up.
		/// </summary>
		private UnitLevelupEffectComponent m_EffectComponent;

		public InitData( UnitLevelupEffectComponent _effectComponent )
		{
			this.m_EffectComponent = _effectComponent;
		}
		// ===============================================
		// public
		/// <summary>ユニットのレベルアップエフェクトコンポーネント</summary>
		public UnitLevelupEffectComponent LvUpEffectComponent { get { return this.m_EffectComponent; } }
	}

	/// <summary>ローディングオブジェクト.</summary>
	[SerializeField] GameObject m_LoadingObject;
	/// <summary>アイテム一覧</summary>
	[SerializeField] ShopItemListComponent m_ShopItemListParts;

	/// <summary>
	/// Footer text for the count of the fire soul item, written by SetFooterSoul; the blue and
	/// green texts below hold the water and wood soul counts.
	/// </summary>
	[SerializeField] Text m_TxtRedSoul;
	[SerializeField] Text m_TxtBlueSoul;
	[SerializeField] Text m_TxtGreenSoul;

	/// <summary>
	/// Taken from InitData on every Initialize and used by ShowLevelup.
	/// </summary>
	private					UnitLevelupEffectComponent m_LvUpEffectComponent;

	/// <summary>ガチャ交換可能リスト</summary>
	private List<ItemListItemData> m_ItemDataList;
	/// <summary>
	/// Raw exchange entries from the last successful list API call; it starts empty, so
	/// SetItemListData produces an empty list until the API has answered.
	/// </summary>
	private					List<ChangeItemData> m_ChangeItemList = new List<ChangeItemData>();
	/// <summary>
	/// Chooses in CreateList between building the list view once and refreshing it on later calls.
	/// </summary>
	private					bool m_IsListInit;
	private ScoutPopup m_ScoutPopup;

	/// <summary>Popup表示位置の方向.</summary>
	static readonly Vector3 CONFIRM_POPUP_Z = new Vector3( 0f, 0f, -500f );

//  ===============================================
//	overrides

	/// <summary>Awake()</summary>
	protected override void OnAwake ()
	{
	}

	/// <summary>この画面が閉じるよりも前に呼ばれる.</summary>
	protected override void OnDestroyMenu()
	{
	}


// ===============================================
// public

	/// <summary>所持ソウル更新、交換一覧の作成.</summary>
	public override void Initialize (object _obj)
	{
		// The cast throws if the caller passes anything other than a ShopSoulMenu.InitData.
		InitData initData = (InitData)_obj;
		this.m_LvUpEffectComponent = initData.LvUpEffectComponent;
		
		SetFooterSoul();

		// m_ItemDataList is only set by SetItemListData, so a non-null value means the server list
		// was already fetched; it is rebuilt from m_ChangeItemList so that sold-out marks follow
		// the current player data.
		if( null != m_ItemDataList )
		{
			SetItemListData();
			CreateList();
		}
		else
		{
			ChangeItemListApi();
		}
	}

	/// <summary>タブオープン時.</summary>
	public override void ChangeOpenTab()
	{
		base.ChangeOpenTab();
	}
	/// <summary>タブクローズ時.</summary>
	public override void ChangeCloseTab()
	{
		base.ChangeCloseTab();
	}

	/// <summary>アイテム交換一覧の作成</summary>
	/// <param name="isSortFlag">並び替えするかどうか</param>
	private void CreateList(bool isSortFlag = true)
	{
		// On later calls the existing view is refreshed, and isSortFlag is passed for both of
		// Refresh's flags, so CreateList(false) after an exchange keeps the current order.
		if( true == m_IsListInit )
		{
			m_ShopItemListParts.Refresh( m_ItemDataList,isSortFlag,isSortFlag );
			return;
		}

		// OnTapBuyItem is given here as the tap callback for every row, and the loading object is
		// only hidden on this first build.
		m_ShopItemListParts.Initialize( m_ItemDataList, OnTapBuyItem );		

		m_LoadingObject.SetActive( false );
		m_IsListInit = true;
	}

	/// <summary>フッター所持量更新</summary>
	private void SetFooterSoul()
	{
		// The first entry with the fire soul ID is used; when the player has none, the footer
		// shows 0 and not an empty text.
		UserItemData firedata = SingletonMonoBehaviour<PlayerManager>.Instance.userItemList.Values.FirstOrDefault((UserItemData v) =>
		{
			return v.itemId == TorokkoConst.ITEM_FIRE_SOUL_ID;
		});
		m_TxtRedSoul.text = (null == firedata) ? 0.ToString() : firedata.count.ToString();

		UserItemData waterdata = SingletonMonoBehaviour<PlayerManager>.Instance.userItemList.Values.FirstOrDefault((UserItemData v) =>
		{
			return v.itemId == TorokkoConst.ITEM_WATER_SOUL_ID;
		});
		m_TxtBlueSoul.text = (null == waterdata) ? 0.ToString() : waterdata.count.ToString();

		UserItemData wooddata = SingletonMonoBehaviour<PlayerManager>.Instance.userItemList.Values.FirstOrDefault((UserItemData v) =>
		{
			return v.itemId == TorokkoConst.ITEM_WOOD_SOUL_ID;
		});
		m_TxtGreenSoul.text = (null == wooddata) ? 0.ToString() : wooddata.count.ToString();
	}

	/// <summary>交換可能リスト取得</summary>
	private void ChangeItemListApi()
	{
		NetworkAPI_ChangeItemList a_api = new NetworkAPI_ChangeItemList();
		// The list is requested for the soul shop kind; success caches and builds it, and failure
		// goes to the shared OnErrorAPI.
		a_api.Run( NetworkAPI_ChangeItemList.eShopKind.Soul, OnSuccessChangeItemList, OnErrorAPI );
	}

	/// <summary>アイテム交換API</summary>
	/// <param name="_changeItemData">交換するアイテムのリスト情報</param>
	/// <param name="_changeCount">交換する数</param>
	/// <param name="_exchangeItemId">交換に消費するアイテムのID</param>
	private void ChangeItemAPI( ItemListItemData _changeItemData,int _changeCount,uint _exchangeItemId )
	{
		// The tap guard stays open while the request runs and is closed by OnSuccessChangeItem,
		// OnErrorAPI or the cannot-buy branch below.
		MenuManager.OpenTapGuard(0.5f,true);

		uint id = _changeItemData.CastedRewardData.rewardId;
		RewardData data = _changeItemData.CastedRewardData;		

		bool canBuy = true;
		string changeItemName = string.Empty;
		// Looks up the reward name for the success message in the master data that fits the reward
		// kind; any kind not named here is looked up in the item master.
		switch( (TorokkoConst.eRewardType)data.rewardKind )
		{
			case TorokkoConst.eRewardType.TorokkoAvatar:
				uint avatarId = data.rewardId;
				MasterVehicle.MasterVehicleData vahicleData = MasterBase<MasterVehicle, MasterVehicle.MasterVehicleData>.Get( avatarId.ToString() );
				changeItemName = vahicleData.name;
				break;

			case TorokkoConst.eRewardType.CharaAvatar:
				uint charaAvatarId = data.rewardId;
				MasterUnitAvatar.MasterUnitAvatarData avatarData = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.Get( charaAvatarId.ToString() );
				// A character avatar can only be exchanged when the player owns that avatar's
				// character and it is not a rental, that is rentalFlag 0.
				UserUnitData userUnitData = SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values.FirstOrDefault((UserUnitData ud) =>
				{
					return ud.unitId == avatarData.unitId && ud.rentalFlag == 0 ;
				});
				if( null != userUnitData )
				{
					changeItemName = avatarData.name;
				}
				else
				{
					//チャージャーアバターでチャージャー自体を持っていない場合
					canBuy = false;
				}
				break;

			default:
				MasterItem.MasterItemData itemData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get( data.rewardId.ToString() );
				changeItemName = itemData.name;
				break;
		}

		if( canBuy )
		{
			NetworkAPI_ChangeItem a_api = new NetworkAPI_ChangeItem();
			// The lambda captures the reward ID, the ID of the item spent and the name, so the
			// success handler can mark the right row sold out and name the reward in its message.
			a_api.Run( _changeItemData.ChangeItemId, _changeCount, (NetworkAPI_Base a) => { OnSuccessChangeItem( a, id, _exchangeItemId, changeItemName ); }, OnErrorAPI );
		}
		else
		{
			MenuManager.CloseTapGuard();
			MenuManager.Instance.OpenAlert( string.Empty, TextGetter.Get( "Not_Buy_Hunter_Message" ), TextGetter.Get( "Popup_Ok" ), ( AlertDialog alert, AlertDialog.eButton which ) => {
				alert.Dismiss();
			},null );
		}
	}

	/// <summary>交換可能リスト取得成功.</summary>
	private void OnSuccessChangeItemList( NetworkAPI_Base api )
	{
		Dictionary<string, object> result = api.responce.GetResult();
		m_ChangeItemList = DataGetter.GetDictDataList< ChangeItemData >( result, "changeItemList", (object d) => new ChangeItemData( d as Dictionary< string, object > ) );
		SetItemListData();
		// The list data is cached even when the tab has closed meanwhile, so the next Initialize
		// can build the view without calling the API again.
		if (IsClose)
		{
			return;
		}
		CreateList();
	}

	/// <summary>SOLD OUT状態へ</summary>
	/// <param name="itemId">対象のアイテムID</param>
	private void SetSoldOut( uint itemId )
	{
		// Only the first row whose reward ID matches is changed.
		int index = m_ItemDataList.FindIndex((ItemListItemData a) => {
			return (a.CastedRewardData.rewardId == itemId);
		});
		if(index >= 0)
		{
			var itemdata = m_ItemDataList[index];
			//キャラだったら済みかどうか
			switch((TorokkoConst.eRewardType)itemdata.CastedRewardData.rewardKind)
			{
				// Characters are only sold out when the player owns a non-rental unit of that ID
				// that is already at max level; in every other case the row stays buyable.
				case TorokkoConst.eRewardType.Chara:
					Dictionary<uint, UserUnitData> userUnitDataDic = new Dictionary<uint, UserUnitData>();
					foreach (UserUnitData data in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values)
					{
						if (data.rentalFlag == 1)
						{
							//レンタル
							continue;
						}
						// When several non-rental units share a unitId, the last one in the list
						// wins.
						userUnitDataDic[data.unitId] = data;
					}
					if (userUnitDataDic.ContainsKey(itemdata.CastedRewardData.rewardId))
					{
						var userUnit = userUnitDataDic[itemdata.CastedRewardData.rewardId];
						itemdata.SetSoldOut(userUnit.isLevelMax);
					}
					else
					{
						itemdata.SetSoldOut(false);
					}
					break;

				default:
					// Any other kind is marked sold out after one exchange.
					m_ItemDataList[index].SetSoldOut(true);
					break;
			}
		}
	}

	/// <summary>アイテム交換リストを使用できる状態へ</summary>
	private void SetItemListData()
	{
		m_ItemDataList = new List<ItemListItemData>();
		MasterUnitAvatar.MasterUnitAvatarData[] allUnitAvatarData = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.ToArray();
		Dictionary<uint, UserUnitData> userUnitDataDic = new Dictionary<uint, UserUnitData>();
		foreach (UserUnitData data in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values)
		{
			if (data.rentalFlag == 1)
			{
				//レンタル
				continue;
			}
			userUnitDataDic[data.unitId] = data;
		}

		// The i passed to SetData is the position in m_ChangeItemList, not in the output list;
		// with the kinds Item, unknown and Chara the two rows that are added get 0 and 2.
		for( int i = 0; i < m_ChangeItemList.Count; i++ )
		{
			ChangeItemData itemData =m_ChangeItemList[i];
			var item = new ItemListItemData();
			switch( (TorokkoConst.eRewardType)m_ChangeItemList[i].rewardKind )
			{
				case TorokkoConst.eRewardType.Chara:
					MasterUnit.MasterUnitData charaData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get( itemData.rewardId.ToString() );
					item.SetData(charaData, i);
					if (userUnitDataDic.ContainsKey(itemData.rewardId))
					{
						var userUnit = userUnitDataDic[itemData.rewardId];
						item.SetSoldOut(userUnit.isLevelMax);
					}
					else
					{
						item.SetSoldOut(false);
					}
					break;

				case TorokkoConst.eRewardType.CharaAvatar:
					MasterUnitAvatar.MasterUnitAvatarData avatarData = MasterBase<MasterUnitAvatar, MasterUnitAvatar.MasterUnitAvatarData>.Get( itemData.rewardId.ToString() );
					UserUnitData userUnitData = SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values.FirstOrDefault((UserUnitData ud) =>
					{
						return ud.unitId == avatarData.unitId && ud.rentalFlag == 0;
					});
					UnitAvatarData data = new UnitAvatarData(avatarData.unitId,avatarData.avatarNo,avatarData.name);
					item.SetData(data, allUnitAvatarData,i);
					// When the player does not own the character, SetSoldOut is not called, so the
					// row keeps the state it was created with.
					if (null != userUnitData)
					{
						item.SetSoldOut(userUnitData.haveAvatarNoList.Contains(data.avatarNo));
					}
					break;

				case TorokkoConst.eRewardType.TorokkoAvatar:
					UserVehicleData torokkoVehicleData = new UserVehicleData(itemData.rewardId);
					item.SetData(torokkoVehicleData, i);
					// A vehicle avatar is sold out as soon as the player owns any vehicle with
					// that ID.
					item.SetSoldOut(SingletonMonoBehaviour<PlayerManager>.Instance.userVehicleList.Values.Any<UserVehicleData>((UserVehicleData v) =>
					{
						return v.vehicleId == itemData.rewardId;
					}));
					break;

				case TorokkoConst.eRewardType.Item:
					item.SetData(new UserItemData(itemData.changeItemId, itemData.rewardId, (int)itemData.rewardCount), i);
					break;
				default:
					// Unknown reward kinds are skipped before the price and IDs are set, so they
					// never reach the list.
					continue;
			}
			item.SetPrice(itemData.count);
			item.SetChangeItemId(itemData.changeItemId);
			item.SetItemId(itemData.itemId);
			m_ItemDataList.Add( item );
		}
	}

	/// <summary>アイテム交換成功.</summary>
	/// <param name="api">API本体</param>
	/// <param name="_rewardId">交換するアイテムのMasterId</param>
	/// <param name="_exchangeItemId">交換に必要なアイテムのId</param>
	/// <param name="_itemName">アイテム名</param>
	private void OnSuccessChangeItem( NetworkAPI_Base api,uint _rewardId,uint _exchangeItemId,string _itemName )
	{
		Dictionary<string, object> result = api.responce.GetResult();
		// PlayerManager is updated before the dialog closes, so the sold-out check and the footer
		// counts that follow read the new ownership and soul counts.
		if( null != result )
		{
			// ユーザー情報
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData(result);
			// ユーザーユニット情報
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList(result);
			// フッター情報
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList(result);
			// ユーザー乗り物情報
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserVehicleList(result);
			// データ取得後解放対象ユニットリスト作成
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateReleaseUnitDatas();
		}

		string titleKey = "ItemList_ExChange_PopupTitle";
		string messageKey = "ItemList_ExChange_PopupSuccessText";
		//フリーゴールドの場合は消費アイテムないので、
		//文言変えておく
		if((long)_exchangeItemId == TorokkoConst.ITEM_FREE_GOLD_ID)
		{
			// Exchanges paid with free gold use the buy wording, since no item is spent.
			titleKey = "ItemList_Buy_PopupTitle";
			messageKey = "ItemList_Buy_PopupSuccessText";
		}
		else
		{
			titleKey = "ItemList_ExChange_PopupTitle";
			messageKey = "ItemList_ExChange_PopupSuccessText";
		}

		MenuManager.CloseTapGuard();
		MenuManager.Instance.OpenAlert(
			TextGetter.Get(titleKey),
			string.Format(TextGetter.Get(messageKey), _itemName),
			TextGetter.Get("Popup_Ok"),
			(AlertDialog d, AlertDialog.eButton button) => {
				// The sold-out mark, the footer and the list are refreshed only in the close
				// callback, after the player has dismissed the success alert.
				d.Dismiss();
			},
			(Dialog dialog) => {
				//Sold Out状態へ
				SetSoldOut(_rewardId);
				SetFooterSoul();
				CreateList(false);
			});
	}

	/// <summary>
	/// Passed to ScoutPopup as its success callback for character exchanges; unlike
	/// OnSuccessChangeItem, it refreshes the list at once and shows the result only after the
	/// level-up effect.
	/// </summary>
	private void OnSuccessCharaExchange( NetworkAPI_Base api,string _title,string _message,uint _rewardId )
	{
		Dictionary<string, object> result = api.responce.GetResult();
		if( null != result )
		{
			// ユーザー情報
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData(result);
			// ユーザーユニット情報
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserUnitList(result);
			// フッター情報
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList(result);
			//ユーザー乗り物情報
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserVehicleList(result);
			// データ取得後解放対象ユニットリスト作成
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateReleaseUnitDatas();
		}

		MenuManager.CloseTapGuard();
		// The new unit data is read from the addUnitData key of the response and handed to the
		// level-up effect.
		Dictionary<string,object> unitLevelUpResult = DataGetter.GetDictData< Dictionary< string, object > >( result, "addUnitData", false );
		GetUnitData unitLevelUpData = new GetUnitData(unitLevelUpResult);
		// The owner popup stays non-cancelable until OpenResultPopup turns this back on, so the
		// effect cannot be cut off by closing the shop.
		m_OwnerPopup.SetCancelable(false);
		CallbackShowLevelup(unitLevelUpData,_title,_message);
		SetSoldOut(_rewardId);
		SetFooterSoul();
		CreateList( false );
	}

	/// <summary>API失敗.</summary>
	private void OnErrorAPI( NetworkAPI_Base api )
	{
		// Errors that arrive after the tab has closed are ignored, and the tap guard is left as it
		// is.
		if (IsClose)
		{
			return;
		}

		MenuManager.CloseTapGuard();
		// The popup data is read before the alert opens, so the close callback can go to the left
		// button's URL when one is set.
		PopupData popupData = api.GetPopupData(true);
		MenuManager.Instance.OpenAPIErrorAlert( api, (AlertDialog alert, AlertDialog.eButton which) => {
			alert.Dismiss();
		},(Dialog d)=>{
			if(popupData != null && !String.IsNullOrEmpty(popupData.leftBtnUrl))
			{
				SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
			}
		});
	}

	/// <summary>対象リストを押した時の挙動</summary>
	/// <param name="param">ShopItemListItem</param>
	private void OnTapBuyItem(object param)
	{
		ShopItemListItem selectData = param as ShopItemListItem;
		ItemListItemData data = selectData.ItemListItemData;
		// before is the amount of the spent item the player holds now: gold for free gold,
		// otherwise that item's count, or 0 when the player has none of it. price is always the
		// row price; both are shown in the confirm popup.
		int before = 0;
		int price = 0;
		if((long)data.ItemId == TorokkoConst.ITEM_FREE_GOLD_ID)
		{
			before = SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold;
			price = data.Price;
		}
		else
		{
			var item = SingletonMonoBehaviour<PlayerManager>.Instance.userItemList.Values.FirstOrDefault((UserItemData v) =>
			{
				return v.itemId == data.ItemId;
			});
			if (item == null)
			{
				before = 0;
				price = data.Price;
			}
			else
			{
				before = item.count;
				price = data.Price;
			}
		}

		// Describes the item spent on the exchange; its rewardId is the row's ItemId, and it
		// reaches ChangeItemAPI as _exchangeItemId.
		RewardData displayChangeItem = new RewardData(3, data.ItemId, data.Price,string.Empty);
		switch (data.Kind)
		{
			case ItemListItemData.eKind.Chara:
				Dictionary<uint, UserUnitData> userUnitDataDic = new Dictionary<uint, UserUnitData>();
				foreach (UserUnitData currentdata in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList.Values)
				{
					if (currentdata.rentalFlag == 1)
					{
						//レンタル
						continue;
					}
					userUnitDataDic[currentdata.unitId] = currentdata;
				}
				// The row's dummy unit is shown unless the player owns a non-rental unit with the
				// same unitId, in which case the owned unit is shown.
				UserUnitData userUnitData = selectData.DummyUnit;
				if (userUnitDataDic.ContainsKey(userUnitData.unitId))
				{
					userUnitData = userUnitDataDic[userUnitData.unitId];
				}
				//黒背景
				m_OwnerPopup.BaseMaskShow(0.85f);
				m_OwnerPopup.OwnerMask.gameObject.SetActive(true);
				MenuManager.OpenPopup<ScoutPopup>( (ScoutPopup v) =>
					{
						v.SetPopupType(ScoutPopup.ePopupType.Shop, data.ChangeItemId, data.CastedRewardData.rewardId, displayChangeItem.rewardId, data.Price, OnSuccessCharaExchange);
						// The scout popup is sorted one step above the owner's mask canvas, so it
						// is drawn over the dark background.
						v.Initialize(userUnitData, null, null, m_OwnerPopup.CallbackCancel, m_OwnerPopup.MaskCanvas.sortingLayerID, m_OwnerPopup.MaskCanvas.sortingOrder + 1);
					},
					CONFIRM_POPUP_Z, 0f, MenuManager.eAnimType.FadeOnly, null, null
				);
				break;

			case ItemListItemData.eKind.CharaAvatar:
				MenuManager.OpenPopup<ItemChangeConfirmPopup>(
					(ItemChangeConfirmPopup v) => {
						v.Init(displayChangeItem,selectData.DummyUnit, data.CastedRewardData, before, price, () => {
							// The other kinds confirm in ItemChangeConfirmPopup, and always
							// exchange one unit.
							ChangeItemAPI(data, 1, displayChangeItem.rewardId);
						});
					},
					CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, (Dialog d) => { }, null
				);
				break;

			case ItemListItemData.eKind.TorokkoAvatar:
				MasterVehicle.MasterVehicleData vehicleData = MasterBase<MasterVehicle, MasterVehicle.MasterVehicleData>.Get(data.VehicleAvatarData.vehicleId.ToString());
				MenuManager.OpenPopup<ItemChangeConfirmPopup>(
					(ItemChangeConfirmPopup v) => {
						v.Init(displayChangeItem,data.CastedRewardData.rewardId, data.CastedRewardData, before, price, () => {
							ChangeItemAPI(data, 1, displayChangeItem.rewardId);
						});
					},
					CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, (Dialog d) => { }, null
				);
				break;

			case ItemListItemData.eKind.Item:
				RewardData displayItemData = data.CastedRewardData;
				MasterItem.MasterItemData itemData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get( displayItemData.rewardId.ToString() );
				MenuManager.OpenPopup<ItemChangeConfirmPopup>(
					(ItemChangeConfirmPopup v) => {
						v.Init( displayChangeItem,data.CastedRewardData, before, price,() => {
							ChangeItemAPI( data, 1,  displayChangeItem.rewardId );
						});
					},
					CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly, (Dialog d) => { }, null
				);
				break;
		}
	}

	/// <summary>レベルアップ演出開始</summary>
	/// <param name="_data">整形済みの成功時に帰ってくる情報.</param>
	/// <param name="_title">Alert表示時のタイトル.</param>
	/// <param name="_message">Alert表示時のメッセージ.</param>
	private void CallbackShowLevelup(GetUnitData _data, string _title, string _message)
	{
		this.StartCoroutine(this.ShowLevelup(_data, _title, _message));
	}
	/// <summary>レベルアップ演出開始(1F遅延版).</summary>
	/// <param name="_data">整形済みの成功時に帰ってくる情報.</param>
	/// <param name="_title">Alert表示時のタイトル.</param>
	/// <param name="_message">Alert表示時のメッセージ.</param>
	private IEnumerator ShowLevelup(GetUnitData _data, string _title, string _message)
	{
		// A wait of 0.15 seconds comes before the effect starts.
		yield return new WaitForSeconds(0.15f);
		this.m_LvUpEffectComponent.gameObject.SetActive( true );
		// The effect's own tap guard is made fully transparent.
		this.m_LvUpEffectComponent.SetTapGuardAlpha( 0f );
		this.m_LvUpEffectComponent.Initialize( _data, () => {
			// The effect object is hidden again before the result alert opens.
			this.m_LvUpEffectComponent.gameObject.SetActive( false );
			// レベルアップ演出の後ガチャ結果表示.
			this.OpenResultPopup( _title, _message );
		});
	}

	/// <summary>レベルアップ演出が終わった後に呼ばれるガチャ結果表示.</summary>
	private void OpenResultPopup( string _title, string _message )
	{
		m_OwnerPopup.SetCancelable(true);
		AlertDialog dlgResult = MenuManager.Instance.OpenAlert( _title, _message, TextGetter.Get( "Popup_Ok" ), (AlertDialog alert, AlertDialog.eButton button ) => {
			alert.Dismiss();
		},(Dialog alert)=>{
			// Closes the dark mask that OnTapBuyItem opened for the character popup.
			m_OwnerPopup.BaseMaskClose();
		});
		//ユニットリスト等に表示しているのを隠さないために透過
		dlgResult.SetTapGuardColor(UtilColor.Clear);
	}
}
