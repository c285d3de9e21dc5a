/*
 * Shows another player's profile in a popup, with the friend and guild actions that fit that
 * player. The public Initialize stores the mode, the close callback and the flags, then requests
 * the user's info. The success callback stores the response, and SetParam picks a concrete mode
 * and sets the widgets of that mode's menu. Every per-mode widget array is indexed by the mode
 * SetParam settles on, so that mode decides which buttons the later callbacks touch. Button
 * handlers confirm, call an API, and on success set result flags that the caller reads through the
 * getters once OnPreClose hands this view to the close callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserDetailView : BasePopupView
{
    /// <summary>
    /// Each value indexes the per-mode serialized arrays below. Information is only an input mode:
    /// SetParam replaces it with MyUserData, FriendApproval, FriendDelete or FriendRequest before
    /// any array is read.
    /// </summary>
    public enum eUserDetailType
    {
        FriendRequest = 0,
        GuildJoin,
        MasterGuildMember,
        MyUserData,
        FriendApproval,
        FriendDelete,
        FriendRequestDelete,
        Information,

        /// <summary>
        /// Num is the count of real modes (8), used to size the arrays; it is not a valid index.
        /// </summary>
        Num,
    };

    private const int NUM = (int)eUserDetailType.Num;

    [SerializeField]
    private UserInfoView m_UserInfoView = null;
    /// <summary>
    /// Per-mode widgets assigned in the Inspector. The initializers only give the default length of
    /// NUM. A slot may be left empty for a mode without that widget, which is why SetParam checks
    /// the friend and kickout buttons for null before using them.
    /// </summary>
    [SerializeField]
    private GameObject[] m_RightMenus = new GameObject[NUM];
    [SerializeField]
    private Button[] m_FriendBtn = new Button[NUM];
    [SerializeField]
    private GameObject[] m_RequestBtn = new GameObject[NUM];
    [SerializeField]
    private Text[] m_RequestBtnText = new Text[NUM];
    [SerializeField]
    private GameObject[] m_ObjDisableFriend = new GameObject[NUM];
    [SerializeField]
    private Text[] m_FriendBtnText = new Text[NUM];
    [SerializeField]
    private Text[] m_DisableFriendText = new Text[NUM];
    [SerializeField]
    private Button[] m_GuildKickoutBtn = new Button[NUM];
    [SerializeField]
    private Button[] m_GuildMasterSelectBtn = new Button[NUM];

    /// <summary>
    /// Stays null until the user-info request succeeds; every handler that formats a name reads it.
    /// </summary>
    private UserInfoData m_UserInfoData = null;
    /// <summary>
    /// Set only when the caller passes a GuildRequestUserListData; GuildJoinApi reads its
    /// GuildRequestId.
    /// </summary>
    private GuildRequestUserListData m_GuildRequestUserListData = null;
    private System.Action<object> m_CloseCallback = null;
    /// <summary>
    /// Result flags the caller reads after close. Only the three guild flags are reset by the
    /// private Initialize.
    /// </summary>
    private bool m_isGuildKickout = false;
    private bool m_isGuildJoinApproval = false;
    private bool m_isGuildJoinOk = false;
    /// <summary>
    /// Starts as the mode the caller asked for; SetParam may overwrite it once the user's data
    /// arrives.
    /// </summary>
    private eUserDetailType m_eType = 0;
    /// <summary>
    /// Set true whenever a friendship change succeeds; FriendActionFlagChange clears it.
    /// </summary>
    private bool m_FriendAction = false;
    private bool m_isAprovalFriend = false;
    private bool m_isMasterSelect = false;
    private bool m_IsNpcPlayer;
    private bool m_IsLineUser;

    /// <summary>
    /// Order matters: the fields are all set before the request starts, because the success
    /// callback runs SetParam, which reads m_IsLineUser, m_IsNpcPlayer and m_eType.
    /// </summary>
    public void Initialize(ulong _userId, bool isLineUser = false, eUserDetailType _type = eUserDetailType.Information, System.Action<object> _closeCallback = null, UserData _guildRequestUserListData = null)
    {
        m_IsLineUser = isLineUser;
        Initialize(_type, _closeCallback);
        // Ids up to and including 999999 set the NPC flag: for example, 1000 gives true and
        // 1000000 gives false.
        m_IsNpcPlayer = _userId <= 999999;
        // The as cast yields null when the passed UserData is of another type.
        m_GuildRequestUserListData = _guildRequestUserListData as GuildRequestUserListData;
        GetUserInfoDataApi(_userId);
    }

    /// <summary>
    /// Clears the guild result flags and stores the callback and the requested mode; no request is
    /// made here.
    /// </summary>
    private void Initialize(eUserDetailType _type, System.Action<object> _closeCallback)
    {
        m_isGuildKickout = false;
        m_isGuildJoinApproval = false;
        m_isGuildJoinOk = false;
        m_CloseCallback = _closeCallback;
        m_eType = _type;
    }

    /// <summary>
    /// Runs once the user info has been stored. It first settles on a concrete mode, then shows
    /// that mode's right menu and picks which friend widget is visible and what its label reads.
    /// </summary>
    private void SetParam()
    {
        // Only Information is resolved here; any other mode chosen by the caller is kept. The
        // checks run in order, so a user who is the local player becomes MyUserData even if other
        // tests would match, a pending approval wins over being a friend, and everyone else gets
        // FriendRequest.
        if (m_eType == eUserDetailType.Information)
        {
            if (m_UserInfoData.UserId == SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId)
            {
                //自分
                m_eType = eUserDetailType.MyUserData;
            }
            else if (m_UserInfoData.IsFriendApprovalPending())
            {
                //申請未承認
                m_eType = eUserDetailType.FriendApproval;
            }
            else if (m_UserInfoData.IsFriend())
            {
                //フレンド
                m_eType = eUserDetailType.FriendDelete;
            }
            else
            {
                //それ以外
                m_eType = eUserDetailType.FriendRequest;
            }
        }

        m_UserInfoView.Init(m_UserInfoData);
        // The menu for the resolved mode is shown unless m_IsLineUser is set, in which case it is
        // hidden.
        m_RightMenus[(int)m_eType].SetActive(!m_IsLineUser);
        // Modes with no friend button skip all friend widget handling below.
        if (m_FriendBtn[(int)m_eType] != null)
        {
            // Ids within the NPC range get the disabled panel, unless they are already a
            // registered friend; the friend button is hidden and the label always uses the NONE
            // text.
            if (m_IsNpcPlayer && m_ObjDisableFriend[(int)m_eType] != null)
            {
                m_ObjDisableFriend[(int) m_eType]
                    .SetActive(!(eFriendStatus.FRIEND_STATUS_REGISTERED == m_UserInfoData.FriendStatus));
                m_FriendBtn[(int) m_eType].gameObject.SetActive(false);
                m_DisableFriendText[(int)m_eType].text = GetFriendBtnText(eFriendStatus.FRIEND_STATUS_NONE);
            }
            else
            {
                // Non-NPC path: the disabled panel is hidden first, then one of the branches below
                // chooses which button to show.
                m_ObjDisableFriend[(int) m_eType].SetActive(false);
                // With m_IsLineUser set, both the friend and the request buttons are hidden.
                if (m_IsLineUser)
                {
                    m_FriendBtn[(int) m_eType].gameObject.SetActive(false);
                    m_RequestBtn[(int) m_eType].SetActive(false);

                }
                else if (m_UserInfoData.FriendStatus != eFriendStatus.FRIEND_STATUS_REGISTERED &&
                         !m_UserInfoData.IsFriendRequestOrFriend())
                {
                    //フレンド登録ボタン

                    m_FriendBtn[(int) m_eType].gameObject.SetActive(true);
                    // Reached when the status isn't REGISTERED and IsFriendRequestOrFriend is
                    // false; for example NONE gives the plain friend-request label.
                    m_FriendBtnText[(int) m_eType].text = GetFriendBtnText(m_UserInfoData.FriendStatus);
                    m_RequestBtn[(int) m_eType].SetActive(false);
                }
                else if (m_eType == eUserDetailType.MasterGuildMember &&
                         m_UserInfoData.FriendStatus == eFriendStatus.FRIEND_STATUS_REGISTERED &&
                         m_UserInfoData.IsFriendRequestOrFriend())
                {
                    //フレンドかつギルマス時に別のギルドの人がギルドに入っている場合
                    m_FriendBtn[(int) m_eType].gameObject.SetActive(false);
                    // Only in MasterGuildMember mode, for a registered friend: the disabled panel
                    // replaces the button, labelled with the REGISTERED text.
                    m_ObjDisableFriend[(int) m_eType].SetActive(true);
                    m_DisableFriendText[(int) m_eType].text = GetFriendBtnText(m_UserInfoData.FriendStatus);
                }
                else
                {
                    // Every remaining case shows the request button instead; for example REQUEST
                    // gives the request-sent label and REGISTERED gives the delete label.
                    m_FriendBtn[(int) m_eType].gameObject.SetActive(false);
                    m_RequestBtn[(int) m_eType].SetActive(true);
                    m_RequestBtnText[(int) m_eType].text = GetFriendBtnText(m_UserInfoData.FriendStatus);
                }
            }
        }

        // Re-enables the kickout button each time the info loads, undoing the disabling done after
        // a kickout.
        if (m_GuildKickoutBtn[(int)m_eType] != null)
        {
            m_GuildKickoutBtn[(int)m_eType].interactable = true;
        }
    }

    /// <summary>
    /// APPROVAL_PENDING and NONE share the request label, REQUEST has its own label and REGISTERED
    /// gets the delete label; any other value falls back to the request label.
    /// </summary>
    private string GetFriendBtnText(eFriendStatus status)
    {
        switch (status)
        {
            case eFriendStatus.FRIEND_STATUS_APPROVAL_PENDING:
            case eFriendStatus.FRIEND_STATUS_NONE:
                return TextGetter.Get("User_Detail_Popup_FriendRequest_Btn");
            case eFriendStatus.FRIEND_STATUS_REQUEST:
                return TextGetter.Get("User_Detail_Popup_FriendRequest_Btn_FriendRequest");
            case eFriendStatus.FRIEND_STATUS_REGISTERED:
                return TextGetter.Get("User_Detail_Popup_FriendDelete_Btn");
        }
        return TextGetter.Get("User_Detail_Popup_FriendRequest_Btn");
    }

    /// <summary>
    /// NONE, APPROVAL_PENDING and REQUEST all map to the request-button text; every other status,
    /// REGISTERED included, maps to the Text_Friend string.
    /// </summary>
    private string GetFriendText(eFriendStatus status)
    {
        switch (status)
        {
            case eFriendStatus.FRIEND_STATUS_APPROVAL_PENDING:
            case eFriendStatus.FRIEND_STATUS_NONE:
                return TextGetter.Get("User_Detail_Popup_FriendRequest_Btn");
            case eFriendStatus.FRIEND_STATUS_REQUEST:
                return TextGetter.Get("User_Detail_Popup_FriendRequest_Btn");
        }
        return TextGetter.Get("User_Detail_Popup_FriendRequestText_Friend");
    }


    #region API

    /// <summary>
    /// Opens the tap guard with no argument; OnUserInfoDataSuccessApi and the typed OnErrorApi both
    /// close it.
    /// </summary>
    private void GetUserInfoDataApi(ulong _userId)
    {
        MenuManager.OpenTapGuard();
        NetworkAPI_UserGetUserInfo _base = new NetworkAPI_UserGetUserInfo();
        _base.Run(_userId, OnUserInfoDataSuccessApi, OnErrorApi);
    }

    private void GuildJoinApi(bool _isOk)
    {
        // Sends the stored guild request id and the accept or refuse choice; the answer goes to
        // OnGuildJoinSuccessApi.
        MenuManager.OpenTapGuard(0.5f);
        NetworkAPI_GuildRequestAsseent _base = new NetworkAPI_GuildRequestAsseent();
        _base.Run(m_GuildRequestUserListData.GuildRequestId, _isOk, OnGuildJoinSuccessApi, OnErrorApi);
    }

    private void FriendRequestApi()
    {
        MenuManager.OpenTapGuard(0.5f);
        NetworkAPI_FriendRequest _base = new NetworkAPI_FriendRequest();
        _base.Run(m_UserInfoData.UserId, OnFriendRequestSuccessApi, OnErrorApi);
    }

    /// <summary>
    /// The kind is passed through unchanged: OnClickFriendDelete sends 1, while reject and
    /// request-delete both send 2. The success message depends on m_eType, not on kind.
    /// </summary>
    private void FriendDeleteApi(uint kind)
    {
        NetworkAPI_FriendDelete _base = new NetworkAPI_FriendDelete();
        _base.Run(m_UserInfoData.UserId, kind, OnSuccessFriendDelete, OnErrorApi);
    }

    /// <summary>
    /// Approves the shown user's pending request; success leads to OnSuccessFriendApprovalExection.
    /// </summary>
    private void FriendApprovalApi()
    {
        NetworkAPI_FriendApproval _base = new NetworkAPI_FriendApproval();
        _base.Run(m_UserInfoData.UserId, OnSuccessFriendApprovalExection, OnErrorApi);
    }

    /// <summary>
    /// Removes the shown user from the guild; the popup stays open afterwards.
    /// </summary>
    private void GuildKickoutApi()
    {
        MenuManager.OpenTapGuard(0.5f);
        NetworkAPI_GuildKickout _base = new NetworkAPI_GuildKickout();
        _base.Run(m_UserInfoData.UserId, OnKickoutSuccessApi, OnErrorApi);
    }

    /// <summary>
    /// Hands guild master to the shown user; success closes this popup.
    /// </summary>
    private void OnGuildChangeMasterApi()
    {
        MenuManager.OpenTapGuard(0.5f);
        NetworkAPI_GuildChangeMaster _base = new NetworkAPI_GuildChangeMaster();
        _base.Run(m_UserInfoData.UserId, OnSuccessGuildChangeMaster, OnErrorApi);
    }

    /// <summary>
    /// The response must be stored before SetParam, which reads it throughout.
    /// </summary>
    private void OnUserInfoDataSuccessApi(NetworkAPI_BaseType<UserInfoData> _baseApi)
    {
        MenuManager.CloseTapGuard();
        m_UserInfoData = _baseApi.Response;
        SetParam();
    }

    /// <summary>
    /// IsOk reports which choice was sent. Both paths record that a join answer was given, set
    /// m_isGuildJoinOk to match the choice, and close this popup.
    /// </summary>
    private void OnGuildJoinSuccessApi(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();
        NetworkAPI_GuildRequestAsseent _base = _baseApi as NetworkAPI_GuildRequestAsseent;
        // The OK button clears isBackKey before dismissing the alert, so the close delegate skips
        // its copy of the flag setting and Dismiss. If the alert closes any other way the flag is
        // still true, and the close delegate gives the same result.
        bool isBackKey = true;
        if (_base.IsOk())
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_UserDetail_JoinPopup_Title"), 
                string.Format(TextGetter.Get("Guild_UserDetail_JoinPopup_OkMessage_Success"), m_UserInfoData.Name), TextGetter.Get("Popup_Ok"), 
                delegate(AlertDialog alert, AlertDialog.eButton which)
                {
                    isBackKey = false;
                    alert.Dismiss();
                    m_isGuildJoinApproval = true;
                    m_isGuildJoinOk = true;
                    Dismiss();
                },
                delegate(Dialog d) {
                    if (isBackKey)
                    {
                        m_isGuildJoinApproval = true;
                        m_isGuildJoinOk = true;
                        Dismiss();
                    }
                });
        }
        else
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_UserDetail_JoinPopup_NgTitle"),
                TextGetter.Get("Guild_UserDetail_JoinPopup_NgMessage_Successs"), TextGetter.Get("Popup_Ok"),
                delegate(AlertDialog alert, AlertDialog.eButton which)
                {
                    isBackKey = false;
                    alert.Dismiss();
                    m_isGuildJoinApproval = true;
                    m_isGuildJoinOk = false;
                    Dismiss();
                },
                delegate(Dialog d) {
                    if (isBackKey)
                    {
                        m_isGuildJoinApproval = true;
                        m_isGuildJoinOk = false;
                        Dismiss();
                    }
                });
        }
    }

    /// <summary>
    /// No refetch follows: when the alert closes, the new status is predicted locally and the popup
    /// stays open with updated buttons.
    /// </summary>
    private void OnFriendRequestSuccessApi(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_UserDetail_FriendRequestPopup_Title"),
            string.Format(TextGetter.Get("Guild_UserDetail_FriendRequestPopup_Message_Success"), m_UserInfoData.Name), TextGetter.Get("Popup_Ok"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
            },
            delegate(Dialog d) {
                // If the user had a request pending toward us, the request completes the
                // friendship, so APPROVAL_PENDING becomes REGISTERED; any other status becomes
                // REQUEST.
                eFriendStatus status = m_UserInfoData.FriendStatus == eFriendStatus.FRIEND_STATUS_APPROVAL_PENDING ? eFriendStatus.FRIEND_STATUS_REGISTERED : eFriendStatus.FRIEND_STATUS_REQUEST;
                if (m_FriendBtn[(int)m_eType] != null)
                {
                    if (status != eFriendStatus.FRIEND_STATUS_REGISTERED)
                    {    //フレンド登録ボタン                
                        m_FriendBtn[(int)m_eType].gameObject.SetActive(false);
                        m_RequestBtn[(int)m_eType].SetActive(true);
                        m_RequestBtnText[(int)m_eType].text = GetFriendBtnText(status);
                    }
                    else
                    {
                        ////フレンド解除ボタン                
                        m_RequestBtn[(int)m_eType].SetActive(false);
                        m_FriendBtn[(int)m_eType].gameObject.SetActive(true);
                        m_FriendBtnText[(int)m_eType].text = GetFriendBtnText(status);
                    }
                }
                // Only a completed friendship counts as a friend action; a request that was only
                // sent does not.
                if (status == eFriendStatus.FRIEND_STATUS_REGISTERED)
                {
                    m_FriendAction = true;
                }
            });
    }

    /// <summary>
    /// Flags are set and the popup is dismissed right after the alert opens, without waiting for
    /// OK. The alert text comes from FriendDeleteMessage, chosen by m_eType.
    /// </summary>
    private void OnSuccessFriendDelete(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Friend_Delete_Title"), FriendDeleteMessage(), TextGetter.Get("Popup_Ok"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
            },null
        );
        m_FriendAction = true;
        m_isAprovalFriend= false;
        Dismiss();
    }
        

    /// <summary>
    /// Same sequence as the delete success, except that m_isAprovalFriend is set true so the caller
    /// can tell an approval from a removal.
    /// </summary>
    private void OnSuccessFriendApprovalExection(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Friend_Approval_Title"), string.Format(TextGetter.Get("Friend_Approval_AlartDetailSuccess"), m_UserInfoData.Name), TextGetter.Get("Popup_Ok"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
            },null
        );
        m_FriendAction = true;
        m_isAprovalFriend = true;
        Dismiss();
    }

    /// <summary>
    /// The popup stays open. Once the alert closes, the kickout and master-select buttons for this
    /// mode are disabled, and m_isGuildKickout is set only if this mode has a kickout button.
    /// </summary>
    private void OnKickoutSuccessApi(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_UserDetail_KickoutPopup_Title"), 
            string.Format(TextGetter.Get("Guild_UserDetail_KickoutPopup_SuccessMessage"), m_UserInfoData.Name), TextGetter.Get("Popup_Ok"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
            },
            delegate(Dialog d)
            {
                if (m_GuildKickoutBtn[(int)m_eType] != null)
                {
                    m_GuildKickoutBtn[(int)m_eType].interactable = false;
                    m_GuildMasterSelectBtn[(int)m_eType].interactable = false;
                    m_isGuildKickout = true;
                }
            });
    }

    private void OnSuccessGuildChangeMaster(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();
        // Same isBackKey guard as the guild join result: whichever way the alert closes,
        // m_isMasterSelect is set and the popup is dismissed exactly once.
        bool isBackKey = true;
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Info_MasterChange_Popup_Title"),
           string.Format(TextGetter.Get("Guild_Info_MasterChange_Popup_SuccessMessage"), m_UserInfoData.Name), TextGetter.Get("Popup_Ok"),
           delegate(AlertDialog alert, AlertDialog.eButton which)
           {
               isBackKey = false;
               alert.Dismiss();
               m_isMasterSelect = true;
                Dismiss();
           },
           delegate(Dialog d) {
               if (isBackKey)
               {
                   m_isMasterSelect = true;
                   Dismiss();
               }
           }
        );
    }


    // エラー
    private void OnErrorApi(NetworkAPI_BaseType<UserInfoData> _baseApi)
    {
        // Error path for the user-info request. Since no profile could be shown, closing the alert
        // also closes this popup.
        MenuManager.CloseTapGuard();
        string buttonText = string.Empty;
        // The button label is taken from the server's popup data when it is present and not empty;
        // otherwise Popup_Ok is used. For example, an empty leftBtnName falls back to Popup_Ok.
        if (_baseApi != null && _baseApi.GetPopupData() != null && !string.IsNullOrEmpty(_baseApi.GetPopupData().leftBtnName))
        {
            buttonText = _baseApi.GetPopupData().leftBtnName;
        }
        else
        {
            buttonText = TextGetter.Get("Popup_Ok");
        }
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"),
                _baseApi.GetResCodeMsg(), buttonText,
                delegate(AlertDialog alert, AlertDialog.eButton which)
                {
                    alert.Dismiss();
                },
                delegate(Dialog d) {
                    Dismiss();
                }
            );
    }

    private void OnErrorApi(NetworkAPI_Base _baseApi)

    {
       // Error path for the action requests. The label logic matches the typed overload but reads
       // GetPopupData(true), and with no close delegate the profile popup stays open.
       MenuManager.CloseTapGuard();
        string buttonText = string.Empty;
        if (_baseApi != null && _baseApi.GetPopupData(true) != null && !string.IsNullOrEmpty(_baseApi.GetPopupData(true).leftBtnName))
        {
            buttonText = _baseApi.GetPopupData(true).leftBtnName;
        }
        else
        {
            buttonText = TextGetter.Get("Popup_Ok");
        }
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"),
                _baseApi.GetResCodeMsg(), buttonText,
                delegate(AlertDialog alert, AlertDialog.eButton which)
                {
                    alert.Dismiss();
                },
                null
            );
    }
    
    #endregion


    #region ボタンアクション


    /// <summary>
    /// Asks for confirmation first; only Yes sends the accept answer, and No just closes the alert.
    /// </summary>
    public void OnClickJoinOk()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_UserDetail_JoinPopup_Title"), TextGetter.Get("Guild_UserDetail_JoinPopup_OkMessage"),
            TextGetter.Get("Popup_Yes"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
                GuildJoinApi(true);
            },
            TextGetter.Get("Popup_No"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
            }
        );
    }

    /// <summary>
    /// Same confirmation flow, but Yes sends the refuse answer.
    /// </summary>
    public void OnClickJoinNo()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_UserDetail_JoinPopup_Title"), TextGetter.Get("Guild_UserDetail_JoinPopup_NoMessage"),
            TextGetter.Get("Popup_Yes"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
                GuildJoinApi(false);
            },
            TextGetter.Get("Popup_No"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
            }
        );
    }

    /// <summary>
    /// Yes leads to FriendRequestApi, and the buttons are updated once its success alert closes.
    /// </summary>
    public void OnClickFriendRequest()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_UserDetail_FriendRequestPopup_Title"), TextGetter.Get("Guild_UserDetail_FriendRequestPopup_Message"),
            TextGetter.Get("Popup_Yes"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
                FriendRequestApi();
            },
            TextGetter.Get("Popup_No"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
            }
        );
    }

    /// <summary>
    /// Sends delete kind 1; on success the popup closes with m_FriendAction set.
    /// </summary>
    public void OnClickFriendDelete()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Friend_Delete_Title"),
            string.Format(TextGetter.Get("Friend_Delete_AlartDetail"), m_UserInfoData.Name), 
            TextGetter.Get("Popup_Yes"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
                FriendDeleteApi(1);
            },
            TextGetter.Get("Popup_No"),
            delegate(AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
            }
        );
    }

    /// <summary>
    /// Yes leads to FriendApprovalApi, which sets both friend flags when it succeeds.
    /// </summary>
    public void OnClickFriendApproval()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Friend_Approval_Title"), string.Format(TextGetter.Get("Friend_Approval_AlartDetail"), m_UserInfoData.Name),
            TextGetter.Get("Popup_Yes"), delegate(AlertDialog alert, AlertDialog.eButton which) {
            alert.Dismiss();
            FriendApprovalApi();
        },
            TextGetter.Get("Popup_No"), delegate (AlertDialog alert, AlertDialog.eButton which) {
                alert.Dismiss();
            }
        );
    }

    /// <summary>
    /// Rejecting a received request uses delete kind 2; the success text comes from
    /// FriendDeleteMessage through the FriendApproval mode.
    /// </summary>
    public void OnClickFriendlReject()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Friend_Approval_Title"), string.Format(TextGetter.Get("Friend_Reject_AlartDetail"), m_UserInfoData.Name),
            TextGetter.Get("Popup_Yes"), delegate (AlertDialog alert, AlertDialog.eButton which) {
                alert.Dismiss();
                FriendDeleteApi(2);
            },
            TextGetter.Get("Popup_No"), delegate (AlertDialog alert, AlertDialog.eButton which) {
                alert.Dismiss();
            }
        );
    }

    /// <summary>
    /// Uses the same kind 2 as reject; only the confirmation text differs, and the success text
    /// depends on m_eType.
    /// </summary>
    public void OnClickFriendlRequestDelete()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Friend_Request_Delete_Title"), string.Format(TextGetter.Get("Friend_Request_Delete_AlartDetail"), m_UserInfoData.Name),
            TextGetter.Get("Popup_Yes"), delegate (AlertDialog alert, AlertDialog.eButton which) {
                alert.Dismiss();
                FriendDeleteApi(2);
            },
            TextGetter.Get("Popup_No"), delegate (AlertDialog alert, AlertDialog.eButton which) {
                alert.Dismiss();
            }
        );
    }


    /// <summary>
    /// Yes leads to GuildKickoutApi; the formatted message needs m_UserInfoData to be loaded.
    /// </summary>
    public void OnClickGuildKickout()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_UserDetail_KickoutPopup_Title"), 
            string.Format(TextGetter.Get("Guild_UserDetail_KickoutPopup_Message"), m_UserInfoData.Name), TextGetter.Get("Popup_Yes"),
            delegate (AlertDialog alert, AlertDialog.eButton which) {
            alert.Dismiss();
            GuildKickoutApi();
        },
            TextGetter.Get("Popup_No"), delegate (AlertDialog alert, AlertDialog.eButton which) {
            alert.Dismiss();
        }
        );
    }

    /// <summary>
    /// Yes leads to the change-master request, which closes this popup on success.
    /// </summary>
    public void OnClickMasterSelect()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Info_MasterChange_Popup_Title"), string.Format(TextGetter.Get("Guild_Info_MasterChange_Popup_Message"), m_UserInfoData.Name),
            TextGetter.Get("Popup_Yes"), delegate (AlertDialog alert, AlertDialog.eButton which) {
            alert.Dismiss();
            OnGuildChangeMasterApi();
        },
            TextGetter.Get("Popup_No"), delegate (AlertDialog alert, AlertDialog.eButton which) {
                alert.Dismiss();
            }
        );
    }

    /// <summary>
    /// Lets the caller clear the friend-action flag after reading it.
    /// </summary>
    public void FriendActionFlagChange()
    {
        m_FriendAction = false;
    }

    public override void OnClickClose()
    {
        base.OnClickClose();
    }

    /// <summary>
    /// FriendApproval gives the reject text, FriendRequestDelete gives the request-delete text, and
    /// any other mode, FriendDelete included, gives the delete text.
    /// </summary>
    private string FriendDeleteMessage()
    {
        switch(m_eType)
        {
            case eUserDetailType.FriendApproval:
                return string.Format(TextGetter.Get("Friend_Reject_AlartDetailSuccess"), m_UserInfoData.Name);
            case eUserDetailType.FriendRequestDelete:
                return string.Format(TextGetter.Get("Friend_Request_Delete_AlartDetailSuccess"), m_UserInfoData.Name);
            default:
                return string.Format(TextGetter.Get("Friend_Delete_AlartDetailSuccess"), m_UserInfoData.Name);
        }
    }

    #endregion


    #region パブリック変数

    /// <summary>
    /// Read by the close callback's owner after OnPreClose; returns null if the info request never
    /// succeeded.
    /// </summary>
    public UserInfoData GetUserInfoData()
    {
        return m_UserInfoData;
    }

    public bool IsGuildKickout()
    {
        return m_isGuildKickout;
    }

    public bool IsGuildJoinApproval()
    {
        return m_isGuildJoinApproval;
    }

    public bool IsGuildJoinOk()
    {
        return m_isGuildJoinOk;
    }

    public bool IsFriendAction()
    {
        return m_FriendAction;
    }

    public bool IsAprovalFriend()
    {
        return m_isAprovalFriend;
    }

    public bool IsMasterSelect()
    {
        return m_isMasterSelect;
    }


    #endregion


    #region Dismiss

    /// <summary>
    /// Hands this view to the stored callback so the caller can read the result getters; with no
    /// callback nothing happens.
    /// </summary>
    public override void OnPreClose()
    {
        if (m_CloseCallback != null)
            m_CloseCallback(this);
    }

    #endregion
}
