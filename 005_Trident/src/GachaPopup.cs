/*
 * Drives the gacha screen. Initialize stores the gacha data and two callbacks, fills the labels
 * and prices, and switches between the normal and tutorial refresh layouts. While data is set,
 * Update recomputes the pickup countdown every frame against server-adjusted time and enables or
 * greys out the refresh controls to match. The 1x, 5x and 10x buttons open a confirmation popup
 * that receives the gacha callback, while the refresh button calls the refresh callback directly.
 * After the popup is shown, StepTutorial places the tutorial arrow and mask on the 1x or 5x
 * button, depending on the current tutorial step.
 */
using System.Text;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャポップアップ View
/// Dialog 使用時は Exec～ を実行する
/// Dialog 未使用かつポップアップを起動し最後まで終えるパターンは Exec は必要ない
/// </summary>
public class GachaPopup : BasePopupView
{
    [HeaderAttribute("----- GachaPopup -----------------")]

    [SerializeField]
    private Text m_TitleJpText;                         // タイトルテキスト
    [SerializeField]
    private Text m_TitleEnText;                         // タイトルテキスト

    [SerializeField]
    protected Text m_BtnBackText;                       // 戻るボタンテキスト

    [SerializeField]
    private GachaUnitSelectEffect m_GachaIcons;         // ピックアップキャラ

    [SerializeField]
    private Text m_PlayerGoldText;                     // プレイヤー金貨所持が

    /// <summary>
    /// Shown outside the tutorial; Initialize always sets it to the opposite of m_TutorialRefRoot.
    /// </summary>
    [SerializeField]
    private GameObject m_NormalRefRoot;                    // ガチャ更新ボタン

    /// <summary>
    /// Shown only during the tutorial, in place of m_NormalRefRoot.
    /// </summary>
    [SerializeField]
    private GameObject m_TutorialRefRoot;                    // ガチャ更新ボタン

    [SerializeField]
    private Text m_RefreshButtonText;                   // ガチャ更新ボタンテキスト

    [SerializeField]
    private TorokkoButton m_RefreshButton;

    [SerializeField]
    private UnityUI.AlphaSplitImage m_RefreshButtonImage;

    [SerializeField]
    private UnityUI.AlphaSplitImage m_RefreshButtonInnerImage;

    [SerializeField]
    private UnityUI.AlphaSplitImage m_RefreshFastImage;

    [SerializeField]
    private Text m_RefrashFastText;                   // 更新時間短縮テキスト

    [SerializeField]
    private CircleOutline m_RefrashFastTextOutline;   // 更新時間短縮テキスト

    [SerializeField]
    private UnityUI.AlphaSplitImage m_RefreshGoldImage;

    [SerializeField]
    private CircleOutline m_RefreshGoldImageOutline;   // 金貨画像のアウトライン

    [SerializeField]
    private Text m_RefrashFastValue;                   // 更新時間短縮テキスト

    [SerializeField]
    private CircleOutline m_RefrashFastValueOutline;   // 更新時間短縮テキスト


    [SerializeField]
    private TorokkoButton m_1GachaButton;               // ガチャボタン1

    [SerializeField]
    private Text m_1GachaButtonText;                    // ガチャボタンテキスト

    [SerializeField]
    private TorokkoButton m_5GachaButton;               // ガチャボタン2

    [SerializeField]
    private Text m_5GachaButtonText;                    // ガチャボタンテキスト

    [SerializeField]
    private TorokkoButton m_10GachaButton;              // ガチャボタン3

    [SerializeField]
    private Text m_10GachaButtonText;                   // ガチャボタンテキスト

    [SerializeField]
    private Text m_EmissionRateText;                    // 排出率ボタンテキスト

    /// <summary>
    /// Initialize shows this outside the tutorial and hides it during the tutorial.
    /// </summary>
    [SerializeField]
    private GameObject m_ReloadDesc;      // 時間更新ボタン
    

    [SerializeField]
    private Text m_1GachaPrice;                         // 値段

    [SerializeField]
    private Text m_5GachaPrice;

    [SerializeField]
    private Text m_10GachaPrice;

    [SerializeField]
    private Text m_GachaExplanationText;                         // 説明テキスト


    // ガチャデータ
    private GachaData m_GachaData = null;


    // CallBack
    private System.Action m_CallbackRefresh = null;

    /// <summary>
    /// Never invoked in this class; OpenConfirmPopup hands it to GachaConfirmPopup together with
    /// the selected gacha kind.
    /// </summary>
    private System.Action<int> m_CallbackExecuteGacha = null;


    // メッセージデータ
    StringBuilder m_StringBuilder = new StringBuilder();

    /// <summary>
    /// Read once when the component is created, so it holds whatever TutorialController.Instance
    /// was at that moment; GetPrice reads the singleton again instead.
    /// </summary>
    TutorialController m_TutorialController = TutorialController.Instance;

    /// <summary>
    /// Raised from OnPreClose, before the popup finishes closing; it may have no subscribers.
    /// </summary>
    public event System.Action onPreClose;

    //----------------------------------------------------------------------
    // MonoBehaviourメソッド
    //----------------------------------------------------------------------
    void Update()
    {
        // Nothing runs until Initialize or UpdatePickup has supplied data, so the countdown text
        // stays as it is until then.
        if (m_GachaData != null)
        {
            // Remaining time is measured against the local clock shifted by the server offset; for
            // example, an end of 12:00, a local time of 11:50 and an offset of +2 minutes leave 8
            // minutes.
            TimeSpan pickupTime = m_GachaData.pickupEndTime - (DateTime.Now + NetworkAPI.GetDiffTimeFromServer());
            // Clearing the length reuses the same builder every frame instead of allocating a new
            // one.
            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(TextGetter.Get("Bar_Pickup_Reset_Message")).Append(UtilTime.MakeRemainingTimeString(m_GachaData.pickupEndTime, UtilTime.eLocale.Japanese, UtilTime.eFormat.None));
            m_RefreshButtonText.text = m_StringBuilder.ToString();

            // ピックアップ期間中は有効
            if (pickupTime.TotalMinutes > 0)
            {
                // Any positive remainder counts, even under a minute: with 30 seconds left,
                // TotalMinutes is 0.5, so refresh stays enabled until the end time has actually
                // passed.
                RefrashImageEnable(true);
            }
            else
            {
                // Runs every frame once the pickup has expired, so the disabled look is reapplied
                // continuously rather than once.
                RefrashImageEnable(false);
            }
        }
    }

    /// <summary>
    /// RefrashImageの有効無効処理
    /// </summary>
    private void RefrashImageEnable(bool _isEnable)
    {
        // Interactivity, both button sprites, and the colours and outlines of the shortening
        // label, gold icon and price all switch together, so the disabled state is visible as well
        // as unclickable.
        m_RefreshButton.interactable = _isEnable;
        m_RefreshButtonImage.SetSprite((_isEnable ? "button_type_19_small" : "button_type_16_Frame_small"), false);
        m_RefreshButtonInnerImage.SetSprite((_isEnable ? "btn_F0FF5C_small" : "btn_C6B6B1_small"), false);

        m_RefreshFastImage.ShowingImage.color = _isEnable ? UtilColor.White : UtilColor.Gray30;
        m_RefrashFastText.color = _isEnable ? UtilColor.Font255228192TextColor : UtilColor.FontGray;
        m_RefrashFastTextOutline.EffectColor = _isEnable ? UtilColor.FontOutLine : UtilColor.FontDisableOutLine2;

        m_RefreshGoldImage.ShowingImage.color = _isEnable ? UtilColor.White : UtilColor.Gray30;
        m_RefreshGoldImageOutline.EffectColor = _isEnable ? UtilColor.FontOutLine : UtilColor.FontDisableOutLine2;

        m_RefrashFastValue.color = _isEnable ? UtilColor.Font255228192TextColor : UtilColor.FontGray;
        m_RefrashFastValueOutline.EffectColor = _isEnable ? UtilColor.FontOutLine : UtilColor.FontDisableOutLine2;
    }

    //----------------------------------------------------------------------
    // BasePopupViewメソッド
    //----------------------------------------------------------------------

    /// <summary> OnShow 前に呼ばれる </summary>
    public override void OnPreShow()
    {
    }

    /// <summary> OnShow 後に呼ばれる </summary>
    public override void OnPostShow()
    {
        // チュートリアル処理
        StepTutorial();
    }

    /// <summary> OnClose 前に呼ばれる </summary>
    public override void OnPreClose()
    {
        // The null check is needed because invoking an event with no subscribers would throw.
        if (onPreClose != null)
        {
            onPreClose();
        }
    }

    /// <summary> OnClose 後に呼ばれる </summary>
    public override void OnPostClose()
    {
    }
    
    /// <summary> 初期化処理 </summary>
    public void Initialize(string _titleJpText, string _titleEnText, string _backText, GachaData _gachaData, System.Action _callbackRefresh, System.Action<int> _callbackGacha)
    {
        // All three values must be supplied: OnClickRefresh invokes m_CallbackRefresh directly,
        // and _gachaData must be non-null because UpdatePickup below reads its pickup list.
        m_GachaData = _gachaData;
        m_CallbackRefresh = _callbackRefresh;
        m_CallbackExecuteGacha = _callbackGacha;
        
        m_TitleJpText.text = _titleJpText;
        m_TitleEnText.text = _titleEnText;
        // The back label reference is optional; when it is missing, the back text is simply left
        // unset.
        if (m_BtnBackText != null)
        {
            m_BtnBackText.text = _backText;
        }

        m_1GachaButtonText.text = TextGetter.Get("Bar_Button_x1Gacha");
        m_5GachaButtonText.text = TextGetter.Get("Bar_Button_x5Gacha");
        m_10GachaButtonText.text = TextGetter.Get("Bar_Button_x10Gacha");

        m_RefrashFastText.text = TextGetter.Get("Bar_Pickup_Reset_Fast");
        // The shortening price shown is a fixed constant and is not taken from the gacha data.
        m_RefrashFastValue.text = TorokkoConst.REFRESH_PRICE.ToString();

        m_GachaExplanationText.text = TextGetter.Get("Bar_Gacha_Explanation");

        // Prices come from GetPrice and read "0" on every button during the tutorial.
        m_1GachaPrice.text = GetPrice(1);
        m_5GachaPrice.text = GetPrice(5);
        m_10GachaPrice.text = GetPrice(10);

        // This also fills the player's gold text and the pickup icons, so the first display does
        // not wait for a later UpdatePickup call.
        UpdatePickup(m_GachaData);


        // チュートリアル中は無料固定ガチャ 
        if (m_TutorialController.IsTutorial == false)
        {
            // Outside the tutorial, the reload description and the normal refresh controls are
            // shown; the tutorial branch hides the description and swaps in the tutorial controls.
            m_ReloadDesc.SetActive(true);

            m_NormalRefRoot.SetActive(true);
            m_TutorialRefRoot.SetActive(false);
        }
        else
        {
            // ガチャリロードを非表示
            m_ReloadDesc.SetActive(false);

            m_NormalRefRoot.SetActive(false);
            m_TutorialRefRoot.SetActive(true);
        }
    }

    /// <summary> 表示プライスを取得 </summary>
    string GetPrice(int rate)
    {
        // チュートリアルは無料固定よ
        if( TutorialController.Instance.IsTutorial == true)
        {
            // During the tutorial, pulls are displayed as free whatever the rate.
            return "0";
        }

        int _1times = 0;

        _1times = 5;

        // Cost scales linearly: each rate unit is 5 pulls at 200 each, so rate 1 shows 1000, rate
        // 5 shows 5000 and rate 10 shows 10000.
        int gacha_times = _1times * rate;

        int _1pullcost_ = 200;// 仮の値段.

        return (_1pullcost_ * gacha_times).ToString();
    }

    void DispUpdate()
    {
        // Reads the player's gold at call time; it is refreshed only through UpdatePickup, not
        // every frame.
        m_PlayerGoldText.text = TorokkoUtil.GetSpaceFormatGold(PlayerManager.Instance.myData.gold);
    }

    /// <summary> ピックアップ情報 </summary>
    public void UpdatePickup(GachaData _data)
    {
        // Replacing the data here also changes the end time that Update counts down to and the
        // list the emission-rate popup receives.
        m_GachaData = _data;
        DispUpdate();

        m_GachaIcons.Initialize(m_GachaData.m_PickupList);
    }

    /// <summary> 購入ポップアップ表示 </summary>
    void OpenConfirmPopup(BarMenu.eGachaKind _kind)
    {
       // 一時的にマスクを解除
       m_TutorialController.HideMask();

        // The kind and the gacha callback from Initialize are passed on to the confirmation popup,
        // so this view never starts a gacha itself.
        MenuManager.OpenPopup<GachaConfirmPopup>(
                (v) =>
                {
                    v.Initialize(_kind, m_CallbackExecuteGacha);
                },
                Vector3.zero,
                0.85f, 
                MenuManager.eAnimType.FadeOnly,
                null,
                null);

    }

    //----------------------------------------------------------------------

    /// <summary> プレス通知 リフレッシュ </summary>
    public void OnClickRefresh()
    {
        // リフレッシュ時間リセット
        m_CallbackRefresh();
    }

    /// <summary> プレス通知 ガチャ </summary>
    public void OnClickGacha1()
    {
        // The three buttons differ only in the kind they pass to OpenConfirmPopup.
        OpenConfirmPopup(BarMenu.eGachaKind.x1);
    }
    public void OnClickGacha5()
    {
        OpenConfirmPopup(BarMenu.eGachaKind.x5);
    }
    public void OnClickGacha10()
    {
        OpenConfirmPopup(BarMenu.eGachaKind.x10);
    }

    /// <summary> プレス通知 排出率 </summary>
    public void OnClickEmissionRate()
    {
        MenuManager.OpenPopup<GachaEmissionRatePopup>(
        (v) =>
        {
            // Shows rates for the current pickup list, so it reflects the latest data given to
            // UpdatePickup.
            v.Initialize(m_GachaData.m_PickupList);
        },
        Vector3.zero,
        0.85f, 
        MenuManager.eAnimType.FadeOnly,
        null,
        null);
    }

    //----------------------------------------------------------------------

    /// <summary> プレス通知 </summary>
    public void OnClickAboutPickupUpdate()
    {
        MenuManager.OpenPopup<GachaAboutPickupUpdatePopup>(
        (v) =>
        {
            v.Initialize();
        },
        Vector3.zero,
        0.85f, 
        MenuManager.eAnimType.FadeOnly,
        null,
        null);
    }

    /// <summary>ステップ毎のチュートリアル処理</summary>
    public void StepTutorial()
    {
        // Steps not listed in the switch leave the screen unchanged.
        eTutorialMenuStep tutorialStep = m_TutorialController.GetCurrentStep();

        switch (tutorialStep)
        {
            // 1ガチャボタンを押すボタンにフォーカス
            case eTutorialMenuStep.Gacha_1_4:
                // A full mask goes up at once and blocks input during the 0.2 second delay; the
                // delayed block then removes the previous step's arrow, points at the 1x button
                // and reopens the mask focused on that button.
                m_TutorialController.ShowMask(MenuManager.RootPopup);
                this.ExecEventDelay(()=> 
                {
                    RectTransform ticketButton = m_1GachaButton.GetRectTransform();
                    m_TutorialController.DestroyArrow(eTutorialMenuStep.Gacha_1_3);

                    m_TutorialController.ShowArrow(tutorialStep, ticketButton, new Vector3(46, 37, 0), true, new Vector3(0, 0, 0));
                    // 1ガチャボタンを押すボタンにフォーカス
                    m_TutorialController.ShowMask(MenuManager.RootPopup, 0, null, ticketButton);

                    // The step advances only after the arrow and the focused mask are in place.
                    m_TutorialController.StepNext();

                }, 0.2f);
                break;

            // Same sequence as Gacha_1_4, but removing the Gacha_2_1 arrow.
            case eTutorialMenuStep.Gacha_2_2:
                m_TutorialController.ShowMask(MenuManager.RootPopup);
                this.ExecEventDelay(()=> 
                {
                    RectTransform ticketButton = m_1GachaButton.GetRectTransform();
                    m_TutorialController.DestroyArrow(eTutorialMenuStep.Gacha_2_1);

                    m_TutorialController.ShowArrow(tutorialStep, ticketButton, new Vector3(46, 37, 0), true, new Vector3(0, 0, 0));
                    // 1ガチャボタンを押すボタンにフォーカス
                    m_TutorialController.ShowMask(MenuManager.RootPopup, 0, null, ticketButton);

                    m_TutorialController.StepNext();

                }, 0.2f);
                break;

            // Same sequence again, but removing the Gacha_3_1 arrow.
            case eTutorialMenuStep.Gacha_3_2:
                m_TutorialController.ShowMask(MenuManager.RootPopup);
                this.ExecEventDelay(()=> 
                {
                    RectTransform ticketButton = m_1GachaButton.GetRectTransform();
                    m_TutorialController.DestroyArrow(eTutorialMenuStep.Gacha_3_1);

                    m_TutorialController.ShowArrow(tutorialStep, ticketButton, new Vector3(46, 37, 0), true, new Vector3(0, 0, 0));
                    // 1ガチャボタンを押すボタンにフォーカス
                    m_TutorialController.ShowMask(MenuManager.RootPopup, 0, null, ticketButton);
                                
                    m_TutorialController.StepNext();

                }, 0.2f);
                break;

            // Same sequence, but targeting the 5x button and removing the Gacha_4_2 arrow.
            case eTutorialMenuStep.Gacha_4_3:
                m_TutorialController.ShowMask(MenuManager.RootPopup);
                this.ExecEventDelay(()=> 
                {
                    RectTransform ticketButton = m_5GachaButton.GetRectTransform();
                    m_TutorialController.DestroyArrow(eTutorialMenuStep.Gacha_4_2);

                    m_TutorialController.ShowArrow(tutorialStep, ticketButton, new Vector3(46, 37, 0), true, new Vector3(0, 0, 0));
                    // 5ガチャボタンを押すボタンにフォーカス
                    m_TutorialController.ShowMask(MenuManager.RootPopup, 0, null, ticketButton);

                    m_TutorialController.StepNext();

                }, 0.2f);
                break;
        }
    }

}
