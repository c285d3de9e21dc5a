/*
 * Present box popup. OnPreShow sets the labels, loads and instantiates the unit level-up effect
 * under this popup in a hidden state, and spaces the item row and receive-all button to fit the
 * screen width. Init gives the paging component CallbackShowLevelup, which plays the effect once
 * per gained unit, one after another, and calls the finish action after the last one.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

public class PresentMenuView : BasePopupView {

    // Image警告対策:isRaycastTargetをfalse

    [SerializeField]
    private PagingPresentComponent m_PagingPresentComponent;
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Text m_TitleSubText;
    [SerializeField]
    private Text m_BackButtonText;
    [SerializeField]
    private Text m_UnderText;
    [SerializeField]
    private Text m_ReceiveAllButtonText;
    [SerializeField]
    private RectTransform m_RootPowerUp;
    [SerializeField]
    private HorizontalLayoutGroup m_ItemRoot;
    [SerializeField]
    private GameObject m_ReceiveAllButton;

    //プレゼントリスト
    private List<PresentData> m_PresentList;
    //レベルアップ演出確認用
    private string m_ResultPaymentId;

    private List<GetUnitData> m_GetUnitList;

    /// <summary>ユニットLvアップ演出</summary>
    UnitLevelupEffectComponent m_LvUpEffectComponent;

    #region イベント

    public override void OnPreShow() {

        //各種文字表示を設定
        m_TitleText.text = TextGetter.Get("Present_Title_Text");
        m_TitleSubText.text = TextGetter.Get("Present_Title_Sub_Text");
        m_BackButtonText.text = TextGetter.Get("Present_ReturnBack_Town");
        m_UnderText.text = TextGetter.Get("Present_Under_Text");
        m_ReceiveAllButtonText.text = TextGetter.Get("Present_Receive_All_Button_Text");

        // A new effect instance is loaded from Resources and created on every show.
        this.m_LvUpEffectComponent = UnityEngine.Object.Instantiate(Resources.Load<UnitLevelupEffectComponent>("ClientEffect/EffectUnitGet"));
        m_LvUpEffectComponent.InitializeCanvas();
        // false keeps the local transform, so the effect is placed relative to the popup.
        this.m_LvUpEffectComponent.gameObject.transform.SetParent(this.gameObject.transform, false);
        this.m_LvUpEffectComponent.gameObject.transform.AddPosZ(-1000.0f);
        // Stays hidden until the first level-up plays.
        this.m_LvUpEffectComponent.gameObject.SetActive(false);

        ScreenAdjustment();

    }
    private void ScreenAdjustment() {
        bool isIpad = SysInfo.isIpad;
        // iPad uses smaller base values; the margin is the same on both.
        float SCREEN_MARGIN = 165.0f;
        float exact = 763.0f;
        float item_X = 381.5f;
        if (isIpad) {
            exact = 639;
            item_X = 319f;
        }
        // Wide screens spread the items, e.g. width 1200 > 763 + 330 = 1093 gives spacing (1200 -
        // 763) / 2 = 218.5, pos_X 381.5 + 109.25 = 490.75, and a button x of 872.25.
        if (SingletonMonoBehaviour<MenuManager>.Instance.ScreenWidth > (exact + SCREEN_MARGIN * 2)) {
            // 調整する(無理に届かせない)場合
            m_ItemRoot.spacing = (SingletonMonoBehaviour<MenuManager>.Instance.ScreenWidth - exact) / 2;
            // 一番左から一番右へ距離の半分
            float pos_X = (exact / 2) + ((SingletonMonoBehaviour<MenuManager>.Instance.ScreenWidth - exact) / 4);
            m_ReceiveAllButton.transform.SetPosX(pos_X + item_X);
        } else {
            m_ItemRoot.spacing = 0;// 変更しない(無理に届かせる)場合
            // This reduces to ScreenWidth / 2, e.g. width 1000 gives 500 + 381.5 = 881.5.
            float pos_X = (exact / 2) + ((SingletonMonoBehaviour<MenuManager>.Instance.ScreenWidth - exact) / 2);
            m_ReceiveAllButton.transform.SetPosX(pos_X + item_X);
        }
    }
    private void CallbackShowLevelup(List<GetUnitData> _getUnitList, Action _finish) {
        m_GetUnitList = _getUnitList;
        // Starts the chain at the first unit; the list must have at least one entry, because index
        // 0 is read.
        StartCoroutine(ShowLevelup(0, _finish));
    }
    private IEnumerator ShowLevelup(int index,Action _finish) {
        // Short pause before each unit's effect.
        yield return new WaitForSeconds(0.15f);
        m_LvUpEffectComponent.gameObject.SetActive(true);

        // The effect's completion hides it and either starts the next unit or calls finish, so the
        // effects never overlap.
        m_LvUpEffectComponent.Initialize(m_GetUnitList[index], () => {
            m_LvUpEffectComponent.gameObject.SetActive(false);
            m_RootPowerUp.gameObject.SetActive(false);
            if (index + 1 < m_GetUnitList.Count) {
                StartCoroutine(ShowLevelup(index + 1, _finish));
            } else {
                _finish();
            }
        });

    }

    public override void OnPostShow() {

        //ヘッダーアニメーター
        m_HeaderAnimator.SetActive(true);

        //フッターアニメーター
        m_FooterAnimator.SetActive(true);
    }
    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(Action _playerLevelUpFinishCallback) {

        //プレゼントリスト初期化
        m_PagingPresentComponent.Init(CallbackShowLevelup, _playerLevelUpFinishCallback);
    }

}
