/*
 * Shows the rental units fetched from the server and tracks which one is selected. It drives the
 * unit detail panel, the popups and a countdown to the next lineup change. After the view is
 * shown, the list request is sent; on success the response replaces m_RentalUnitList, rental data
 * from the player's own units is merged in, the change time is parsed and the list component is
 * given the select and highlight callbacks. m_ActiveUnitData holds the selection, and
 * ActiveUserUnitId, SetupInit, the next/previous switches and the popups all read it. Initialize
 * must run before the view is shown, since UpdateDisp invokes the owner callback that Initialize
 * stores.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rentalリストビュークラス
/// </summary>
public class RentalListView : BaseUnitListView
{
    //----------------------------------------------------------
    // SerializeField
    //----------------------------------------------------------
    [Header("----- RentalListView -----------------")]
    [SerializeField]
    private RentalListComponent	m_ListParts			= null;
    [SerializeField]
    private Text				m_PlayerGoldText	= null;	// 金テキスト
    [SerializeField] 
    private Text				m_NowRentalEnableText= null;//レンタル替え可能テキスト
    [SerializeField]
    private Text				m_NextLineupTimeText = null;//ラインナップ切替テキスト
    
    

	//----------------------------------------------------------
	// Data
	//----------------------------------------------------------
	private List<RentalUnitData>	m_RentalUnitList		= new List<RentalUnitData>();	// Rentalリストのユニットデータ群
	/// <summary>
	/// Currently selected rental entry. It is null until the player picks one; ActiveUserUnitId
	/// then returns 0, so CallbackActiveCheck reports no row as active.
	/// </summary>
	private RentalUnitData			m_ActiveUnitData		= null;
	private Action					m_OwnerUpdateDisp		= null;							// オーナーのDispUpdate

    /// <summary>Rentalの交代時間</summary>
    public DateTime m_RentalChangeTime { get; private set; }

    //----------------------------------------------------------
    // 時間交替用
    //----------------------------------------------------------
    private StringBuilder m_StringBuilder = new StringBuilder();

    //----------------------------------------------------------
    // Override
    //----------------------------------------------------------
    public override void OnPreShow()
    {
        base.OnPreShow();
        // At this point m_RentalChangeTime still holds DateTime.MinValue from Initialize, so the
        // countdown is formatted from that until the list response arrives.
        UpdateDisp();
    }

    public override void OnPostShow()
    {
        base.OnPostShow();
        // The list request goes out only after the show transition, so the list component is
        // initialized later, when the response comes back.
        GetRentalList();
    }

    private void Update()
    {
        // Rebuilds the countdown text every frame so the remaining time stays current.
        LineupChangeTimeUpdate();
    }

    /// <summary>記憶用ユーザーユニットのユーザーID</summary>
    protected override ulong ActiveUserUnitId
    {
        get
        {
            // Zero stands for "no selection"; CallbackActiveCheck never treats 0 as active.
            if (m_ActiveUnitData != null) {
                return m_ActiveUnitData.unitId;
            } else {
                return 0UL;
            }
        }
    }

    /// <summary>
    /// そこにあるスキンのセットアップ
    /// </summary>
    protected override void SetupInit(ulong _userUnitId)
    {
        // The parameter is not read; the panel is always built from m_ActiveUnitData, so callers
        // set that field first, as CallbackSelect and the next/previous switches do.
        m_UnitDetail.Init(m_ActiveUnitData);
        m_UnitDetail.InitModel();
        
        m_BtnZoom.interactable = true;
        m_BtnInfo.interactable = true;
        m_BtnCharaInfo.interactable = true;

        m_NowRentalEnableText.text = TextGetter.Get("Bar_Rental_NowRentalEnable");
    }

    public override int HelpId { get { return 10102;} }

    /// <summary>
    /// Rentalリストビューの初期化
    /// </summary>
    public void Initialize(string _titleJpText, string _titleEnText, string _backText, Action _callbackUpdateDisp)
    {
        base.Initialize(_titleJpText, _titleEnText, null, _backText);

        m_OwnerUpdateDisp	= _callbackUpdateDisp;
        // MinValue marks the change time as unknown until OnSuccessGetRentalList sets the server
        // value, or resets it to MinValue when parsing fails.
        m_RentalChangeTime	= DateTime.MinValue;
    }

	/// <summary>
	/// 表示の更新
	/// </summary>
	public void UpdateDisp()
	{
        // 所持金
        m_PlayerGoldText.text = TorokkoUtil.GetSpaceFormatGold(SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold);

        // 次のラインナップ切替までの時間
        LineupChangeTimeUpdate();

		// 親の表示更新
		m_OwnerUpdateDisp();
	}


    /// <summary>
    /// 時間の記述
    /// </summary>
    private void LineupChangeTimeUpdate() {
        // Setting Length to 0 clears the shared StringBuilder, so it is reused every frame instead
        // of being allocated again.
        m_StringBuilder.Length = 0;
        // Label text followed by the remaining time until m_RentalChangeTime, in Japanese
        // remaining-time format.
        m_StringBuilder.Append(TextGetter.Get("Bar_Rental_Next"))
            .Append(UtilTime.MakeRemainingTimeString(m_RentalChangeTime,
            UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining));
        m_NextLineupTimeText.text = m_StringBuilder.ToString();
    }

    protected override void UnitDetailInitialize(UserUnitData unitData) {
        // Acts only while the detail popup opened by OnClickInfo is still open; that popup's close
        // callback clears m_UnitDetailPopup.
        if (m_UnitDetailPopup == null) {
            return;
        }

        // Same arguments as in OnClickInfo, so the refreshed popup keeps the same button and flag
        // setup.
        m_UnitDetailPopup.Init(unitData,
            SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId,
            SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName,
            new ButtonData[0], false, true, false, true);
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
                // The next/previous buttons in the popup go to the base switch handlers, and the
                // third callback routes to OnClickDetailRental.
                v.Init(m_UnitDetail.GetUnitData(),
                    SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId,
                    SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName,
                    new ButtonData[0], false, true, false, true);

                // 切り替えボタンをセットする
                v.SetButtonCallback(OnShowNextUnit, OnShowPrevUnit, OnClickDetailRental);

                // 重なり順の調整のためキャッシュするよん
                m_UnitDetailCanvas.overrideSorting = true;
                // Cached so UnitDetailInitialize can re-init this popup after a rental changes the
                // unit data.
                m_UnitDetailPopup = v;
                // Moves the panel -500 on z while the popup is open; the close callback restores
                // the stored original position.
                m_UnitDetail.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition + new Vector3(0, 0, -500);
            },
            POPUP_OFFSET, POPUP_TAPGUARD_COLOR, MenuManager.eAnimType.FadeOnly,
            // 画面下から出す
            (d) => {
                m_UnitDetailCanvas.overrideSorting = false;
                m_UnitDetailPopup = null;
                m_UnitDetail.GetRectTransform().anchoredPosition3D = m_UnitDetailOriginalPosition;
                // Scrolls the list to the unit active at close time, which may differ from the one
                // the popup opened on after next/previous switching.
                m_ListParts.ListPosChange(this.ActiveUserUnitId);
            });
    }

    /// <summary>
    /// ヘルプボタンを押したとき
    /// </summary>
    public override void OnClickHelp()
    {
        // A HelpId of -1 means there is no help page, so the button does nothing.
        if (this.HelpId == -1)	// -1は存在しないつまり押せない
         {			return;
        }

        TorokkoSound.PlaySubmitSe();

        // 該当するページIDからデータを取ってくる
        var helpContent = MasterHelpContents.Get(this.HelpId.ToString());
        // The content entry carries the title id, so the title lookup depends on the content
        // lookup.
        var helpTitle = MasterHelpTitle.Get(helpContent.helpTitleid.ToString());

        MenuManager.OpenPopup<HelpContentsView>(
            (v) =>
            {
                // ヘルプデータ設定
                v.Init(
                    helpTitle.title.Replace("\n", string.Empty),
                    helpContent, null);
            },
            new Vector3(0, 0, -500), 0.85f, MenuManager.eAnimType.FadeOnly,
            // 画面下から出す
            null);
    }

    private void GetRentalList()
    {
        NetworkAPI_BarRentalList api = new NetworkAPI_BarRentalList();
        // Success and error are handled in callbacks; nothing here waits for the response.
        api.Run(OnSuccessGetRentalList, OnErrorGetRentalList);
    }

    private void OnSuccessGetRentalList(NetworkAPI_Base api)
    {
        var responce = api.responce.GetResult();

        // Replaces the whole list with new RentalUnitData objects, one built from each dictionary
        // under rentalUnitList.
        m_RentalUnitList = DataGetter.GetDictDataList(responce, "rentalUnitList",
            (d) => new RentalUnitData(d as Dictionary<string, object>));

        // Runs after the list is replaced and before the list component is initialized, so entries
        // the player already applied for carry their rental data.
        RentalUnitDataUpdate();

        //交代の残り時間を取ってくる
        try
        {
            // A missing or unparsable changeTime falls back to MinValue instead of aborting the
            // rest of the success path.
            m_RentalChangeTime = DateTime.Parse(DataGetter.GetDictData<string>(responce, "changeTime"));
        } catch (Exception) {
            m_RentalChangeTime = DateTime.MinValue;
        }

        // Runs after the change time is set, so the countdown shows the server value at once.
        UpdateDisp();

        int sortModel = SingletonMonoBehaviour<PlayerManager>.Instance.GetSortParam(UserConfigData.eSortScene.Rental);
        m_ListParts.Initialize(m_RentalUnitList, CallbackSelect, CallbackActiveCheck);
        
    }

    /// <summary>
    /// Rentalリスト情報取得失敗
    /// </summary>
    private void OnErrorGetRentalList(NetworkAPI_Base api) {

        // The alert content comes from the failed API call.
        var popupData = api.GetPopupData(true);

        // Rentalリストの情報取得失敗
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), popupData.message, popupData.leftBtnName,
            (alert, which) => {
                alert.Dismiss();
            },
            // 閉じる直前に処理を実行
            (d) => {
                // If the error supplies a left-button URL, the app transitions there; otherwise
                // this view dismisses itself once the alert closes.
                if (!string.IsNullOrEmpty(popupData.leftBtnUrl)) {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                } else {
                    Dismiss();
                }
            });

    }

    /// <summary>
    /// 数値用アクティブチェック
    /// </summary>
    protected override bool CallbackActiveCheck(ulong _unitId)
    {
        // True only for a non-zero id equal to the selection. For example, with nothing selected
        // ActiveUserUnitId is 0, so both id 5 and id 0 give false.
        return (_unitId == 0UL || this.ActiveUserUnitId != _unitId) ? false : true;
    }

    /// <summary>
    /// 選択処理
    /// </summary>
    private void CallbackSelect(RentalUnitData _rentalData) {
        
        // レンタルに申請済のユニットを押したら情報取れるようにポップアップ開くよ
        if (m_ActiveUnitData != null && m_ActiveUnitData.unitId == _rentalData.unitId &&
            !m_ActiveUnitData.isUserRental) {
            // Tapping the already selected entry while its isUserRental is false opens the rental
            // popup; every other tap just selects the entry.
            TorokkoSound.PlaySubmitSe();

            // ユニットをレンタルするかポップアップ
            MenuManager.OpenPopup<RentalPopup>(
                (v) => {
                    // UpdateDisp is passed so the popup can refresh gold and the owner display;
                    // the last argument is 1 here and 2 from OnClickDetailRental.
                    v.Initialize(_rentalData, UpdateDisp, SortingLayer.NameToID("Popup"), 1);
                    
                },
                POPUP_OFFSET, POPUP_TAPGUARD_COLOR, MenuManager.eAnimType.FadeOnly,
                (d) => {
                    // After the popup closes, rental data is merged again so a newly applied unit
                    // shows its state.
                    ParamUpdate();
                });
        } else {
            TorokkoSound.PlaySelectSe();
            // The selection is set before the refresh so the highlight moves, and before
            // SetupInit, which reads it.
            m_ActiveUnitData = _rentalData;
            m_ListParts.ListViewRefresh();
            SetupInit(this.ActiveUserUnitId);
        }
    }

    /// <summary>
    /// 情報を押したとき
    /// </summary>
    /// <param name="_selectUnitId"></param>
    private void OnClickDetailRental(ulong _selectUnitId) {

        // レンタルに申請済のユニットを押したら情報取れるようにポップアップ開くよ
        if (m_ActiveUnitData != null && m_ActiveUnitData.unitId == m_ActiveUnitData.unitId &&
            !m_ActiveUnitData.isUserRental) {
            // ユニットをレンタルするかポップアップ
            MenuManager.OpenPopup<RentalPopup>(
                (v) => {
                    // Uses its own z offset of -1000 instead of POPUP_OFFSET, with the currently
                    // selected entry's data.
                    v.Initialize(m_ActiveUnitData, UpdateDisp, SortingLayer.NameToID("Popup"), 2);

                },
                new Vector3(0, 0, -1000), POPUP_TAPGUARD_COLOR, MenuManager.eAnimType.FadeOnly,
                (d) =>  {
                    ParamUpdate();
                });
        }
    }

    /// <summary>
    /// ユニットが増えた場合にリスト情報を更新する
    /// </summary>
    private void ParamUpdate() {
        RentalUnitDataUpdate();
        m_ListParts.ListViewRefresh();
        // Has an effect only while the detail popup is open; it then re-inits the popup with the
        // updated selection.
        UnitDetailInitialize(m_ActiveUnitData);
    }

    private void RentalUnitDataUpdate() {

        // レンタルに申請した数字を入れる
        for (int i = 0; i < m_RentalUnitList.Count; i++) {
            // For each rental entry, the first owned unit with the same id and rentalFlag 1 copies
            // its rental data in; entries with no match keep what the server sent.
            foreach (KeyValuePair<ulong, UserUnitData> k in
                SingletonMonoBehaviour<PlayerManager>.Instance.userUnitList)
            {
                if (m_RentalUnitList[i].unitId == k.Value.unitId && k.Value.rentalFlag == 1)
                {
                    m_RentalUnitList[i].CopyRentalData(k.Value);
                    if (m_ActiveUnitData != null &&
                        m_RentalUnitList[i].unitId == m_ActiveUnitData.unitId) {
                        // Keeps the selection pointing at the list entry that just received the
                        // copied data.
                        m_ActiveUnitData = m_RentalUnitList[i];
                    }
                    // Only the first matching owned unit is used for each entry.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// ユニットの切り替え次
    /// </summary>
    protected override UserUnitData ActiveNextUnitData()
    {
        // リストのコンポーネントから持ってくる
        var nextUnit = m_ListParts.NextUnitData(this.ActiveUserUnitId);
        // The list component picks the neighbour of the current id; then the same set, refresh and
        // SetupInit order as in CallbackSelect follows.
        m_ActiveUnitData = nextUnit;
        m_ListParts.ListViewRefresh();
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
        m_ActiveUnitData = prevUnit;
        m_ListParts.ListViewRefresh();
        this.SetupInit(this.ActiveUserUnitId);
        return prevUnit;
    }
}
