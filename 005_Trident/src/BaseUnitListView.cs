/*
 * Base for unit list popups that show one user unit at a time in a detail panel with a 3D model.
 * Initialize sets the titles, back text, back callback and grouping type before showing. OnPreShow
 * disables the zoom and info buttons, and OnPostShow fills m_UserUnitList. CallbackInit then picks
 * the active unit, and SetupInit loads the detail panel and enables the buttons again. Subclasses
 * supply next/previous unit selection and detail setup through the abstract members. Closing stops
 * m_Coroutine and hides the model, and destruction closes any open preview popup and releases the
 * icon resource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base画面
/// </summary>
public abstract class BaseUnitListView : BasePopupView
{
    #region enum

    public enum eLoadState
    {
        /// <summary>未</summary>
        None = 0,
        /// <summary>読込中</summary>
        Loading = 1,
        /// <summary>完了</summary>
        Complete = 2,
    }
    #endregion

    [SerializeField]
    protected UnitDetailProfileMini m_UnitDetail = null;
    [SerializeField]
    private Text m_TitleJpText = null;
    [SerializeField]
    private Text m_TitleEnText = null;
    [SerializeField]
    protected UnityEngine.Canvas m_UnitDetailCanvas = null;

    [SerializeField]
    protected Text m_BtnBackText = null;

    [SerializeField]
    protected Button m_BtnZoom = null;
    [SerializeField]
    protected Button m_BtnInfo = null;
    [SerializeField]
    protected Button m_BtnCharaInfo = null;

    /// <summary>ユーザーのユニットリスト</summary>
    protected Dictionary<ulong, UserUnitData> m_UserUnitList;
    /// <summary>アクティブなユーザーのユニット</summary>
    protected UserUnitData m_ActiveUserUnit;
    /// <summary>
    /// Set while the zoom preview popup is open, so OnDestroyMethod knows whether that popup still
    /// has to be closed.
    /// </summary>
    protected bool m_IsPreviewUnit = false;

    protected UnitDetailView m_UnitDetailPopup;
    /// <summary>
    /// Anchored position of m_UnitDetail recorded in OnStart; it is only recorded when m_UnitDetail
    /// is assigned.
    /// </summary>
    protected Vector3 m_UnitDetailOriginalPosition;

    protected Action m_BackCallback = null;
    /// <summary>
    /// OnPostClose runs m_BackCallback only when this is true; nothing in this class sets it.
    /// </summary>
    protected bool m_IsClose = false;

    private IconResource m_UnitIconRes;

    protected abstract void UnitDetailInitialize(UserUnitData unitData);
    public abstract void OnClickInfo();
    protected abstract UserUnitData ActiveNextUnitData();
    protected abstract UserUnitData ActivePrevUnitData();

    protected Coroutine m_Coroutine = null;
    protected eGroupingType m_GroupingType;
    protected static readonly Vector3 POPUP_OFFSET = new Vector3(0, 0, -500);
    protected static readonly Color32 POPUP_TAPGUARD_COLOR = new Color32(0x23, 0x0b, 0x02, 0xf2);
    
    /// <summary>
    /// アクティブなユーザユニットID
    /// </summary>
    protected virtual ulong ActiveUserUnitId
    {
        get
        {
            // Returns 0 while no unit is active, so 0 means "nothing selected" to
            // CallbackActiveCheck.
            if (m_ActiveUserUnit == null)
            {
                return 0;
            }
            return m_ActiveUserUnit.UserUnitId;
        }
    }

    #region Unityコールバック

    /// <summary>
    /// Start時に呼ばれます.
    /// </summary>
    void Start()
    {
        OnStart();
    }

    /// <summary>
    /// Start時に呼ばれます.
    /// </summary>
    protected virtual void OnStart()
    {
        // ユニット詳細
        m_UnitDetailCanvas.overrideSorting = false;

        // The detail panel is optional here; the original position is captured only when it
        // exists.
        if(m_UnitDetail != null)
        {
            m_UnitDetailOriginalPosition = m_UnitDetail.GetRectTransform().anchoredPosition3D;
        }
    }

    /// <summary>
    /// 破棄される.
    /// </summary>
    private void OnDestroy()
    {
        OnDestroyMethod();
    }

    /// <summary>
    /// 破棄される.
    /// </summary>
    protected virtual void OnDestroyMethod()
    {
        // Closes the preview first if it is still open, so it does not outlive this view.
        if(m_IsPreviewUnit) {
            MenuManager.ClosePopup<UnitPreviewPopup>();
        }
        if (m_UnitIconRes != null)
        {
            m_UnitIconRes.Release();
            m_UnitIconRes = null;
        }
    }

    /// <summary>
    /// 表示するときのにでコールします.1度だけ呼ばれます..
    /// </summary>
    public override void OnPreShow()
    {
        // Buttons stay disabled until SetupInit has loaded a unit, so they cannot act on an empty
        // detail panel.
        m_BtnZoom.interactable = false;
        m_BtnInfo.interactable = false;
        m_BtnCharaInfo.interactable = false;
    }

    /// <summary>
    /// メニューが表示した後にコールします.
    /// </summary>
    public override void OnPostShow()
    {
        // A list already supplied, for example by a subclass before showing, is kept; only a null
        // or empty list is rebuilt here.
        if (m_UserUnitList == null || m_UserUnitList.Values.Count == 0)
        {
            if (m_GroupingType == eGroupingType.Free)
            {
                // フリーバトル用にデータ作り直し
                m_UserUnitList = new Dictionary<ulong, UserUnitData>();
                // Each player unit is converted by CreateFreeBattleUnitData and keyed by the id of
                // the new copy. Dictionary.Add throws if two copies share an id.
                foreach (KeyValuePair<ulong, UserUnitData> userUnit in SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList)
                {
                    UserUnitData userUnitData = new UserUnitData();
                    userUnitData.CreateFreeBattleUnitData(userUnit.Value, 10);
                    m_UserUnitList.Add(userUnitData.UserUnitId, userUnitData);
                }
            }
            else
            {
                // Shares the PlayerManager dictionary itself rather than a copy, so later changes
                // there show up in this list.
                m_UserUnitList = SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList;
            }
        }
    }

    /// <summary>
    /// メニューを閉じる処理を実行する前にコールします.
    /// </summary>
    public override void OnPreClose()
    {
        if (m_Coroutine != null)
        {
            // Stops a running coroutine before closing so it cannot touch the view mid-close.
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }

        // モデル非表示
        m_UnitDetail.ModelHide();
    }

    /// <summary>
    /// メニューを閉じ終わった後にコールします.
    /// </summary>
    public override void OnPostClose()
    {
        // Runs only when a back callback was given to Initialize and m_IsClose is true.
        if (m_BackCallback != null && m_IsClose == true)
        {
            m_BackCallback();
        }
    }
    #endregion

    #region PublicMethod

    /// <summary>
    /// 戻るボタンのイベントを取得
    /// </summary>
    public virtual void Initialize(string _titleJpText, string _titleEnText, Action _onBack, string _backText, eGroupingType _groupingType = eGroupingType.None)
    {
        m_TitleJpText.text = _titleJpText;
        m_TitleEnText.text = _titleEnText;

        m_BackCallback = _onBack;
        // The back label is optional; the titles and callback are set regardless.
        if (m_BtnBackText != null)
        {
            m_BtnBackText.text = _backText;
        }
        m_GroupingType = _groupingType;
    }

    /// <summary>
    /// 拡大表示する
    /// </summary>
    public virtual void OnClickZoom()
    {
        // The open callback sets m_IsPreviewUnit and builds the preview from the unit currently in
        // m_UnitDetail on the "Popup" sorting layer. The close callback clears the flag.
        MenuManager.OpenPopup<UnitPreviewPopup>((v) => {
            m_IsPreviewUnit = true;
            v.InitWithCanvas(m_UnitDetail.GetUnitData(), SortingLayer.NameToID("Popup"), 1);
        }, POPUP_OFFSET, POPUP_TAPGUARD_COLOR, MenuManager.eAnimType.FadeOnly, (d) => {
            m_IsPreviewUnit = false;
        });
    }

    protected void OnShowNextUnit()
    {
        // Subclasses choose the next unit; whatever they return goes straight into
        // UnitDetailInitialize.
        UnitDetailInitialize(ActiveNextUnitData());
    }
    protected void OnShowPrevUnit()
    {
        UnitDetailInitialize(ActivePrevUnitData());
    }

    /// <summary>
    /// ユーザーユニットIDが一致してるかチェック
    /// </summary>
    /// <param name="_userUnitId"></param>
    /// <returns></returns>
    protected virtual bool CallbackActiveCheck(ulong _userUnitId)
    {
        if (ActiveUserUnitId == _userUnitId) return true;
        else return false;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_selectId"></param>
    protected virtual void CallbackInit(ulong _selectId)
    {
        // An id missing from m_UserUnitList is ignored, leaving the active unit and the panel
        // unchanged. This check also guards the direct lookup inside SetupInit.
        if (m_UserUnitList.ContainsKey(_selectId)) m_ActiveUserUnit = m_UserUnitList[_selectId];
        else return;

        SetupInit(_selectId);
    }

    /// <summary>
    /// デッキからの変更フラグチェック.
    /// </summary>
    /// <param name="_userUnitId">ユーザユニットID</param>
    /// <returns></returns>
    protected virtual int CallbackCheck(ulong _userUnitId)
    {
        // Default flag value; subclasses override it to report the unit's deck state, which
        // SetupInit passes to m_UnitDetail.Init.
        return 0;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="_userUnitId"></param>
    protected virtual void SetupInit(ulong _userUnitId)
    {
        // The id must be a key of m_UserUnitList, because the indexer below throws for a missing
        // key.
        int isActive = CallbackCheck(_userUnitId);

        m_UnitDetail.Init(m_UserUnitList[_userUnitId], isActive);

        // モデルを表示
        m_UnitDetail.InitModel();

        // Re-enables the buttons that OnPreShow disabled, now that a unit is loaded.
        m_BtnZoom.interactable = true;
        m_BtnInfo.interactable = true;
        m_BtnCharaInfo.interactable = true;
    }

    /// <summary>
    /// アクティブなユニットデータ情報を返します.
    /// </summary>
    /// <returns>ユニットデータ情報</returns>
    protected virtual UserUnitData ActiveUnitData()
    {
        return m_ActiveUserUnit;
    }

    /// <summary>
    /// ユーザーユニット情報を更新する
    /// </summary>
    /// <param name="_userUnitId"></param>
    protected void SetUserData(ulong _userUnitId)
    {
        // Unlike CallbackInit, this only switches the active unit; it does not refresh the detail
        // panel, model or buttons.
        if (m_UserUnitList.ContainsKey(_userUnitId))
        {
            m_ActiveUserUnit = m_UserUnitList[_userUnitId];
        } else {
        }
    }

    #endregion
}
