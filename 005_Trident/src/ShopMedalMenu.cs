/*
 * Battle-medal exchange tab of the shop. On the first Initialize it requests the medal exchange
 * list from the server, turns each entry into a list row with price and sold-out state, and builds
 * the scroll list; later calls reuse the cached server entries but rebuild the rows against the
 * player's current units, avatars and vehicles. Tapping a row opens a confirmation popup:
 * characters go through ScoutPopup with OnSuccessCharaExchange as its success handler, and other
 * kinds confirm into ChangeItemAPI. A successful exchange refreshes PlayerManager, shows a result
 * alert, then marks the row sold out, updates the medal footer and refreshes the list.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using System.Linq;

/// <summary>
/// バトルメダル交換メニュー.
/// </summary>
public class ShopMedalMenu : ShopListBaseMenu
{
    //------------------------------------------------
    // Variables.
    //------------------------------------------------
    [SerializeField]
    GameObject m_LoadingObject;
    [SerializeField]
    ShopItemListComponent m_ShopItemListParts;  // アイテム表示リスト親

    // タブ
    [SerializeField]
    private Text m_TxtMedal;      // バトルメダル

    /// <summary>
    /// Set from InitData on each Initialize; ShopListView creates this component, and this menu
    /// only shows and hides it.
    /// </summary>
    private UnitLevelupEffectComponent m_LvUpEffectComponent;  // 獲得演出
    /// <summary>
    /// False until the list view has been built once; CreateList uses it to choose between
    /// Initialize and Refresh.
    /// </summary>
    private bool m_IsListInit;
    #region Constants.

    /// <summary> 確認ポップアップの表示順. </summary>
    private static readonly Vector3 CONFIRM_POPUP_Z = new Vector3(0f, 0f, -500);

    #endregion Constants.
    #region Initialize data.
    /// <summary>
    /// Built by ShopListView.ActiveTab with the shared unit-get effect and passed boxed through
    /// Initialize.
    /// </summary>
    public struct InitData
    {
        private UnitLevelupEffectComponent m_EffectComponent;

        public InitData(UnitLevelupEffectComponent _effectComponent)
        {
            m_EffectComponent = _effectComponent;
        }

        public UnitLevelupEffectComponent LvUpEffectComponent { get { return m_EffectComponent; } }
    }
    #endregion Initialize data.

    #region Variables.
    /// <summary> アイテムリスト. </summary>
    List<ItemListItemData> m_ItemDataList;
    /// <summary> 交換アイテムリスト. </summary>
    private List<ChangeItemData> m_ChangeItemList = new List<ChangeItemData>();
    #endregion Variables.

    #region Overrides.
    //--------------------------------------------------------------
    // override and static for parent class MenuBase.
    //--------------------------------------------------------------
    protected override void OnAwake()
    {
        return;
    }

    protected override void OnDestroyMenu()
    {
    }

    public override void Initialize(System.Object _obj)
    {
        // _obj must be a boxed ShopMedalMenu.InitData: unboxing any other type throws
        // InvalidCastException, and null throws NullReferenceException.
        InitData data = (InitData)_obj;
        m_LvUpEffectComponent = data.LvUpEffectComponent;

        // フッタ設定をする
        this.SetFooterMedal();

        // When data already exists, the rows are rebuilt before the list is shown so their
        // sold-out flags follow the player's current data.
        if(null != m_ItemDataList)
        {
            // 一度生成済みなら一度保持している情報を使用してリストを表示する.
            SetItemListData();

            // アイテムリストを生成する
            CreateList();
        }
        else
        {
            // 交換アイテム情報を取得する.
            ChangeItemListApi();
        }
    }

    /// <summary>
    /// アイテムリスト生成.
    /// </summary>
    private void CreateList(bool isSortFlag = true)
    {
        // Refresh receives isSortFlag for both of its flag parameters; the purchase handlers pass
        // false for it.
        if (m_IsListInit)
        {
            m_ShopItemListParts.Refresh(m_ItemDataList, isSortFlag, isSortFlag);
        }
        else
        {
            // OnTapBuyItem is registered only here, on the first build, and the loading indicator
            // is hidden at the same time.
            m_ShopItemListParts.Initialize(m_ItemDataList, OnTapBuyItem);
            m_LoadingObject.SetActive(false);
            m_IsListInit = true;
        }
    }
    #endregion Overrides.

    #region Local.

    /// <summary>
    /// フッタを更新
    /// </summary>
    private void SetFooterMedal()
    {
        // バトルメダルを取得
        var item =
            PlayerManager.Instance.userItemList.Values
            .FirstOrDefault(v => v.itemId == TorokkoConst.ITEM_BATTLE_MEDAL_ID);
        // A player with no medal entry sees "0".
        m_TxtMedal.text = (item == null) ? 0.ToString() : item.count.ToString();
    }

    /// <summary>
    /// 交換アイテムリスト取得API
    /// </summary>
    private void ChangeItemListApi()
    {
        NetworkAPI_ChangeItemList api = new NetworkAPI_ChangeItemList();
        // The response is handled by OnSuccessChangeItemList, and failures go to OnErrorAPI.
        api.Run(NetworkAPI_ChangeItemList.eShopKind.Medal, OnSuccessChangeItemList, OnErrorAPI);
    }

    /// <summary>
    /// 交換商品を変更 API
    /// </summary>
    /// <param name="_changeItemData"></param>
    /// <param name="_changeCount"></param>
    private void ChangeItemAPI(ItemListItemData _changeItemData, int _changeCount, uint _exchangeItemId)
    {
        // The guard goes up before any lookup, so it is closed on each exit: in the not-owned
        // branch below, or in the success or error handler.
        MenuManager.OpenTapGuard(0.5f, true);
        var rewardData = _changeItemData.CastedRewardData;

        uint rewardId = rewardData.rewardId;
        TorokkoConst.eRewardType rewardKind = rewardData.RewardKind;

        bool isEnable = true;
        string changeItemName = string.Empty;
        // Here only the item name for the result message is resolved. A character-avatar exchange
        // also requires a non-rental unit of the avatar's character; without one, no request is
        // sent.
        switch (rewardKind)
        {
            case TorokkoConst.eRewardType.CharaAvatar:
                var unitAvatarData = MasterUnitAvatar.Get(rewardId.ToString());
                var hitsOwnUnit = PlayerManager.Instance.userUnitList.Values
                    .FirstOrDefault(ud => ud.unitId == unitAvatarData.unitId && ud.rentalFlag == (int)UserUnitData.eRentalFlag.off);
                if (null != hitsOwnUnit)
                {
                    changeItemName = unitAvatarData.name;
                }
                else
                {
                    // 自身に対象のキャラがいない
                    isEnable = false;
                }
                break;
            case TorokkoConst.eRewardType.TorokkoAvatar:
                var masterVehicleData = MasterVehicle.Get(rewardId.ToString());
                changeItemName = masterVehicleData.name;
                break;
            default:
                var itemData = MasterItem.Get(rewardId.ToString());
                changeItemName = itemData.name;
                break;
        }

        // 交換可能
        if (isEnable)
        {
            NetworkAPI_ChangeItem _api = new NetworkAPI_ChangeItem();
            // rewardKind, rewardId, _exchangeItemId and the resolved name are captured so the
            // success handler can pick its text and mark the matching row sold out.
            _api.Run(_changeItemData.ChangeItemId, _changeCount,
                (NetworkAPI_Base a) => 
                {
                    this.OnSuccessChangeItem(a, rewardKind, rewardId, _exchangeItemId, changeItemName);
                },
                OnErrorAPI
                );
        }
        // 対象のキャラを所持していない
        else
        {
            MenuManager.CloseTapGuard();
            // The guard is closed first so the player can tap the alert.
            MenuManager.Instance.OpenAlert(string.Empty,
                TextGetter.Get("Not_Buy_Hunter_Message"),
                TextGetter.Get("Popup_Ok"),
                (AlertDialog alert, AlertDialog.eButton which) =>
                {
                    alert.Dismiss();
                },
                null);
        }
    }

    /// <summary>
    /// 交換するアイテムリストの取得APIの成功コールバック
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessChangeItemList(NetworkAPI_Base api)
    {
        var result = api.responce.GetResult();
        // Each entry under "changeItemList" becomes one ChangeItemData.
        m_ChangeItemList = DataGetter.GetDictDataList(result, "changeItemList", d => new ChangeItemData(d as Dictionary<string, System.Object>));

        // 交換アイテムリストのセット
        SetItemListData();

        // 中断
        if (IsClose)
        {
            return;
        }

        // Rows are built even if the menu was closed during the request, so the next Initialize
        // finds m_ItemDataList set and skips the API; only creating the list view is skipped.
        CreateList();
    }

    /// <summary>
    /// 購入済みの情報を設定する
    /// </summary>
    /// <param name="rewardKind"></param>
    /// <param name="rewardId"></param>
    private void SetSoldOut(TorokkoConst.eRewardType rewardKind, uint rewardId)
    {
        // Only the first row matching both reward kind and id is updated; no match leaves the list
        // unchanged.
        int index = m_ItemDataList.FindIndex(a => a.CastedRewardData.RewardKind == rewardKind && a.CastedRewardData.rewardId == rewardId);
        if (0 <= index)
        {
            var data = m_ItemDataList[index];
            switch (data.CastedRewardData.RewardKind)
            {
                case TorokkoConst.eRewardType.Chara:
                    {
                        // Non-rental units are keyed by unitId; if two share an id, the later one
                        // wins.
                        Dictionary<uint, UserUnitData> hitData = new Dictionary<uint, UserUnitData>();
                        foreach (var unit in PlayerManager.Instance.userUnitList.Values)
                        {
                            if (unit.rentalFlag == (int)UserUnitData.eRentalFlag.on)
                            {
                                continue;
                            }
                            hitData[unit.unitId] = unit;
                        }

                        // A character row is marked sold out only when the owned unit is at max
                        // level; an owned unit below max, or no owned unit, leaves the row
                        // purchasable.
                        if (hitData.ContainsKey(data.CastedRewardData.rewardId))
                        {
                            UserUnitData userUnitData = hitData[data.CastedRewardData.rewardId];
                            data.SetSoldOut(userUnitData.isLevelMax);
                        }
                        else
                        {
                            data.SetSoldOut(false);
                        }
                    }
                    break;
                default:
                    {
                        // Every other kind is marked sold out after one purchase, with no further
                        // check.
                        m_ItemDataList[index].SetSoldOut();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// アイテムリスト更新
    /// </summary>
    private void SetItemListData()
    {
        // リストを更新する
        m_ItemDataList = new List<ItemListItemData>();
        // The full avatar master list is passed to every avatar row.
        var unitAvatarList = MasterUnitAvatar.ToArray();

        Dictionary<uint, UserUnitData> hitData = new Dictionary<uint, UserUnitData>();
        foreach (var unit in PlayerManager.Instance.userUnitList.Values)
        {
            if (unit.rentalFlag == (int)UserUnitData.eRentalFlag.on)
            {
                continue;
            }
            hitData[unit.unitId] = unit;
        }

        // i is the position in m_ChangeItemList, not in m_ItemDataList: if entry 1 has an
        // unsupported kind, the rows carry indexes 0 and 2.
        for (int i = 0; i < m_ChangeItemList.Count; i++)
        {
            ChangeItemData itemData = m_ChangeItemList[i];
            var listItemData = new ItemListItemData();

            switch ((TorokkoConst.eRewardType)m_ChangeItemList[i].rewardKind)
            {
                case TorokkoConst.eRewardType.Chara:
                    {
                        var unitMasterData = MasterUnit.Get(itemData.rewardId.ToString());
                        listItemData.SetData(unitMasterData, i);

                        if (hitData.ContainsKey(itemData.rewardId))
                        {
                            UserUnitData userUnitData = hitData[itemData.rewardId];
                            listItemData.SetSoldOut(userUnitData.isLevelMax);
                        }
                        else
                        {
                            listItemData.SetSoldOut(false);
                        }
                    }
                    break;
                case TorokkoConst.eRewardType.CharaAvatar:
                    {
                        var masterData = MasterUnitAvatar.Get(itemData.rewardId.ToString());

                        var userUnitData = PlayerManager.Instance.userUnitList.Values
                            .FirstOrDefault(ud => ud.unitId == masterData.unitId && ud.rentalFlag == (int)UserUnitData.eRentalFlag.off);

                        listItemData.SetData(new UnitAvatarData(masterData.unitId, masterData.avatarNo, masterData.name), unitAvatarList, i);
                        // Without a non-rental unit of that character, the avatar row gets no
                        // sold-out call at all.
                        if (userUnitData != null)
                        {
                            // アバターを所持しているかどうかを判定する
                            listItemData.SetSoldOut(userUnitData.haveAvatarNoList.Contains(masterData.avatarNo));
                        }
                    }
                    break;
                case TorokkoConst.eRewardType.TorokkoAvatar:
                    {
                        listItemData.SetData(new UserVehicleData(itemData.rewardId), i);

                        // 購入済みかどうかの判定をする
                        var userVehicleList = PlayerManager.Instance.userVehicleList;
                        // A vehicle row is sold out once any owned vehicle has the reward id.
                        listItemData.SetSoldOut(userVehicleList.Values.Any(v => v.vehicleId == itemData.rewardId));
                    }
                    break;
                case TorokkoConst.eRewardType.Item:
                    {
                        // Item rows are never marked sold out here; they take the entry's exchange
                        // id, reward id and reward count.
                        listItemData.SetData(new UserItemData(itemData.changeItemId, itemData.rewardId, (int)itemData.rewardCount), i);
                    }
                    break;
                default:
                    // Reward kinds other than these four are dropped from the list entirely,
                    // including price and ids.
                    continue;
            }
            // The row's price comes from the entry's count field.
            listItemData.SetPrice(itemData.count);
            listItemData.SetChangeItemId(itemData.changeItemId);
            listItemData.SetItemId(itemData.itemId);
            m_ItemDataList.Add(listItemData);
        }
    }

    /// <summary>
    /// アイテム増減APIの成功コールバック
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessChangeItem(NetworkAPI_Base api, TorokkoConst.eRewardType rewardKind, uint _rewardId, uint _exchangeItemId, string _itemName)
    {
        var result = api.responce.GetResult();
        // Player data is refreshed from the response only when there is one; the alert opens in
        // either case.
        if (result != null)
        {
            // 各ステータスを更新する
            PlayerManager.Instance.UpdateMyData(result);
            PlayerManager.Instance.UpdateUserUnitList(result);
            PlayerManager.Instance.UpdateUserItemList(result);
            PlayerManager.Instance.UpdateUserVehicleList(result);
            PlayerManager.Instance.UpdateReleaseUnitDatas();
        }

        string title = "ItemList_ExChange_PopupTitle";
        string message = "ItemList_ExChange_PopupSuccessText";
        // Paying with the free-gold item uses the purchase wording and any other currency uses the
        // exchange wording; the item name fills the message's format placeholder.
        if (_exchangeItemId == TorokkoConst.ITEM_FREE_GOLD_ID)
        {
            title = "ItemList_Buy_PopupTitle";
            message = "ItemList_Buy_PopupSuccessText";
        }
        else          
        {
            title = "ItemList_ExChange_PopupTitle";
            message = "ItemList_ExChange_PopupSuccessText";
        }
        MenuManager.CloseTapGuard();
        MenuManager.Instance.OpenAlert(TextGetter.Get(title)
                                     , string.Format(TextGetter.Get(message), _itemName)
                                     , TextGetter.Get("Popup_Ok")
        , (AlertDialog d, AlertDialog.eButton button) => 
        {
            d.Dismiss();
            return;
        }
        , (Dialog dialog) =>
        {
            // アイテムリストで表示している情報を変更する
            this.SetSoldOut(rewardKind, _rewardId);
            this.SetFooterMedal();
            this.CreateList(false);
        }
        );
        return;
    }

    /// <summary>
    /// キャラ交換の成功コールバック
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessCharaExchange(NetworkAPI_Base api, string _title, string _message, uint _rewardId)
    {
        var result = api.responce.GetResult();
        if (result != null)
        {
            // 各ステータスを更新する
            PlayerManager.Instance.UpdateMyData(result);
            PlayerManager.Instance.UpdateUserUnitList(result);
            PlayerManager.Instance.UpdateUserItemList(result);
            PlayerManager.Instance.UpdateUserVehicleList(result);
            PlayerManager.Instance.UpdateReleaseUnitDatas();
        }
        MenuManager.CloseTapGuard();

        // 表示演出を行う
        var unitData = DataGetter.GetDictData<Dictionary<string, System.Object>>(result, "addUnitData");
        // The unit under "addUnitData" drives the unit-get effect; the row update below runs at
        // once, not after the effect ends.
        GetUnitData data = new GetUnitData(unitData);
        CallbackShowLevelup(data, _title, _message);

        // 自身がチェックしている情報ではなく商品自体のデータを使用して、商品を更新する
        this.SetSoldOut(TorokkoConst.eRewardType.Chara, _rewardId);
        this.SetFooterMedal();
        this.CreateList(false);
    }

    /// <summary>
    /// デフォルトのAPI失敗コールバック
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorAPI(NetworkAPI_Base api)
    {
        // 中断
        if (IsClose)
        {
            return;
        }

        // Reached only while the menu is open.
        MenuManager.CloseTapGuard();

        // Popup data is read before the alert opens; in the dialog callback, a non-empty
        // left-button URL triggers a screen transition.
        var popupData = api.GetPopupData(true);
        MenuManager.Instance.OpenAPIErrorAlert(api, (AlertDialog alert, AlertDialog.eButton which) =>
        {
            alert.Dismiss();
        }, (Dialog d) =>
        {
            if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
            {
                SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
            }
        });
    }

    /// <summary>
    /// 商品タップ時の処理
    /// </summary>
    private void OnTapBuyItem(System.Object param)
    {
        var item = param as ShopItemListItem;
        ItemListItemData data = item.ItemListItemData;
        int before = 0;
        int price = 0;

        // before is the player's current holding of the paying currency: gold for the free-gold
        // id, otherwise that item's count, or 0 if there is none. price is the row's price either
        // way, so 1200 medals and a price of 300 give before 1200 and price 300.
        if (data.ItemId == TorokkoConst.ITEM_FREE_GOLD_ID)
        {
            before = PlayerManager.Instance.myData.gold;
            price = data.Price;
        }
        else
        {
            var itemData = PlayerManager.Instance.userItemList.Values.FirstOrDefault(v => v.itemId == data.ItemId);
            if (itemData == null)
            {
                before = 0;
                price = data.Price;
            }
            else
            {
                before = itemData.count;
                price = data.Price;
            }
        }
        // The cost is wrapped as an item reward so the confirm popup can show the currency and
        // amount; its rewardId is the currency item id, later passed on as _exchangeItemId.
        RewardData displayChangeItem = new RewardData((byte)TorokkoConst.eRewardType.Item, data.ItemId, data.Price, string.Empty);

        // Kinds without a case here open nothing.
        switch (data.Kind)
        {
            // キャラ
            case ItemListItemData.eKind.Chara:
                Dictionary<uint, UserUnitData> hitData = new Dictionary<uint, UserUnitData>();
                foreach (var unit in PlayerManager.Instance.userUnitList.Values)
                {
                    if (unit.rentalFlag == (int)UserUnitData.eRentalFlag.on)
                    {
                        continue;
                    }
                    hitData[unit.unitId] = unit;
                }

                // The row's placeholder unit is replaced by the player's own non-rental unit when
                // one exists, so the popup shows the real unit.
                var userUnitData = item.DummyUnit;
                if (hitData.ContainsKey(userUnitData.unitId))
                {
                    userUnitData = hitData[userUnitData.unitId];
                }
                MenuManager.OpenPopup<ScoutPopup>(
                        (v) =>
                        {
                            // ScoutPopup receives the exchange id, reward id, currency id, price
                            // and OnSuccessCharaExchange; this menu sends no character request
                            // itself.
                            v.SetPopupType(ScoutPopup.ePopupType.Shop, data.ChangeItemId, data.CastedRewardData.rewardId, displayChangeItem.rewardId, data.Price, OnSuccessCharaExchange);
                            v.Initialize(userUnitData, null, null, null, SortingLayer.NameToID("Popup"),1);
                        }, CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly);
                break;
            case ItemListItemData.eKind.CharaAvatar:
                MenuManager.OpenPopup<ItemChangeConfirmPopup>(
                v =>
                {
                    // Confirming sends one exchange (count 1) through ChangeItemAPI.
                    v.Init(displayChangeItem, item.DummyUnit, data.CastedRewardData, before, price, () => ChangeItemAPI(data, 1, displayChangeItem.rewardId));
                }, CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly,
                        d => { return; }
                        , null);
                break;
            case ItemListItemData.eKind.TorokkoAvatar:
                var masterData = MasterVehicle.Get(data.VehicleAvatarData.vehicleId.ToString());
                MenuManager.OpenPopup<ItemChangeConfirmPopup>(
                    v =>
                    {
                        v.Init(displayChangeItem, data.CastedRewardData.rewardId, data.CastedRewardData, before, price, () => ChangeItemAPI(data, 1, displayChangeItem.rewardId));
                    }, CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly,
                            d => { return; }
                            , null);
                break;
            // アイテム
            case ItemListItemData.eKind.Item:
                var rewardData1 = data.CastedRewardData;
                var equipment = MasterItem.Get(rewardData1.rewardId.ToString());
                MenuManager.OpenPopup<ItemChangeConfirmPopup>(
                v =>
                {
                    v.Init(displayChangeItem, data.CastedRewardData, before, price, () => ChangeItemAPI(data, 1, displayChangeItem.rewardId));
                }, CONFIRM_POPUP_Z, TorokkoConst.POPUP_NORMAL_ALPHA, MenuManager.eAnimType.FadeOnly,
                        d => { return; }
                        , null);
                break;
        }
    }

    /// <summary>
    /// レベルアップ演出開始
    /// </summary>
    private void CallbackShowLevelup(GetUnitData _data, string _title, string _message)
    {
        StartCoroutine(ShowLevelup(_data, _title, _message));
    }

    private IEnumerator ShowLevelup(GetUnitData _data, string _title, string _message)
    {
        // The effect starts after a 0.15-second pause.
        yield return new WaitForSeconds(0.15f);

        m_LvUpEffectComponent.gameObject.SetActive(true);
        // When the effect completes it hides itself and opens the result alert, with _title and
        // _message used as given rather than looked up as text keys.
        m_LvUpEffectComponent.Initialize(_data, () =>
        {
            m_LvUpEffectComponent.gameObject.SetActive(false);

            // 結果
            OpenResultPopup(_title, _message);
        });
    }

    /// <summary>
    /// 結果のポップアップを開く
    /// </summary>
    private void OpenResultPopup(string _title, string _message)
    {
        MenuManager.Instance.OpenAlert(_title, _message, TextGetter.Get("Popup_Ok"),
            (AlertDialog alert, AlertDialog.eButton button) =>
            {
                alert.Dismiss();
            }, null);

    }

    /// <summary>
    /// ShopListView.ActiveTab calls this before Initialize, and ChangeCloseTab when the player
    /// switches away; both only defer to the base menu.
    /// </summary>
    public override void ChangeOpenTab()
    {
        base.ChangeOpenTab();
    }
    public override void ChangeCloseTab()
    {
        base.ChangeCloseTab();
    }
    #endregion Local.
}
