/*
 * Hosts the friend popup and its five tab menus. Initialize requests the friend list from the
 * server; on success the four lists are stored and the Line friend tab opens through ActiveTab,
 * the one place where tabs are switched. ActiveTab closes the old menu and shows only the chosen
 * one. It also sets the title, icons, background and count line, and passes the matching list and
 * callbacks to that menu's Initialize. Menus report new list data through
 * FriendListApiSuccessCallback, which stores it and rebuilds the current tab, and they ask
 * IsOpenPopupEnd whether the popup has finished showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ASClientOperations;
using Trident;

public class FriendListView : BasePopupView
{
    /// <summary>
    /// 各メニュー定義
    /// </summary>
    public enum eFriendListViewMenu
    {
        /// <summary>
        /// Each value doubles as an index into the menu array and the three tab arrays, and Num
        /// sizes all four.
        /// </summary>
        FriendListMenu = 0,            // フレンド一覧
        FriendListWaitApprovalMenu,    // 承認待ち
        FriendListRequestMenu,         // フレンドリクエスト
        FriendListLineMenu,            // ラインフレンド
        FriendListSearchMenu,          // ユーザー検索
        Num,
    }

    //全体の表示メニューをまとめるPrefab
    [SerializeField] private FriendListBaseMenu[] m_PrefabFrendListMenuList = new FriendListBaseMenu[(int)eFriendListViewMenu.Num];

    [SerializeField] private GameObject m_CountTextObj;
    [SerializeField] private Text m_CountStrText; //"フレンド ："などの表示
    [SerializeField] private Text m_CountNumText; //人数の表示

    [SerializeField] private Text m_TitleText;      //タイトルの文字
    [SerializeField] private Text m_SubTitleText;    //サブタイトルの文字
    [SerializeField] private Sprite m_TitleIconImageFriend;    //タイトルの前後に設定するアイコンの表示
    [SerializeField] private Sprite m_TitleIconImageLine;      //タイトルの前後に設定するアイコンの表示
    [SerializeField] private Image m_TitleIconImageLeft;    //タイトルの前後に設定するアイコンの表示
    [SerializeField] private Image m_TitleIconImageRight;   //タイトルの前後に設定するアイコンの表示

    /// <summary>
    /// Like the menu array, these arrays are indexed by eFriendListViewMenu and need one entry per
    /// tab up to Num, because ActiveTab walks every index.
    /// </summary>
    [SerializeField] private GameObject[] m_ObjActiveTab = new GameObject[(int)eFriendListViewMenu.Num];            // 選択タブの表示管理
    [SerializeField] private Animator[] m_ObjNoneActiveTab = new Animator[(int)eFriendListViewMenu.Num];            // 未選択タブの表示管理
    [SerializeField] private RectTransform[] m_ObjNoneActiveAnimationRoot = new RectTransform[(int)eFriendListViewMenu.Num];            // 未選択タブのスケール状態リセット

    [SerializeField] private GameObject m_LoadingObject;                                    // ロード

    [SerializeField] private GameObject m_BodyBGObj1;                                       // BodyBG1表示フラグ
    [SerializeField] private GameObject m_BodyBGObj2;                                       // BodyBG2表示フラグ

    [SerializeField] private GameObject m_LineRoot;
    [SerializeField] private GameObject m_InvitationBtn;

    [SerializeField] private GameObject m_FriendBadge;

    private List<FriendListData> m_FriendList;                              // フレンド一覧データ
    private List<FriendListData> m_RequestList;                             // フレンドリクエスト一覧データ
    private List<FriendListData> m_WaitApprovalList;                        // フレンド承認一覧データ
    private List<FriendListData> m_LineFriendList;                          // ラインフレンド一覧データ

    /// <summary>
    /// -1 means no tab has been opened yet, so ActiveTab has no previous menu to close.
    /// </summary>
    private int m_nIndex = -1;                                              // タブ　制御Index

    /// <summary>
    /// False from OnPreShow until OnPostShow; menus read it through IsOpenPopupEnd.
    /// </summary>
    private bool m_IsOpenPopup;                                             // ポップアップ開閉フラグ

    /// <summary>
    /// Called with false once the server confirms the badge removal.
    /// </summary>
    private System.Action<bool> m_NewBadgeCallback; //new表示終了時に呼んでもらうコールバック
    /// <summary>
    /// Set only after a successful badge removal, so a failed call is retried the next time this
    /// view opens the friend list tab.
    /// </summary>
    private bool m_IsFriendBageRemove = false;

    public void Initialize(eFriendListViewMenu _initTabIndex, bool _IsFriendBadge, System.Action<bool> _newBadgeCallback = null)
    {
        // Starts the fetch; the first tab is opened in OnSuccessGetFriendList once the lists
        // arrive.
        GetFriendList();
        m_FriendBadge.SetActive(_IsFriendBadge);
        m_NewBadgeCallback = _newBadgeCallback;

        LineScreenAdjustment();
    }

    /// <summary>
    /// 画面幅の変更に対する調整
    /// </summary>
    private void LineScreenAdjustment()
    {
        // If the screen is wider than 802 plus two button widths (1117.8), the extra width goes
        // into the layout spacing and the button moves into the right margin. At 1334, spacing is
        // (1334 - 802) / 2 = 266 and X is 401 + 532 / 4 = 534. Otherwise spacing is 0 and X is 401
        // + (W - 802) / 2, which equals W / 2; at 1024 that gives 512.
        float Width = 802;
        float InvitationBtnWidth = 157.9f;

        //20160509 一応表示幅が対応可能か判断するように
        if (MenuManager.Instance.ScreenWidth > Width + InvitationBtnWidth * 2)
        {
            //左右の招待ボタンが現在のレイアウトにかぶらないなら、レイアウトを全面化する
            m_LineRoot.GetComponent<HorizontalLayoutGroup>().spacing = (MenuManager.Instance.ScreenWidth - Width) / 2;

            m_InvitationBtn.transform.SetPosX(Width / 2 + (MenuManager.Instance.ScreenWidth - Width) / 4);
        }
        else
        {

            //机レイアウトを所定のサイズに戻す
            m_LineRoot.GetComponent<HorizontalLayoutGroup>().spacing = 0;

            //現在のコンテンツを右下詰めに
            m_InvitationBtn.transform.SetPosX(Width / 2 + (MenuManager.Instance.ScreenWidth - Width) / 2);
        }
    }

    /// <summary>
    /// 各タブ外部リンクボタン切り替え
    /// </summary>
    /// <param name="_tabIndex">eTab</param>
    private void ActiveTab(eFriendListViewMenu _tabIndex)
    {
        //一つ前のタブを非表示に
        if (m_nIndex != -1)
        {
            // The old menu is told to close before the index changes; on the first call m_nIndex
            // is -1 and this step is skipped.
            m_PrefabFrendListMenuList[m_nIndex].ChangeCloseTab();
        }

        // 番号更新
        m_nIndex = (int)_tabIndex;

        // 全体ループ
        for (int index = 0, max = (int)eFriendListViewMenu.Num; index < max; index++)
        {
            // Active
            m_PrefabFrendListMenuList[index].gameObject.SetActive(m_nIndex == index);
            // Each tab shows either its selected object or its unselected animator, never both,
            // and the unselected root's scale is reset to 1.
            m_ObjActiveTab[index].SetActive(m_nIndex == index);

            // Scale
            m_ObjNoneActiveAnimationRoot[index].SetScale(1f);

            // NoneActive
            m_ObjNoneActiveTab[index].gameObject.SetActive(m_nIndex != index);
        }

        // ChangeOpenTab runs before the menu's Initialize at the end, so IsClose is already false
        // when the menu receives its data.
        m_PrefabFrendListMenuList[m_nIndex].ChangeOpenTab();

        // BG表示フラグ
        m_BodyBGObj1.SetActive(true);
        // Most tabs use the first background; the Line tab switches to the second one below.
        m_BodyBGObj2.SetActive(false);

        // Stays null for the search tab, whose Initialize ignores its argument.
        object FriendListMenuInitData = null;

        switch (_tabIndex)
        {
            // フレンド一覧(全体)
            case eFriendListViewMenu.FriendListMenu:

                // Each list tab gets its list, FriendListApiSuccessCallback for refreshed data,
                // and IsOpenPopupEnd; the request tab's InitData takes one argument fewer.
                FriendListMenuInitData = new FriendListMenu.InitData(
                                            m_FriendList, 
                                            FriendListApiSuccessCallback,
                                            IsOpenPopupEnd,
                                            null

                                            );

                m_TitleText.text = TextGetter.Get("Friend_Title");
                m_SubTitleText.text = TextGetter.Get("Friend_Title_EN");

                m_TitleIconImageLeft.sprite = m_TitleIconImageFriend;
                m_TitleIconImageRight.sprite = m_TitleIconImageFriend;

                if(!m_IsFriendBageRemove)
                {
                    // Badge removal is requested on every opening of the friend tab until one call
                    // succeeds; the loading object covers the call.
                    m_LoadingObject.SetActive(true);

                    NetworkAPI_FriendRemoveBadge FriendRemove = new NetworkAPI_FriendRemoveBadge();
                    FriendRemove.Run(OnFriendRemoveBadgeSuccess,
                                     OnFriendRemoveBadgeError);
                }




                break;

            // フレンド待ち(承認)一覧
            case eFriendListViewMenu.FriendListWaitApprovalMenu:

                FriendListMenuInitData = new FriendListWaitApprovalMenu.InitData(
                                            m_WaitApprovalList,
                                            FriendListApiSuccessCallback,
                                            IsOpenPopupEnd,
                                            null

                                            );

                m_TitleText.text = TextGetter.Get("Friend_Title_WaitApproval");
                m_SubTitleText.text = TextGetter.Get("Friend_Title_WaitApproval_EN");

                m_TitleIconImageLeft.sprite = m_TitleIconImageFriend;
                m_TitleIconImageRight.sprite = m_TitleIconImageFriend;
                break;

            // フレンドリクエスト一覧
            case eFriendListViewMenu.FriendListRequestMenu:

                FriendListMenuInitData = new FriendListRequestMenu.InitData(
                                            m_RequestList,
                                            FriendListApiSuccessCallback,
                                            IsOpenPopupEnd
                                            );

                m_TitleText.text = TextGetter.Get("Friend_Title_Request");
                m_SubTitleText.text = TextGetter.Get("Friend_Title_Request_EN");

                m_TitleIconImageLeft.sprite = m_TitleIconImageFriend;
                m_TitleIconImageRight.sprite = m_TitleIconImageFriend;
                break;

            // ラインフレンド一覧
            case eFriendListViewMenu.FriendListLineMenu:

                // BG表示フラグ
                m_BodyBGObj1.SetActive(false);
                m_BodyBGObj2.SetActive(true);

                FriendListMenuInitData = new FriendListLineMenu.InitData(m_LineFriendList,
                                                                         FriendListApiSuccessCallback,
                                                                         IsOpenPopupEnd,
                                                                         null
                                                                        );

                m_TitleText.text = TextGetter.Get("Friend_Title_LineFriend");
                m_SubTitleText.text = TextGetter.Get("Friend_Title_LineFriend_EN");

                m_TitleIconImageLeft.sprite = m_TitleIconImageLine;
                m_TitleIconImageRight.sprite = m_TitleIconImageLine;
                break;

            //ユーザー検索
            case eFriendListViewMenu.FriendListSearchMenu:
                m_TitleText.text = TextGetter.Get("Friend_Title_Search");
                m_SubTitleText.text = TextGetter.Get("Friend_Title_Search_EN");

                m_TitleIconImageLeft.sprite = m_TitleIconImageFriend;
                m_TitleIconImageRight.sprite = m_TitleIconImageFriend;

                break;

            default:
                // An unknown tab returns here after the menus were already switched, without
                // updating the count or calling Initialize.
                return;
        }

        UpdateFriendCount(_tabIndex);

        // 各タブメニューのInitialize
        m_PrefabFrendListMenuList[m_nIndex].Initialize(FriendListMenuInitData);
    }

    /// <summary>
    /// 既読成功時に呼ばれます。
    /// </summary>
    /// <param name="api"></param>
    private void OnFriendRemoveBadgeSuccess(NetworkAPI_Base api)
    {
        m_LoadingObject.SetActive(false);

        // Marks the badge as handled so later friend tab openings skip the call, hides it, and
        // tells the owner through the callback.
        m_IsFriendBageRemove = true;
        m_FriendBadge.SetActive(false);

        if (m_NewBadgeCallback != null)
        {
            m_NewBadgeCallback(false);
        }
    }

    /// <summary>
    /// 既読エラー時に呼ばれます。
    /// </summary>
    /// <param name="api"></param>
    private void OnFriendRemoveBadgeError(NetworkAPI_Base api)
    {
        // On error only the loading object is hidden; the flag stays false, so the removal runs
        // again next time.
        m_LoadingObject.SetActive(false);
    }

    /// <summary>
    /// フレンドの数を画面上に反映させる
    /// </summary>
    /// <param name="_tabIndex"></param>
    private void UpdateFriendCount(eFriendListViewMenu _tabIndex)
    {
        int nFriendListCount = 0;
        int nFriendListMaxCount = 0;
        // Shown by default; the search tab, the default case and a guest on the Line tab hide it.
        m_CountTextObj.gameObject.SetActive(true);

        switch (_tabIndex)
        {
            case eFriendListViewMenu.FriendListMenu:                        //フレンド
                nFriendListCount = m_FriendList.Count;      //フレンド数
                nFriendListMaxCount = TorokkoConst.FRIEND_MAX_COUNT;        //最大フレンド

                m_CountStrText.text = TextGetter.Get("Friend_Tab_Friend");   //フレンド : 

                break;

            case eFriendListViewMenu.FriendListWaitApprovalMenu:            //承認待ち
                nFriendListCount = m_WaitApprovalList.Count;                //承認待ちの数
                nFriendListMaxCount = TorokkoConst.WAITAPPROVAL_MAX_COUNT;  //承認待ちの最大数
                m_CountStrText.text = TextGetter.Get("Friend_Count_WaitApproval");
                break;

            case eFriendListViewMenu.FriendListRequestMenu:     //フレンドリクエスト
                nFriendListCount = m_RequestList.Count;         //フレンドリクエスト数
                // The request limit is the room left in the friend list: with a limit of 50 and 48
                // friends, 4 requests show as 4 against a maximum of 2.
                nFriendListMaxCount = TorokkoConst.FRIEND_MAX_COUNT - m_FriendList.Count;    //フレンドリクエスト数の最大値
                m_CountStrText.text = TextGetter.Get("Friend_Count_FriendRequest");
                break;

            // ラインフレンド一覧
            case eFriendListViewMenu.FriendListLineMenu:
                // No maximum is set for the Line tab, so nFriendListMaxCount stays 0 and is never
                // shown.
                nFriendListCount = m_LineFriendList.Count;

                m_CountStrText.text = TextGetter.Get("Friend_Count_Line");
                break;

            //20161025 検索タブの際は表示を消す
            case eFriendListViewMenu.FriendListSearchMenu:
                m_CountTextObj.gameObject.SetActive(false);

                break;

            //念のため、このViewが持つTabで合致するものがなかった場合
            default:
                m_CountTextObj.gameObject.SetActive(false);
                return;
        }

        //全員に表示
        if (_tabIndex == eFriendListViewMenu.FriendListLineMenu)
        {
            // The Line tab shows a bare count with no maximum, and hides the count line entirely
            // for a guest sign-in.
            m_CountNumText.text = nFriendListCount.ToString();

            //20180130 ゲスト状態の時
            if (AuthManager.getInstance().getProviderId() == AuthProvider.AuthProviderGuest)
            {
                m_CountTextObj.gameObject.SetActive(false);
            }
        }
        else
        {
            // Every other tab formats the count and the maximum with the Friend_Count_Format text.
            m_CountNumText.text = string.Format(TextGetter.Get("Friend_Count_Format"),
                                                nFriendListCount,
                                                nFriendListMaxCount);
        }
        
    }

    /// <summary>
    /// フレンド一覧取得通信
    /// </summary>
    public void GetFriendList()
    {
        // 通信中処理

        m_LoadingObject.gameObject.SetActive(true);

        // タップガード
        MenuManager.OpenTapGuard(0);

        // 通信成功時、エラー時のコールバックを生成
        NetworkAPI_FriendList api = new NetworkAPI_FriendList();
        // The loading object and the tap guard stay up until one of the two callbacks closes them.
        api.Run(OnSuccessGetFriendList, OnErrorGetFriendList);
    }

    /// <summary>
    /// フレンド一覧取得 成功時コールバック
    /// </summary>
    /// <param name="_baseApi"></param>
    private void OnSuccessGetFriendList(NetworkAPI_BaseType<FriendListDataArray> _baseApi)
    {
        // 通信中処理終
        m_LoadingObject.gameObject.SetActive(false);

        MenuManager.CloseTapGuard();

        // フレンドデータを格納
        m_FriendList = _baseApi.Response.FriendList;
        m_RequestList = _baseApi.Response.RequestList;
        m_WaitApprovalList = _baseApi.Response.WaitApprovalList;

        m_LineFriendList = _baseApi.Response.LineFriendList;

        // After every successful fetch the Line friend tab is opened, whatever tab was showing
        // before.
        ActiveTab(eFriendListViewMenu.FriendListLineMenu);
    }

    /// <summary>
    /// フレンド一覧取得 失敗時コールバック
    /// </summary>
    /// <param name="_baseApi"></param>
    private void OnErrorGetFriendList(NetworkAPI_BaseType<FriendListDataArray> _baseApi)
    {
        // 通信中処理終
        m_LoadingObject.gameObject.SetActive(false);

        MenuManager.CloseTapGuard();

		// Popup data is read before the alert opens. When the alert's second callback runs, a
		// non-empty leftBtnUrl leads to a screen transition, and otherwise the view closes.
		PopupData popupData = _baseApi.GetPopupData();

        MenuManager.Instance.OpenAPIErrorAlert<FriendListDataArray>(_baseApi, (alert, which) => { alert.Dismiss(); }, delegate {
            if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
            {
                SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
            }
            else
            {
                OnClickClose();
            }
        });

    }

    /// <summary>
    /// フレンド関連API成功時コールバック
    /// </summary>
    /// <param name="_responce"></param>
    private void FriendListApiSuccessCallback(FriendListDataArray _responce)
    {
        // フレンドデータを格納
        m_FriendList = _responce.FriendList;
        m_RequestList = _responce.RequestList;
        m_WaitApprovalList = _responce.WaitApprovalList;
        m_LineFriendList = _responce.LineFriendList;

        // Rebuilds the current tab with the new lists, which needs a tab to have been opened
        // already so that m_nIndex is not -1.
        ActiveTab((eFriendListViewMenu)m_nIndex);
    }

    /// <summary>
    /// ポップアップが開いたかどうか
    /// </summary>
    /// <returns>ポップアップ開いたかどうか</returns>
    private bool IsOpenPopupEnd()
    {
        return m_IsOpenPopup;
    }

    #region 開閉
    /// <summary>
    /// フレンド一覧タブボタンタップ時呼び出し
    /// </summary>
    public void OnClickFriendTab()
    {
        // Each tab button goes through ActiveTab, so every switch closes the previous menu first.
        ActiveTab(eFriendListViewMenu.FriendListMenu);
    }

    /// <summary>
    /// 承認待ちタブボタンタップ時呼び出し
    /// </summary>
    public void OnClickWaitApprovalTab()
    {
        ActiveTab(eFriendListViewMenu.FriendListWaitApprovalMenu);
    }

    /// <summary>
    /// フレンド申請タブボタンタップ時呼び出し
    /// </summary>
    public void OnClickRequestTab()
    {
        ActiveTab(eFriendListViewMenu.FriendListRequestMenu);
    }

    public void OnClickLineFriendTab()
    {
        ActiveTab(eFriendListViewMenu.FriendListLineMenu);
    }

    public override void OnPreShow()
    {
        // Menus see false through IsOpenPopupEnd while the show is in progress.
        m_IsOpenPopup = false;
    }

    public override void OnPostShow()
    {
        // From here on, IsOpenPopupEnd returns true.
        m_IsOpenPopup = true;
        m_HeaderAnimator.SetActive(true);
        m_FooterAnimator.SetActive(true);
    }

    /// <summary>
    /// ユーザー検索表示
    /// </summary>
    public void OnClickSearchTab()
    {
        ActiveTab(eFriendListViewMenu.FriendListSearchMenu);
    }

    /// <summary>
    /// 閉じる時の前処理
    /// </summary>
    public override void OnPreClose()
    {
    }

    /// <summary>
    /// 閉じた後の処理
    /// </summary>
    public override void OnPostClose()
    {

    }
    #endregion
}
