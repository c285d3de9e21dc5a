/*
 * Lists the player's released units that are not in a rental application and lets the player
 * select one. Tapping the selected unit again opens a scout popup; its result plays a level-up
 * effect and then a result alert. OnPostShow builds m_ScoutDummyList, keyed by unit id, and gives
 * the list component the select and highlight callbacks; the selection is the id in
 * m_ActiveUnitId. A dimming mask fades in and out through iTween value tweens, and
 * IsTapGuardClosing blocks selection while it fades out. m_BackKeyEnable blocks closing from the
 * start of the effect until the alert's button is pressed, and pickup data stored by the popup
 * reaches the owner only when the view closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scoutリストビュークラス
/// </summary>
public class ScoutListView : BaseUnitListView
{
    /// <summary>
    /// Upper clamp used in UpdateAlphaAnimation; tween values above 1 are cut to 1.
    /// </summary>
    private static readonly float MAX_ALPHA = 1f;                   // 最大の不透明度
    /// <summary>
    /// Start value of the fade-in and end value of the fade-out.
    /// </summary>
    private static readonly float MIN_RANGE			= 0f;	// 最小の出力値
    private static readonly float INIT_ALPHA = 0f;     // 最初のアルファ
    /// <summary>
    /// Both fades last 0.15 seconds with linear easing.
    /// </summary>
    private static readonly float OPEN_DURATION	= 0.15f;						// 表示時間
    private static readonly float CLOSE_DURATION = 0.15f;						// 非表示時間

    //----------------------------------------------------------
    // SerializeField
    //----------------------------------------------------------
    [Header("----- ScoutListView -----------------")]
    [SerializeField]
    private ScoutListComponent	m_ListParts			= null;
    [SerializeField]
    private Text				m_PlayerGoldText	= null;	// 金テキスト

    // ユニット強化演出系
    [SerializeField]
    private RectTransform           m_RootPowerUp       = null;
    [SerializeField]
    private Image                   m_OwnerMask         = null; // マスク全体
    [SerializeField]
    private Canvas                  m_MaskCanvas        = null;

    //----------------------------------------------------------
    // Data
    //----------------------------------------------------------
    private Dictionary<ulong, UserUnitData> m_ScoutDummyList
        = new Dictionary<ulong, UserUnitData>();
    /// <summary>
    /// 0 means nothing is selected; CallbackActiveCheck never treats 0 as active.
    /// </summary>
    private ulong							m_ActiveUnitId		= 0;
    /// <summary>
    /// A new instance is created from Resources in each OnPostShow and parented under this view.
    /// </summary>
    private UnitLevelupEffectComponent      m_LvUpEffectComponent = null; // 強化完了演出用
    private UnitEffectPowerUp               m_PowerUpEffect = null;
    private Action							        m_OwnerUpdateDisp = null;	// オーナーのDispUpdate
    private System.Action<Dictionary<string, object>>    m_PickupUpdateDisp = null;  // Pickup更新用
    /// <summary>
    /// Set by the scout popup through CallbackPickupData and delivered in OnPostClose, then cleared
    /// so it is sent once.
    /// </summary>
    private Dictionary<string, object>      m_PickupData = null;
    /// <summary>
    /// Set when the scout popup opens and cleared by its close callback.
    /// </summary>
    private ScoutPopup                      m_ScoutPopup = null;        // スカウトポップの管理用
    /// <summary>
    /// True from the start of BaseMaskClose until CompleteDismissAnimation; CallbackSelect ignores
    /// taps during that time.
    /// </summary>
    private bool                            IsTapGuardClosing = false;
    /// <summary>
    /// False while the level-up effect and the result alert are showing; OnClickClose then does
    /// nothing.
    /// </summary>
    private bool                            m_BackKeyEnable = true;     // もどるキー用

    public override void OnPreShow() {
        base.OnPreShow();
        // The mask starts hidden; BaseMaskShow turns it on.
        m_OwnerMask.gameObject.SetActive(false);
        UpdateDisp();
    }

    public override void OnPostShow() {
        base.OnPostShow();

        // エフェクトコンポーネント生成
        m_LvUpEffectComponent = Instantiate(Resources.Load<UnitLevelupEffectComponent>("ClientEffect/EffectUnitGet"));

        m_LvUpEffectComponent.InitializeCanvas();

        m_LvUpEffectComponent.gameObject.transform.SetParent(this.gameObject.transform, false);
        // Moved -1000 on z and kept inactive until ShowLvupJoin enables it.
        m_LvUpEffectComponent.gameObject.transform.AddPosZ(-1000f);
        m_LvUpEffectComponent.gameObject.SetActive(false);

        // The mask canvas sorts on the Popup layer at order 1; the help and scout popups are given
        // order + 1 so they draw over it.
        m_MaskCanvas.overrideSorting = true;
        m_MaskCanvas.sortingLayerID = SortingLayer.NameToID("Popup");
        m_MaskCanvas.sortingOrder = 1;

        // Rebuilt from scratch on each show, so units whose rental state changed are added or left
        // out.
        m_ScoutDummyList.Clear();

        // 表示可能なユニットリストの作成　
        // 全解放ユニットで応募中以外のユニットが対象
        // ユーザの現在のユーザランクで属してるグループにユニットがいるかとる
        for (int i = 0; i < SingletonMonoBehaviour<PlayerManager>.Instance.myData.MaxPlayerLevel(); i++)
        {
            // Released units are fetched for each player level from 1 to MaxPlayerLevel(). For
            // example, a maximum of 3 queries levels 1, 2 and 3; a null group is skipped.
            List<UserUnitData> data = SingletonMonoBehaviour<PlayerManager>.Instance.GetReleaseUnitDatas((uint)i + 1);
            if (data == null)
            {
                continue;
            }

            for (int j = 0; j < data.Count; j++)
            {
                // レンタル申請中以外ならリストに入れるぜ
                if (data[j].rentalFlag == 0) {
                    // Dictionary.Add throws on a repeated key, so each unit id must appear in only
                    // one level group.
                    m_ScoutDummyList.Add(data[j].unitId, data[j]);
                }
            }
        }

        // リストの初期化だぜ
        m_ListParts.Initialize(CallbackSelect, CallbackActiveCheck);
    }

    /// <summary>
    /// Runs the pickup callback with the stored data only after the view has closed, then clears
    /// the data so a later close does not send it again.
    /// </summary>
    public override void OnPostClose() {
        // ピックアップ用の処理ブチ込むふーん最悪だね
        if (m_PickupUpdateDisp != null && m_PickupData != null) {
            m_PickupUpdateDisp(m_PickupData);
            m_PickupData = null;
        }
    }

    /// <summary>記憶用ユーザーユニットのユーザーID</summary>
    protected override ulong ActiveUserUnitId
    {
        get
        {
            return m_ActiveUnitId;
        }
    }

    /// <summary>
    /// そこにあるスキンのセットアップ
    /// </summary>
    protected override void SetupInit(ulong _userUnitId)
    {
        // Looks the unit up by the passed id; an id missing from m_ScoutDummyList throws
        // KeyNotFoundException, so callers pass the id just stored in m_ActiveUnitId.
        m_UnitDetail.Init(m_ScoutDummyList[_userUnitId]);
        m_UnitDetail.InitModel();

        m_BtnZoom.interactable = true;
        m_BtnInfo.interactable = true;
        m_BtnCharaInfo.interactable = true;
    }

    public override int HelpId { get { return 10096;} }

    /// <summary>
    /// 初期化
    /// バックキーで初期化されるためバックキーを標準を外して内部で設定する
    /// </summary>
    /// <param name="_callbackUpdateDisp"></param>
    /// <param name="_callbackUpdatePickup"></param>
    public void Initialize(string _titleJpText, string _titleEnText, string _backText,
        Action _callbackUpdateDisp, Action<Dictionary<string, object>> _callbackUpdatePickup)
    {
        base.Initialize(_titleJpText, _titleEnText, null, _backText);

        m_OwnerUpdateDisp	= _callbackUpdateDisp;
        m_PickupUpdateDisp = _callbackUpdatePickup;
        // The back key is enabled again on each initialization.
        m_BackKeyEnable = true;
    }

	/// <summary>
	/// 表示の更新
	/// </summary>
	public void UpdateDisp()
	{
        // 所持金
        m_PlayerGoldText.text = TorokkoUtil.GetSpaceFormatGold(SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold);

        // 親の表示更新
		m_OwnerUpdateDisp();
	}

    //----------------------------------------------------------
    // 押したとき
    //----------------------------------------------------------
    /// <summary>
    /// ユニット情報を押したとき
    /// </summary>
    public override void OnClickInfo()
    {
		// ユニットの詳細ポップアップを出す
		MenuManager.OpenPopup<UnitDetailView>(
			(v) => {
				// Same detail popup as the rental view, but the last flag is false and only the
				// next/previous callbacks are set.
				v.Init(m_UnitDetail.GetUnitData(), SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId,
					SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName,
					new ButtonData[0], false, true, false, false);

                // 切り替えボタンをセットする
                v.SetButtonCallback(OnShowNextUnit, OnShowPrevUnit);

				// 重なり順の調整のためキャッシュするよん
				m_UnitDetailCanvas.overrideSorting = true;
				// Cached so UnitDetailInitialize can refresh the popup when the shown unit
				// changes.
				m_UnitDetailPopup = v;
                // The panel sits -500 on z while the popup is open and returns to its stored
                // position on close.
                m_UnitDetail.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition + new Vector3(0, 0, -500);
			},
			POPUP_OFFSET, POPUP_TAPGUARD_COLOR, MenuManager.eAnimType.FadeOnly,
			// 画面下から出す
			(d) => {
				m_UnitDetailCanvas.overrideSorting = false;
				m_UnitDetailPopup = null;
                m_UnitDetail.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition;
                // Scrolls the list to whichever unit is active when the popup closes.
                m_ListParts.ListPosChange(this.ActiveUserUnitId);
			});
    }

    /// <summary>
    /// 1231 スカウトを閉じる処理
    /// </summary>
    public override void OnClickClose()
    {
        // Closing is refused while the effect or the result alert is running.
        if (!m_BackKeyEnable) {
            return;
        }

        base.OnClickClose();
    }

    /// <summary>
    /// ヘルプボタンを押したとき
    /// </summary>
    public override void OnClickHelp()
    {
        if (this.HelpId == -1){
            return;
        }

        TorokkoSound.PlaySubmitSe();

        // 該当するページIDからデータを取ってくる
        var helpContent = MasterHelpContents.Get(this.HelpId.ToString());
        var helpTitle = MasterHelpTitle.Get(helpContent.helpTitleid.ToString());

        // The help popup is layered one sorting order above the mask canvas so it shows over the
        // dimming mask.
        MenuManager.OpenPopup<HelpContentsView>(
            (v) =>
            {
                // ヘルプデータ設定
                v.Init(
                    helpTitle.title.Replace("\n", string.Empty),
                    helpContent, null, m_MaskCanvas.sortingLayerID, m_MaskCanvas.sortingOrder + 1);
            },
            POPUP_OFFSET, 0.85f, MenuManager.eAnimType.FadeOnly,
            // 画面下から出す
            null);
    }

    /// <summary>
    /// 数値用アクティブチェック
    /// </summary>
    protected override bool CallbackActiveCheck(ulong _unitId)
    {
        // True only for a non-zero id equal to m_ActiveUnitId.
        return (_unitId == 0UL || this.ActiveUserUnitId != _unitId) ? false : true;
    }

	/// <summary>
	/// 選択処理
	/// </summary>
	private void CallbackSelect(ulong _selectId)
    {
        // Taps are ignored while the mask fades out.
        if (IsTapGuardClosing)
        {
            return;
        }
        // Tapping the selected unit again opens the scout popup; tapping any other unit only
        // selects it.
        if (m_ActiveUnitId == _selectId)
        {
            // スカウトが使用中
            TorokkoSound.PlaySubmitSe();
            // Fades the mask up to 0.85 alpha over OPEN_DURATION.
            BaseMaskShow(0.85f);
            m_OwnerMask.gameObject.SetActive(true);

            // The popup gets the selected unit's data, the effect, pickup and cancel callbacks,
            // and a sorting order one above the mask canvas; its own tap guard alpha is 0.
            m_ScoutPopup = MenuManager.OpenPopup<ScoutPopup>(
                (v) => {
                    v.Initialize(m_ScoutDummyList[m_ActiveUnitId],
                        CallbackShowLvupJoinEffect, CallbackPickupData, CallbackCancel,
                        m_MaskCanvas.sortingLayerID, m_MaskCanvas.sortingOrder + 1);
            },
                POPUP_OFFSET, 0f, MenuManager.eAnimType.FadeOnly,
                (dialog) => {
                    // Clearing the reference when the popup closes.
                    m_ScoutPopup = null;
            });
        }
        else
        {
            TorokkoSound.PlaySelectSe();
            // The id is set before the partial refresh so the highlight moves, and before
            // SetupInit, which looks it up.
            m_ActiveUnitId = _selectId;
            m_ListParts.ListViewPartRefresh();
            this.SetupInit(this.ActiveUserUnitId);
        }
    }

    // 1231 ユニット強化演出系
    /// <summary>お手伝い結果演出</summary>
    private void CallbackShowLvupJoinEffect(Dictionary<string, object> _dict)
    {
        // Blocks the back key until the result alert's button re-enables it.
        m_BackKeyEnable = false;

        var beforeLv    = DataGetter.GetDictData<int>(_dict, KeyConst.KEY_GET_BEFORE_LV);
        var afterLv     = DataGetter.GetDictData<int>(_dict, KeyConst.KEY_GET_AFTER_LV);
        var title       = DataGetter.GetDictData<string>(_dict, KeyConst.KEY_POP_ALERT_TITLE);
        var mess        = DataGetter.GetDictData<string>(_dict, KeyConst.KEY_POP_ALERT_MESSAGE);
        // The unit data entry is cast to GetUnitData, so any other object type stored under that
        // key throws InvalidCastException.
        var unitGetData = (GetUnitData)DataGetter.GetDictData<object>(_dict, KeyConst.KEY_GET_UNIT_DATA);

        // The coroutine runs on this view, so Unity stops it if this GameObject is deactivated or
        // destroyed.
        StartCoroutine(ShowLvupJoin(unitGetData, beforeLv, afterLv, title, mess));
    }

    /// <summary>お手伝い結果コルーチン演出</summary>
    private IEnumerator ShowLvupJoin(GetUnitData _data, int _bLv, int _aLv,
        string _title, string _message)
    {
        // Waits 0.15 seconds before the effect is shown.
        yield return new WaitForSeconds(0.15f);

        // 背景フェードインしてからエフェクト出す＆中止ボタンフェードさせる
        m_LvUpEffectComponent.gameObject.SetActive(true);
        // The effect's own tap guard starts fully transparent.
        m_LvUpEffectComponent.SetTapGuardAlpha(0f);
        // The completion callback hides the effect and the power-up root, then opens the result
        // alert.
        m_LvUpEffectComponent.Initialize(_data, () =>
        {
            m_LvUpEffectComponent.gameObject.SetActive(false);
            m_RootPowerUp.gameObject.SetActive(false);
            OpenResultPopup(_title, _message); //ポップアップ切り替え
        });
    }

    // 1231ユニット強化演出系
    // 強化結果情報取得
    private void CallbackPickupData(Dictionary<string, object> _dict)
    {
        // Held until OnPostClose; a newer call overwrites data that has not yet been sent.
        m_PickupData = _dict;       // 一時的に保持
    }

    // 1231ユニット強化系
    // ポップアップが閉じる段階でタップガードを閉じる
    private void CallbackCancel()
    {
        // 値が閉じた段階で呼ばれる
        BaseMaskClose();
    }
    

    // 詳細アラートポップアップ表示
    private void OpenResultPopup(string _title, string _message)
    {
        // The button re-enables the back key; the close callback fades out the mask and, unless
        // the token has expired, refreshes the list and the display.
        var resultAlert = SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(_title, _message, TextGetter.Get("Popup_Ok"),
            (alert, button) =>
            {
                m_BackKeyEnable = true;
                alert.Dismiss();
            },
            (dialog) =>
            {
                // スカウトポップ閉じる
                BaseMaskClose();

                // When the token has expired, the list and display refresh are skipped.
                if (SingletonMonoBehaviour<PlayerManager>.Instance.CheckTokenExpired())
                {
                    return;
                }

                m_ListParts.ListViewPartRefresh();
                this.UpdateDisp();
            });

        // A clear tap guard means the alert adds no dimming of its own over the mask.
        resultAlert.SetTapGuardColor(UtilColor.Clear);
    }

    /// <summary>ユニットスカウト時のベースマスク演出開始</summary>
    private void BaseMaskShow(float value = 1f)
    {
        // Alpha is reset to 0 so every fade-in starts transparent. For example, a value of 0.85
        // over 0.15 s rises by about 0.057 every 10 ms.
        m_OwnerMask.SetAlpha(0f);
        m_OwnerMask.gameObject.SetActive(true);

        Hashtable hash = new Hashtable();
        hash.Add("from", MIN_RANGE);
        hash.Add("to", value);
        hash.Add("time", OPEN_DURATION);
        hash.Add("onupdate", "UpdateAlphaAnimation");
        hash.Add("onupdatetarget", this.gameObject);
        hash.Add("easetype", iTween.EaseType.linear);

        // iTween calls UpdateAlphaAnimation on this GameObject by name with each interpolated
        // value.
        iTween.ValueTo(this.gameObject, hash);
    }
    /// <summary>ベースマスク演出終了</summary>
    private void BaseMaskClose()
    {
        // Set before the fade starts, so selection stays blocked until CompleteDismissAnimation.
        IsTapGuardClosing = true;

        Hashtable hash = new Hashtable();
        // The fade starts from the current alpha, so closing during a fade-in continues from where
        // the fade-in reached.
        hash.Add("from", m_OwnerMask.color.a);
        hash.Add("to", MIN_RANGE);
        hash.Add("time", CLOSE_DURATION);
        hash.Add("onupdate", "UpdateAlphaAnimation");
        hash.Add("onupdatetarget", this.gameObject);
        // On completion the mask is hidden and IsTapGuardClosing is cleared.
        hash.Add("oncomplete", "CompleteDismissAnimation");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("easetype", iTween.EaseType.linear);

        iTween.ValueTo(this.gameObject, hash);
    }

    /// <summary>マスクアルファ値更新演出用処理</summary>
    private void UpdateAlphaAnimation(float value)
    {
        // Values above MAX_ALPHA are clamped to 1; the mask color is written only when the alpha
        // actually changes.
        float alpha = INIT_ALPHA;
        alpha = value;
        // 最大値を超えないように抑え込む
        if (alpha > MAX_ALPHA) alpha = MAX_ALPHA;
        if (m_OwnerMask.color.a != alpha) m_OwnerMask.SetAlpha(alpha);
    }

    /// <summary>ユニットスカウト時のベースマスク演出終了</summary>
    private void CompleteDismissAnimation() {
        IsTapGuardClosing = false;
        m_OwnerMask.gameObject.SetActive(false);
    }

    protected override void UnitDetailInitialize(UserUnitData unitData) {
        // Acts only while the detail popup opened by OnClickInfo is still open.
        if (m_UnitDetailPopup == null) {
            return;
        }

        m_UnitDetailPopup.Init(unitData,
            SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId,
            SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName,
            new ButtonData[0], false, true, false, false);
    }

    /// <summary>
    /// ユニットの切り替え次
    /// </summary>
    protected override UserUnitData ActiveNextUnitData()
    {
        // リストのコンポーネントから持ってくる
        var nextUnit = m_ListParts.NextUnitData(this.ActiveUserUnitId);
        // The id is taken from the returned data; the list component decides the order around the
        // current id.
        m_ActiveUnitId = nextUnit.unitId;
        m_ListParts.ListViewPartRefresh();
        this.SetupInit(this.ActiveUserUnitId);
        return nextUnit;
    }

    /// <summary>
    /// ユニットの切り替え前
    /// </summary>
    protected override UserUnitData ActivePrevUnitData()
    {
        // リストのコンポーネントから持ってくる
        var prevUnit = m_ListParts.PrevUnitData(this.ActiveUserUnitId);
        // Same steps as ActiveNextUnitData, in the other direction.
        m_ActiveUnitId = prevUnit.unitId;
        m_ListParts.ListViewPartRefresh();
        this.SetupInit(this.ActiveUserUnitId);
        return prevUnit;
    }
}
