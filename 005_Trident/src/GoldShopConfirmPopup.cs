/*
 * Shows a gold purchase confirmation. Init fills the pack image, the paid, free and total gold,
 * the payment amount and the button labels from a ShopData, and it stores the OK callback.
 * OnClickOk calls Dismiss first and then runs that callback, so the purchase continues after this
 * view has started closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary> 
/// 金貨ショップの購入確認ポップアップ View 
/// Dialog 使用時は Exec～ を実行する
/// Dialog 未使用かつポップアップを起動し最後まで終えるパターンは Exec は必要ない
/// </summary>
public class GoldShopConfirmPopup : BaseDetailView
{
    //----------------------------------------------------------------------
    // 変数
    //----------------------------------------------------------------------
    /// <summary>
    /// ポップアップの表示オフセット
    /// </summary>
    protected static readonly Vector3 POPUP_OFFSET = new Vector3(0, 0, -500);
    /// <summary>
    /// ポップアップのタップガードの色
    /// </summary>
    protected static readonly Color32 POPUP_TAPGUARD_COLOR = new Color32(35, 11, 2, 242);

    private const string GREEN_SOUL_ICON_NAME = "soulGreenIcon_color";
    private const string RED_SOUL_ICON_NAME = "soulRedIcon_color";
    private const string BLUE_SOUL_ICON_NAME = "soulBlueIcon_color";





    [SerializeField]
    private UnityUI.AlphaSplitImage m_BuyGoldImage;                     // ベース 

    [SerializeField]
    private Text m_TotalGoldValue;

    [SerializeField]
    private Text m_PaidGoldText;                     // 有料魔晶石テキスト

    [SerializeField]
    private Text m_PaidGoldValue;                     // 有料魔晶石の値

    [SerializeField]
    private Text m_FreeGoldText;                     // 無料魔晶石テキスト

    [SerializeField]
    private Text m_FreeGoldValue;                     // 無料魔晶石の値

    [SerializeField]
    private Text m_RequestMoneyValue;                     // お支払額

    [SerializeField]
    private Text m_ConfirmMessageText;                     // 購入確認テキスト

    [SerializeField]
    private Text m_BtnCancelText;                     // キャンセルボタンテキスト

    [SerializeField]
    private Text m_BtnOkText;                     // OKボタンテキスト

    [SerializeField]
    private Text m_TxtUserItemNum;                        // 所持金貨テキスト

    // ---
    System.Action m_CallbackOk;                                 // コールバック OKボタン

    //======================================================================
    // MonoBehaviourメソッド
    //======================================================================

    //----------------------------------------------------------------------
    // BasePopupViewメソッド
    //----------------------------------------------------------------------
    /// <summary> OnShow 前に呼ばれる </summary>
    public override void OnPreShow() { }

    /// <summary> OnShow 後に呼ばれる </summary>
    public override void OnPostShow() { }

    /// <summary> OnClose 前に呼ばれる </summary>
    public override void OnPreClose() { }

    /// <summary> OnClose 後に呼ばれる </summary>
    public override void OnPostClose() { }



    // 解放
    void Release()
    {
    }




    /// <summary> 初期化処理 </summary>
    public void Init(ShopData _data, int _price, Action _onOk)
    {
        // Init must run before OK can be pressed, because OnClickOk invokes this callback
        // directly.
        m_CallbackOk = _onOk;

        m_BuyGoldImage.SetSprite(_data.imageName, false);
        m_PaidGoldText.text = TextGetter.Get("Shop_Popup_Gold_PaidGold");
        m_FreeGoldText.text = TextGetter.Get("Shop_Popup_Gold_FreeGold");
        // The "#,0" format groups thousands with the current culture's separator and prints 0 for
        // zero; for example, 12000 becomes "12,000" with a comma separator.
        m_PaidGoldValue.text = _data.paidKeen.ToString("#,0");
        m_FreeGoldValue.text = _data.freeKeen.ToString("#,0");
        // The total is the sum of the free and paid amounts; for example, 1000 paid plus 200 free
        // shows "1,200".
        m_TotalGoldValue.text = (_data.freeKeen + _data.paidKeen ).ToString("#,0");
        // The payment amount comes from _data.money and is inserted into a localized format
        // string.
        m_RequestMoneyValue.text = string.Format(TextGetter.Get("Common_Format_GrapFont_Yen"), _data.money);
        m_ConfirmMessageText.text = TextGetter.Get("Shop_Popup_PurchaseConfirm_Message");
        m_BtnCancelText.text = TextGetter.Get("Popup_Cancel_JP");
        m_BtnOkText.text = TextGetter.Get("Popup_Ok");

        // Shows the player's current gold, read once when Init runs.
        m_TxtUserItemNum.text = TorokkoUtil.GetSpaceFormatGold(PlayerManager.Instance.myData.gold);
    }

    //----------------------------------------------------------------------

    /// <summary> プレス通知 OKボタン </summary>
    public void OnClickOk()
    {
        // Dismiss is called before the callback, so the callback runs after this popup has begun
        // closing.
        Dismiss();
        m_CallbackOk();
    }

}
