/*
 * Runs the guild recruiting panel: the recruit message, the join condition (free or approval), and
 * the list of pending join requests, each of which can be approved or refused. Initialize stores
 * the guild data, the member list and a badge callback, fills the message field and condition
 * buttons, and requests the pending list; when the list arrives the list component is set up on
 * first use and refreshed after that, and the badge callback gets the pending count. Approving or
 * refusing goes through a confirmation alert, a request-assent call and a result alert whose
 * dismissal removes the entry, adds an approved user to the member list if absent and updates the
 * member count. The tapped item and its data are kept in fields between the tap and the response.
 * Message and condition edits change the UI first, send a guild-setting request, adopt the
 * server's GuildData on success and roll back on failure.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuildOptionRecruitMenu : MonoBehaviour
{
    /// <summary>
    /// Character limit given to the native keyboard when the recruit message is edited.
    /// </summary>
    private const int CONST_MESSAGE_MAX_LENGTH = 76;

    [SerializeField]
    private GuildMemberRecruitApprovalComponent m_Component;

    [SerializeField]
    private InputField m_GuildRecruitInputField;

    [SerializeField]
    private GameObject m_objGuildRecruitNativeKeyboardBtn;

    [SerializeField]
    private Button m_BtnRecruitCondirionFree;

    [SerializeField]
    private Button m_BtnRecruitCondirionApproval;

    [SerializeField]
    private Text m_TxtApprovalList;

    [SerializeField]
    private FixedScrollRect m_FixedScrollRect;

    [SerializeField]
    private GameObject m_LoadingObject;

    /// <summary>
    /// Current guild settings. It is replaced by the server's copy after a successful setting
    /// request and updated in place through ChangeGuildMemberCount when a member is added.
    /// </summary>
    private GuildData m_GuildData;
    public GuildData GuildData { get { return m_GuildData; } }

    /// <summary>
    /// Holds each request entry while the list is parsed, then the entry whose approve or refuse
    /// button was last tapped; the confirmation alerts read its GuildRequestId.
    /// </summary>
    private GuildRequestUserListData m_GuildRequestUserListData;

    /// <summary>
    /// Pending join requests shown in the list. Entries are GuildRequestUserListData stored as
    /// UserData, and the count drives the title text and the badge.
    /// </summary>
    private List<UserData> m_GuildApprovalList = new List<UserData>();

    private List<GuildRequestUserListData> m_RequestUserList;

    /// <summary>
    /// The member list from the caller. The same list object is appended to when a request is
    /// approved, so the caller sees those additions.
    /// </summary>
    private List<GuildMemberData> m_GuildMemberList;
    public List<GuildMemberData> GuildMemberList { get { return m_GuildMemberList; } }
    private Coroutine m_Coroutine;

    /// <summary>
    /// Gets the number of pending requests after each load and after each approval or refusal.
    /// </summary>
    private Action<int> m_BadgeUpdateCallback;

    /// <summary>
    /// User data of the last approve or refuse tap; OnGuildJoinSuccessApi removes this entry from
    /// the pending list when the response arrives.
    /// </summary>
    private UserData m_UserData;

    /// <summary>
    /// List item of the last approve or refuse tap; the success handler reads the request data and
    /// member kind from it.
    /// </summary>
    private GuildMemberDetailListItem m_memberItem;

    /// <summary>
    /// True until the list component is first set up; Initialize also uses it to decide whether the
    /// loading indicator shows.
    /// </summary>
    private bool m_IsListInitialize = true;

    /// <summary>
    /// Treated as closed when the object is inactive in the hierarchy or compares equal to null;
    /// used to drop responses that arrive after the panel is gone.
    /// </summary>
    private bool IsClose
    {
        get
        {
            if (this.gameObject != null)
            {
                return !this.gameObject.activeInHierarchy;
            }

            else
            {
                return true;
            }
        }
    }

    private void Awake()
    {
        // The keyboard button is enabled at start, so message editing goes through the native
        // keyboard methods.
        m_objGuildRecruitNativeKeyboardBtn.SetActive(true);
    }

    private void OnDestroy()
    {
        // Stops a stored coroutine, if any, when the panel is destroyed.
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
        }
    }

    /// <summary>
    /// Stores the caller's data before SetParam and the list request, which both read it. The
    /// loading indicator shows only before the list has first been built; later calls keep the old
    /// list visible while reloading.
    /// </summary>
    public void Initialize(GuildData _guildData, List<GuildMemberData> _guildMemberData, Action<int> _badgeUpdateCallback)
    {
        m_GuildData = _guildData;
        m_GuildMemberList = _guildMemberData;

        m_BadgeUpdateCallback = _badgeUpdateCallback;

        SetParam();

        m_LoadingObject.SetActive(m_IsListInitialize);
        OnGuildRequestListApi();
    }

    private void SetParam()
    {
        m_GuildRecruitInputField.text = m_GuildData.Profile;

        // The button for the current mode is disabled, so only the other mode can be chosen; for
        // example, Auto disables the free button and enables the approval button. Any other value
        // leaves both buttons as they are.
        switch (m_GuildData.ApprovalKind)
        {
            case eApprovalKind.Auto:
                m_BtnRecruitCondirionFree.interactable = false;
                m_BtnRecruitCondirionApproval.interactable = true;
                break;

            case eApprovalKind.Manual:
                m_BtnRecruitCondirionFree.interactable = true;
                m_BtnRecruitCondirionApproval.interactable = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The first call sets up the component with the tap, approve and refuse handlers and the
    /// empty-list text; later calls only refresh it with the current entries. The title then
    /// formats the pending count, for example 3 for three entries, and the loading indicator is
    /// hidden.
    /// </summary>
    private void CreateList()
    {
        if (m_IsListInitialize)
        {
            m_Component.Initialize(m_GuildApprovalList, OnTapListItem, null, TextGetter.Get("Guild_Options_ApprovalWait_NoneList"), OnTapApprovalButton, OnTapDisApprovalButton);
            m_IsListInitialize = false;
        }
        else
        {
            m_Component.ListUpdate(m_GuildApprovalList);
        }

        m_TxtApprovalList.text = string.Format(TextGetter.Get("Guild_Options_ApprovalWait_Title"), m_GuildApprovalList.Count);
        m_LoadingObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the user detail popup for the tapped request. When the popup closes, its callback
    /// checks whether a join decision was made there; if so the entry leaves the pending list, and
    /// on approval the user is added to m_GuildMemberList unless that userId is already there.
    /// </summary>
    private void OnTapListItem(object param)
    {
        GuildMemberDetailListItem item = param as GuildMemberDetailListItem;

        UserData userData = item.GetUserData();

        MenuManager.OpenPopup<UserDetailView>((v) =>
        {
            v.Initialize(userData.userId, false, UserDetailView.eUserDetailType.GuildJoin, (obj) =>
            {
                var view = obj as UserDetailView;

                if (view.IsGuildJoinApproval())
                {
                    m_GuildApprovalList.Remove(userData);
                    // The list is redrawn right after removal, before any member is added.
                    CreateList();

                    if (view.IsGuildJoinOk())
                    {
                        UserInfoData userInfoData = view.GetUserInfoData();

                        bool isSameMember = false;
                        for (int n = 0; n < m_GuildMemberList.Count; n++)
                        {
                            if (m_GuildMemberList[n].userId == userInfoData.UserId)
                            {
                                isSameMember = true;
                                break;
                            }
                        }

                        if (!isSameMember)
                        {
                            // A requester whose kind is Other joins as Member; any other kind is
                            // kept.
                            eMemberKind memberKind = item.GetUserMemberKind() == eMemberKind.Other ? eMemberKind.Member : item.GetUserMemberKind();
                            m_GuildMemberList.Add(new GuildMemberData(userInfoData.UserId, userInfoData.Name, userInfoData.IconId, userInfoData.Level, userInfoData.BadgeClass, userInfoData.BadgeRanking, memberKind));
                            // The new member count is cast to byte, so it is stored modulo 256.
                            m_GuildData.ChangeGuildMemberCount((byte)m_GuildMemberList.Count);
                        }
                    }

                    // The badge gets the count left after removal.
                    if (m_BadgeUpdateCallback != null)
                    {
                        m_BadgeUpdateCallback(m_GuildApprovalList.Count);
                    }
                }
            }, userData);
        });
    }

    /// <summary>リストのアイテムの承認をタップした時のコールバック</summary>
    /// <param name="obj">リストのアイテム</param>
    public void OnTapApprovalButton(object obj)
    {
        // The item and its data are kept in fields for OnGuildJoinSuccessApi. The cast relies on
        // the pending list holding only GuildRequestUserListData, which is what
        // OnSuccessGuildRequestList adds.
        m_memberItem = obj as GuildMemberDetailListItem;

        m_UserData = m_memberItem.GetUserData();

        m_GuildRequestUserListData = (GuildRequestUserListData)m_UserData;

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert (
                title: TextGetter.Get("Guild_UserDetail_JoinPopup_Title"),
                message: TextGetter.Get("Guild_UserDetail_JoinPopup_OkMessage"),
                positiveBtnText: TextGetter.Get("Popup_Yes"),
                onClickPositive: (AlertDialog alert, AlertDialog.eButton which) => {
                    alert.Dismiss();
                    // The request is sent with true (approve) and the stored request ID only after
                    // the user confirms.
                    GuildJoinApi(true, m_GuildRequestUserListData.GuildRequestId);
                },
                negativeBtnText: TextGetter.Get("Popup_No"),
                onClickNegative: (AlertDialog alert, AlertDialog.eButton which) => {
                    alert.Dismiss();
                }
             );
    }

    /// <summary>リストのアイテムの非承認をタップした時のコールバック</summary>
    /// <param name="obj">リストのアイテム</param>
    public void OnTapDisApprovalButton(object obj)
    {
        // Same flow as approval, with the refusal message and false sent after confirmation.
        m_memberItem = obj as GuildMemberDetailListItem;

        m_UserData = m_memberItem.GetUserData();

        m_GuildRequestUserListData = (GuildRequestUserListData)m_UserData;

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert (
                title: TextGetter.Get("Guild_UserDetail_JoinPopup_Title"),
                message: TextGetter.Get("Guild_UserDetail_JoinPopup_NoMessage"),
                positiveBtnText: TextGetter.Get("Popup_Yes"),
                onClickPositive: (AlertDialog alert, AlertDialog.eButton which) => {
                    alert.Dismiss();
                    GuildJoinApi(false, m_GuildRequestUserListData.GuildRequestId);
                },
                negativeBtnText: TextGetter.Get("Popup_No"),
                onClickNegative: (AlertDialog alert, AlertDialog.eButton which) => {
                    alert.Dismiss();
                }
             );
    }

    public void OnClickNextList()
    {
        // Moves the fixed scroll view to the next page of the request list.
        m_FixedScrollRect.NextScroll();
    }

    public void OnClickReturnList()
    {
        // Moves the fixed scroll view back one page.
        m_FixedScrollRect.ReturnScroll();
    }

    public void OnClickRecruitFree()
    {
        // The buttons switch before the request is sent; the failure callback switches them back.
        // Success needs no UI work, because OnGuildSettingApi has already stored the new
        // GuildData.
        m_BtnRecruitCondirionFree.interactable = false;
        m_BtnRecruitCondirionApproval.interactable = true;

        OnGuildSettingApi(guildData =>
        {

        },
        () =>
        {
            m_BtnRecruitCondirionFree.interactable = true;
            m_BtnRecruitCondirionApproval.interactable = false;
        }, null, null, null, (int)eApprovalKind.Auto, -1);
    }

    public void OnClickRecruitApproval()
    {
        // Mirror of OnClickRecruitFree: switches to approval mode at once and restores free mode
        // if the request fails.
        m_BtnRecruitCondirionFree.interactable = true;
        m_BtnRecruitCondirionApproval.interactable = false;

        OnGuildSettingApi(guildData =>
        {

        },
        () =>
        {
            m_BtnRecruitCondirionFree.interactable = false;
            m_BtnRecruitCondirionApproval.interactable = true;
        }, null, null, null, (int)eApprovalKind.Manual, -1);
    }

    /// <summary>ギルドメッセージボタンタップ</summary>
    public void OnClickGuildRecruitNativeKeyboard()
    {
        InputManager.StartOpenKeyboard
        (
            text: m_GuildRecruitInputField.text,
            type: InputManager.eKeyboardType.Default,
            callback: GuildRecruitNativeKeyboardCallback,
            isMultiLine: false,
            maxLength: CONST_MESSAGE_MAX_LENGTH,
            buttonText: TextGetter.Get("Keyboard_Send_Message_Default")
        );
    }

    /// <summary>メッセージネイティブキーボードから来たコールバック</summary>
    private void GuildRecruitNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        // Only a normal close or an interrupted close applies the keyboard text; other states
        // discard it.
        if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK
        && keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
            return;

        OnInputChangeGuildRecruit(keyboardInfo.text);
        OnGuildRecruitEndEdit();
    }

    /// <summary>メッセージエディットフィールドの値が変わった時</summary>
    public void OnInputChangeGuildRecruit(string text)
    {
        // The field holds only the filtered text, so the end-edit step sees it after filtering.
        m_GuildRecruitInputField.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
    }
    
    /// <summary>メッセージエディットフィールドの編集が終了した時</summary>
    public void OnGuildRecruitEndEdit()
    {
        // Spaces are removed before the comparison; a message equal to the stored Profile is reset
        // in the field and no request is sent.
        string guildMessage = TorokkoUtil.GetRemoveSpace(m_GuildRecruitInputField.text);
        m_GuildRecruitInputField.text = guildMessage;

        if (m_GuildData.Profile.Equals(guildMessage))
        {
            m_GuildRecruitInputField.text = m_GuildData.Profile;
            return;
        }

        // An empty message is refused; dismissing the alert restores the stored profile.
        if (string.IsNullOrEmpty(guildMessage))
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert
             (
                        title: TextGetter.Get("Guild_User_Request_Popup_Title"),
                        message: TextGetter.Get("Guild_User_Request_Change_Error"),
                        positiveBtnText: TextGetter.Get("Popup_Ok"),
                        onClickPositive: (AlertDialog alert, AlertDialog.eButton which) =>
                        {
                            alert.Dismiss();
                        },
                        onDismissListener: (Dialog d) =>
                        {
                            m_GuildRecruitInputField.text = m_GuildData.Profile;
                        }
             );
            return;
        }

        // Only the profile is sent, as the third text argument. On success the field shows the
        // server's profile; on failure it shows the stored one.
        OnGuildSettingApi(guildData =>
        {
            m_GuildRecruitInputField.text = guildData.Profile;
        },
        () =>
        {
            m_GuildRecruitInputField.text = m_GuildData.Profile;
        }, null, null, m_GuildRecruitInputField.text, -1, -1);
    }


    /// <summary>メッセージエディットフィールドの編集が終了した時</summary>
    public void OnGuildRecruitEndEditUnity()
    {
    }


    // APIのコールバック部分
    #region Callback
    private void OnSuccessGuildSetting(NetworkAPI_Base _baseApi)
    {
        // Closes the tap guard opened by OnGuildSettingApi.
        MenuManager.CloseTapGuard();
    }

    /// <summary>ギルドリストAPI成功時</summary>
    private void OnSuccessGuildRequestList(NetworkAPI_Base api)
    {
        // A response that arrives after the panel closed is dropped: no list rebuild and no badge
        // update.
        if (IsClose)
        {
            return;
        }

        var dict = api.responce.GetResult();

        // Each "requestList" entry becomes a GuildRequestUserListData. The list is cleared first,
        // so a reload replaces the entries and does not append to them.
        var resultList = DataGetter.GetDictData<List<object>>(dict, "requestList");
        m_GuildApprovalList.Clear();

        for (int n = 0; n < resultList.Count; n++)
        {
            m_GuildRequestUserListData = new GuildRequestUserListData(resultList[n] as Dictionary<string, object>);
            m_GuildApprovalList.Add(m_GuildRequestUserListData);
        }

        if (m_BadgeUpdateCallback != null)
        {
            // The badge is updated before the list rebuild, with the freshly loaded count.
            m_BadgeUpdateCallback(m_GuildApprovalList.Count);
        }

        CreateList();
    }

    /// <summary>APIエラーレスポンス</summary>
    private void OnErrorApi(NetworkAPI_Base _baseApi)
    {
        // The tap guard opened for the request is closed first; errors after the panel closes are
        // then dropped without an alert.
        MenuManager.CloseTapGuard();
        if (IsClose)
        {
            return;
        }

        // 失敗時、NetworkAPIのエラーをポップアップ表示する。
        string strOkbtn = string.Empty;
        // The button label from the response's popup data is used when one is present; otherwise
        // the standard OK text.
        if (_baseApi != null && _baseApi.GetPopupData(true) != null && !string.IsNullOrEmpty(_baseApi.GetPopupData(true).leftBtnName))
        {
            strOkbtn = _baseApi.GetPopupData(true).leftBtnName;
        }
        else
        {
            strOkbtn = TextGetter.Get("Popup_Ok");
        }

        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
        TextGetter.Get("Popup_Head_Error"),
        _baseApi.GetResCodeMsg(),
        strOkbtn,
        (alert, which) =>
        {
            alert.Dismiss();
        });
    }

    /// <summary>ギルド設定のAPIを呼ぶ</summary>
    private void OnGuildSettingApi(Action<GuildData> _successGuildSetting, Action _errorGuildSetting, string _guildName = null, string _guildDescription = null, string _guildProfile = null, int _approvalKind = -1, int _iconId = -1)
    {
        // Blocks taps until the request's success or error path closes the guard.
        MenuManager.OpenTapGuard();

        // APIクラスのインスタンスを生成
        NetworkAPI_GuildSetting api = new NetworkAPI_GuildSetting();


        api.Run((apiBase) =>
        {
            OnSuccessGuildSetting(apiBase);

            var dict = apiBase.responce.GetResult();

            // The server's "guildData" becomes the stored GuildData before the caller's callback
            // runs.
            GuildData guildData = new GuildData(DataGetter.GetDictData<Dictionary<string, object>>(dict, "guildData"));

            m_GuildData = guildData;
            _successGuildSetting(guildData);
        }, (apiBase) =>
        {
            // The error alert opens first, then the caller's rollback runs.
            OnErrorApi(apiBase);
            _errorGuildSetting();
        }, _guildName, _guildDescription, _guildProfile, _approvalKind, _iconId);
    }

    /// <summary>ギルドリストAPIを呼ぶ</summary>
    private void OnGuildRequestListApi()
    {

        // APIクラスのインスタンスを生成
        NetworkAPI_GuildRequestList api = new NetworkAPI_GuildRequestList();
        // Success fills the pending list; failure shows the error alert unless the panel has
        // closed.
        api.Run(OnSuccessGuildRequestList, OnErrorApi);
    }
    #endregion Callback

    #region Callback 申請参加
    /// <summary>
    /// A true _isOk approves and a false one refuses the request with this ID; the tap guard stays
    /// open until the result or error handler closes it.
    /// </summary>
    private void GuildJoinApi(bool _isOk, ulong id)
    {
        MenuManager.OpenTapGuard();

        // APIクラスのインスタンスを生成
        NetworkAPI_GuildRequestAsseent api = new NetworkAPI_GuildRequestAsseent();
        api.Run(id, _isOk, OnGuildJoinSuccessApi, OnErrorApi);

    }

    private void OnGuildJoinSuccessApi(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();

        var api = _baseApi as NetworkAPI_GuildRequestAsseent;
        // IsOk chooses the approval result alert; otherwise the refusal alert is shown.
        if(api.IsOk())
        {
            // The approved user's data comes from the item stored at tap time, not from the
            // response.
            GuildRequestUserListData user = m_memberItem.GetRequestUserData();

            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                title: TextGetter.Get("Guild_UserDetail_JoinPopup_Title"),
                message: string.Format(TextGetter.Get("Guild_UserDetail_JoinPopup_OkMessage_Success"), user.userName),
                positiveBtnText: TextGetter.Get("Popup_Ok"),
                onClickPositive: (AlertDialog alert, AlertDialog.eButton which) =>
                {
                    alert.Dismiss();
                },
                onDismissListener: (Dialog d) =>
                {
                    // On dismissal the user is added unless the same userId is already a member;
                    // then the entry is removed, the list redrawn and the badge updated.
                    bool isSameMember = false;
                    for (int n = 0; n < m_GuildMemberList.Count; n++)
                    {
                        if (m_GuildMemberList[n].userId == user.userId)
                        {
                            isSameMember = true;
                            break;
                        }
                    }

                    if (!isSameMember)
                    {
                        // A requester whose kind is Other joins as Member; any other kind is kept.
                        eMemberKind memberKind = m_memberItem.GetUserMemberKind() == eMemberKind.Other ? eMemberKind.Member : m_memberItem.GetUserMemberKind();
                        m_GuildMemberList.Add(new GuildMemberData(user.userId, user.userName, user.IconId, user.Level, user.BadgeClass, user.BadgeRanking, memberKind));
                        m_GuildData.ChangeGuildMemberCount((byte)m_GuildMemberList.Count);
                    }
                    m_GuildApprovalList.Remove(m_UserData);
                    CreateList();
                    if (m_BadgeUpdateCallback != null)
                    {
                        m_BadgeUpdateCallback(m_GuildApprovalList.Count);
                    }
                }
            );
        }
        else
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                title: TextGetter.Get("Guild_UserDetail_JoinPopup_NgTitle"),
                message: TextGetter.Get("Guild_UserDetail_JoinPopup_NgMessage_Successs"),
                positiveBtnText: TextGetter.Get("Popup_Ok"),
                onClickPositive: (AlertDialog alert, AlertDialog.eButton which) =>
                {
                    alert.Dismiss();
                },
                onDismissListener: (Dialog d) =>
                {
                    // A refusal only removes the entry and refreshes the list and the badge.
                    m_GuildApprovalList.Remove(m_UserData);
                    CreateList();
                    if (m_BadgeUpdateCallback != null)
                    {
                        m_BadgeUpdateCallback(m_GuildApprovalList.Count);
                    }
                }
            );
        }
    }

    /// <summary>
    /// Overload for UserInfoData-typed responses: it chooses the button label the same way, reads
    /// popup data without an argument and passes an empty dismiss listener.
    /// </summary>
    private void OnErrorApi(NetworkAPI_BaseType<UserInfoData> _baseApi)
    {
        MenuManager.CloseTapGuard();

        // 失敗時、NetworkAPIのエラーをポップアップ表示する。
        string strOkbtn = string.Empty;
        if (_baseApi != null && _baseApi.GetPopupData() != null && !string.IsNullOrEmpty(_baseApi.GetPopupData().leftBtnName))
        {
            strOkbtn = _baseApi.GetPopupData().leftBtnName;
        }
        else
        {
            strOkbtn = TextGetter.Get("Popup_Ok");
        }

        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
        TextGetter.Get("Popup_Head_Error"),
        _baseApi.GetResCodeMsg(),
        strOkbtn,
        (alert, which) =>
        {
            alert.Dismiss();
        },
        (d) =>
        {
            // Nothing
        });
    }
    #endregion
}
