/*
 * Profile popup that shows the player's icon, ID and user info, and lets them change the icon,
 * name and comment. OnPreShow fills the labels and records the current name and comment.
 * OnPostShow builds the sorted icon ID list that the icon change popup receives. A name change
 * runs from the keyboard callback through cleanup and validation, a server word check, a Yes/No
 * confirmation and then the change request. A comment change skips the word check and the
 * confirmation. Each request opens a tap guard that its success or error handler closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenuView : BasePopupView
{
    /// <summary>
    /// Limit passed to the name keyboard and checked again in the callback after cleanup.
    /// </summary>
    const int CONST_USER_NAME_MAX_LENGTH = 8;
    const int CONST_USER_PROFILE_MAX_LENGTH = 70;

    [SerializeField]
    IconComponent m_UserIcon = null;
    [SerializeField]
    Text m_TitleText = null;
    [SerializeField]
    Text m_TitleSubText = null;
    [SerializeField]
    Text m_BackButtonText = null;
    [SerializeField]
    Text m_IconChangeButtonText = null;
    [SerializeField]
    Text m_NameChangeButtonText = null;
    [SerializeField]
    Text m_CommentChangeButtonText = null;
    [SerializeField]
    Text m_PlayerIdText = null;
    [SerializeField]
    Text m_PlayerId = null;
    [SerializeField]
    Text m_HunterPossessionListButtonText = null;
    [SerializeField]
    UserInfoView m_UserInfoView = null;

    /// <summary>
    /// Minimum wait between name changes, measured against server time rather than device time.
    /// </summary>
    readonly System.TimeSpan CONST_RE_NAME_DATE = System.TimeSpan.FromDays(30);

    /// <summary>
    /// Created in OnPreShow and released in OnDestroy.
    /// </summary>
    private IconResource m_UserIconResource = null;
    private MyUserData m_MyUserData;
    /// <summary>
    /// Sorted icon IDs parsed from master keys in OnPostShow and handed to the icon change popup.
    /// </summary>
    System.Collections.Generic.List<uint> m_UserIconList = new System.Collections.Generic.List<uint>();
    /// <summary>
    /// Cleaned keyboard text waiting to be sent; the success handlers read it after the request
    /// returns.
    /// </summary>
    string m_ChangeUserName;
    /// <summary>
    /// Snapshot of the saved name and comment, so the keyboard callbacks can skip input that
    /// matches them.
    /// </summary>
    string m_OldUserName;
    string m_ChangeComment;
    string m_OldComment;

    void OnDestroy()
    {
        if( m_UserIconResource != null )
        {
            m_UserIconResource.Release();
        }
    }

    public override void OnPreShow()
    {
        // SetUserIcon is given to the resource as its callback, and it reads
        // m_UserIconResource.LoadAtlas.
        m_UserIconResource = new IconResource(eAssetType.UserIcon, TorokkoManager.Instance, SetUserIcon, null, gameObject);
        m_MyUserData = PlayerManager.Instance.myData;

        m_TitleText.text = TextGetter.Get("Profile_Title_Text");
        m_TitleSubText.text = TextGetter.Get("Profile_Title_SubText");
        m_BackButtonText.text = TextGetter.Get("Profile_ReturnBack_Town");
        m_IconChangeButtonText.text = TextGetter.Get("Icon_Change");
        m_NameChangeButtonText.text = TextGetter.Get("Name_Change");
        m_CommentChangeButtonText.text = TextGetter.Get("Comment_Change");
        m_PlayerIdText.text = TextGetter.Get("UserId_Text");
        m_HunterPossessionListButtonText.text = TextGetter.Get("HunterPossessionList_Button_Text");

        m_PlayerId.text = m_MyUserData.playerId.ToString();

        m_UserInfoView.SetMyData();

        // Taken after myData is read so the first edit compares against the saved values.
        m_OldUserName = m_MyUserData.userName;
        m_OldComment = m_MyUserData.profile;
    }

    public override void OnPostShow()
    {
        string[] userIconKeyArrayData = MasterUserIcons.ToArrayKey();
        if( userIconKeyArrayData != null )
        {
            for( int i = 0; i < userIconKeyArrayData.Length; i++ )
            {
                // The part after the first '_' is parsed as the icon ID, so a key like "x_12"
                // gives 12. A key with no '_' or a non-numeric part throws.
                string[] strs = userIconKeyArrayData[i].Split('_');
                uint iconId = uint.Parse(strs[1]);
                m_UserIconList.Add(iconId);
            }
        }
        m_UserIconList.Sort();

        m_HeaderAnimator.SetActive(true);
        m_FooterAnimator.SetActive(true);
    }

    void SetUserIcon()
    {
        string iconName = MasterUserIcons.GetIconName(m_MyUserData.iconId);
        string atlasName = MasterUserIcons.GetAtlasName();
        m_UserIcon.Initialize(iconName, atlasName, true, m_UserIconResource.LoadAtlas, null);
    }

    /// <summary>
    /// Re-reads myData and refreshes the snapshots. The icon popup calls it back, and both change
    /// success handlers call it.
    /// </summary>
    void SetUserData()
    {
        m_MyUserData = PlayerManager.Instance.myData;
        
        m_UserInfoView.SetMyData();

        m_OldUserName = m_MyUserData.userName;
        m_OldComment = m_MyUserData.profile;
    }

    public void OnClickUserIconChangeButton()
    {
        MenuManager.OpenPopup<UserIconChangeView>(
            ( view ) => {
                view.Init(m_MyUserData.iconId, m_UserIconList, SetUserData);
            }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly );
    }


    public void OnClickUserNameNativeKeyboard()
    {
        // If the last change was 10 days ago, passedTime is 10 days, which is within 30. The alert
        // then shows the time left until changeNameTime plus 30 days, and the keyboard stays
        // closed.
        System.TimeSpan passedTime = NetworkAPI.GetServerTime() - PlayerManager.Instance.myData.changeNameTime;
        if( passedTime <= CONST_RE_NAME_DATE )
        {
            System.DateTime reNameTime = PlayerManager.Instance.myData.changeNameTime + CONST_RE_NAME_DATE;
            string reNameTimeStr = UtilTime.MakeRemainingTimeString(reNameTime, UtilTime.eLocale.Japanese, UtilTime.eFormat.None);
            reNameTimeStr = string.Format(TextGetter.Get("Name_Change_Popup_NotChnage_Message"), reNameTimeStr);
            MenuManager.Instance.OpenAlert(TextGetter.Get("Name_Change"), reNameTimeStr, TextGetter.Get("Popup_Ok"),
                delegate (AlertDialog alert, AlertDialog.eButton which) { alert.Dismiss(); });
            return;
        }

        InputManager.StartOpenKeyboard(m_MyUserData.userName, InputManager.eKeyboardType.Default, UserNameNativeKeyboardCallback, false, CONST_USER_NAME_MAX_LENGTH, TextGetter.Get("Keyboard_Send_Message_Default"));
    }

    public void OnClickUserProfileNativeKeyboard()
    {
        InputManager.StartOpenKeyboard(m_MyUserData.profile, InputManager.eKeyboardType.Default, UserProfileNativeKeyboardCallback, false, CONST_USER_PROFILE_MAX_LENGTH, TextGetter.Get("Keyboard_Send_Message_Default"));
    }

    private string ReplaceChar(string text)
    {
        return TorokkoUtil.GetRemoveEnvironmentChar(text);
    }

    public string NameChangeEndEditRemoveSpace(string text)
    {
        return TorokkoUtil.GetRemoveSpace(text);
    }

    /// <summary>
    /// Reached only from the Yes button of the confirmation opened after the word check passes.
    /// </summary>
    void ChangeUserName()
    {
        MenuManager.OpenTapGuard(0.5f, false);
        NetworkAPI_ChangeName api = new NetworkAPI_ChangeName();
        api.Run(m_ChangeUserName, OnSuccessChangeUserName, OnErrorApi);
    }

    public void OnSuccessChangeUserName(NetworkAPI_Base api)
    {
        // Stores the new name and the server time of the change, which the 30-day check in
        // OnClickUserNameNativeKeyboard reads next time.
        PlayerManager.Instance.SetUserNameMyData(m_ChangeUserName);
        PlayerManager.Instance.SetNameChangeTime(api.responce.ServerTime);

        MenuManager.Instance.UpdateHeaderUserName();
        // Runs after myData is updated, so m_OldUserName becomes the new name.
        SetUserData();

        MenuManager.CloseTapGuard();

        MenuManager.Instance.OpenAlert(TextGetter.Get("Name_Change"), TextGetter.Get("Change_Success_Message"), TextGetter.Get("Popup_Ok"), delegate (AlertDialog alert, AlertDialog.eButton which)
        {
            alert.Dismiss();
        });
    }

    void ChangeComment()
    {
        MenuManager.OpenTapGuard(0.5f, false);

        NetworkAPI_ChangeProfile api = new NetworkAPI_ChangeProfile();
        api.Run(m_ChangeComment, OnSuccessChangeProfile, OnErrorApi);
    }

    /// <summary>
    /// Writes nothing into myData itself; SetUserData just re-reads it and resets the comment
    /// snapshot.
    /// </summary>
    void OnSuccessChangeProfile(NetworkAPI_Base api)
    {
        SetUserData();

        MenuManager.CloseTapGuard();

        MenuManager.Instance.OpenAlert(TextGetter.Get("Comment_Change"), TextGetter.Get("Change_Success_Message"), TextGetter.Get("Popup_Ok"), delegate (AlertDialog alert, AlertDialog.eButton which)
        {
            alert.Dismiss();
        });
    }

    /// <summary>
    /// Sends the candidate name for a server check before the player is asked to confirm.
    /// </summary>
    void CheckNgWord()
    {
        MenuManager.OpenTapGuard(0.5f, false);
        NetworkAPI_CheckNgWord api = new NetworkAPI_CheckNgWord();
        api.Run(m_ChangeUserName, OnSuccessCheckNgWord, OnErrorApi);
    }

    void OnSuccessCheckNgWord(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        // The message format receives the old name first and the new name second.
        MenuManager.Instance.OpenAlert(TextGetter.Get("Name_Change"), string.Format( TextGetter.Get("Name_Change_Popup_Message"), m_OldUserName, m_ChangeUserName),
            TextGetter.Get("Popup_Yes"), delegate (AlertDialog alert, AlertDialog.eButton which) {
                alert.Dismiss();
                ChangeUserName();
            }, TextGetter.Get("Popup_No"), delegate (AlertDialog alert, AlertDialog.eButton which) {
                alert.Dismiss();
            } );
    }

    /// <summary>
    /// Shared error handler for all three requests. It closes the guard the request opened and
    /// shows the server's message and button name.
    /// </summary>
    void OnErrorApi(NetworkAPI_Base api)
    {
        PopupData popupData = api.GetPopupData(true);
        string openUrl = popupData.leftBtnUrl;

        MenuManager.CloseTapGuard();

        MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), popupData.message, popupData.leftBtnName, delegate (AlertDialog alert, AlertDialog.eButton which)
        {
            alert.Dismiss();
        });
    }


    void UserNameNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        // Only CloseOK and CloseInterruption carry text to use; any other state leaves the name
        // untouched.
        if( keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK
            && keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption )
        {
            return;
        }

        // Both cleanups run before the comparison, so input that differs only in removed
        // characters counts as unchanged.
        m_ChangeUserName = ReplaceChar(keyboardInfo.text);
        m_ChangeUserName = NameChangeEndEditRemoveSpace(m_ChangeUserName);

        if (!m_OldUserName.Equals(m_ChangeUserName))
        {
            // Checked after cleanup, since the keyboard limit alone may not bound the final text.
            if (m_ChangeUserName.Length > CONST_USER_NAME_MAX_LENGTH)
            {
                MenuManager.Instance.OpenAlert("", TextGetter.Get("Profile_Over_Character_Count"), TextGetter.Get("Popup_Ok"), delegate (AlertDialog alert, AlertDialog.eButton which) {
                    alert.Dismiss();
                });
                return;
            }

            // Non-empty names go on to the word check; empty ones fall through to the no-text
            // alert.
            if (string.IsNullOrEmpty(m_ChangeUserName) == false)
            {
                CheckNgWord();
                return;
            }

            MenuManager.Instance.OpenAlert(TextGetter.Get("Name_Change"), TextGetter.Get("Name_Change_Non_Text"), TextGetter.Get("Popup_Ok"),
                delegate (AlertDialog alert, AlertDialog.eButton which) { alert.Dismiss(); });
        }
    }

    void UserProfileNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK
            && keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
        {
            return;
        }

        // Comments get the character cleanup but no space removal.
        m_ChangeComment = ReplaceChar(keyboardInfo.text);

        // The raw keyboard text is compared with the old comment, while the cleaned text is what
        // gets sent.
        if (!m_OldComment.Equals(keyboardInfo.text))
        {
            if( string.IsNullOrEmpty( m_ChangeComment ) == false )
            {
                ChangeComment();
                return;
            }

            MenuManager.Instance.OpenAlert(TextGetter.Get("Comment_Change"), TextGetter.Get("Comment_Change_Non_Text"), TextGetter.Get("Popup_Ok"),
                delegate (AlertDialog alert, AlertDialog.eButton which) { alert.Dismiss(); });
        }
    }

    public void OnClickCopyButton()
    {
        // Copies the displayed ID text, which OnPreShow set from playerId.
        UniClipboard.SetText(m_PlayerId.text);
        MenuManager.Instance.OpenAlert("", TextGetter.Get("UserId_Copy_Message"), TextGetter.Get("Popup_Ok"), delegate (AlertDialog alert, AlertDialog.eButton which) { alert.Dismiss(); });
    }

    public void OnClickHunterPossessionListButton()
    {
        // Opens the hunter possession list popup with the same position, scale and fade as the
        // icon popup.
        MenuManager.OpenPopup<HunterPossessionListView>(
             (view) => { view.Init(); }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
    }
}
