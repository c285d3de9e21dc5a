/*
 * Drives the user search tab: a user ID, typed or entered through the native number keyboard, goes
 * to the FriendUserSearch component, whose result comes back through the callback registered in
 * Initialize. That result is kept in m_CurrentUserInfoData, shown in the info view, and decides
 * which of the two request buttons is visible. Sending a request goes through a yes/no alert and
 * then a tap-guarded network call. Success shows a message naming the user and switches the
 * buttons once that alert is dismissed, while failure shows an error alert.
 */
using ASClientOperations;
using UnityEngine;
using UnityEngine.UI;

public class FriendListSearchMenu : FriendListBaseMenu
{
    [SerializeField] private InputField m_UserIdInput;                      //UserIdInputField

    [SerializeField] private GameObject m_objNativeKeyboardBtn;

    [SerializeField] private FriendUserSearch m_FriendUserSearch;           //[Search]使用中のクラス
    [SerializeField] private UserInfoView m_UserInfoView;                   //フレンド検索後の表示

    [SerializeField] private GameObject m_BtnFriendRequest;                 //フレンドリクエスト送信ボタン
    [SerializeField] private GameObject m_BtnFriendRequestNow;              //リクエスト送信済みボタン

    [SerializeField] private Text m_TxtFriendRequest;                       //フレンドリクエスト
    [SerializeField] private Text m_TxtFriendRequestNow;                    //リクエスト中

    /// <summary>
    /// Last search result: null until a search returns a user, and null again after a search
    /// returns null. The request call and its success alert read UserId and Name from it, so both
    /// depend on a non-null result.
    /// </summary>
    private UserInfoData m_CurrentUserInfoData;

    /// <summary>
    /// 初期設定の時呼ばれる
    /// </summary>
    protected override void OnAwake()
    {
        // Until a search result arrives, the info view and both request buttons stay hidden; the
        // two button labels are set once here from text keys.
        m_UserInfoView.gameObject.SetActive(false);

        m_BtnFriendRequest.SetActive(false);
        m_BtnFriendRequestNow.SetActive(false);

        m_TxtFriendRequest.text = TextGetter.Get("Friend_Search_FriendRequest_Btn");
        m_TxtFriendRequestNow.text = TextGetter.Get("Friend_Tab_FriendRequest");

        m_objNativeKeyboardBtn.SetActive(true);
    }

    /// <summary>
    /// タブを開いた時に呼ばれる
    /// </summary>
    /// <param name="_obj"></param>
    public override void Initialize(object _obj)
    {
        //【Search】ユーザー検索クラスにコールバックを登録
        m_FriendUserSearch.SetSearchCallback(GetUserInfoDataCallback);

    }

    /// <summary>
    /// 各状態によってボタンの有効表示を管理する
    /// </summary>
    /// <param name="_status"></param>
    private void SetFriendRequestBtn(eFriendStatus _status)
    {
        // FRIEND_STATUS_APPROVAL_PENDING and FRIEND_STATUS_NONE both show only the send button,
        // FRIEND_STATUS_REQUEST shows only the sent-state button, FRIEND_STATUS_REGISTERED shows
        // neither, and any other status falls back to the send button.
        switch(_status)
        {
            case eFriendStatus.FRIEND_STATUS_APPROVAL_PENDING:       //リクエスト中
            case eFriendStatus.FRIEND_STATUS_NONE:                   //なにもない
                m_BtnFriendRequest.SetActive(true);
                m_BtnFriendRequestNow.SetActive(false);
                break;

            case eFriendStatus.FRIEND_STATUS_REQUEST:               //リクエスト受信済み
                m_BtnFriendRequest.SetActive(false);
                m_BtnFriendRequestNow.SetActive(true);
                break;

            case eFriendStatus.FRIEND_STATUS_REGISTERED:             //すでにフレンド
                //ボタン表示はなし
                m_BtnFriendRequest.SetActive(false);
                m_BtnFriendRequestNow.SetActive(false);
                break;
            default:                                            //念のため
                m_BtnFriendRequest.SetActive(true);
                m_BtnFriendRequestNow.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// フレンドリクエスト通信
    /// </summary>
    private void FriendRequestApi()
    {
        // The tap guard blocks input while the request runs; both the success and error callbacks
        // close it.
        MenuManager.OpenTapGuard(0.5f);

        // 通信成功時、エラー時のコールバックを生成
        NetworkAPI_FriendRequest api = new NetworkAPI_FriendRequest();

        // Sends the request for the user from the last search result, so m_CurrentUserInfoData
        // must be non-null here.
        api.Run(m_CurrentUserInfoData.UserId,
                OnFriendRequestSuccessApi,
                OnErrorApi);
    }

    //ユーザー検索ボタンクリック
    public void PushUserSearchButton()
    {
        // The emptiness check uses the text with spaces removed, so an input of only spaces counts
        // as empty and raises the alert; otherwise the field's text goes to the search component,
        // whose result arrives in GetUserInfoDataCallback.
        if (string.IsNullOrEmpty(TorokkoUtil.GetRemoveSpace(m_UserIdInput.text)) == false)
        {
            m_FriendUserSearch.Init(m_UserIdInput.text);

        }
        else
        {
            //未入力の場合はエラー
            MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), TextGetter.Get("Playerid_Nontext"), TextGetter.Get("Popup_Ok"), (dialog, button) =>
            {
                dialog.Dismiss();
            }, null);
        }

    }

    /// <summary>
    /// 通信を行う前のアラートのコールバック
    /// </summary>
    public void FriendRequesetCallback()
    {
        // Asks for confirmation first: Yes starts the request and then closes the dialog, while No
        // only closes it.
        MenuManager.Instance.OpenAlert(TextGetter.Get("Friend_FriendRequestPopup_Title"),
            TextGetter.Get("Friend_FriendRequestPopup_Message"),
            TextGetter.Get("Popup_Yes"),
            (dialog, button) =>
            {
                FriendRequestApi();
                dialog.Dismiss();
            },
            TextGetter.Get("Popup_No"),
            (dialog, button) =>
            {
                dialog.Dismiss();
            },
            (dialog) => { },
            null
            );
    }

    /// <summary>
    /// ユーザー情報取得後のコールバック
    /// </summary>
    /// <param name="_userInfoData"></param>
    private void GetUserInfoDataCallback(UserInfoData _userInfoData)
    {
        // A null result is still stored, and the view and buttons are then hidden so no later
        // request can use a null user.
        m_CurrentUserInfoData = _userInfoData;

        if(m_CurrentUserInfoData != null)
        {
            m_UserInfoView.gameObject.SetActive(true);
            m_UserInfoView.Init(m_CurrentUserInfoData);

            // The button layout follows the friend status returned with the search result.
            SetFriendRequestBtn(m_CurrentUserInfoData.FriendStatus);
        }
        else
        {
            m_UserInfoView.gameObject.SetActive(false);
            m_BtnFriendRequest.SetActive(false);
            m_BtnFriendRequestNow.SetActive(false);
        }
    }

    /// <summary>
    /// フレンドリクエスト送信 成功時コールバック
    /// </summary>
    /// <param name="_baseApi"></param>
    private void OnFriendRequestSuccessApi(NetworkAPI_Base _baseApi)
    {
        // Closes the guard opened in FriendRequestApi before the result alert appears.
        MenuManager.CloseTapGuard();

        MenuManager.Instance.OpenAlert(TextGetter.Get("Friend_FriendRequestPopup_Title"),
                                        string.Format(TextGetter.Get("Friend_FriendRequestPopup_Message_Success"), m_CurrentUserInfoData.Name),
                                        TextGetter.Get("Popup_Ok"),
                                        (alert, which) => alert.Dismiss(),
                                        d =>
                                        {
                                            // Runs when the success alert closes: a user whose
                                            // status was FRIEND_STATUS_APPROVAL_PENDING is shown
                                            // as FRIEND_STATUS_REGISTERED (no buttons), and any
                                            // other as FRIEND_STATUS_REQUEST. For example, after
                                            // sending to a user with FRIEND_STATUS_NONE, only the
                                            // sent-state button remains. The stored status itself
                                            // is left unchanged.
                                            var friendstatus = (m_CurrentUserInfoData.FriendStatus == eFriendStatus.FRIEND_STATUS_APPROVAL_PENDING)
                                                                ? eFriendStatus.FRIEND_STATUS_REGISTERED
                                                                : eFriendStatus.FRIEND_STATUS_REQUEST;

                                            SetFriendRequestBtn(friendstatus);

                                        });
    }

    /// <summary>
    /// フレンドリクエスト送信またはユーザー情報取得 エラー時コールバック
    /// </summary>
    /// <param name="_baseApi"></param>
    private void OnErrorApi(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();

        string LeftBtnNullCheck = string.Empty;

        // The alert button label comes from the API's popup data when it has a non-empty
        // leftBtnName, and otherwise from the Popup_Ok text.
        if (_baseApi != null &&
            _baseApi.GetPopupData(true) != null &&
        !string.IsNullOrEmpty(_baseApi.GetPopupData(true).leftBtnName))
        {
            LeftBtnNullCheck = _baseApi.GetPopupData(true).leftBtnName; ;
        }
        else
        {
            LeftBtnNullCheck = TextGetter.Get("Popup_Ok");
        }

        MenuManager.CloseTapGuard();

        MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), _baseApi.GetResCodeMsg(), LeftBtnNullCheck, (alert, which) => {
            alert.Dismiss(); },null);
    }

    //ネイティブキーボード開くキャンセル押したとき
    private void UserIdNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        //ネイティブキーボードから入力情報を取得後
        if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK &&
            keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
        {
            // Any other keyboard state is ignored and the field keeps its text; only a close with
            // OK or an interrupted close copies the keyboard text in.
            return;
        }

        OnInputChangeUserId(keyboardInfo.text);
    }


    //ユーザーIDテキスト更新
    public void OnInputChangeUserId(string text)
    {
        // Both typed changes and text from the native keyboard pass through
        // GetRemoveEnvironmentChar before they reach the field.
        m_UserIdInput.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
    }

    //ユーザーIDのネイティブキーボード開く
    public void OnClickNativeKeyboard()
    {
        // Opens a number pad seeded with the current field text and capped at
        // CONST_USER_ID_MAX_LENGTH characters; the result returns through
        // UserIdNativeKeyboardCallback.
        InputManager.StartOpenKeyboard(m_UserIdInput.text, InputManager.eKeyboardType.NumberPad, UserIdNativeKeyboardCallback, false, CONST_USER_ID_MAX_LENGTH, TextGetter.Get("Keyboard_Send_Message_Default")
            );
    }

    ////Native用のMAX文字数
    private int CONST_USER_ID_MAX_LENGTH = 10;

    /// <summary>
    /// 通信を行う前のアラートのコールバック
    /// </summary>
    public void OnClickFriendRequest()
    {
        // Same confirmation as FriendRequesetCallback, except that this one dismisses the dialog
        // before it starts the request.
        MenuManager.Instance.OpenAlert(TextGetter.Get("Friend_FriendRequestPopup_Title"),
            TextGetter.Get("Friend_FriendRequestPopup_Message"),
            TextGetter.Get("Popup_Yes"),
            (alert, which) =>
            {
                alert.Dismiss();
                FriendRequestApi();
            },
            TextGetter.Get("Popup_No"),
            (alert, which) => { alert.Dismiss(); },
            null,
            null);
    }

}
