/*
 * Hosts the shop popup with five tab menus and a fade mask over the calling screen. Initialize
 * fills the titles, back label and gold and ruby readouts, creates one shared unit-get effect
 * under m_RootPowerUp, then opens the gold tab. Each tab button goes through ActiveTab, which
 * hides the other menus, builds the chosen menu's InitData and hands it the shared effect and, for
 * the gold and avatar tabs, the SetUserGold callback. The base popup lifecycle sets m_IsOpenPopup
 * and turns on sorting, header, footer and tab buttons after showing, while BaseMaskShow and
 * BaseMaskClose tween the owner mask's alpha through iTween.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;

/// <summary>
/// ショップリスト
/// </summary>
public class ShopListView : BasePopupView
{
    /// <summary>
    /// MIN_RANGE and INIT_ALPHA have no initializer, so they hold the float default 0; the mask
    /// therefore fades between 0 and at most MAX_ALPHA.
    /// </summary>
    private static readonly float MAX_ALPHA = 1.0f;
    private static readonly float MIN_RANGE;
    private static readonly float INIT_ALPHA;

    /// <summary>
    /// Both fades run for 0.15 seconds with linear easing.
    /// </summary>
    private static readonly float OPEN_DURATION = 0.15f;
    private static readonly float CLOSE_DURATION = 0.15f;

    // タブ
    public enum eShopPopupMenu
    {
        GoldMenu,
        AvatarMenu,
        SoulMenu,
        MedalMenu,
        ArenaMedalMenu,
        Num,
    }
    [SerializeField]
    private Text m_TitleJpText;                 // タイトルJPテキスト
    [SerializeField]
    private Text m_TitleEnText;                 // タイトルENテキスト    
    
    [SerializeField]
    protected Text m_BtnBackText;

    [SerializeField]
    protected Text m_UserGoldValue;                  // 所持ゴールド
    [SerializeField]
    protected Text m_UserRubyValue;                  // 所持ルビー

    [SerializeField]
    private RectTransform m_RootPowerUp;        // パワーアップ演出
    [SerializeField]
    private Image m_OwnerMask;                  // 呼び出し元マスク
    public Image OwnerMask { get { return m_OwnerMask; } }
    [SerializeField]
    private Canvas m_MaskCanvas;                // マスクCanvas
    public Canvas MaskCanvas { get { return m_MaskCanvas; } }

    [SerializeField]
    private GameObject m_TabButtonRoot;         // タブボタンのオンオフに使用

    [SerializeField]
    ShopListBaseMenu[] m_PrefabShopListMenuList = new ShopListBaseMenu[(int)eShopPopupMenu.Num]; // カテゴリボタン
    [SerializeField]
    GameObject[] m_PrefabShopMenuFooter = new GameObject[(int)eShopPopupMenu.Num];  // カテゴリフッター
    [SerializeField]
    TorokkoButton[] m_ObjActiveTab = new TorokkoButton[(int)eShopPopupMenu.Num];   // 有効タブの状態切り替え
    /// <summary>
    /// -1 means no tab has been opened yet, which makes the first ActiveTab skip closing a previous
    /// tab.
    /// </summary>
    private int m_nIndex = -1;  // インデックス

    [SerializeField]
    GameObject m_MenuRoot;   // 動的ボタンのルート

    UnitLevelupEffectComponent m_LvUpEffectComponent;

    private bool m_IsOpenPopup;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(string _titleJpText, string _titleEnText
                         , Action _onBack, string _backText)
    {
        m_TitleJpText.text = _titleJpText;
        m_TitleEnText.text = _titleEnText;

        m_BtnBackText.text = _backText;

        SetUserGold();
        SetUserRuby();

        // The effect is created before any tab is activated, because ActiveTab copies
        // m_LvUpEffectComponent into the InitData of the avatar, soul and medal tabs.
        CreateLvUpEffectComponent();

        // ゴールドをデフォで表示
        ActiveTab(eShopPopupMenu.GoldMenu);

        this.SetSizeList();
    }

    /// <summary>
    /// サイズ調整
    /// </summary>
    private void SetSizeList()
    {
        // セーフエリア対応している場合
        Vector2 minOffset = new Vector2(264.0f, 80.0f);
        Vector2 maxOffset = new Vector2(80.0f, -80.0f);
        // The menu root's offsets are replaced only when the safe area's y is positive, giving
        // offsetMin (264, 80) and offsetMax (80, -80); otherwise the prefab's layout is kept.
        if (null != m_MenuRoot)
        {
            if (0.0f < SafeAreaPlugin.GetSafeArea().y)
            {
                m_MenuRoot.GetRectTransform().offsetMin = minOffset;
                m_MenuRoot.GetRectTransform().offsetMax = maxOffset;
            }

        }

    }

    private void SetUserGold()
    {
        // Also refreshes the menu header's gold, so passing this method as a callback to the gold
        // and avatar tabs keeps both readouts in step after a purchase.
        m_UserGoldValue.text = TorokkoUtil.GetSpaceFormatGold(SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold);
        MenuManager.Instance.UpdateHeaderUserGold();
    }

    private void SetUserRuby()
    {
        m_UserRubyValue.text = TorokkoUtil.GetSpaceFormatGold(SingletonMonoBehaviour<PlayerManager>.Instance.myData.ruby);
    }

    /// <summary>
    /// 対象のタブを表示する
    /// </summary>
    private void ActiveTab(eShopPopupMenu _tabIndex)
    {
        // 今のタブを閉じる
        if (0 <= m_nIndex)
        {
            // The previous tab is told it is closing before its object is hidden; choosing the
            // already open tab closes, reopens and reinitializes it.
            m_PrefabShopListMenuList[m_nIndex].ChangeCloseTab();
        }

        m_nIndex = (int)_tabIndex;
        int max = (int)eShopPopupMenu.Num;
        // For example, selecting SoulMenu (2) shows only menu 2 and footer 2, and leaves every tab
        // button except button 2 interactable.
        for (int i = 0; i < max; ++i)
        {
            if (m_PrefabShopListMenuList[i] != null)
            {
                m_PrefabShopListMenuList[i].gameObject.SetActive(m_nIndex == i);
            }

            m_PrefabShopMenuFooter[i].gameObject.SetActive(m_nIndex == i);
            m_ObjActiveTab[i].interactable = m_nIndex != i;
        }

        // ChangeOpenTab runs before Initialize, so a menu is told it is open before it receives
        // its InitData.
        m_PrefabShopListMenuList[m_nIndex].ChangeOpenTab();

        // 初期化データを作成する
        System.Object initObj = null;

        // The InitData type must match the selected menu, because each menu casts its argument
        // back to its own InitData; any value without a case leaves initObj null.
        switch (_tabIndex)
        {

        case eShopPopupMenu.GoldMenu: // Gold
            initObj = new ShopGoldMenu.InitData(this.SetUserGold);
            break;
        case eShopPopupMenu.AvatarMenu: // Avatar
            initObj = new ShopAvatarMenu.InitData(this.SetUserGold, m_LvUpEffectComponent);
            break;
        case eShopPopupMenu.SoulMenu: // Soul
            initObj = new ShopSoulMenu.InitData(m_LvUpEffectComponent);
            break;
        case eShopPopupMenu.MedalMenu:
            initObj = new ShopMedalMenu.InitData(m_LvUpEffectComponent);
            break;
        case eShopPopupMenu.ArenaMedalMenu:
            initObj = new ShopArenaMedalMenu.InitData(m_LvUpEffectComponent);
            break;
        default:
            break;
        }

        m_PrefabShopListMenuList[m_nIndex].Initialize(initObj);
        m_PrefabShopListMenuList[m_nIndex].SetOwnerPopup(this);

        return;
    }

    /// <summary>
    /// 獲得演出生成
    /// </summary>
    private void CreateLvUpEffectComponent()
    {
        // The prefab is loaded from Resources on every Initialize call, parented without keeping
        // its world position, and left hidden until a menu plays it.
        m_LvUpEffectComponent = Instantiate(Resources.Load<UnitLevelupEffectComponent>("ClientEffect/EffectUnitGet"));
        m_LvUpEffectComponent.InitializeCanvas();
        m_LvUpEffectComponent.gameObject.transform.SetParent(m_RootPowerUp, false);
        m_LvUpEffectComponent.gameObject.SetActive(false);
    }

    /// <summary>
    /// ポップアップが開き終わっているか
    /// </summary>
    /// <returns></returns>
    private bool IsOpenPopupEnd()
    {
        // False from OnPreShow until OnPostShow sets it.
        return m_IsOpenPopup;
    }


    // 各タブ切り替えボタン ------------------------------------------------
    /// <summary>
    /// ゴールドタブ
    /// </summary>
    public void OnClickGoldTab()
    {
        ActiveTab(eShopPopupMenu.GoldMenu);
    }

    /// <summary>
    /// ルビータブ
    /// </summary>
    public void OnClickRubyTab()
    {
    }

    /// <summary>
    /// アバタータブ
    /// </summary>
    public void OnClickAvatarTab()
    {
        ActiveTab(eShopPopupMenu.AvatarMenu);
    }

    /// <summary>
    /// ソウルタブ
    /// </summary>
    public void OnClickSoulTab()
    {
        ActiveTab(eShopPopupMenu.SoulMenu);
    }

    /// <summary>
    /// バトルメダルタブ
    /// </summary>
    public void OnClickMedalTab()
    {
        ActiveTab(eShopPopupMenu.MedalMenu);
    }

    /// <summary>
    /// 闘技場メダルタブ
    /// </summary>
    public void OnClickArenaMedalTab()
    {
        ActiveTab(eShopPopupMenu.ArenaMedalMenu);
    }

    // BasePopupViewのメソッド -------------------------------------

    /// <summary>
    /// ポップアップの表示前処理
    /// </summary>
    public override void OnPreShow()
    {
        // The mask is hidden before the show animation; BaseMaskShow makes it visible again.
        m_OwnerMask.gameObject.SetActive(false);
        m_IsOpenPopup = false;
    }

    /// <summary>
    /// ポップアップの表示後処理
    /// </summary>
    public override void OnPostShow()
    {
        m_IsOpenPopup = true;

        // 親もCanvasを持っており、親のOverrideSortingがオンの時、Canvasの設定が効かない
        // そのため、Canvasを持っていても強制的にOverrideSortingをオンにする
        m_MaskCanvas.overrideSorting = true;
        m_MaskCanvas.sortingLayerID = SortingLayer.NameToID("Popup");
        m_MaskCanvas.sortingOrder = 1;

        // ヘッダフッダのオンオフ
        m_HeaderAnimator.SetActive(true);
        m_FooterAnimator.SetActive(true);

        m_TabButtonRoot.SetActive(true);

    }

    /// <summary>
    /// ポップアップの非表示前処理
    /// </summary>
    public override void OnPreClose()
    {
    }

    /// <summary>
    /// ポップアップの非表示後処理
    /// </summary>
    public override void OnPostClose()
    {
     }


    // マスクのアニメーション -------------------------------
    /// <summary>
    /// Maskの表示アニメーションを開始(フェードイン)
    /// </summary>
    /// <param name="value">目標のアルファ値</param>
    public void BaseMaskShow(float value = 1.0f)
    {
        // Alpha is zeroed before activation so the mask does not appear for a frame at its
        // previous opacity.
        m_OwnerMask.SetAlpha(0f);
        m_OwnerMask.gameObject.SetActive(true);

        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("from", MIN_RANGE);
        _hashtable.Add("to", value);
        _hashtable.Add("time", ShopListView.OPEN_DURATION);

        // iTween calls UpdateAlphaAnimation by name on this object each frame, so renaming that
        // method silently stops the fade.
        _hashtable.Add("onupdate", "UpdateAlphaAnimation");
        _hashtable.Add("onupdatetarget", this.gameObject);
        _hashtable.Add("easetype", iTween.EaseType.linear);

        iTween.ValueTo(this.gameObject, _hashtable);
    }

    /// <summary>
    /// Maskの表示アニメーションを終了(フェードアウト)
    /// </summary>
    public void BaseMaskClose()
    {
        Hashtable _hashtable = new Hashtable();
        // Starting from the current alpha lets a close that interrupts an unfinished fade-in
        // continue from where it is.
        _hashtable.Add("from", m_OwnerMask.color.a);
        _hashtable.Add("to", MIN_RANGE);
        _hashtable.Add("time", ShopListView.CLOSE_DURATION);

        _hashtable.Add("onupdate", "UpdateAlphaAnimation");
        _hashtable.Add("onupdatetarget", this.gameObject);
        // CompleteDismissAnimation, also found by name, hides the mask once the tween reaches 0.
        _hashtable.Add("oncomplete", "CompleteDismissAnimation");
        _hashtable.Add("oncompletetarget", this.gameObject);
        _hashtable.Add("easetype", iTween.EaseType.linear);

        iTween.ValueTo(this.gameObject, _hashtable);
    }

    /// <summary>
    /// マスクのアルファ値を段々と変化させる
    /// </summary>
    /// <param name="value">目標のアルファ値</param>
    private void UpdateAlphaAnimation(float value)
    {
        float _alpha = INIT_ALPHA;

        _alpha = (float)value;

        // Values above MAX_ALPHA are clamped: BaseMaskShow(1.5f) tweens 0 to 1.5, but the mask
        // stays at 1.0 once the tween passes 1.0. No lower clamp is applied.
        if (MAX_ALPHA < _alpha)
        {
            _alpha = MAX_ALPHA;
        }
        // Alpha is written only when it actually changes.
        if (m_OwnerMask.color.a != _alpha)
        {
            m_OwnerMask.SetAlpha(_alpha);
        }
    }

    /// <summary>
    /// マスクの削除
    /// </summary>
    private void CompleteDismissAnimation()
    {
        m_OwnerMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// 閉じる時の処理
    /// </summary>
    public void CallbackCancel()
    {
        // Cancel only fades out and hides the mask; it does not close the popup.
        BaseMaskClose();
    }
}
