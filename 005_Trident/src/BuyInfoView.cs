/*
 * Fills a gold-balance popup each time before it shows. Three labels come from TextGetter by key,
 * and the paid and free gold amounts are read fresh from the PlayerManager singleton's player
 * data, so reopening the popup reflects the latest balance. The other lifecycle hooks and Init do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/**
 * @brief 購入情報表示のビュークラス
 */
public class BuyInfoView : BasePopupView{
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Text m_PaidGoldText;
    [SerializeField]
    private Text m_PaidGoldValue;
    [SerializeField]
    private Text m_FreeGoldText;
    [SerializeField]
    private Text m_FreeGoldValue;
    [SerializeField]
    private Text m_WarningText;

    public override void OnPreShow() {
        m_TitleText.text = TextGetter.Get("BuyInfo_Button_Text");
        m_PaidGoldText.text = TextGetter.Get("Paid_Gold_Text");
        m_FreeGoldText.text = TextGetter.Get("Free_Gold_Text");

        //購入ゴールド
        string paid = SingletonMonoBehaviour<PlayerManager>.Instance.myData.paidGold.ToString("#,0");
        m_PaidGoldValue.text = paid;

        //無償ゴールド
        string free = SingletonMonoBehaviour<PlayerManager>.Instance.myData.freeGold.ToString("#,0");
        m_FreeGoldValue.text = free;

        m_WarningText.text = TextGetter.Get("Gold_Warning_Ward");
    }

    public override void OnPostShow() {
    }

    public override void OnPreClose() {
    }

    public override void OnPostClose() {
    }

    /**
     * @brief 初期化
     */
    public void Init() {
    }
}
