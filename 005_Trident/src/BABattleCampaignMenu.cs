/*
 * Runs a battle campaign screen that holds one sub-menu per eMenuType and slides between them.
 * Initialize raises the tap guard and indicator and requests campaign info from the server. On
 * success the response is stored, then a pre-result or final-result popup may be chained through
 * more requests, any common popups open, and the first tab is shown. ChangeMenu re-initializes the
 * chosen sub-menu from the stored response and either tweens the old panel out and the new one in,
 * or swaps them at once. The tap guard closes only after both tweens finish, tracked by in/out
 * flags set both here and on the current sub-menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BABattleCampaignMenu : BaseBattleFrontSubMenu
{
    // メニュータイプ.
    public enum eMenuType
    {
        CampaignInfo,         // キャンペーン情報.
        MyInfo,               // 自分の情報.
        Ranking,              // ランキング
        Friend,               // フレンド
        PreReuslt,            // 事前結果.
        ChampaignHistory,     // キャンペーン履歴.
        /// <summary>
        /// Count of menu types, used to size the serialized arrays below so each one is indexed
        /// directly by an eMenuType value.
        /// </summary>
        Num,
    }

    /// <summary>
    /// Stored from Initialize's argument and invoked when the player goes on to character selection
    /// from the MyInfo tab.
    /// </summary>
    public delegate void CharaSelectTransition();

    // 各画面にあるインジケータの親
    [SerializeField]
    private GameObject m_objIndicator;

    [SerializeField]
    private Text m_InfoButtonName;

    /// <summary>
    /// Current tab; it starts as CampaignInfo (value 0), so the first ChangeMenu treats
    /// CampaignInfo's panel as the old menu.
    /// </summary>
    private eMenuType m_eMenuType;

    /// <summary>
    /// Rest x position for the slide tweens: panels leave from it and return to it.
    /// </summary>
    public Vector3 m_DefaultPos { get; private set; }

    /// <summary>
    /// SetButton walks this array's length and indexes m_imgBGCampaignBtn with the same index, so
    /// the background array must be at least as long.
    /// </summary>
    [SerializeField]
    private Image[] m_imgCampaignBtn = new Image[(int)eMenuType.Num];

    [SerializeField]
    private Image[] m_imgBGCampaignBtn = new Image[(int)eMenuType.Num];

    [SerializeField]
    private Button[] m_btnCampaignBtns = new Button[(int)eMenuType.Num];

    [SerializeField]
    private BaseBattleFrontSubMenu[] m_BattleCampaignMenuList = new BaseBattleFrontSubMenu[(int)eMenuType.Num];

    /// <summary>
    /// Latest campaign info response; every ChangeMenu branch reads it, so no tab switch may run
    /// before OnSuccessGetInfo has stored it.
    /// </summary>
    private BattleCampaignResultData m_InfoData;

    #region ライフサイクル.

    /// <summary>
    /// ロード完全完了.
    /// </summary>
    protected override void OnAwake()
    {
    }

    /// <summary>
    /// 初回処理.
    /// </summary>
    protected override void OnStart()
    {
    }

    #endregion

    #region デフォルトの関数群.

    /// <summary>
    /// ヘルプID
    /// </summary>
    public override int HelpId { get { return this.m_BattleCampaignMenuList[(int)this.m_eMenuType].HelpId; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(BattleFrontTopMenu _navi, System.Object _obj)
    {
        m_isFirstAccess = true;

        base.Initialize(_navi, _obj);

        // Cast with as, so an argument of any other type leaves the callback null.
        this.m_OnCharaSelectTransitionCallback = _obj as CharaSelectTransition;

        // Stays up until OnSuccessGetInfo or the error path closes it, which blocks taps while the
        // request runs.
        MenuManager.OpenTapGuard();

        m_objIndicator.SetActive(true);

        NetworkAPI_BattleCampaignInfo api = new NetworkAPI_BattleCampaignInfo();

        // The request finishes asynchronously, and the screen is built only in the success
        // handler.
        api.Run((api2) => OnSuccessGetInfo(api2), (api2) => OnErrorGetInfo(api2));
    }

    /// <summary>
    /// メニューの変更.
    /// </summary>
    /// <param name="_menuType"></param>
    private void ChangeMenu(eMenuType _menuType, bool _isPlayAnim = true, object _data = null)
    {
        // Closed at the end of this method when there is no animation, otherwise by the tween
        // completion handlers.
        MenuManager.OpenTapGuard();

        // 今のメニュー.
        Transform oldMenu = this.GetMenu(this.m_eMenuType);

        // 次のメニュー.
        Transform menu = this.GetMenu(_menuType);

        this.m_eMenuType = _menuType;

        menu.gameObject.SetActive(true);

        this.SetButton(this.m_eMenuType);

        // Sub-menus are re-initialized on every switch. MyInfo gets a wrapper that carries the
        // cure and character-select callbacks, Ranking, Friend and history get only the campaign
        // section, and CampaignInfo and PreResult get the whole response.
        switch (this.m_eMenuType)
        {
            case eMenuType.MyInfo:
                this.m_BattleCampaignMenuList[(int)m_eMenuType].Initialize(null, new BattleCampaignMyInfoMenu.CampaignMyInfoData(m_InfoData, OnPointCureCallback, OnCharacterSelectTransitionCallback));
                break;
            case eMenuType.CampaignInfo:
                this.m_BattleCampaignMenuList[(int)this.m_eMenuType].Initialize(null, this.m_InfoData);
                break;
            case eMenuType.Ranking:
            case eMenuType.Friend:
                this.m_BattleCampaignMenuList[(int)this.m_eMenuType].Initialize(null, m_InfoData.BattleCampaignData);
                break;
            case eMenuType.PreReuslt:
                this.m_BattleCampaignMenuList[(int)this.m_eMenuType].Initialize(null, this.m_InfoData);
                break;
            case eMenuType.ChampaignHistory:
                this.m_BattleCampaignMenuList[(int)this.m_eMenuType].Initialize(null, this.m_InfoData.BattleCampaignData);
                break;
        }

        if (_isPlayAnim)
        {
            // m_eMenuType already holds the new type here, so the out flag is set on the incoming
            // sub-menu's entry.
            this.SubMenuScreenOut(oldMenu);

            this.SubMenuScreenIn(menu, oldMenu);
        }
        else
        {
            // Reselecting the same panel moves and hides nothing. On first load outside the
            // campaign period, old and new are both CampaignInfo, so the panel stays active where
            // it is.
            if (oldMenu != menu)
            {
                // Moves the panel to the local origin rather than to m_DefaultPos.
                this.ResetPos(menu);

                oldMenu.gameObject.SetActive(false);
            }

            MenuManager.CloseTapGuard();
        }
    }

    /// <summary>
    /// サブメニュー画面のアウトアニメーション.
    /// </summary>
    public void SubMenuScreenOut(Transform _menu)
    {
        this.m_BattleCampaignMenuList[(int)m_eMenuType].m_IsBCOutAnimation = true;
        this.m_IsBCOutAnimation = true;

        // Slides one 960-unit width to the left, so a default x of 0 ends at -960.
        float posX = m_DefaultPos.x - 960f;

        // Snaps to the rest position first, so the tween always starts from the same place.
        _menu.localPosition = this.m_DefaultPos;

        Hashtable hash = new Hashtable();
        hash.Add("x", posX);
        hash.Add("time", 0.2f);
        hash.Add("isLocal", true);
        // iTween calls this handler by name on the oncompletetarget object and passes the menu
        // Transform, so renaming the method breaks the callback without a compile error.
        hash.Add("oncomplete", "CompleteSubMenuScreenOutHandler");
        hash.Add("oncompleteparams", _menu);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("oncompletetarget", this.gameObject);

        iTween.MoveTo(_menu.gameObject, hash);
    }

    /// <summary>
    /// アウトアニメーション完了..
    /// </summary>
    /// <param name="obj"></param>
    protected void CompleteSubMenuScreenOutHandler(System.Object obj)
    {
        Transform menu = obj as Transform;

        // Hides the panel once it has left the screen.
        menu.gameObject.SetActive(false);

        this.m_BattleCampaignMenuList[(int)m_eMenuType].m_IsBCOutAnimation = false;
        this.m_IsBCOutAnimation = false;

        switch (this.m_eMenuType)
        {
            // ランキング,フレンドはここではタップガードを消さない.
            case eMenuType.Ranking:
            case eMenuType.Friend:
                break;
            default:
                if (!this.m_IsBCInAnimation && !this.m_IsBCOutAnimation)
                {
                    MenuManager.CloseTapGuard();
                }
                break;
        }
    }

    /// <summary>
    /// サブメニュー画面のインアニメーション.
    /// </summary>
    public void SubMenuScreenIn(Transform _menu, Transform _oldMenu)
    {
        this.m_BattleCampaignMenuList[(int)m_eMenuType].m_IsBCInAnimation = true;
        this.m_IsBCInAnimation = true;

        // The incoming panel starts off screen to the right and tweens back to the default x.
        var pos = _menu.transform.localPosition;

        // Start x is the default x plus the old panel's width plus a 50-unit gap. With a default
        // of 0 and a width of 1000, it starts at 1050.
        pos.x = this.m_DefaultPos.x + RectTransformExtension.GetWidth(_oldMenu.GetRectTransform()) + 50;

        _menu.transform.localPosition = pos;

        Hashtable hash = new Hashtable();
        hash.Add("x", m_DefaultPos.x);
        hash.Add("time", 0.2f);
        hash.Add("isLocal", true);
        hash.Add("oncomplete", "CompleteSubMenuScreenInHandler");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("easetype", iTween.EaseType.linear);

        iTween.MoveTo(_menu.gameObject, hash);
    }

    /// <summary>
    /// インアニメーション完了.
    /// </summary>
    protected void CompleteSubMenuScreenInHandler()
    {
        // Mirrors the out handler: clears the in flags, and closes the guard only when no tween is
        // still running, except for Ranking and Friend.
        this.m_BattleCampaignMenuList[(int)m_eMenuType].m_IsBCInAnimation = false;
        this.m_IsBCInAnimation = false;

        switch (this.m_eMenuType)
        {
            // ランキング,フレンドはここではタップガードを消さない.
            case eMenuType.Ranking:
            case eMenuType.Friend:
                break;
            default:
                if (!this.m_IsBCInAnimation && !this.m_IsBCOutAnimation)
                {
                    MenuManager.CloseTapGuard();
                }
                break;
        }
    }

    /// <summary>
    /// 座標リセット.
    /// </summary>
    /// <param name="_tf"></param>
    private void ResetPos(Transform _tf)
    {
        _tf.localPosition = Vector3.zero;
    }

    /// <summary>
    /// ボタンに名前とかを.
    /// </summary>
    private void ButtonsInit()
    {
        // The info tab's label comes from server data, so it must run after m_InfoData is set.
        this.m_InfoButtonName.text = this.m_InfoData.InfoBattleCampaignData.InfoBtnName;
    }

    /// <summary>
    /// ボタンの色.
    /// </summary>
    private void SetButton(eMenuType _menuType)
    {
        for (int i = 0; i < this.m_imgCampaignBtn.Length; ++i)
        {
            // The selected tab and its background turn white and the others turn 30% gray. For
            // Ranking (2), only index 2 is white.
            this.m_imgCampaignBtn[i].color = i == (int)_menuType ? UtilColor.White : UtilColor.Gray30;
            this.m_imgBGCampaignBtn[i].color = i == (int)_menuType ? UtilColor.White : UtilColor.Gray30;
        }
    }

    /// <summary>
    /// メニューを取得
    /// </summary>
    /// <param name="_menuType"></param>
    private Transform GetMenu(eMenuType _menuType)
    {
        return this.m_BattleCampaignMenuList[(int)_menuType].transform;
    }

    /// <summary>
    /// 前の画面に戻る.
    /// </summary>
    private void GoBackPrevScreen()
    {
        // Used when the error alert from the info request is dismissed, leaving this screen for
        // the Operator menu.
        m_NaviMenu.ChangeMenu(eBattleFrontMenu.Operator, false);
    }

    #endregion

    #region コールバック.

    /// <summary>
    /// マイ情報ボタン
    /// </summary>
    public void OnClickMyInfo()
    {
        // Each tab handler ignores taps on the tab already shown, so ChangeMenu never
        // re-initializes a panel or slides it against itself.
        if (m_eMenuType != eMenuType.MyInfo)
        {
            this.ChangeMenu(eMenuType.MyInfo);
        }
    }

    /// <summary>
    /// キャンペーン情報ボタン
    /// </summary>
    public void OnClickCampaignInfo()
    {
        if (m_eMenuType != eMenuType.CampaignInfo)
        {
            this.ChangeMenu(eMenuType.CampaignInfo);
        }
    }

    /// <summary>
    /// ランキングボタン.
    /// </summary>
    public void OnClickRanking()
    {
        if (m_eMenuType != eMenuType.Ranking)
        {
            this.ChangeMenu(eMenuType.Ranking);
        }
    }

    /// <summary>
    /// フレンドボタン.
    /// </summary>
    public void OnClickFriend()
    {
        if (m_eMenuType != eMenuType.Friend)
        {
            this.ChangeMenu(eMenuType.Friend);
        }
    }

    /// <summary>
    /// 事前結果
    /// </summary>
    public void OnClickPreResult()
    {
        if (this.m_eMenuType != eMenuType.PreReuslt)
        {
            this.ChangeMenu(eMenuType.PreReuslt);
        }
    }

    /// <summary>
    /// キャンペーン履歴
    /// </summary>
    public void OnClickChampaignHistory()
    {
        if (this.m_eMenuType != eMenuType.ChampaignHistory)
        {
            this.ChangeMenu(eMenuType.ChampaignHistory);
        }
    }

    private void OnCharacterTransitionCallback()
    {
        m_OnCharaSelectTransitionCallback();
    }

    #endregion

    #region 通信関連

    /// <summary>
    /// キャンペーン情報取得成功時.
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessGetInfo(NetworkAPI_BaseType<BattleCampaignResultData> api)
    {
        // Closes the guard from Initialize. ChangeMenu below opens and closes its own.
        MenuManager.CloseTapGuard();

        this.SetOldMenuType(eBattleFrontMenu.BattleCampaign);

        this.m_objIndicator.SetActive(false);

        this.m_InfoData = api.Response;

        // The pre-result check comes first, and only one request starts here. If both flags are
        // set, the final result is fetched after the pre-result popup closes.
        if (m_InfoData.BattleCampaignBattleSetResultFlag)
        {
            this.m_objIndicator.SetActive(true);

            NetworkAPI_BattleCampaignGetSetResult api2 = new NetworkAPI_BattleCampaignGetSetResult();

            api2.Run(api3 => OnSuccessGetSetResult(api3), api3 => OnErrorGetSetResult(api3));
        }
        else if (m_InfoData.BattleCampaignResultFlag)
        {
            this.m_objIndicator.SetActive(true);

            NetworkAPI_BattleCampaignGetResult api2 = new NetworkAPI_BattleCampaignGetResult();

            api2.Run(api3 => OnSuccessGetResult(api3), api3 => OnErrorGetResult(api3));
        }
        // Opens one non-cancelable alert per entry, and each one only dismisses itself.
        if (m_InfoData.CommonPopupData != null)
        {
            for (int i = 0; i < m_InfoData.CommonPopupData.Count; i++)
            {
                CommonPopupData _data = m_InfoData.CommonPopupData[i];
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, _data.Message, _data.BtnName,
                    (AlertDialog alert, AlertDialog.eButton button) =>
                    {
                        alert.Dismiss();
                    }).SetCancelable(false);
            }
        }

        // The tabs are built whether or not a result request was started, so they sit under any
        // result popup.
        this.ButtonsInit();
        var menuType = eMenuType.CampaignInfo;
        // MyInfo is chosen when StartTime <= server time <= EndTime, both ends inclusive, and
        // CampaignInfo otherwise.
        if (m_InfoData.BattleCampaignData.StartTime <= NetworkAPI.GetServerTime() && NetworkAPI.GetServerTime() <= this.m_InfoData.BattleCampaignData.EndTime)
        {
            menuType = eMenuType.MyInfo;
        }
        this.SetButton(menuType);
        
        // Runs without animation, and ChangeMenu calls SetButton itself as well.
        this.ChangeMenu(menuType, false);
    }

    /// <summary>
    /// キャンペーン情報取得失敗時.
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorGetInfo(NetworkAPI_BaseType<BattleCampaignResultData> api)
    {
        // The coroutine is kept so the alert's dismiss handler can stop it.
        m_Coroutine = StartCoroutine(WaitOpenErrorAlert(() =>
        {
            MenuManager.CloseTapGuard();
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, which) =>
            {
                alert.Dismiss();
            }, d =>
            {
                // A failed info fetch leaves the screen once the alert is dismissed.
                GoBackPrevScreen();
                if (m_Coroutine != null)
                {
                    StopCoroutine(m_Coroutine);
                    m_Coroutine = null;
                }
            });
        }));
    }

    /// <summary>
    /// 結果情報取得成功時.
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessGetResult(NetworkAPI_BaseType<BattleCampaignGetResultData> api)
    {
        MenuManager.CloseTapGuard();

        this.m_objIndicator.SetActive(false);

        BattleCampaignGetResultData resultData = api.Response;

        // Once the final-result popup closes, campaign info is fetched again, so OnSuccessGetInfo
        // rebuilds the screen from the new response.
        MenuManager.OpenPopup<BCFinalResultPopup>( (view) =>
        {
            view.Init(resultData);
            
        }, dialog => {

            NetworkAPI_BattleCampaignInfo api2 = new NetworkAPI_BattleCampaignInfo();

            api2.Run((api3) => OnSuccessGetInfo(api3), (api3) => OnErrorGetInfo(api3));
        }).SetCancelable(false);

    }

    /// <summary>
    /// 結果情報取得失敗時.
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorGetResult(NetworkAPI_BaseType<BattleCampaignGetResultData> api)
    {
        m_Coroutine = StartCoroutine(WaitOpenErrorAlert(() =>
        {
            MenuManager.CloseTapGuard();
            this.m_objIndicator.SetActive(false);
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, which) =>
            {
                alert.Dismiss();
            }, d => 
            {
                if (m_Coroutine != null)
                {
                    StopCoroutine(m_Coroutine);
                    m_Coroutine = null;
                }
                // After the alert closes, a non-empty leftBtnUrl in the error's popup data moves
                // the app to that destination.
                PopupData popupData = api.GetPopupData();
                if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                }
            });
        }));
    }

    /// <summary>
    /// 事前結果情報取得成功時.
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessGetSetResult(NetworkAPI_BaseType<BattleCampaignGetSetResultData> api)
    {
        MenuManager.CloseTapGuard();

        this.m_objIndicator.SetActive(false);

        BattleCampaignGetSetResultData resultData = api.Response;

        MenuManager.OpenPopup<BCBattleSetResultPopup>((view) =>
        {
            view.Init(resultData);
        }, dialog =>
        {
            // Uses the flag from the stored info response. The final result is fetched next if it
            // was pending, otherwise the info is re-fetched to rebuild the screen.
            if (m_InfoData.BattleCampaignResultFlag)
            {
                this.m_objIndicator.SetActive(true);

                NetworkAPI_BattleCampaignGetResult api2 = new NetworkAPI_BattleCampaignGetResult();

                api2.Run(api3 => OnSuccessGetResult(api3), api3 => OnErrorGetResult(api3));
            }
            else
            {
                NetworkAPI_BattleCampaignInfo api2 = new NetworkAPI_BattleCampaignInfo();

                api2.Run((api3) => OnSuccessGetInfo(api3), (api3) => OnErrorGetInfo(api3));
            }
        } ).SetCancelable(false);
    }

    /// <summary>
    /// 事前結果情報取得失敗時
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorGetSetResult(NetworkAPI_BaseType<BattleCampaignGetSetResultData> api)
    {
        m_Coroutine = StartCoroutine(WaitOpenErrorAlert(() =>
        {
            MenuManager.CloseTapGuard();
            this.m_objIndicator.SetActive(false);
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, which) =>
            {
                alert.Dismiss();
            }, d =>
            {
                if (m_Coroutine != null)
                {
                    StopCoroutine(m_Coroutine);
                    m_Coroutine = null;
                }
                PopupData popupData = api.GetPopupData();
                if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                }
            });
        }));
    }

    IEnumerator WaitOpenErrorAlert(System.Action _openAlert)
    {
        // This waits until the navi menu stops moving, then waits one frame and opens the alert
        // once.
        while (m_NaviMenu.IsMoveFlag)
        {
            yield return null;
        }
        yield return null;
        _openAlert();
    }

    /// <summary>
    /// Applies the cure result to the user's campaign data, then re-initializes the current
    /// sub-menu, the MyInfo tab that supplied this callback, with a fresh wrapper.
    /// </summary>
    private void OnPointCureCallback(BattleCampaignCurePointResultData _cureApiResultData)
    {
        m_InfoData.UserBattleCampaignData.CurePoint(_cureApiResultData);

        this.m_BattleCampaignMenuList[(int)m_eMenuType].Initialize(null, new BattleCampaignMyInfoMenu.CampaignMyInfoData(m_InfoData, OnPointCureCallback, OnCharacterSelectTransitionCallback));
    }

    private void OnCharacterSelectTransitionCallback()
    {
        // Sets the transfer flag before the transition. The callback comes from Initialize, and
        // calling it while null throws NullReferenceException.
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("DUNGEON_INFO_POP", true);
        m_OnCharaSelectTransitionCallback();
    }

    #endregion

    #region private変数群

    private CharaSelectTransition m_OnCharaSelectTransitionCallback;
    private bool m_isFirstAccess = false;
    /// <summary>
    /// Error-alert coroutine, cleared to null by the alert's dismiss handler.
    /// </summary>
    private Coroutine m_Coroutine;
    #endregion
}
