/*
 * Runs the guild competition screen: OnAwake clones one sub-menu per eMenuType under a shared
 * root, and the tab buttons switch between them. Initialize raises the tap guard and indicator and
 * requests competition info. On success it stores the data, may request the final result, opens
 * any queued messages and picks the first tab by comparing server time with the competition
 * window. ChangeMenu gives each sub-menu its part of the stored data and either slides the old and
 * new menus or swaps them at once. The tap guard lifts when both slide flags are false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BAGuildCompetitionTopMenu : BaseBattleFrontSubMenu
{
    /// <summary>
    /// Tab order; each value indexes the button arrays, the prefab array and the instance list, and
    /// Num is their length, so Inspector arrays must follow this order.
    /// </summary>
    public enum eMenuType
    {
        Info,		// 攻略情報
        MyInfo,		// ギルド対抗戦（自分のギルド）情報
        Ranking,	// ギルド対抗戦（ランキング）情報
        Friend,		// ギルド対抗戦（フレンド）情報
        PreReuslt,	// 報酬
        Num,
    }

    /// <summary>
    /// Arrives as the Initialize payload and is invoked when the my-info menu asks to move to
    /// character selection.
    /// </summary>
    public delegate void CharaSelectTransition();

    [SerializeField]
    private UnityEngine.UI.Image[] m_imgCampaignBtn = new UnityEngine.UI.Image[(int)eMenuType.Num];
    [SerializeField]
    private UnityEngine.UI.Image[] m_imgBGCampaignBtn = new UnityEngine.UI.Image[(int)eMenuType.Num];
    [SerializeField]
    private UnityEngine.UI.Button[] m_btnCampaignBtns = new UnityEngine.UI.Button[(int)eMenuType.Num];
    [SerializeField, Header("----- GuildWarAgainstTopMenu -----------------")]
    private RectTransform m_GuildCompetitionRoot;
    [SerializeField]
    private BaseBattleFrontSubMenu[] m_GuildWarAgainstMenuPrefabs = new BaseBattleFrontSubMenu[(int)eMenuType.Num];
    [SerializeField]
    private GameObject m_objIndicator;
    [SerializeField]
    private UnityEngine.UI.Text m_InfoButtonName;
    [SerializeField]
    private GameObject m_TapScreenObj;

    /// <summary>
    /// Live instances parented under m_GuildCompetitionRoot; they are shown and hidden, never
    /// destroyed here.
    /// </summary>
    private BaseBattleFrontSubMenu[] m_GuildCompetitionMenuList = new BaseBattleFrontSubMenu[(int)eMenuType.Num];
    /// <summary>
    /// Starts at Info (0), so the first ChangeMenu treats the Info instance as the old menu and
    /// hides it when another tab is chosen.
    /// </summary>
    private eMenuType m_eMenuType;
    /// <summary>
    /// Origin for slides: outgoing menus move to m_DefaultPos.x - 960 and incoming ones settle at
    /// m_DefaultPos.x.
    /// </summary>
    public Vector3 m_DefaultPos { get; private set; }
    /// <summary>
    /// Set in OnSuccessGetInfo; ChangeMenu and ButtonsInit read it, so they must run after the info
    /// request succeeds.
    /// </summary>
    private GuildCompetitionResultData m_CompetitionData;

    // ギルド対抗戦に入った時にキャラ選択画面に遷移＆到達したときのコールバック
    private CharaSelectTransition m_OnCharaSelectTransitionCallback;
    private bool m_isFirstAccess;
	/// <summary>
	/// Shared by both error handlers; stopped and cleared when their alert closes.
	/// </summary>
	private Coroutine m_Coroutine;

    /// <summary>
    /// SetParent with worldPositionStays false keeps each prefab's local layout relative to the
    /// root.
    /// </summary>
    protected override void OnAwake()
    {
        for (int i = 0; i < (int)eMenuType.Num; ++i)
        {
            eMenuType type = (eMenuType)System.Enum.ToObject(typeof(eMenuType), i);
            BaseBattleFrontSubMenu menu = Object.Instantiate(m_GuildWarAgainstMenuPrefabs[i]);
            m_GuildCompetitionMenuList[i] = menu;
            menu.transform.SetParent(m_GuildCompetitionRoot, false);
        }
    }

    protected override void OnStart() 
	{
    }

    public override void Initialize(BattleFrontTopMenu _navi, object _obj)
    {
        m_isFirstAccess = true;
        // The tap guard and indicator raised below stay up until OnSuccessGetInfo or the error
        // alert path closes them.
        base.Initialize(_navi, _obj);
        m_TapScreenObj.SetActive(false);

        // Any payload that is not a CharaSelectTransition leaves the callback null.
        m_OnCharaSelectTransitionCallback = _obj as CharaSelectTransition;

        MenuManager.OpenTapGuard(0.0f, false);

        // インジケータをここで開く
        m_objIndicator.SetActive(true);

        // ギルド対抗戦情報取得
        new NetworkAPI_GuildCompetitionInfo().Run(OnSuccessGetInfo, OnErrorGetInfo);
    }

    // メニュー切り替え
    private void ChangeMenu(eMenuType _menuType, bool _isPlayAnim = true, object _data =null)
    {
        // Closed at once on the instant path, or by the completion handlers once both slide flags
        // are false.
        MenuManager.OpenTapGuard(0.0f, false);

        // The old menu is read before m_eMenuType is overwritten; otherwise both lookups would
        // return the new menu.
        Transform oldMenu = GetMenu(m_eMenuType);
        Transform newMenu = GetMenu(_menuType);

        m_eMenuType = _menuType;

        // 変えるメニューを表示
        newMenu.gameObject.SetActive(true);
        SetButton(m_eMenuType);

        // Every switch re-initializes the target sub-menu; MyInfo also receives callbacks for
        // character selection and for toggling m_TapScreenObj.
        switch (m_eMenuType)
        {
            case eMenuType.Info:
                ((GuildCompetitionInfoMenu)m_GuildCompetitionMenuList[(int)m_eMenuType]).Initialize(null, m_CompetitionData);
                break;
            case eMenuType.MyInfo:
                m_GuildCompetitionMenuList[(int)m_eMenuType].Initialize(null, new GuildCompetitionMyInfoMenu.GuildCompetitionMyInfoData(m_CompetitionData, OnCharacterSelectTransitionCallback, TapGuardCallback));
                break;
            case eMenuType.Ranking:
                m_GuildCompetitionMenuList[(int)m_eMenuType].Initialize(null, m_CompetitionData.GuildCompetitionData);
                break;
            case eMenuType.Friend:
                m_GuildCompetitionMenuList[(int)m_eMenuType].Initialize(null, m_CompetitionData.GuildCompetitionData);
                break;
            case eMenuType.PreReuslt:
                m_GuildCompetitionMenuList[(int)m_eMenuType].Initialize(null, m_CompetitionData);
                break;
        }

        if (_isPlayAnim)
        {
            SubMenuScreenOut(oldMenu);
            SubMenuScreenIn(newMenu, oldMenu);
        }
        else
        {
            // Guarding on identity keeps the menu visible when old and new are the same instance,
            // as when the first tab is Info.
            if (oldMenu != newMenu)
            {
                ResetPos(newMenu);
                oldMenu.gameObject.SetActive(false);
            }
            MenuManager.CloseTapGuard();
        }
    }

    public void SubMenuScreenOut(Transform _menu)
    {
        // m_eMenuType already holds the new tab here, so this flag is set on the incoming
        // sub-menu.
        m_GuildCompetitionMenuList[(int)m_eMenuType].m_IsBCOutAnimation = true;
        m_IsBCOutAnimation = true;

        // Example: with m_DefaultPos.x = 0 the old menu starts at 0 and moves to -960 in local
        // space over 0.2 s.
        float movePos = m_DefaultPos.x - 960.0f;
        _menu.localPosition = m_DefaultPos;

        Hashtable moveParams = new Hashtable();
        moveParams.Add("x", movePos);
        moveParams.Add("time", 0.2f);
        moveParams.Add("isLocal", true);
        // iTween calls this method by name on oncompletetarget, passing the menu transform, so the
        // string must match the handler's name.
        moveParams.Add("oncomplete", "CompleteSubMenuScreenOutHandler");
        moveParams.Add("oncompleteparams", _menu);
        moveParams.Add("easetype", iTween.EaseType.linear);
        moveParams.Add("oncompletetarget", gameObject);
        iTween.MoveTo(_menu.gameObject, moveParams);
    }

    /// <summary>
    /// Hides the slid-out menu and clears the out flags; the guard closes only if the slide-in has
    /// finished, so whichever tween ends last releases it.
    /// </summary>
    protected void CompleteSubMenuScreenOutHandler(object obj)
    {
        Transform targetMenu = obj as Transform;
        targetMenu.gameObject.SetActive(false);

        m_GuildCompetitionMenuList[(int)m_eMenuType].m_IsBCOutAnimation = false;
        m_IsBCOutAnimation = false;
        switch (m_eMenuType)
        {
            case eMenuType.Info:
            case eMenuType.MyInfo:
            case eMenuType.PreReuslt:
                if (!m_IsBCInAnimation && !m_IsBCOutAnimation)
                {
                    MenuManager.CloseTapGuard();
                }
                break;
            case eMenuType.Ranking:
            case eMenuType.Friend:
                if (!m_IsBCInAnimation && !m_IsBCOutAnimation)
                {
                    MenuManager.CloseTapGuard();
                }
                break;
            default:
                if (!m_IsBCInAnimation && !m_IsBCOutAnimation)
                {
                    MenuManager.CloseTapGuard();
                }
                break;
        }
    }

    public void SubMenuScreenIn(Transform _menu, Transform _oldMenu)
    {
        m_GuildCompetitionMenuList[(int)m_eMenuType].m_IsBCInAnimation = true;
        m_IsBCInAnimation = true;

        Vector3 pos = _menu.transform.localPosition;
        // Starts the new menu 50 units past the old menu's width: with m_DefaultPos.x = 0 and a
        // width of 900 it starts at 950 and slides to 0.
        pos.x = m_DefaultPos.x + _oldMenu.GetRectTransform().GetWidth() + 50.0f;
        _menu.transform.localPosition = pos;

        Hashtable moveParams = new Hashtable();
        moveParams.Add("x", m_DefaultPos.x);
        moveParams.Add("time", 0.2f);
        moveParams.Add("isLocal", true);
        moveParams.Add("oncomplete", "CompleteSubMenuScreenInHandler");
        moveParams.Add("oncompletetarget", gameObject);
        moveParams.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(_menu.gameObject, moveParams);
    }

    /// <summary>
    /// Clears the in flags; closes the guard only if the slide-out has already finished.
    /// </summary>
    protected void CompleteSubMenuScreenInHandler()
    {
        m_GuildCompetitionMenuList[(int)m_eMenuType].m_IsBCInAnimation = false;
        m_IsBCInAnimation = false;
        switch (m_eMenuType)
        {
            case eMenuType.Info:
            case eMenuType.MyInfo:
            case eMenuType.PreReuslt:
                if (!m_IsBCInAnimation && !m_IsBCOutAnimation)
                {
                    MenuManager.CloseTapGuard();
                }
                break;
            case eMenuType.Ranking:
            case eMenuType.Friend:
                if (!m_IsBCInAnimation && !m_IsBCOutAnimation)
                {
                    MenuManager.CloseTapGuard();
                }
                break;
            default:
                if (!m_IsBCInAnimation && !m_IsBCOutAnimation)
                {
                    MenuManager.CloseTapGuard();
                }
                break;
        }
    }

    // 座標をデフォルトに戻す
    private void ResetPos(Transform _tf)
    {
        _tf.localPosition = Vector3.zero;
    }

    private void ButtonsInit()
    {
        // Only the info tab's label comes from server data.
        m_InfoButtonName.text = m_CompetitionData.InfoGuildCompetitionData.InfoBtnName;
    }

    private void SetButton(eMenuType _menuType)
    {
        // Loops over m_imgCampaignBtn's length and indexes the background array with the same i,
        // so both need at least that many entries.
        for (int i = 0; i < m_imgCampaignBtn.Length; ++i)
        {
            m_imgCampaignBtn[i].color = i == (int)_menuType ? UtilColor.White : UtilColor.Gray30;
            m_imgBGCampaignBtn[i].color = i == (int)_menuType ? UtilColor.White : UtilColor.Gray30;
        }
    }

    public void OnClickInfo()
    {
        // Taps on the current tab are ignored, so that menu is neither re-initialized nor
        // re-animated.
        if (m_eMenuType != eMenuType.Info)
        {
            ChangeMenu(eMenuType.Info);
        }
    }

    public void OnClickMyInfo()
    {
        if (m_eMenuType != eMenuType.MyInfo)
        {
            ChangeMenu(eMenuType.MyInfo);
        }
    }

    public void OnClickRanking()
    {
        if (m_eMenuType != eMenuType.Ranking)
        {
            ChangeMenu(eMenuType.Ranking);
        }
    }

    public void OnClickFriend() 
	{
        if (m_eMenuType != eMenuType.Friend)
        {
            ChangeMenu(eMenuType.Friend);
        }
    }

    public void OnClickPreResult()
    {
        if (m_eMenuType != eMenuType.PreReuslt)
        {
            ChangeMenu(eMenuType.PreReuslt);
        }
    }

    private void GoBackPrevScreen()
    {
        // Returns to the operator screen without animation after the info request fails.
        m_NaviMenu.ChangeMenu(eBattleFrontMenu.Operator, false);
    }

    // ================================================
    // API
    // ================================================

    // ギルド対抗戦の情報を取得
    private void OnSuccessGetInfo(NetworkAPI_BaseType<GuildCompetitionResultData> _api)
    {
        MenuManager.CloseTapGuard();
        SetOldMenuType(eBattleFrontMenu.GuildCompetition);

        m_objIndicator.SetActive(false);

        // Kept for every later tab switch and for the button label.
        m_CompetitionData = _api.Response;

        // リザルト判定
        if (m_CompetitionData.CompetitionResultFlag)
        {
            // インジケータを開く
            m_objIndicator.SetActive(true);

            // It makes to result api.
            var api = new NetworkAPI_GuildCompetitionGetResult();
            // Runs alongside the rest of this method; its popup opens when the response arrives,
            // independent of the tab setup below.
            api.Run(OnSuccessGetResult, OnErrorGetResult);
        }

        // メッセージがある場合は表示
        if (m_CompetitionData.CommonPopupData != null)
        {
            // Each message opens its own alert within this loop, without waiting for earlier ones
            // to be dismissed.
            for (int i = 0; i < m_CompetitionData.CommonPopupData.Count; ++i)
            {
                var data = m_CompetitionData.CommonPopupData[i];
            
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                            string.Empty, data.Message,
                            data.BtnName,
                            (alert, button) => { alert.Dismiss(); },
                            null);
            }
        }

        ButtonsInit();

        // Both bounds are inclusive: MyInfo when StartTime <= server time <= EndTime, otherwise
        // Info; one second past EndTime opens Info.
        eMenuType newMenu = m_CompetitionData.GuildCompetitionData.StartTime <= NetworkAPI.GetServerTime() && 
                            NetworkAPI.GetServerTime() <= m_CompetitionData.GuildCompetitionData.EndTime ? eMenuType.MyInfo : eMenuType.Info;
        
        // 不要だが、データをセットしなければならないのでボタン処理を呼ぶ
        SetButton(newMenu);

        // Instant switch, as nothing is on screen to slide out; this also closes the guard
        // ChangeMenu raises.
        ChangeMenu(newMenu, false);
    }
    
    // ギルド対抗戦の情報取得失敗
    private void OnErrorGetInfo(NetworkAPI_BaseType<GuildCompetitionResultData> _api)
    {
        // The alert waits until the navigation menu stops moving; closing it leaves this screen
        // and stops the coroutine if still tracked.
        m_Coroutine = StartCoroutine(WaitOpenErrorAlert(() =>
        {
            // タップガード解除
            MenuManager.CloseTapGuard();

            SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<GuildCompetitionResultData>(_api
                , (alert, button) => { alert.Dismiss(); }
                , (d) =>
                {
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
    /// Follows the selected tab, so help matches the visible sub-menu.
    /// </summary>
    public override int HelpId { get { return m_GuildCompetitionMenuList[(int)m_eMenuType].HelpId; } }

    private Transform GetMenu(eMenuType _menuType)
    {
        return m_GuildCompetitionMenuList[(int)_menuType].transform;
    }

    private void OnCharacterSelectTransitionCallback()
    {
        // The transfer flag is set before the stored callback changes screens.
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("DUNGEON_INFO_POP", true);
        // キャラ選択画面に行く
        m_OnCharaSelectTransitionCallback();
    }

    private void TapGuardCallback(bool _isEnable)
    {
        // Lets the my-info sub-menu show or hide this screen's full-screen tap object.
        m_TapScreenObj.SetActive(_isEnable);
    }

    private void OnSuccessGetResult(NetworkAPI_BaseType<GuildCompetitionFinalResultData> api)
    {
        MenuManager.CloseTapGuard();
        m_objIndicator.SetActive(false);
        var resultData = api.Response;
        //結果ポップアップを開く
        MenuManager.OpenPopup<GuildCompetitionFinalResultPopup>(delegate (GuildCompetitionFinalResultPopup view)
        {
            // Popup is not cancelable and its close callback does nothing, so the tabs behind it
            // are unaffected.
            view.Init(resultData);
        },delegate(Dialog dialog)
        {
        }).SetCancelable(false);
    }
    //結果取得失敗
    private void OnErrorGetResult(NetworkAPI_BaseType<GuildCompetitionFinalResultData> api)
    {
        // Closing this alert keeps the player here and only changes screen when the error popup
        // data carries a left-button URL.
        m_Coroutine = StartCoroutine(WaitOpenErrorAlert(() =>
        {
            // タップガード解除
            MenuManager.CloseTapGuard();
            m_objIndicator.SetActive(false);

            SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<GuildCompetitionFinalResultData>(api
                , (alert, button) => { alert.Dismiss(); }
                , (d) =>
                {
                    if (m_Coroutine != null)
                    {
                        StopCoroutine(m_Coroutine);
                        m_Coroutine = null;
                    }
                    // エラーポップアップ表示に左ボタンのURLが指定されていた場合
                    var popupData = api.GetPopupData();
                    if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                    {
                        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                    }
                });
        }));
    }

    private IEnumerator WaitOpenErrorAlert(System.Action _openAlert)
    {
        // Polls each frame while the navigation menu is moving, then waits one more frame before
        // opening the alert.
        while (m_NaviMenu.IsMoveFlag)
        {
            yield return null;
        }

        yield return null;
        _openAlert.Invoke();
        yield break;
    }
}
