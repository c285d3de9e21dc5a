/*
 * Hosts the battle campaign screen: six submenus switched by tab buttons. Initialize fetches
 * campaign info under a tap guard. On success, a pending settlement result or final result is
 * fetched and shown in a popup, any common popups are opened, and the screen opens MyInfo while
 * server time is inside the campaign period and CampaignInfo otherwise. ChangeMenu activates a
 * submenu, highlights its tab, initializes it with the payload it expects, and then either slides
 * the menus with iTween or swaps them instantly. Error callbacks wait for navigation to stop
 * moving before opening an API error alert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleCampaignMenu : BaseBattleFrontSubMenu
{
    #region Fields

    /// <summary>
    /// The callback arrives as Initialize's object argument and is invoked when the player moves on
    /// to character selection.
    /// </summary>
    public delegate void CharaSelectTransition();

    /// <summary>
    /// Values double as indexes into the button and submenu arrays, so their order must match the
    /// serialized arrays. Num, 6, sizes those arrays.
    /// </summary>
    public enum eMenuType : int
    {
        CampaignInfo = 0,
        MyInfo = 1,
        Ranking = 2,
        Friend = 3,
        PreReuslt = 4,
        ChampaignHistory = 5,
        Num = 6,
    }

    [SerializeField]
    private UnityEngine.GameObject m_objIndicator;

    /// <summary>
    /// Foreground images of the tab buttons, indexed by eMenuType. SetButton colours this array and
    /// the background array at the same index.
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Image[] m_imgCampaignBtn = new UnityEngine.UI.Image[(int)eMenuType.Num];

    [SerializeField]
    private UnityEngine.UI.Image[] m_imgBGCampaignBtn = new UnityEngine.UI.Image[(int)eMenuType.Num];

    [SerializeField]
    private UnityEngine.UI.Button[] m_btnCampaignBtns = new UnityEngine.UI.Button[(int)eMenuType.Num];

    [SerializeField]
    private UnityEngine.UI.Text m_InfoButtonName;

    /// <summary>
    /// One submenu per eMenuType. ChangeMenu, HelpId and the animation handlers use the entry for
    /// the current type.
    /// </summary>
    [SerializeField]
    private BaseBattleFrontSubMenu[] m_BattleCampaignMenuList = new BaseBattleFrontSubMenu[(int)eMenuType.Num];

    /// <summary>
    /// The submenu currently shown. It is CampaignInfo (0) until the first ChangeMenu.
    /// </summary>
    private eMenuType m_eMenuType;

    /// <summary>
    /// The last successful info response. It is replaced on each successful fetch and updated in
    /// place by point cure results.
    /// </summary>
    private BattleCampaignResultData m_InfoData;

    private CharaSelectTransition m_OnCharaSelectTransitionCallback = null;

    private bool m_isFirstAccess;

    /// <summary>
    /// The pending error alert coroutine. It is stopped when that alert is dismissed.
    /// </summary>
    private Coroutine m_Coroutine;
    #endregion

    #region 初期化

    /// <summary>
    /// Rest x for the slides: the out tween goes 960 units left of it, and the in tween ends at it.
    /// </summary>
    public Vector3 m_DefaultPos { get; private set; }

	#endregion
	
	#region Life cycle

	protected override void OnAwake()
	{
    }

    protected override void OnStart()
	{
	}

    /// <summary>
    /// ヘルプID
    /// </summary>
    public override int HelpId
    {
        // The help id follows whichever submenu is current.
        get { return this.m_BattleCampaignMenuList[(int)this.m_eMenuType].HelpId; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize( BattleFrontTopMenu _navi, object _obj)
    {
        m_isFirstAccess = true;
        base.Initialize (_navi, _obj);

        // Any object that is not a CharaSelectTransition leaves the callback null.
        m_OnCharaSelectTransitionCallback = _obj as CharaSelectTransition;

        // The guard stays open until the info response or its error handling closes it.
        MenuManager.OpenTapGuard( 0.0f, isTextForce: false);

        m_objIndicator.SetActive(true);

        NetworkAPI_BattleCampaignInfo api = new NetworkAPI_BattleCampaignInfo();
        api.Run(OnSuccessGetInfo, OnErrorGetInfo);
    }

	#endregion
	
	#region ビュー操作

    
    /// <summary>
    /// メニュー切り替え
    /// </summary>
    private void ChangeMenu(eMenuType _menuType, bool _isPlayAnim = true, object _data = null)
    {
        // Opens the guard for the switch. The instant path closes it at the end; animated switches
        // close it in the completion handlers.
        MenuManager.OpenTapGuard(0.0f, isTextForce: false);
        // The previous menu is resolved before m_eMenuType is overwritten. Requesting the current
        // type makes both transforms the same.
        Transform prevMenu = GetMenu(this.m_eMenuType);
        Transform nextMenu = GetMenu(_menuType);
        m_eMenuType = _menuType;
        nextMenu.gameObject.SetActive(true);
        SetButton(this.m_eMenuType);
        // Each submenu gets its own payload. MyInfo gets a CampaignMyInfoData bundling the
        // response with the cure and character selection callbacks. CampaignInfo and PreReuslt get
        // the whole response. Ranking, Friend and ChampaignHistory get only its
        // BattleCampaignData. The help button is shown only for MyInfo and PreReuslt.
        switch (this.m_eMenuType)
        {
            case eMenuType.MyInfo:
                m_NaviMenu.SetHelpButtonActive(true);
                this.m_BattleCampaignMenuList[(int)this.m_eMenuType].Initialize(null,new BattleCampaignMyInfoMenu.CampaignMyInfoData(m_InfoData, OnPointCureCallback, OnCharacterSelectTransitionCallback));
                break;
            case eMenuType.CampaignInfo:
                m_NaviMenu.SetHelpButtonActive(false);
                this.m_BattleCampaignMenuList[(int)this.m_eMenuType].Initialize(null, m_InfoData);
                break;
            case eMenuType.Ranking:
            case eMenuType.Friend:
                m_NaviMenu.SetHelpButtonActive(false);
                this.m_BattleCampaignMenuList[(int)this.m_eMenuType].Initialize(null, m_InfoData.BattleCampaignData);
                break;
            case eMenuType.PreReuslt:
                m_NaviMenu.SetHelpButtonActive(true);
                this.m_BattleCampaignMenuList[(int)this.m_eMenuType].Initialize(null, m_InfoData);
                break;
            case eMenuType.ChampaignHistory:
                m_NaviMenu.SetHelpButtonActive(false);
                this.m_BattleCampaignMenuList[(int)this.m_eMenuType].Initialize(null, m_InfoData.BattleCampaignData);
                break;
            default:
                break;
        }

        // The animated path starts both tweens together. The instant path moves the next menu to
        // the local origin and hides the previous one only if it differs, so re-selecting the
        // current type never hides it.
        if (_isPlayAnim == true)
        {
            SubMenuScreenOut(prevMenu);
            SubMenuScreenIn(nextMenu, prevMenu);
        }
        else
        {
            if (prevMenu != nextMenu)
            {
                ResetPos(nextMenu);
                prevMenu.gameObject.SetActive(false);
            }

            MenuManager.CloseTapGuard();
        }
    }

    /// <summary>
    /// サブメニュー画面のアウトアニメーション
    /// </summary>
    public void SubMenuScreenOut(Transform _menu)
    {
        // m_eMenuType already holds the new type when ChangeMenu calls this, so the out flag is
        // set on the incoming submenu as well as on this menu.
        m_BattleCampaignMenuList[(int)this.m_eMenuType].m_IsBCOutAnimation = true;
        m_IsBCOutAnimation = true;

        // Slides from the rest position to 960 units left over 0.2 s. On completion,
        // CompleteSubMenuScreenOutHandler is called on this object with the menu as its parameter.
        float goalPosx = m_DefaultPos.x - 960f;
        _menu.localPosition = m_DefaultPos;

        var table = new Hashtable();
        table.Add("x", goalPosx);
        table.Add("time", 0.2f);
        table.Add("isLocal", true);
        table.Add("oncomplete", "CompleteSubMenuScreenOutHandler");
        table.Add("oncompleteparams", _menu);
        table.Add("easetype", iTween.EaseType.linear);
        table.Add("oncompletetarget", this.gameObject);
        iTween.MoveTo(_menu.gameObject, table);
    }

    /// <summary>
    /// サブメニュー画面のアウトアニメーション終了通知
    /// </summary>
    protected void CompleteSubMenuScreenOutHandler(object obj)
    {
        Transform target = obj as Transform;
        // Hides the menu that slid out and clears the out flags. The guard closes only once the in
        // animation is also done. For Ranking and Friend these handlers leave the guard open.
        target.gameObject.SetActive(false);
        m_BattleCampaignMenuList[(int)this.m_eMenuType].m_IsBCOutAnimation = false;
        m_IsBCOutAnimation = false;

        switch (m_eMenuType)
        {
            case eMenuType.Ranking:
            case eMenuType.Friend:
                break;
            default:
                if (this.m_IsBCInAnimation == false && this.m_IsBCOutAnimation == false)
                {
                    MenuManager.CloseTapGuard();
                }
                break;
        }
    }

    /// <summary>
    /// サブメニュー画面のインアニメーション
    /// </summary>
    public void SubMenuScreenIn(Transform _menu, Transform _oldMenu)
    {
        m_BattleCampaignMenuList[(int)this.m_eMenuType].m_IsBCInAnimation = true;
        m_IsBCInAnimation = true;

        Vector3 pos = _menu.transform.localPosition;
        // Places the incoming menu to the right of the outgoing one. With a rest x of 0 and an
        // outgoing menu 886 wide, it starts at 936 and slides to 0 in 0.2 s.
        pos.x = m_DefaultPos.x + _oldMenu.GetRectTransform().GetWidth() + 50f;
        _menu.transform.localPosition = pos;

        var table = new Hashtable();
        table.Add("x", m_DefaultPos.x);
        table.Add("time", 0.2f);
        table.Add("isLocal", true);
        table.Add("oncomplete", "CompleteSubMenuScreenInHandler");
        table.Add("oncompletetarget", this.gameObject);
        table.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(_menu.gameObject, table);
    }

    /// <summary>
    /// サブメニュー画面のインアニメーション終了通知
    /// </summary>
    protected void CompleteSubMenuScreenInHandler()
    {
        // Clears the in flags. Since each handler checks both flags, whichever tween finishes last
        // closes the guard, except for Ranking and Friend.
        m_BattleCampaignMenuList[(int)this.m_eMenuType].m_IsBCInAnimation = false;
        m_IsBCInAnimation = false;

        switch (m_eMenuType)
        {
            case eMenuType.Ranking:
            case eMenuType.Friend:
                break;
            default:
                if (this.m_IsBCInAnimation == false && this.m_IsBCOutAnimation == false)
                {
                    MenuManager.CloseTapGuard();
                }
                break;
        }
    }

    private void ResetPos(Transform _tf)
    {
        // Instant switches park the menu at the local origin, not at m_DefaultPos.
        _tf.localPosition = Vector3.zero;
    }

    #endregion

    #region ビュー

    private void ButtonsInit()
    {
        // The info tab's label comes from the server response.
        this.m_InfoButtonName.text = this.m_InfoData.InfoBattleCampaignData.InfoBtnName;
    }

    /// <summary>
    /// ボタンの色情報の設定
    /// </summary>
    private void SetButton(eMenuType _menuType)
    {
        for (int setIndex = 0; setIndex < this.m_imgCampaignBtn.Length; ++setIndex)
        {
            // The selected tab is drawn white and the rest Gray30. The background array must have
            // at least as many entries as the foreground array.
            this.m_imgCampaignBtn[setIndex].color = setIndex == (int)_menuType ? UtilColor.White : UtilColor.Gray30;
            this.m_imgBGCampaignBtn[setIndex].color = setIndex == (int)_menuType ? UtilColor.White : UtilColor.Gray30;
        }
    }

    /// <summary>
    /// オペレータ画面に戻る
    /// </summary>
    private void GoBackPrevScreen()
    {
        // Returns the navigation to the Operator menu; used when an info error alert is dismissed.
        this.m_NaviMenu.ChangeMenu(eBattleFrontMenu.Operator, false);
    }

    private Transform GetMenu(eMenuType _menuType)
    {
        return m_BattleCampaignMenuList[(int)_menuType].transform;
    }

    #endregion

    #region Callback
    public void OnClickMyInfo()
    {
        // Each tab handler ignores clicks on the tab already shown, so a repeat click does not
        // re-initialize that submenu.
        if (m_eMenuType != eMenuType.MyInfo)
        {
            ChangeMenu(eMenuType.MyInfo);
        }
    }

    public void OnClickCampaignInfo()
    {
        if (m_eMenuType != eMenuType.CampaignInfo)
        {
            ChangeMenu(eMenuType.CampaignInfo);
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

    public void OnClickChampaignHistory()
    {
        if( m_eMenuType != eMenuType.ChampaignHistory)
        {
            ChangeMenu( eMenuType.ChampaignHistory);
        }
    }

    //キャラ選択遷移
    private void OnCharacterTransitionCallback()
    {
        m_OnCharaSelectTransitionCallback();
    }

    #endregion

    #region IPC

    /// <summary>
    /// バトルキャンペーン情報取得成功時処理
    /// </summary>
    private void OnSuccessGetInfo(NetworkAPI_BaseType<BattleCampaignResultData> api)
    {
        // Closes the guard opened by whichever request led here: Initialize, or a popup's
        // follow-up request.
        MenuManager.CloseTapGuard();

        SetOldMenuType(eBattleFrontMenu.BattleCampaign);

        this.m_objIndicator.SetActive(false);

        m_InfoData = api.Response;

        //戦役精算結果確認処理
        if (m_InfoData.BattleCampaignBattleSetResultFlag == true)
        {
            // A settlement result takes priority. If the final result flag is also set, the final
            // result is fetched after the settlement popup closes.
            m_objIndicator.SetActive(true);

            NetworkAPI_BattleCampaignGetSetResult setResultApi = new NetworkAPI_BattleCampaignGetSetResult();
            setResultApi.Run(OnSuccessGetSetResult, OnErrorGetSetResult);

        }
        //最終結果確認
        else if (m_InfoData.BattleCampaignResultFlag == true)
        {
            // Reached only when no settlement result is pending.
            m_objIndicator.SetActive(true);

            NetworkAPI_BattleCampaignGetResult resultApi = new NetworkAPI_BattleCampaignGetResult();
            resultApi.Run(OnSuccessGetResult, OnErrorGetResult);
        }

        //共通ポップアップ取得処理
        if (m_InfoData.CommonPopupData != null)
        {
            // Each common popup opens as a non-cancelable alert with an empty title whose button
            // only dismisses it.
            for (int i = 0; i < m_InfoData.CommonPopupData.Count; i++)
            {
                var data = m_InfoData.CommonPopupData[i];
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                           string.Empty,
                           data.Message,
                           data.BtnName,
                           (AlertDialog alert, AlertDialog.eButton button) =>
                           {
                               alert.Dismiss();
                           },
                           null
                       ).SetCancelable(false);
            }
        }

        // Menu setup runs right away, even while a result request started above is still pending.
        ButtonsInit();
        // The period test is inclusive at both ends against server time, so at exactly EndTime
        // MyInfo is still chosen.
        var type = (m_InfoData.BattleCampaignData.StartTime <= NetworkAPI.GetServerTime() && NetworkAPI.GetServerTime() <= m_InfoData.BattleCampaignData.EndTime) ?
               eMenuType.MyInfo : eMenuType.CampaignInfo;
        SetButton(type);
        // Switches without animation. On the first response the current type is CampaignInfo, so
        // choosing CampaignInfo initializes it in place and hides nothing.
        ChangeMenu(type , false, null);
    }

    /// <summary>
    /// バトルキャンペーン情報取得失敗時処理
    /// </summary>
    private void OnErrorGetInfo(NetworkAPI_BaseType<BattleCampaignResultData> api)
    {
        // The alert opens through WaitOpenErrorAlert. Dismissing it returns to the Operator menu
        // and stops the stored coroutine.
        m_Coroutine = StartCoroutine(WaitOpenErrorAlert(() =>
       {
           MenuManager.CloseTapGuard();
           SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(
                              api,
                              (AlertDialog alert, AlertDialog.eButton which) =>
                              {
                                  alert.Dismiss();
                              },
                              (Dialog d) =>
                              {
                                  GoBackPrevScreen();
                                  if (m_Coroutine != null)
                                  {
                                      StopCoroutine(m_Coroutine);
                                      m_Coroutine = null;
                                  }
                              }
                          );
       }));
    }

    /// <summary>
    /// バトルキャンペーン最終結果取得成功時処理
    /// </summary>
    private void OnSuccessGetResult(NetworkAPI_BaseType<BattleCampaignGetResultData> api)
    {
        MenuManager.CloseTapGuard();
        m_objIndicator.SetActive(false);

        BattleCampaignGetResultData resultData = api.Response;
        // The final result popup cannot be cancelled. Closing it requests the info again, which
        // reruns OnSuccessGetInfo with fresh flags.
        MenuManager.OpenPopup<BCFinalResultPopup>((view) =>
        {
            view.Init(resultData);

        },
        (Dialog dialog) =>
        {
            NetworkAPI_BattleCampaignInfo infoApi = new NetworkAPI_BattleCampaignInfo();
            infoApi.Run(OnSuccessGetInfo, OnErrorGetInfo);
        }).SetCancelable(false);
    }

    /// <summary>
    /// バトルキャンペーン最終結果取得失敗時処理
    /// </summary>
    private void OnErrorGetResult(NetworkAPI_BaseType<BattleCampaignGetResultData> api)
    {

       // Deferred in the same way. On dismissal, popup data with a non-empty left-button URL
       // triggers an app-layer transition to that URL; this path does not return to the Operator
       // menu.
       m_Coroutine = StartCoroutine(WaitOpenErrorAlert(() =>
       {
           MenuManager.CloseTapGuard();
           m_objIndicator.SetActive(false);

           SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(
                             api,
                             (AlertDialog alert, AlertDialog.eButton which) =>
                             {
                                 alert.Dismiss();
                             },
                             (Dialog d) =>
                             {
                                 if (m_Coroutine != null)
                                 {
                                     StopCoroutine(m_Coroutine);
                                     m_Coroutine = null;
                                 }
                                 var popData = api.GetPopupData();
                                 if (popData != null)
                                 {
                                     if (string.IsNullOrEmpty(popData.leftBtnUrl) == false)
                                     {
                                         SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popData.leftBtnUrl);
                                     }
                                 }
                             }

                         );
       }));
    }

    /// <summary>
    /// バトルキャンペーン戦役精算結果取得成功時処理
    /// </summary>
    private void OnSuccessGetSetResult(NetworkAPI_BaseType<BattleCampaignGetSetResultData> api)
    {
        MenuManager.CloseTapGuard();
        m_objIndicator.SetActive(false);
        BattleCampaignGetSetResultData resultData = api.Response;

        MenuManager.OpenPopup<BCBattleSetResultPopup>((view) =>
       {
           view.Init(resultData);

       },
        (Dialog dialog) =>
        {
            // After the settlement popup closes, the final result is fetched if the response that
            // triggered it had that flag set; otherwise the info is fetched again.
            if (m_InfoData.BattleCampaignResultFlag == true)
            {
                m_objIndicator.SetActive(true);

                NetworkAPI_BattleCampaignGetResult resultApi = new NetworkAPI_BattleCampaignGetResult();
                resultApi.Run(OnSuccessGetResult, OnErrorGetResult);
            }
            else
            {
                NetworkAPI_BattleCampaignInfo infoApi = new NetworkAPI_BattleCampaignInfo();
                infoApi.Run(OnSuccessGetInfo, OnErrorGetInfo);
            }


        }).SetCancelable(false);
    }

    /// <summary>
    /// バトルキャンペーン戦役精算結果取得失敗時処理
    /// </summary>
    private void OnErrorGetSetResult(NetworkAPI_BaseType<BattleCampaignGetSetResultData> api)
    {

        // Handled the same way as a final result error: a deferred alert, then an optional
        // transition to the popup data's left-button URL.
        m_Coroutine = StartCoroutine(WaitOpenErrorAlert(() =>
        {
            MenuManager.CloseTapGuard();
            m_objIndicator.SetActive(false);

            SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(
                              api,
                              (AlertDialog alert, AlertDialog.eButton which) =>
                              {
                                  alert.Dismiss();
                              },
                              (Dialog d) =>
                              {
                                  if (m_Coroutine != null)
                                  {
                                      StopCoroutine(m_Coroutine);
                                      m_Coroutine = null;
                                  }
                                  var popData = api.GetPopupData();
                                  if (popData != null)
                                  {
                                      if (string.IsNullOrEmpty(popData.leftBtnUrl) == false)
                                      {
                                          SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popData.leftBtnUrl);
                                      }
                                  }
                              });
        }));
    }

    /// <summary>
    /// Waits until navigation is not moving, then opens the alert after one frame.
    /// </summary>
    private IEnumerator WaitOpenErrorAlert(Action _openAlert)
    {
        // Checks every frame until navigation stops moving, then waits one more frame before
        // opening the alert.
        while (m_NaviMenu.IsMoveFlag == true)
        {
            yield return null;
        }
        yield return null;
        _openAlert();
    }

    #endregion

    #region callback

    /// <summary>
    /// ポイント回復処理コールバック
    /// </summary>
    private void OnPointCureCallback(BattleCampaignCurePointResultData _cureApiResultData)
    {
        // Applies the cure result to the stored user data, then re-initializes the current submenu
        // with a new CampaignMyInfoData so it shows the updated points.
        m_InfoData.UserBattleCampaignData.CurePoint(_cureApiResultData);
        m_BattleCampaignMenuList[(int)this.m_eMenuType].Initialize(null, new BattleCampaignMyInfoMenu.CampaignMyInfoData(m_InfoData, OnPointCureCallback, OnCharacterSelectTransitionCallback));

    }

    //ダンジョン選択画面遷移処理
    private void OnCharacterSelectTransitionCallback()
    {
        // Sets the transfer data flag for the next screen, then invokes the stored callback.
        // Invoking a null delegate throws, so Initialize must have received a
        // CharaSelectTransition.
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("DUNGEON_INFO_POP",true);
        m_OnCharaSelectTransitionCallback();
    }

    #endregion
}
