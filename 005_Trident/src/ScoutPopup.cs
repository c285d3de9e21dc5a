/*
 * A Unity popup where the player picks how many copies of one unit to scout, either from the gacha
 * page for gold or from a shop for gold or an exchange item. SetPopupType must run before
 * Initialize, because Initialize reads the popup type and exchange item master to choose labels,
 * the count ceiling and the cost icons. The plus and minus buttons keep m_CurCount within 1 and
 * m_CurMax, and DispUpdate redraws the count, the cost, the button states and a before and after
 * level gauge. Confirming opens an alert, and PostScoutUnit then sends either a scout request or
 * an item exchange request; success hands the results to the caller's callbacks and closes the
 * popup, while failure shows an API error alert.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityUI;
using System.Linq;


public class ScoutPopup : BasePopupView
{
    [UnityEngine.HeaderAttribute("----- ScoutPopup -----------------")]
    [UnityEngine.SerializeField]
    private Text m_PlayerGoldText; //ゲーム所持数

    [UnityEngine.SerializeField]
    private IconComponent m_UnitIcon; //ユニットアイコン

    [UnityEngine.SerializeField]
    private Text m_UnitName; //ユニット名

    [UnityEngine.SerializeField]
    private LevelupStatusBar m_LevelBar; //レベルゲージ[現在レベル] 【変動】

    [UnityEngine.SerializeField]
    private Text m_CountSelectText; //スカウト数テキスト

    [UnityEngine.SerializeField]
    private Text m_CountSelectValue; //スカウト数		(34/50形式)

    [UnityEngine.SerializeField]
    private LongTapButton m_BtnPlus; //＋ボタン

    [UnityEngine.SerializeField]
    private LongTapButton m_BtnMinus; //ーボタン

    [UnityEngine.SerializeField]
    private Text m_RequierdGoldText; //必要ゴールド数テキスト

    [UnityEngine.SerializeField]
    private Text m_RequierdGoldValue; //必要ゴールド数		(150形式)

    [UnityEngine.SerializeField]
    private Text m_BtnCancelText; //閉じるボタンテキスト

    [UnityEngine.SerializeField]
    private Text m_BtnOkText; //スカウト実行ボタンテキスト

    [UnityEngine.SerializeField]
    private CommonItemIcon m_CommonItemIcon; //レアリティ

    [UnityEngine.SerializeField]
    private CommonItemIcon m_UserCommonItemIcon; //ユーザ レアリティ

    private IconResource m_UnitIconRes;

    private UserUnitData m_UnitData;
    /// <summary>
    /// Upper limit for the selectable count, set once in Initialize from the popup type.
    /// </summary>
    private int m_CurMax;
    /// <summary>
    /// Selected count; starts at 1, and the plus and minus handlers keep it between 1 and m_CurMax.
    /// </summary>
    private int m_CurCount;
    /// <summary>
    /// Copies of the unit the player already holds; DispUpdate adds the selected count to it to
    /// preview the level after scouting.
    /// </summary>
    private int m_UserHaveCount;
    
    private Action<Dictionary<string, object>> m_CallbackShowLevelup; //レベルアップ判定コールバック(外から)

    private Action<Dictionary<string, object>> m_CallbackPickupData; //ピックアップデータ更新コールバック(外から)

    private const int SCOUT_COUNT_FONT_SIZE = 60;
    private const int SHOP_COUNT_FONT_SIZE = 50;

    /// <summary>
    /// Set only by SetPopupType; if that is never called, it keeps the enum default, Scout.
    /// </summary>
    private ePopupType m_PopupType; //setter

    private UInt64 m_BuyItemId; //購入ユニットのItemId
    private UInt32 m_RewardId; //アイテム購入時の報酬id

    private MasterItem.MasterItemData m_ExchangeItemMst;
    private int m_Price;

    private Action<NetworkAPI_Base, string, string, uint> m_SuccessCallback; //アイテム購入時の成功コールバック

    private Action m_CancelCallback; //キャンセル時のコールバック

    private UserItemData m_UserItemData;
    private MasterUnit.MasterUnitData m_MasterData;

    private string m_PostTitle;
    private string m_PostMessage;

    public enum ePopupType
    {
        Scout, //ガチャページからのスカウト
        Shop, //ショップからのスカウト
    }

    const string GREEN_SOUL_ICON_NAME = "soulGreenIcon_color";
    const string RED_SOUL_ICON_NAME = "soulRedIcon_color";
    const string BLUE_SOUL_ICON_NAME = "soulBlueIcon_color";

    /// <summary>
    /// Applies the sorting layer and order that Initialize stored, then clears the setting so a
    /// later show does not add a second canvas.
    /// </summary>
    public override void OnPreShow()
    {
        if (this.m_CanvasSetting != null)
        {
            this.AddCanvas(this.m_CanvasSetting.SortingLayer, this.m_CanvasSetting.SortingOrder);
            this.m_CanvasSetting = null;
        }
    }

    public override void OnPostShow()
    {

    }

    public override void OnPreClose()
    {

    }

    /// <summary>
    /// Frees what the icon resource created in Initialize has loaded.
    /// </summary>
    public override void OnPostClose()
    {
        if (m_UnitIconRes != null)
        {
            m_UnitIconRes.Release();
        }
    }

    /// <summary>
    /// The caller's cancel callback runs before the base close, so it fires while the popup is
    /// still open.
    /// </summary>
    public override void OnClickClose()
    {
        // キャンセルコールバックの呼び出し
        if (m_CancelCallback != null)
        {
            m_CancelCallback();
        }
        base.OnClickClose();
    }

    /// <summary>
    /// ScoutPopupの初期化
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_callback"></param>
    /// <param name="_callbackPickup"></param>
    /// <param name="sortingLayer"></param>
    /// <param name="sortingOrder"></param>
    public void Initialize(UserUnitData _data, Action<Dictionary<string, object>> _callback, Action<Dictionary<string, object>> _callbackPickup, Action _callbackCancel, int sortingLayer, int sortingOrder = 0)
    {
        // Only stored here; OnPreShow applies it when the popup is shown.
        this.m_CanvasSetting = new CanvasSetting(sortingLayer, sortingOrder);

        this.m_UnitData = _data;
        this.m_CallbackShowLevelup = _callback;
        this.m_CallbackPickupData = _callbackPickup;
        this.m_CancelCallback = _callbackCancel;

        // Created before the icon setup below, because GetUnitIconAtlas loads atlases through this
        // resource; OnLoaded runs when it reports loading is done.
        this.m_UnitIconRes = new IconResource(1, this, OnLoaded, this.gameObject);

        // One is the floor that OnClickMinus and the minus button state enforce.
        this.m_CurCount = 1;

        // Kept in a field because OnClickScout later uses its name in the alert messages.
        m_MasterData = MasterUnit.Get(this.m_UnitData.unitId.ToString());

        // テキストの表示
        this.m_UnitIcon.InitUnitIcon_Type_None(this.m_MasterData.iconName, this.m_MasterData.atlasName, this.GetUnitIconAtlas);
        this.m_UnitName.text = this.m_MasterData.name;

        // A null exchange master or the free gold item means the cost is paid in gold; any other
        // item uses the exchange labels with that item's name.
        if (this.m_ExchangeItemMst == null || this.m_ExchangeItemMst.itemId == TorokkoConst.ITEM_FREE_GOLD_ID)
        {
            this.m_CountSelectText.text = TextGetter.Get("Bar_ScoutPopup_CountSelect");
            this.m_RequierdGoldText.text = TextGetter.Get("Bar_ScoutPopup_RequierdGold");
        }
        else
        {
            // FirstOrDefault gives null when the player holds none of the exchange item, and
            // DispUpdate then shows a balance of 0.
            this.m_UserItemData = SingletonMonoBehaviour<PlayerManager>.Instance.userItemList.Values.FirstOrDefault(v => { return v.itemId == this.m_ExchangeItemMst.itemId; });
            this.m_CountSelectText.text = TextGetter.Get("Bar_ScoutPopup_CountSelect_Exchange");
            this.m_RequierdGoldText.text = string.Format(TextGetter.Get("Bar_ScoutPopup_RequierdGold_Exchange"), this.m_ExchangeItemMst.name);
        }

        this.m_BtnOkText.text = TextGetter.Get("Popup_Ok");
        this.m_BtnCancelText.text = TextGetter.Get("Popup_Cancel_JP");

        this.m_UserHaveCount = (int)this.m_UnitData.count;

        // Scout mode limits by purchases already made and shop mode by copies already held. For
        // example, if MAX_SCOUT were 50 and buyCount 16, the ceiling is 34 and the count shows as
        // "01/34". A ceiling of 1 or less leaves the plus button disabled from the start.
        switch (m_PopupType)
        {
            case ePopupType.Scout:
                this.m_CurMax = TorokkoConst.MAX_SCOUT - (int)this.m_UnitData.buyCount;
                break;
            case ePopupType.Shop:
                this.m_CurMax = TorokkoConst.UNIT_MAX_LEVEL_UNITCOUNT - (int)this.m_UnitData.count;
                break;
            default:
                this.m_CurMax = TorokkoConst.MAX_SCOUT - (int)this.m_UnitData.buyCount;
                break;
        }

        // Icons are set before DispUpdate; DispUpdate only touches texts, buttons and the gauge.
        this.SetIconImage();
        this.DispUpdate();
    }

    /// <summary>
    /// スカウトPopupのサイン更新
    /// </summary>
    private void DispUpdate(bool _isPlaySe = false)
    {
        // The balance shown is gold in scout and gold shop cases; for other exchange items it is
        // the player's count of that item.
        var playerGold = 0;

        if (this.m_ExchangeItemMst == null || this.m_ExchangeItemMst.itemId == TorokkoConst.ITEM_FREE_GOLD_ID)
        {
            playerGold = SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold;
        }
        else
        {
            playerGold = (this.m_UserItemData == null) ? 0 : this.m_UserItemData.count;
        }

        this.m_PlayerGoldText.text = TorokkoUtil.GetSpaceFormatGold(playerGold);

        // Each mode sets its own font size and digit padding, and its own cost per copy: a fixed
        // gold price in scout mode and the caller's price in shop mode.
        switch (this.m_PopupType)
        {
            case ePopupType.Scout:
                // スカウト数切り替え
                this.m_CountSelectValue.fontSize = SCOUT_COUNT_FONT_SIZE;
			    this.m_CountSelectValue.text = string.Format("{0}/{1}", this.m_CurCount.ToString("00"), this.m_CurMax.ToString("00"));
                
                // 必要ゴールド切り替え
                this.m_RequierdGoldValue.text = (TorokkoConst.ONE_SCOUT_GOLD * this.m_CurCount).ToString();

                // In scout mode the plus button also stops when held copies plus the selection
                // would reach UNIT_MAX_LEVEL_UNITCOUNT. If that cap were 50 with 48 held, a count
                // of 2 gives 50, which is not below 50, so plus is disabled.
                if (this.m_CurCount < this.m_CurMax && (int)this.m_UnitData.count + this.m_CurCount < TorokkoConst.UNIT_MAX_LEVEL_UNITCOUNT)
                {
                    this.m_BtnPlus.interactable = true;
                }
                else
                {
                    this.m_BtnPlus.interactable = false;
                    // OnPointUpPlus plays the sound only while the button is interactable, so when
                    // a long press reaches the limit the sound is played here instead.
                    if (_isPlaySe && m_BtnPlus.IsLongTap)
                    {
                        this.m_BtnPlus.PlaySE();
                    }
                }
				break;

            // In shop mode the exchange item's itemId is read directly, so this mode needs a
            // non-null exchange master.
            case ePopupType.Shop:
                // スカウト数切り替え
                this.m_CountSelectValue.fontSize = SHOP_COUNT_FONT_SIZE;
                this.m_CountSelectValue.text = string.Format("{0}/{1}", this.m_CurCount.ToString("000"), this.m_CurMax.ToString("000"));
                
                // 必要ゴールド切り替え
                this.m_RequierdGoldValue.text = (this.m_Price * this.m_CurCount).ToString();

                if (this.m_ExchangeItemMst.itemId == TorokkoConst.ITEM_FREE_GOLD_ID)
                {
                    if (this.m_CurCount < this.m_CurMax)
                    {
                        this.m_BtnPlus.interactable = true;
                    }
                    else
                    {
                        this.m_BtnPlus.interactable = false;
                        if (_isPlaySe && m_BtnPlus.IsLongTap)
                        {
                            this.m_BtnPlus.PlaySE();
                        }
                    }
                }
                else
                {
                    if (this.m_CurCount < this.m_CurMax)
                    {
                        this.m_BtnPlus.interactable = true;
                    }
                    else
                    {
                        this.m_BtnPlus.interactable = false;
                        if (_isPlaySe && m_BtnPlus.IsLongTap)
                        {
                            this.m_BtnPlus.PlaySE();
                        }
                    }
                }
                break;

            default:
				break;
        }

		// Minus is enabled only above the floor of 1, with the same limit sound rule as plus.
		if (this.m_CurCount > 1)
		{
            this.m_BtnMinus.interactable = true;
		}
		else
		{
            this.m_BtnMinus.interactable = false;
            if (_isPlaySe && m_BtnMinus.IsLongTap)
            {
                this.m_BtnMinus.PlaySE();
            }
		}

        // GetLevelParam turns a unit count into a level and its progress values, once for the held
        // count and once for held plus selected, so the gauge can preview the gain.
        int nowHaveLevel, nowHaveNowExp, nowHaveNextExp;
        TorokkoUtil.GetLevelParam(m_UserHaveCount, out nowHaveLevel, out nowHaveNowExp, out nowHaveNextExp);
        int afterHaveLevel, afterHaveNowExp, afterHaveNextExp;
        TorokkoUtil.GetLevelParam(m_UserHaveCount + m_CurCount, out afterHaveLevel, out afterHaveNowExp, out afterHaveNextExp);

        this.m_LevelBar.SetValueFree(nowHaveLevel, nowHaveNowExp, nowHaveNextExp, afterHaveLevel, afterHaveNowExp, afterHaveNextExp);
    }

    /// <summary>
    /// ユーザ画像/ユニット画像のセット
    /// </summary>
    void SetIconImage()
    {
        // Both icons show the currency being spent: gold in scout mode, and the shop's exchange
        // item in shop mode.
        switch (m_PopupType)
        {
            case ePopupType.Scout:
                this.m_CommonItemIcon.Initialize(TorokkoConst.ITEM_FREE_GOLD_ID);
                this.m_UserCommonItemIcon.Initialize(TorokkoConst.ITEM_FREE_GOLD_ID);
                break;

            case ePopupType.Shop:
                int _itemId = (int)m_ExchangeItemMst.itemId;
                this.m_CommonItemIcon.Initialize(_itemId);
                this.m_UserCommonItemIcon.Initialize(_itemId);
                break;

            default:
                this.m_CommonItemIcon.Initialize(TorokkoConst.ITEM_FREE_GOLD_ID);
                this.m_UserCommonItemIcon.Initialize(TorokkoConst.ITEM_FREE_GOLD_ID);
                break;
        }

    }

    /// <summary>
    /// Passed as the atlas loader to the unit icon, so it works only after Initialize has created
    /// m_UnitIconRes.
    /// </summary>
    protected AlphaSplitAtlas GetUnitIconAtlas(string _atlasName)
    {
        return this.m_UnitIconRes.LoadAtlas(_atlasName, eAssetType.CharaIcon);
    }

    /// <summary>
    /// Runs when the icon resource finishes loading and sets the unit icon again, this time with
    /// the atlas available.
    /// </summary>
    private void OnLoaded()
    {
        var unitMaster = MasterUnit.Get(this.m_UnitData.unitId.ToString());
        this.m_UnitIcon.InitUnitIcon_Type_None(unitMaster.iconName, unitMaster.atlasName, this.GetUnitIconAtlas);
    }

    /// <summary>
    /// [+]ボタン押下
    /// </summary>
    public void OnClickPlus()
    {
        // A null exchange master follows the scout rule: the count must stay within the ceiling,
        // and held copies plus the new count must not pass UNIT_MAX_LEVEL_UNITCOUNT. The other
        // branches check only the ceiling. These checks match the plus button state that
        // DispUpdate sets.
        if (this.m_ExchangeItemMst == null)
        {
            if (this.m_CurCount + 1 <= this.m_CurMax && (int)this.m_UnitData.count + this.m_CurCount + 1 <= TorokkoConst.UNIT_MAX_LEVEL_UNITCOUNT)
            {
                this.m_CurCount += 1;
            }
        }
        else if (this.m_ExchangeItemMst.itemId == TorokkoConst.ITEM_FREE_GOLD_ID)
        {
            if (this.m_CurCount + 1 <= this.m_CurMax)
            {
                this.m_CurCount += 1;
            }
        }
        else
        {
            if (this.m_CurCount + 1 <= this.m_CurMax)
            {
                this.m_CurCount += 1;
            }
        }

        // Passing true lets DispUpdate play the limit sound during a long press.
        this.DispUpdate(true);
    }

    /// <summary>
    /// [+}ボタンを放したとき
    /// </summary>
    public void OnPointUpPlus()
    {
        // The release sound is skipped once the button is disabled; DispUpdate has already played
        // it when the limit was reached.
        if (this.m_BtnPlus.interactable)
        {
            this.m_BtnPlus.PlaySE();
        }
    }

    /// <summary>
    /// [ー]ボタン押下
    /// </summary>
    public void OnClickMinus()
    {
        // The count never drops below 1; pressing minus at 1 still refreshes the display.
        if (this.m_CurCount - 1 >= 1)
        {
            this.m_CurCount -= 1;
        }

        this.DispUpdate(true);
    }

    /// <summary>
    /// [-}ボタンを放したとき
    /// </summary>
    public void OnPointUpMinus()
    {
        if (this.m_BtnMinus.interactable)
        {
            this.m_BtnMinus.PlaySE();
        }
    }

    /// <summary>
    /// スカウトを開始する
    /// </summary>
    public void OnClickScout()
    {
        // The cost text comes from m_RequierdGoldValue, so the amount in the alert is the one
        // DispUpdate last showed.
        string itemText = string.Empty;
        string alertMessage = string.Empty;
        // Scout mode and the gold shop build the same messages; the medal and soul shops use the
        // exchange wording. m_PostMessage is kept for the success path, which shows it after the
        // request.
        switch (m_PopupType)
        {
            // ガチャページから
            case ePopupType.Scout:
                // ゴールド名
                itemText = string.Format(TextGetter.Get("Common_Format_Gold2"), this.m_RequierdGoldValue.text);
                // アラート表示(確認時)
                alertMessage = string.Format(TextGetter.Get("Bar_ScoutPopup_PreConfirm_Message"), this.m_MasterData.name, itemText, this.m_CurCount);
                // アラート表示(成功時)
                this.m_PostMessage = string.Format(TextGetter.Get("Bar_ScoutPopup_Confirm_Message"), this.m_MasterData.name, this.m_CurCount);
                break;

            // ショップから
            case ePopupType.Shop:
                // An item id outside the listed ones leaves alertMessage empty and m_PostMessage
                // as it was.
                uint itemId = this.m_ExchangeItemMst.itemId;
                // ゴールドショップ
                if (itemId == TorokkoConst.ITEM_FREE_GOLD_ID)
                {
                    // ゴールド名
                    itemText = string.Format(TextGetter.Get("Common_Format_Gold2"), this.m_RequierdGoldValue.text);
                    // アラート表示(確認時)
                    alertMessage = string.Format(TextGetter.Get("Bar_ScoutPopup_PreConfirm_Message"), this.m_MasterData.name, itemText, this.m_CurCount);
                    // アラート表示(成功時)
                    this.m_PostMessage = string.Format(TextGetter.Get("Bar_ScoutPopup_Confirm_Message"), this.m_MasterData.name, this.m_CurCount);
                }
                // 決闘大会アイテムショップ
                else if (itemId == TorokkoConst.ITEM_BATTLE_MEDAL_ID)
                {
                    // アイテム名
                    itemText = string.Format(TextGetter.Get("Common_Format_BattleMedal"), this.m_RequierdGoldValue.text);
                    // アラート表示(確認時)
                    alertMessage = string.Format(TextGetter.Get("Bar_ScoutPopup_PreConfirm_Exchange_Message"), this.m_MasterData.name, itemText, this.m_CurCount);
                    // アラート表示(成功時)
                    this.m_PostMessage = string.Format(TextGetter.Get("Bar_ScoutPopup_Confirm_Exchange_Message"), this.m_MasterData.name, this.m_CurCount);
                }
                // 武王戦アイテムショップ
                else if (itemId == TorokkoConst.ITEM_ARENA_MEDAL_ID)
                {
                    // アイテム名
                    itemText = string.Format(TextGetter.Get("Common_Format_ArenaMedal"), this.m_RequierdGoldValue.text);
                    // アラート表示(確認時)
                    alertMessage = string.Format(TextGetter.Get("Bar_ScoutPopup_PreConfirm_Exchange_Message"), this.m_MasterData.name, itemText, this.m_CurCount);
                    // アラート表示(成功時)
                    this.m_PostMessage = string.Format(TextGetter.Get("Bar_ScoutPopup_Confirm_Exchange_Message"), this.m_MasterData.name, this.m_CurCount);
                }
                // アニマソウル
                else if (itemId == TorokkoConst.ITEM_FIRE_SOUL_ID ||
                         itemId == TorokkoConst.ITEM_WATER_SOUL_ID ||
                         itemId == TorokkoConst.ITEM_WOOD_SOUL_ID)
                {
                    // アイテム名
                    itemText = this.m_ExchangeItemMst.name + string.Format(TextGetter.Get("Common_Format_Soul"), this.m_RequierdGoldValue.text);
                    // アラート表示(確認時)
                    alertMessage = string.Format(TextGetter.Get("Bar_ScoutPopup_PreConfirm_Exchange_Message"), this.m_MasterData.name, itemText, this.m_CurCount);
                    // アラート表示(成功時)
                    this.m_PostMessage = string.Format(TextGetter.Get("Bar_ScoutPopup_Confirm_Exchange_Message"), this.m_MasterData.name, this.m_CurCount);
                }
                break;

            // The default case sets only the item text, so its confirmation alert has an empty
            // message.
            default:
                itemText = string.Format(TextGetter.Get("Common_Format_Gold2"), this.m_RequierdGoldValue.text);
                break;
        }

        string title = TextGetter.Get("Bar_Scout_Title");
        // Stored separately from the local title so the success handlers can pass it on after this
        // method returns.
        this.m_PostTitle = TextGetter.Get("Bar_Scout_Title");
        
        //----------------------------------------------------------
        // "[ユニット名]を[○コ]スカウトしますか？"のアラート。
        //----------------------------------------------------------
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert
        (
            title,
            alertMessage,
            TextGetter.Get("Popup_Ok"),
            (d, button) =>
            {
                // The request is sent only after the confirmation alert is closed; cancelling
                // closes just the alert and leaves the popup open.
                d.Dismiss();
                this.PostScoutUnit();
            },
            TextGetter.Get("Popup_Cancel_JP"),
            (d, button) =>
            {
                d.Dismiss();
            });
    }

    private void PostScoutUnit()
    {
        // Blocks taps while the request runs; the scout success and failure handlers close the
        // guard.
        MenuManager.OpenTapGuard(0.5f);

        switch (this.m_PopupType)
        {
            // ガチャページから
            case ePopupType.Scout:
        
                // The scout request sends the unit id and the selected count, and
                // OnSuccessScoutUnit handles the reply.
                var network1 = new NetworkAPI_BarScoutUnit();

                network1.Run(
                    this.m_UnitData.unitId,
                    m_CurCount,
                    this.OnSuccessScoutUnit,
                    this.OnFailedScoutUnit
                );
				break;

            // ショップから
            case ePopupType.Shop:
                // The exchange request sends the shop's buy item id instead of the unit id, with
                // the same count.
                var network2 = new NetworkAPI_ChangeItem();
                network2.Run(
                    this.m_BuyItemId,
                    this.m_CurCount,
                    (result) =>
                    {
                        // The caller's success callback is invoked without a null check, so shop
                        // mode needs one passed to SetPopupType; it receives the stored title,
                        // message and reward id.
                        this.m_SuccessCallback(result, this.m_PostTitle, this.m_PostMessage, this.m_RewardId);
                        this.Dismiss();
                    },
                    this.OnFailedScoutUnit
                );
                break;

            default:
                // とりあえずユニットのスカウト
				var network3 = new NetworkAPI_BarScoutUnit();

                network3.Run(
                    this.m_UnitData.unitId,
                    m_CurCount,
                    this.OnSuccessScoutUnit,
                    this.OnFailedScoutUnit
                );
                break;
        }
    }

    /// <summary>
    /// 購入に成功したときの応答
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessScoutUnit(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        // The reply's getData section holds the unit counts before and after the scout.
        Dictionary<string, object> resultData = api.responce.GetResult();

        // スカウトしたユニットのパラメータを設定する
        var getData = DataGetter.GetDictData<Dictionary<string, object>>(resultData, "getData");
        // These are unit counts, not levels; GetLevelParam below converts each into a level for
        // the level-up display.
        int missingDataPrevLv = DataGetter.GetDictData<int>(getData, "beforeCount");
        int missingDataAfterLv = DataGetter.GetDictData<int>(getData, "afterCount");
        int prevLv, prevNow, prevNext;
        TorokkoUtil.GetLevelParam(missingDataPrevLv, out prevLv, out prevNow, out prevNext);

        int afterLv, afterNow, afterNext;
        TorokkoUtil.GetLevelParam(missingDataAfterLv, out afterLv, out afterNow, out afterNext);

        GetUnitData getUnitData = new GetUnitData(getData);

        //------------------------------------
        // Send Data
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The result is sent to the caller as a dictionary keyed by KeyConst names, including the
        // alert title and message built in OnClickScout.
        data.Add(KeyConst.KEY_GET_UNIT_ID, this.m_UnitData.unitId);
        data.Add(KeyConst.KEY_GET_BEFORE_LV, prevLv);
        data.Add(KeyConst.KEY_GET_AFTER_LV, afterLv);
        data.Add(KeyConst.KEY_POP_ALERT_TITLE, this.m_PostTitle);
        data.Add(KeyConst.KEY_POP_ALERT_MESSAGE, this.m_PostMessage);
        data.Add(KeyConst.KEY_GET_UNIT_DATA, getUnitData);
        // Invoked without a null check, so Initialize must receive a non-null level-up callback.
        this.m_CallbackShowLevelup(data);

        //スカウト後にガチャピックアップさせる場合
        if (m_CallbackPickupData != null)
        {
            // Runs only if the caller supplied a pickup callback, which receives the reply's
            // gachaData section.
            var gachaData = DataGetter.GetDictData<Dictionary<string, object>>(resultData, "gachaData");
            this.m_CallbackPickupData(gachaData);
        }

        // Closed only after both callbacks have run.
        this.Dismiss();

    }

    /// <summary>
    /// 購入に失敗したときの応答
    /// </summary>
    /// <param name="api"></param>
    private void OnFailedScoutUnit(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        // The popup data is read before the alert opens, so its link is ready for the alert's
        // second handler.
        PopupData _popupData = api.GetPopupData(true);

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, which) =>
        {
            alert.Dismiss();
        }, d =>
        {
            // When the error popup data has a leftBtnUrl, the app moves to that screen.
            if (_popupData != null && !string.IsNullOrEmpty(_popupData.leftBtnUrl))
            {
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(_popupData.leftBtnUrl);
            }
        });
    }

    /// <summary>
    /// Setter
    /// </summary>
    /// <param name="_type"></param>
    public void SetPopupType(ePopupType _type, UInt64 _buyItemId = 0, uint _rewardId = 0, uint _exchangeItemId = 0, int _price = 0, Action<NetworkAPI_Base, string, string, uint> _successCallback = null)
    {
        // Stores the values that Initialize, DispUpdate, SetIconImage and PostScoutUnit read
        // later; scout callers can leave every optional argument at its default.
        this.m_PopupType = _type;
        this.m_BuyItemId = _buyItemId;
        this.m_RewardId = _rewardId;
        // The exchange item master is looked up by id string; its itemId decides between gold and
        // exchange item handling throughout the popup.
        this.m_ExchangeItemMst = MasterItem.Get(_exchangeItemId.ToString());
        this.m_Price = _price;
        this.m_SuccessCallback = _successCallback;
    }
}
