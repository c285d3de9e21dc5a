/*
 * Shows one unit's detail profile in a popup used in party building, with optional paging,
 * change-unit and rental buttons and a row of action buttons built from ButtonData. Callers call
 * one of the Init overloads and SetButtonCallback, and the click handlers then forward to the
 * stored callbacks. Only the overload that takes sorting values records a canvas setting, which
 * OnPreShow turns into a canvas and OnPostClose clears. The select-mode flag sets the margin and
 * which object groups are visible. The loading flag decides whether the profile is filled with
 * unit data or put in its loading state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;

/// <summary>ゲーム開始前のパーティ編成、コロシアムでの編成時に使う古キャラ詳細表示UI</summary>
public class UnitDetailView : BasePopupView
{
    /// <summary>マージンの大きさを調整するもの</summary>
    [SerializeField]
    private RectTransform m_Margin = null;

    //下部ボタン
    [SerializeField]
    private RectTransform m_UnitDetailPopupButtonRoot = null;
    [SerializeField]
    private UnitDetailPopupButton m_UnitDetailPopupButtonPrefab = null;

    //古キャラ詳細プロフィール
    [SerializeField]
    private UnitDetailProfileWithGrouping m_UnitDetail = null;

    #region ボタン関連
    /// <summary>
    /// The two object groups are always set to opposite active states by Init, one shown in select
    /// mode and the other outside it.
    /// </summary>
    [SerializeField, Tooltip("動作が不要な表示用の際に非表示にするオブジェクト郡")]
    private GameObject[] m_SelectModeObjectArray = new GameObject[0];
    [SerializeField, Tooltip("動作が不要な表示用の際に表示するオブジェクト郡")]
    private GameObject[] m_NotSelectModeObjectArray = new GameObject[0];

    [SerializeField]
    private TorokkoButton m_LeftButton = null;
    [SerializeField]
    private TorokkoButton m_RightButton = null;
    [SerializeField]
    private TorokkoButton m_ChangeSelectUnitButton = null;

    [SerializeField]
    private TorokkoButton m_RentalButton = null;
    [SerializeField]
    private AlphaSplitImage m_RentalOuterImage = null;
    [SerializeField]
    private AlphaSplitImage m_RentalInnerImage = null;
    /// <summary>
    /// These stay null until SetButtonCallback runs, and each matching click handler does nothing
    /// while its callback is null.
    /// </summary>
    private Action m_OnClickMoveRight = null;
    private Action m_OnClickMoveLeft = null;
    private Action<UInt64> m_OnClickChangeUnit = null;
    #endregion

    private UserUnitData m_UnitData;
    private UInt64 m_OwnerUserId;
    private string m_UserName;

    /// <summary>
    /// Pool of action-button instances kept across Init calls. SetButtonList only adds to it, and
    /// surplus entries are deactivated, not destroyed.
    /// </summary>
    private List<UnitDetailPopupButton> m_UnitDetailPopupButtonList = new List<UnitDetailPopupButton>();
    private bool m_IsLoading = false;
    public bool IsLoading { get { return m_IsLoading; } }

    #region 処理前準備
    /// <summary>
    /// 表示前処理（Override）
    /// ここまで各アニメーションが走らない
    /// </summary>
    public override void OnPreShow()
    {
        // Canvas整理
        if (m_CanvasSetting != null)
        {
            // This runs only when the sorting overload of Init has recorded a setting since the
            // last close.
            AddCanvas(m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder);
        }
    }

    /// <summary>
    /// 表示後処理（Override）
    /// 各アニメーションが走った後に呼出
    /// </summary>
    public override void OnPostShow()
    {
        m_HeaderAnimator.SetActive(true);
        m_FooterAnimator.SetActive(true);
    }

    /// <summary>
    /// 終了元処理
    /// 各アニメーションの前に呼出
    /// </summary>
    public override void OnPreClose()
    {
    }

    /// <summary>
    /// 終了後処理
    /// 各アニメーションの後に呼出
    /// 全部再生された終了後の消去される前
    /// </summary>
    public override void OnPostClose()
    {
        // With the setting cleared, a later show set up only through the shorter Init overload
        // adds no canvas until the sorting overload records one again.
        m_CanvasSetting = null;
    }

    /// <summary>
    /// 消去アニメーション中処理（Override）
    /// </summary>
    public override void OnDismissingAnimation(float value)
    {
    }
    #endregion

    #region API
    /// <summary>初期化イベント</summary>
    /// <param name="unitData">自キャラデータ</param>
    /// <param name="userId">所有ユーザーID</param>
    /// <param name="userName">所有ユーザー名</param>
    /// <param name="btnDatas">ボタン達のデータ</param>
    /// <param name="isLoading">読み込み中フラグ</param>
    /// <param name="sortingLayer">SortingLayer表示優先度</param>
    /// <param name="sortingOrder">SortingOrder表示優先度</param>
    /// <param name="isSelectMode">選択状態にある（選択状態にあったら上部ヘッダーのパーティー選択・スキルスロットの処理で表示）</param>
    /// <param name="isChangeSelectUnit">別キャラ選択可能状態か（パーティーに編成していない場合のみ、旧で言う右側選択ボタンを表示）</param>
    /// <param name="isRentalMode">レンタル登録モード</param>
    public void Init(UserUnitData unitData, UInt64 userId, string userName, ButtonData[] btnDatas, bool isLoading, int sortingLayer, int sortingOrder, bool isSelectMode = true, bool isChangeSelectUnit = true, bool isRentalMode = false)
    {
        // The sorting is recorded before delegating, so OnPreShow can add a canvas with this layer
        // and order.
        m_CanvasSetting = new CanvasSetting(sortingLayer, sortingOrder);
        Init(unitData, userId, userName, btnDatas, isLoading, isSelectMode, isChangeSelectUnit, isRentalMode);
    }

    /// <summary>処理共通部分の初期化イベント</summary>
    /// <param name="unitData">自キャラデータ</param>
    /// <param name="userId">所有ユーザーID</param>
    /// <param name="userName">所有ユーザー名</param>
    /// <param name="btnDatas">ボタン達のデータ</param>
    /// <param name="isLoading">読み込み中フラグ</param>
    /// <param name="isSelectMode">選択状態にある（選択状態にあったら上部ヘッダーのパーティー選択・スキルスロットの処理で表示）</param>
    /// <param name="isChangeSelectUnit">別キャラ選択可能状態か（パーティーに編成していない場合のみ、旧で言う右側選択ボタンを表示）</param>
    /// <param name="isRentalMode">レンタル登録モード</param>
    public void Init(UserUnitData unitData, UInt64 userId, string userName, ButtonData[] btnDatas, bool isLoading, bool isSelectMode = true, bool isChangeSelectUnit = true, bool isRentalMode = false)
    {
        m_UnitData = unitData;
        m_OwnerUserId = userId;
        m_UserName = userName;
        m_IsLoading = isLoading;

        // Select mode sets the margin's lower-left offset to 260 on x. Otherwise it is reset to
        // zero, so a reused view does not keep an earlier offset.
        m_Margin.offsetMin = isSelectMode ? new Vector2(260f, 0f) : new Vector2(0f, 0f);

        for (int i = 0; i < m_SelectModeObjectArray.Length; ++i)
        {
            m_SelectModeObjectArray[i].SetActive(isSelectMode);
        }

        for (int i = 0; i < m_NotSelectModeObjectArray.Length; ++i)
        {
            m_NotSelectModeObjectArray[i].SetActive(!isSelectMode);
        }

        // パーティー選択の為に選択できるキャラを切り替えるボタン
        m_ChangeSelectUnitButton.gameObject.SetActive(isChangeSelectUnit);
        m_RentalButton.gameObject.SetActive(isRentalMode);
        // A unit with isUserRental true gets a non-interactable rental button and the second
        // sprite of each pair. Otherwise the button is clickable and uses the first sprites.
        m_RentalButton.interactable = !unitData.isUserRental;
        m_RentalInnerImage.SetSprite(!unitData.isUserRental ? "btn_37F4EF" : "button_type_23_C6B6B1", false);
        m_RentalOuterImage.SetSprite(!unitData.isUserRental ? "button_type_19_middle" : "button_type_07_woodFrame_off", false);

        // While loading, unitData is not passed to the profile at all, and the profile shows its
        // loading state instead.
        if (!m_IsLoading)
        {
            m_UnitDetail.Init(m_UnitData);
        }
        else
        {
            m_UnitDetail.InitializeForLoading();
        }

        // Each button click runs the action of its own ButtonData, and the button passed to the
        // click callback is ignored.
        SetButtonList(m_UnitDetailPopupButtonList, m_UnitDetailPopupButtonPrefab, btnDatas, m_UnitDetailPopupButtonRoot, (button, data) =>
        {
            button.SetData(data, (b) =>
            {
                data.action();
            });
        });

    }

    /// <summary>ボタンイベント</summary>
    /// <param name="moveRightButtonCallback">右へ移動</param>
    /// <param name="moveLeftButtonCallback">左へ移動</param>
    /// <param name="changeUnitButtonCallback">キャラクター変更で対象者を変更む</param>
    public void SetButtonCallback(Action moveRightButtonCallback, Action moveLeftButtonCallback, Action<UInt64> changeUnitButtonCallback = null)
    {
        m_OnClickMoveRight = moveRightButtonCallback;
        m_OnClickMoveLeft = moveLeftButtonCallback;
        m_OnClickChangeUnit = changeUnitButtonCallback;
    }

    /// <summary>ボタン設定処理</summary>
    /// <param name="buttonDatas">ボタンデータ</param>
    private void SetButtonList<T1, T2>(List<T1> buttonList, T1 prefab, T2[] buttonDatas, RectTransform parent, Action<T1, T2> onSet) where T1 : MonoBehaviour
    {
        // i is declared outside the loops, so the second loop starts where the first stopped and
        // hides only the leftover instances.
        int i = 0;
        for (; i < buttonDatas.Length; ++i)
        {
            T1 button = null;
            // For example, a pool of 3 with 2 datas reuses entries 0 and 1 and hides entry 2. A
            // pool of 3 with 4 datas reuses all three and instantiates a fourth, which stays in
            // the pool.
            if (i < buttonList.Count)
            {
                button = buttonList[i];
            }
            else
            {
                button = Instantiate(prefab);
                buttonList.Add(button);
            }
            button.gameObject.SetActive(true);
            // Parent and scale are set on every pass, so a freshly instantiated prefab also ends
            // up under the given root at scale 1.
            button.transform.SetParent(parent);
            button.transform.SetScale(1);
            onSet(button, buttonDatas[i]);
        }

        for (; i < buttonList.Count; ++i)
        {
            buttonList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>ボタンに対する押せるか設定の状態</summary>
    /// <param name="rightEnable">右への移動ボタンイベントが有効か</param>
    /// <param name="leftEnable">左への移動ボタンイベントが有効か</param>
    public void SetMoveButton(bool rightEnable, bool leftEnable)
    {
        // The buttons are hidden rather than made non-interactable, so a disabled direction
        // disappears from the screen.
        m_RightButton.gameObject.SetActive(rightEnable);
        m_LeftButton.gameObject.SetActive(leftEnable);
    }

    public override void OnClickClose()
    {
        base.OnClickClose();
    }
    #endregion

    #region ボタンイベント
    public void OnClickMoveRight()
    {
        if (m_OnClickMoveRight != null)
        {
            // The select sound plays only when a callback exists, so a tap with no callback is
            // silent; the left handler below works the same way.
            TorokkoSound.PlaySelectSe();
            m_OnClickMoveRight();
        }
    }

    public void OnClickMoveLeft()
    {
        if (m_OnClickMoveLeft != null)
        {
            TorokkoSound.PlaySelectSe();
            m_OnClickMoveLeft();
        }
    }

    public void OnClickSelectUnit()
    {
        if (m_OnClickChangeUnit != null)
        {
            // This passes the UserUnitId of the unit from the last Init, so the callback learns
            // which unit is being replaced.
            m_OnClickChangeUnit(m_UnitData.UserUnitId);
        }
    }
    #endregion
}
