/*
 * "Other" menu popup. OnPreShow fills the button labels from TextGetter and hides the LINE logout
 * button for guest accounts. The buttons open the config, HelpView and purchase-info popups, show
 * board help, confirm and perform LINE sign-out, check maintenance before opening the
 * rights-notice WebView, and fetch and show the chat block list. Each network request opens a tap
 * guard before it runs, and both its success and error callbacks close that guard, so input is
 * blocked only while the request is pending. On app pause, any sound effect whose id is stored is
 * stopped.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class OtherMenuView : BasePopupView {
    // Image警告対策:isRaycastTargetをfalse

    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Text m_TitleSubText;
    [SerializeField]
    private Text m_BackButtonText;
    [SerializeField]
    private Text m_ConfigButtonText;
    [SerializeField]
    private Text m_HelpButtonText;
    [SerializeField]
    private Text m_BuyInfoButtonText;
    [SerializeField]
    private Text m_RightExPressionButtonText;
    [SerializeField]
    private Text m_HowtoButtonText;
    [SerializeField]
    private Text m_BlockListText;
    [SerializeField]
    private GameObject m_LineLogoutButtonObject;

    /// <summary>
    /// 0 means no sound effect is tracked; a nonzero id is stopped on pause.
    /// </summary>
    private uint m_SEid;
    private Coroutine m_OpenBrowserCoroutine;
    /// <summary>
    /// One maintenance-check request object is reused for every rights-notice tap.
    /// </summary>
    private NetworkAPI_UserCheckMaintenance m_CheckMaintenance = new NetworkAPI_UserCheckMaintenance();

    #region イベント

    public override void OnPreShow() {

        //タイトルのテキスト設定
        m_TitleText.text = TextGetter.Get("OtherMenu_Title_Text");

        //各種文字表示を設定
        m_TitleSubText.text = TextGetter.Get("OtherMenu_Title_Sub_Text");
        m_BackButtonText.text = TextGetter.Get("Back_Button_Town");
        m_ConfigButtonText.text = TextGetter.Get("Config_Button_Text");
        m_HelpButtonText.text = TextGetter.Get("Help_Button_Text");
        m_BuyInfoButtonText.text = TextGetter.Get("BuyInfo_Button_Text");
        m_RightExPressionButtonText.text = TextGetter.Get("RightExpression_Button_Text");
        m_HowtoButtonText.text = TextGetter.Get("HowTo_Button_Text");

        // Only the guest provider hides the logout button; other providers leave it as the scene
        // has it.
        if(Trident.AuthManager.getInstance().getProviderId() == Trident.AuthProvider.AuthProviderGuest) {
            m_LineLogoutButtonObject.SetActive(false);
        }
    }

    /// <summary>
    /// 開いた直後
    /// </summary>
    public override void OnPostShow() {

        //ヘッダーアニメーター
        m_HeaderAnimator.SetActive(true);
    }

    /// <summary>
    /// アプリのポーズイベント
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        // pauseStatus false means the app is resuming.
        if (!pauseStatus) {
            // 中断したら
            if (m_OpenBrowserCoroutine != null) { 
                // Coroutine止める
                StopCoroutine(m_OpenBrowserCoroutine);
                m_OpenBrowserCoroutine = null;

                // TapGuardがかかったままだとロビーに戻っても操作できないので
                MenuManager.CloseTapGuard();
            }
        }
        else {
            // ポーズされたらSE止める
            if (m_SEid != 0)
            {
                SoundManager.StopSEDirect(m_SEid);
                // Reset to 0 so a later pause does not stop the same effect again.
                m_SEid = 0;
            }
        }
    }
    #endregion

    #region 各ボタンのイベント

    /// <summary>
    /// configボタンを押したとき
    /// </summary>
    public void OnClickConfigButton() {

        //コンフィグを開く
        MenuManager.OpenPopup<ConfigView>(v =>
        {
            v.Init();
        });
    }

    /// <summary>
    /// helpボタンを押したとき
    /// </summary>
    public void OnClickHowtoButton() {

        //W02_HelpMenu
        MenuManager.OpenPopup<HelpView>(v =>
        {
            // Although named Howto, this opens HelpView, while OnClickHelpButton goes to
            // LineConnectManager.
            v.Init();
        });
    }

    /// <summary>
    /// 購入情報ボタン
    /// </summary>
    public void OnClickBuyInfoButton() {

        //BuyInfoView
        MenuManager.OpenPopup<BuyInfoView>(v =>
        {
            v.Init();
        });
    }

    /// <summary>
    /// 権利表記ボタン
    /// </summary>
    public void OnClickRightExpressionButton() {
        // Blocks input until the maintenance check returns.
        MenuManager.OpenTapGuard(0.0f); //操作させない
        m_CheckMaintenance.Run(
            (api) => {
                MenuManager.CloseTapGuard(); //操作可能
                // If maintenance is reported, only the guard is closed and no page opens.
                if (!api.responce.IsMaintenance) {
                    OpenRightExpression();
                    return;
                }
            },
            (api) => { //errorCallback
                MenuManager.CloseTapGuard(); //操作可能
                string buttonText = string.Empty;
                // Uses the server popup's left button label when it is present, otherwise the
                // generic OK text.
                if (api != null && api.GetPopupData() != null && !string.IsNullOrEmpty(api.GetPopupData().leftBtnName)) {
                    buttonText = api.GetPopupData().leftBtnName;
                } 
                else {
                    buttonText = TextGetter.Get("Popup_Ok");
                }
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), buttonText, (alert, btn) => {
                    alert.Dismiss();
                });
            }
        );
    }

    /// <summary>
    /// 権利表記WebViewを開く
    /// </summary>
    private void OpenRightExpression() {
        // The URL is the base web page URL plus a fixed path, with the user id and API token added
        // as request parameters.
        var builder = (new WebViewPopup.Builder())
            .SetTitle(TextGetter.Get("RightExpression_Button_Text"))
            .SetUrl(SystemManager.WebPageURL + "other/licence")
            .SetRequestParam("userId", SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId)
            .SetRequestParam("t", SingletonMonoBehaviour<PlayerManager>.Instance.GetApiToken());

        MenuManager.OpenPopup<WebViewPopup>(v => {
            v.Init(builder);
        });
    }

    /// <summary>
    /// helpボタンを押したとき
    /// </summary>
    public void OnClickHelpButton() {

        //ホームでHELP 
        LineConnectManager.ShowBoardHelp();
    }

    public void OnClickLineLogoutButton() {
        // Yes signs out of LINE and moves to the title screen; No only dismisses the alert.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("OtherMenu_LINE_Logout_Title"), TextGetter.Get("OtherMenu_LINE_Logout_Message"), TextGetter.Get("Popup_Yes"), (alert, btn) => {
            LineConnectManager.LineSignOut();
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, true);// on誘導
        }, TextGetter.Get("Popup_No"), (alert, btn) => {
            alert.Dismiss();
        }, null);
    }

    #endregion

    private IEnumerator OpenBrowser(string url) {
        m_SEid = TorokkoSound.PlaySubmitSe();

        MenuManager.OpenTapGuard(0.0f);


        yield return new WaitForSeconds(0.5f);

        SoundManager.StopSEDirect(m_SEid);

        Application.OpenURL(url);
    }
    /// <summary>
    /// ブロックリストボタンを押したとき
    /// </summary>
    public void OnClickChatBlockListButton() {

        NetworkAPI_ChatGetBlockList api = new NetworkAPI_ChatGetBlockList();
        
        // Blocks input while the block list is fetched; both callbacks close the guard.
        MenuManager.OpenTapGuard(0.5f);
        
        api.Run(OnClickChatBlockListButtonSuccessCallback, OnClickChatBlockListButtonErrorCallback);
        
    }
   
    private void OnClickChatBlockListButtonSuccessCallback(NetworkAPI_Base api) {

        MenuManager.CloseTapGuard();
        
        //ブロックしたユーザーリスト情報を取得
        List<ChatUserData> chat_user_data = new List<ChatUserData>();
        var response = api.responce.GetResult();
        // A missing blockMemberList key is logged, and the popup still opens with an empty list.
        if (response.ContainsKey("blockMemberList")){
            var list = response["blockMemberList"] as List<object>;
            for(int i = 0; i < list.Count; i++)
            {
                // Each entry is a JSON object dictionary turned into one ChatUserData.
                var json = list[i] as Dictionary<string, object>;
                ChatUserData rec = new ChatUserData(json);
                chat_user_data.Add(rec);
            }
        }
        else {
            UnityEngine.Debug.Log("blockMemberListが見つかりませんでした");
        }

        //ブロックリスト表示
        ChatBlockListPopup.eMemberViewType type = ChatBlockListPopup.eMemberViewType.GroupMemberFind;
        var popup = MenuManager.OpenPopup<ChatBlockListPopup>(view =>
        {
            // Passes the collected users and a fixed Japanese title string to the popup.
            view.Initialize(type, null, null, null, chat_user_data, "ブロックリスト", null, null);
        });

    }

    private void OnClickChatBlockListButtonErrorCallback(NetworkAPI_Base api) {
        MenuManager.CloseTapGuard();
        // Popup data is read before the alert so the dialog handler can use its leftBtnUrl.
        PopupData popupdata =  api.GetPopupData();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, btn) => {
            alert.Dismiss();
        },
        (Dialog d) => {
            // Moves to another screen only when the server supplied a URL.
            if (popupdata != null && !string.IsNullOrEmpty(popupdata.leftBtnUrl)) {
                //レスポンスのコードで開く
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupdata.leftBtnUrl);
            }
        });
    }
}
