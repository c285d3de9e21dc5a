/*
 * Popup combining a guild info panel with a member list and handling member kickouts. Ininitialize
 * stores the guild, the members, the pending-request count and the callbacks, resets both child
 * menus, derives m_UserDataList from the members and draws both panels. A kick starts from a
 * member row's kick button, goes through a confirmation alert and the kickout API, and on success
 * removes the member locally and rebuilds the list. Changes reported by the info panel replace the
 * cached data and redraw both panels, and OnPreClose hands the current data back through the close
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class GuildViewStateMenu : BasePopupView
{
    [SerializeField]
    private GuildMemberListMenu m_GuildMemberListMenu;

    [SerializeField]
    private GuildInfoDetailMenu m_GuildInfoDetailMenu;

    /// <summary>ギルドデータ </summary>
    private GuildData m_GuildData;
    /// <summary>ギルドメンバーデータ </summary>
    private GuildMemberData m_GuildMemberData;
    /// <summary>ユーザデータ </summary>
    private UserData m_UserData;
    /// <summary>ユーザーリスト</summary>
    private List<UserData> m_UserDataList;
    /// <summary>申請中人数 </summary>
    private int m_RequestCount;
    /// <summary>ギルドメンバーリスト</summary>
    private List<GuildMemberData> m_GuildMemberList;
    /// <summary>Close時に渡すギルドデータ </summary>
    private System.Action<GuildData, List<GuildMemberData>, int> m_CloseViewData;

    /// <summary>
    /// Passed unchanged to the info panel; this class never calls it itself.
    /// </summary>
    private System.Action m_LeaveCallback;

    /// <summary>
    /// Guildデータ　初期化
    /// </summary>
    /// <param name="_guildData"></param>
    public void Ininitialize(GuildData _guildData, List<GuildMemberData> _memberList, int _requestCount, System.Action<GuildData, List<GuildMemberData>, int> _closeViewData, System.Action _onLeaveCallback)
    {
        m_GuildData = _guildData;
        m_GuildMemberList = _memberList;
        m_RequestCount = _requestCount;
        m_CloseViewData = _closeViewData;
        m_LeaveCallback = _onLeaveCallback;

        m_GuildInfoDetailMenu.InitParam();
        m_GuildMemberListMenu.InitParam();

        // 親クラスからの更新情報だけではメンバー一覧が作れないのでInfoの中でListを作成しましょう🐣
        m_UserDataList = m_GuildMemberList.ConvertAll<UserData>(item => item);

        SetMenu(m_GuildData, m_UserDataList);
    }

    /// <summary>
    /// Only caches the new data and forwards it to the info panel. The member list panel and
    /// m_UserDataList stay as they were until the next SetMenu or Kickout.
    /// </summary>
    public void SetParamUpdate(GuildData _guildData,List<GuildMemberData> _memberList ,int _requestCount)
    {
        m_GuildData =  _guildData;
        m_GuildMemberList = _memberList;
        m_RequestCount = _requestCount;

        m_GuildInfoDetailMenu.SetViewParamUpdate( _guildData , _memberList, _requestCount );
    }

    //Set GuildInfo and Member List
    private void SetMenu(GuildData _guildData , List<UserData> _memberList = null)
    {
        // The list panel is filled first, from the UserData view of the members. The info panel
        // then gets the GuildMemberData list held in m_GuildMemberList.
        ListMenuInit(_guildData, _memberList);//申請中除く
        InfoSetMenu( _guildData, m_GuildMemberList );
    }

    /// <summary>
    /// ギルドインフォセット
    /// ギルド概要・管理メニュー表示
    /// </summary>
    private void InfoSetMenu( GuildData _guildData ,List<GuildMemberData> _guildMemberList )
    {
        // The info panel opens in Info mode with the join-request kind hidden, and it reports its
        // changes to MenuDataUpdateCallback.
        m_GuildInfoDetailMenu.Init(_guildData, _guildMemberList, m_RequestCount, GuildInfoDetailMenu.eInfoType.Info, GuildInfoDetailMenu.eGuildJoinState.REQUEST_KIND_INVISIBLE, MenuDataUpdateCallback , m_LeaveCallback);
    }

    //リストセット
    private void ListMenuInit(GuildData _guildData, List<UserData> _memberList,int disableListNum = -1)
    {
        // The bool tells the list whether the player is the guild master, compared by user id. The
        // title is formatted with the member count and CONST_GUILDMEMBER_MAX_COUNT.
        bool _isGuildMaster = (_guildData.MasterUserId == PlayerManager.UserId);
        m_GuildMemberListMenu.Init(_memberList
           , string.Format(TextGetter.Get("Guild_Member_List_Title"), _memberList.Count, TorokkoConst.CONST_GUILDMEMBER_MAX_COUNT)
           , TextGetter.Get("Guild_Member_List_None")
           , OnCloseUserDetailCallback, _guildData
           , OnTapMemberListItem
           , disableListNum
           , OnTapKickButton
           , _isGuildMaster
           );
    }

    /// <summary>
    /// ギルド追放[API]
    /// </summary>
    /// <param name="id"></param>
    private void GuildKickoutApi(ulong id)
    {
        MenuManager.OpenTapGuard( 0.5f, false, null );
        NetworkAPI_GuildKickout GuildKickout = new NetworkAPI_GuildKickout();
        GuildKickout.Run(id,
            OnKickoutSuccessApi,
            OnErrorApi);
    }
    /// <summary>
    /// ギルド追放リストItemタップ callback
    /// </summary>
    /// <param name="param"></param>
    private bool OnTapMemberListItem(object param)
    {
        return false;
    }

    /// <summary>
    /// 追放ボタン
    /// </summary>
    /// <param name="obj"></param>
    public void OnTapKickButton( object obj )
    {
        // The kick target is kept in m_UserData, so the confirmation text, the API call and the
        // success alert all refer to the same member.
        GuildMemberDetailListItem _guildMemberListData = obj as GuildMemberDetailListItem;
        m_UserData = _guildMemberListData.GetUserData();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Guild_UserDetail_KickoutPopup_Title"),
            string.Format(TextGetter.Get("Guild_UserDetail_KickoutPopup_Message"), m_UserData.userName ),
            TextGetter.Get("Popup_Yes"),
            (alert, which) =>
            {
                alert.Dismiss();
                
                // The kick request is sent only after Yes; No just closes the alert.
                GuildKickoutApi(m_UserData.userId);
            },
            TextGetter.Get("Popup_No"),
            (alert, which) =>
            {
                alert.Dismiss();
            }
            );
    }

    /// <summary>
    /// OnTapMember callback
    /// </summary>
    /// <param name="param"></param>
    private void OnCloseUserDetailCallback(object param)
    {
        // UserDetailView reports what happened inside it. A kickout removes the member locally and
        // redraws both panels, and a master change updates the guild's master name and id and
        // redraws only the info panel. Both checks run, so both can apply in one close.
        UserDetailView _userDetailView = param as UserDetailView;
        if (_userDetailView.IsGuildKickout())
        {
            ulong _userId = _userDetailView.GetUserInfoData().UserId;
            Kickout(_userId);
            // ギルドメンバー
            InfoSetMenu(m_GuildData, m_GuildMemberList);

            // ギルドメンバー一覧
            ListMenuInit(m_GuildData, m_UserDataList, -1);
        }
        if (_userDetailView.IsMasterSelect())
        {
            m_GuildData.ChangeGuildMasterChange(_userDetailView.GetUserInfoData().Name, _userDetailView.GetUserInfoData().UserId);
            //InfoMenu表示
            InfoSetMenu(m_GuildData, m_GuildMemberList);
        }
    }

    /// <summary>
    /// Close on tutorial  , Call on Button
    /// </summary>
    public override void OnClickClose()
    {
        base.OnClickClose();
    }

    //コールバック受け取り
    private void MenuDataUpdateCallback(GuildData _guildData, List<GuildMemberData> _guildMemberList, int _requestCount )
    {
        m_GuildData = _guildData;

        if (_guildMemberList != null)
        {
            m_GuildMemberList = _guildMemberList;
            m_UserDataList = m_GuildMemberList.ConvertAll<UserData>(item => item);
        }

        m_RequestCount = _requestCount;
        SetMenu(m_GuildData, this.m_UserDataList);
    }
    //追放API受信
    private void OnKickoutSuccessApi(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();
        // Local removal of the member and the list rebuild run in the alert's second callback, not
        // immediately, and the info panel is not redrawn here.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Guild_UserDetail_KickoutPopup_Title"),
            string.Format(TextGetter.Get("Guild_UserDetail_KickoutPopup_SuccessMessage"), m_UserData.userName ),
            TextGetter.Get("Popup_Ok"),
            (alert, which) =>
            {
                alert.Dismiss();
            },
            (obj) =>
            {
                // ギルドメンバー
                Kickout(m_UserData.userId);

                // ギルドメンバー一覧
                ListMenuInit(m_GuildData, m_UserDataList, -1);                
            }
            );
    }
    //APIレスポンスエラー
    private void OnErrorApi(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();
        string _okButtonText = string.Empty;
        // Uses the response's button label when one exists and falls back to the localized OK
        // text. The message comes from GetResCodeMsg.
        if (_baseApi != null && _baseApi.GetPopupData(true) != null && !string.IsNullOrEmpty(_baseApi.GetPopupData(true).leftBtnName))
        {
            _okButtonText = _baseApi.GetPopupData(true).leftBtnName;
        }else{
            _okButtonText = TextGetter.Get("Popup_Ok");
        }

        // ポップアップの表示
        MenuManager.CloseTapGuard();
        // The second callback dismisses this whole popup, so an API error closes the guild view.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error")
            , _baseApi.GetResCodeMsg()
            , _okButtonText
            , (alert, which) =>
        {
            alert.Dismiss();
        },
            (d) => this.Dismiss());
    }    

    #region VIEW抽象クラス	
    /// <summary>
    /// View back flow
    /// </summary>
    public override void OnPreShow()
    {
        // Member-list scrolling is turned off before the popup is shown.
        m_GuildMemberListMenu.SetScroll(false);
    }

    /// <summary>
    /// View after opening flow
    /// </summary>
    public override void OnPostShow()
    {
        m_GuildMemberListMenu.SetIsShow(true);
    }

    /// <summary>
    /// View close before flow
    /// </summary>
    public override void OnPreClose()
    {
        // m_CloseViewData is called without a null check, so Ininitialize must have supplied it.
        // It returns the latest guild, member list and request count to the opener.
        m_GuildMemberListMenu.SetIsClose(true);

        // Updateを還す
        m_CloseViewData(m_GuildData, m_GuildMemberList, m_RequestCount);
    }

    /// <summary>
    /// View after closing flow
    /// </summary>
    public override void OnPostClose()
    {
    }
    #endregion

    /// <summary>
    /// ギルド追放
    /// </summary>
    /// <param name="_id"></param>
    private void Kickout( ulong _id)
    {
        // Removes at most the first member whose userId matches. An unknown id removes nothing,
        // but the member count and m_UserDataList are still refreshed.
        for (int i = 0; i < m_GuildMemberList.Count; i++)
        {
            if (_id == m_GuildMemberList[i].userId)
            {
                // 相手のレコード削除
                m_GuildMemberList.RemoveAt(i);
                break;
            }
        }
        // The count is cast to byte; for example, 12 remaining members sets the guild's member
        // count to 12.
        m_GuildData.ChangeGuildMemberCount((byte)m_GuildMemberList.Count);
        m_UserDataList = m_GuildMemberList.ConvertAll<UserData>(item => item);
    }

}
