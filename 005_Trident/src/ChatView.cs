/*
 * Runs a chat popup that shows one chat group's messages at a time, along with a slide-up stamp
 * picker, a text input with a native keyboard, and a per-message panel for blocking or reporting.
 * Initialize or Refresh supplies the shared group dictionary and a set of callbacks, and the
 * callbacks do the actual switching, sending and connecting. Every frame, Update polls a callback
 * and, when new messages are waiting, hands them to m_Component. Show-time hooks build the message
 * list and the stamp list. The stamp panel animation and the setting-panel tweens each use busy
 * flags to stop a new animation from starting while one is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using SingleItem = System.Collections.Generic.List<StampButton.StampData>;

public class ChatView : BasePopupView 
{
	/// <summary>
	/// Root of the stamp panel. It slides between y = 0 (closed) and y = MOVE_OBJECT_POS_Y (open),
	/// and m_StampListRoot2 follows it at a fixed vertical offset.
	/// </summary>
	[SerializeField] private RectTransform	    m_StampListRoot;
	[SerializeField] private RectTransform	    m_StampListRoot2;
	[SerializeField] private ChatStampListComponent m_StampListComponent;
	[SerializeField] private CanvasGroup		m_StampListGroup;
	[SerializeField] private FixedScrollRect	m_StampScrollRect;
	[SerializeField] private InputField		    m_InputField;
	/// <summary>
	/// Shown while a message is being sent, so the input cannot be used until the send callback
	/// reports success or failure.
	/// </summary>
	[SerializeField] private Image			    m_InputDisabler;
	[SerializeField] private RectTransform		m_ListRootRect;
	[SerializeField] private ScrollRect			    m_ScrollRect;
	[SerializeField] private Text			    m_Title;
    [SerializeField] private Image                  m_ChatGroupImg;
    [SerializeField] private Image                  m_NewChatImg;
    [SerializeField] private ChatComponent      m_Component;
    [SerializeField] private ListView			m_ListView;
    [SerializeField] private GameObject         m_objNativeKeyboardBtn;
    [SerializeField] private Text               m_ChatText;
    [SerializeField] private GameObject         m_ObjStampTapGuard;

    /// <summary>
    /// Largest number of characters the native keyboard accepts for one message.
    /// </summary>
    private const int CONST_MAX_CHAT_LENGTH = 128;

    /// <summary>
    /// Height of the message list while the stamp panel is closed. While the panel is open, the
    /// height is this value minus the panel's y, so fully open gives 640 - 294 = 346.
    /// </summary>
    private const float LIST_LAYOUT_HEIGHT      = 640f;
    /// <summary>
    /// How far the stamp panel rises when it opens. The message list scroll position shifts by the
    /// same amount to keep the visible messages in place.
    /// </summary>
    private const float MOVE_OBJECT_POS_Y       = 294f;
    /// <summary>
    /// Speed factor for the stamp opening animation. Each frame's step is scaled by it and by the
    /// frame time.
    /// </summary>
    private const float ACCELE_RATE             = 10f;

    private List<int> m_ExistStampNo = new List<int>();
    private List<ulong> SortChatIdList = new List<ulong>();

    /// <summary>
    /// When false, Update skips all polling. SetUpdate sets it.
    /// </summary>
    private bool m_isUpdate = true;

	public bool IsEndInitCreateList
    {
        get { return m_Component.IsEndInitCreateList; }
    }

    /// <summary>
    /// Shared dictionary of chat groups by group id, supplied by the caller. This view reads it and
    /// never adds entries of its own.
    /// </summary>
    private Dictionary<ulong, BaseChatMenu.ChatIdData> m_ChatDataDic;
    /// <summary>
    /// Messages of the current group, or null when the current group id has no entry in the
    /// dictionary.
    /// </summary>
    private List<ChatData> MenuChatDataList
    {
        get
        {
            return m_ChatDataDic.ContainsKey(m_ulCurrentChatGroupId) ? m_ChatDataDic[m_ulCurrentChatGroupId].ChatDataList : null;
        }
    }
    /// <summary>
    /// Id of the newest message shown for each group, keyed by group id. Update compares it with
    /// the newest message in the data to tell whether anything new has arrived.
    /// </summary>
    private Dictionary<ulong, ulong> m_LastIdDict = new Dictionary<ulong, ulong>();
    /// <summary>
    /// The getter throws when the current group has no entry yet, which is why Update checks
    /// ContainsKey first. Initialize and Refresh seed the entry.
    /// </summary>
    private ulong LastChatId
    {
        get { return m_LastIdDict[m_ulCurrentChatGroupId]; }
        set { m_LastIdDict[m_ulCurrentChatGroupId] = value; }
    }

    private ulong m_ulCurrentChatGroupId;

    private bool m_isCurrentAbleToConnect;

    private void Awake()
    {
        m_objNativeKeyboardBtn.SetActive(true);
    }

    private void Update()
    {
        if (!m_isUpdate)
        {
            return;
        }

        // New messages are shown only when the reserve callback returns false and the current
        // group has at least one message.
        if (m_IsReservedAddChatDataCallback != null &&
            !m_IsReservedAddChatDataCallback.Invoke() &&
            MenuChatDataList != null &&
            0 < MenuChatDataList.Count)
        {
            // Redraws only when the newest message id differs from the last one shown. For
            // example, if 105 was shown and the data now ends at 107, the list updates and
            // LastChatId becomes the list's new last id.
            if (m_LastIdDict.ContainsKey(m_ulCurrentChatGroupId) &&
                LastChatId != MenuChatDataList[MenuChatDataList.Count - 1].ChatId)
            {
                ShowMessagesInReserve();
            }        
        }
           

        // The callback is called twice per frame. The group image and the new-chat image are
        // always set to opposite visibility.
        if (m_IsOtherNewChatCallback != null)
        {
                m_ChatGroupImg.gameObject.SetActive(!m_IsOtherNewChatCallback.Invoke());
                m_NewChatImg.gameObject.SetActive(m_IsOtherNewChatCallback.Invoke());
        }

    }

    //	ポップアップ初期化
    public void Initialize(ulong _openChatGroupId, Dictionary<ulong, BaseChatMenu.ChatIdData> _dataDic, List<ulong> _sortChatIdList, ulong _currentChatId, bool _currentAbleToConnect,
                           Action<ulong, BaseChatMenu.ChatIdData> _addChatIdDataKeyList, Action<ulong> _removeChatIdDataKeyList,
                           Func<bool> _isOtherNewChatCallback, Func<bool> _isReservedAddChatDataCallback,Action<ulong> _switchChatMenu, Action<ulong, bool> _chatGroupLeaveCallback,
                           Action<ulong, string> _chatGroupNameChangeCallback, Action<string, bool, Action<NetworkAPI_Base>, Action<NetworkAPI_Base>> _sendMessageCallback,
                           Action<int> _sendStampCallback, Action<bool> _setConnectCallback, Action _groupListUpdateAfterCallback,Action<BasePopupView, BasePopupView> _changeCallback,
                            Action<ulong, ulong> _chatGroupBlockMemberCallback,
        //  初期スクロールポジション
        float _initScrollPos = -1f
        )
    {
        // All state and callbacks are stored before switching groups, because SwitchChatGroup and
        // SetParam read them.
        m_ChatDataDic = _dataDic;
        SortChatIdList = _sortChatIdList;
        m_ulCurrentChatGroupId = _currentChatId;
        m_isCurrentAbleToConnect = _currentAbleToConnect;

        m_AddChatIdDataKeyList = _addChatIdDataKeyList;
        m_RemoveChatIdDataKeyList = _removeChatIdDataKeyList;

        m_SwitchChatMenuCallback = _switchChatMenu;
        m_ChatGroupLeaveCallback = _chatGroupLeaveCallback;
        m_ChatGroupNameChangeCallback = _chatGroupNameChangeCallback;
        m_SendMessageCallback = _sendMessageCallback;
        m_SendStampCallback = _sendStampCallback;
        m_SetConnectCallback = _setConnectCallback;
        m_IsOtherNewChatCallback = _isOtherNewChatCallback;
        m_IsReservedAddChatDataCallback = _isReservedAddChatDataCallback;
        m_GroupListUpdateAfterCallback = _groupListUpdateAfterCallback;
        m_ChangeChatCallback = _changeCallback;
        m_ChatBlockMemberCallback = _chatGroupBlockMemberCallback;

        // Opening a different group goes through the switch callback first. Opening the current
        // group only checks that the id is valid.
        if (_openChatGroupId != m_ulCurrentChatGroupId)
        {
            SwitchChatGroup(_openChatGroupId);
        }
        else
        {
            FindItems(_openChatGroupId);
        }

        // Sets the current id again and dismisses the popup when that group is missing from the
        // dictionary.
        SetUpdate(true,m_ulCurrentChatGroupId);

        // The group's last message id is used when it has messages, otherwise 0. Because of this,
        // messages already in the data are not treated as new by Update.
        if (m_ChatDataDic.ContainsKey(m_ulCurrentChatGroupId) && m_ChatDataDic[m_ulCurrentChatGroupId].ChatDataList.Count > 0)
        {
            LastChatId = m_ChatDataDic[m_ulCurrentChatGroupId].LastChatID;
        }
        else
        {
            LastChatId = 0;
        }

        if (m_SetConnectCallback != null)
        {
            m_SetConnectCallback(true);
        }
        SetParam();

        
        // A negative value, the default -1, means no saved scroll position to restore.
        if (_initScrollPos >= 0)
        {
            m_CorInitScroll = StartCoroutine(PosScroll(_initScrollPos));
        }
    }

    //	再表示
    public void Refresh(ulong _openChatGroupId, Dictionary<ulong, BaseChatMenu.ChatIdData> _dataDic, List<ulong> _sortChatIdList, ulong _preCurrentChatId, bool _currentAbleToConnect,
        float _initScrollPos = -1f
        )
    {
        m_ChatDataDic = _dataDic;
        SortChatIdList = _sortChatIdList;
        m_ulCurrentChatGroupId = _preCurrentChatId;
        m_isCurrentAbleToConnect = _currentAbleToConnect;

        // When the group has not changed, the existing list and LastChatId are kept, and only
        // polling is re-enabled.
        if (_openChatGroupId != m_ulCurrentChatGroupId)
        {
            SwitchChatGroup(_openChatGroupId);

            if (m_ChatDataDic.ContainsKey(m_ulCurrentChatGroupId) && m_ChatDataDic[m_ulCurrentChatGroupId].ChatDataList.Count > 0)
            {
                LastChatId = m_ChatDataDic[m_ulCurrentChatGroupId].LastChatID;
            }
            else
            {
                LastChatId = 0;
            }

            if (m_SetConnectCallback != null)
            {
                m_SetConnectCallback(true);
            }
            SetParam();

            // The list is rebuilt on the next frame with the new group's messages, because this
            // popup's list already exists.
            StartCoroutine(RecreateList());

            if (_initScrollPos >= 0)
            {
                m_CorInitScroll = StartCoroutine(PosScroll(_initScrollPos));
            }
        }

        SetUpdate(true, m_ulCurrentChatGroupId);
    }

    #region ControlData
    private bool m_isStampList;
    private bool m_isStampAnimation;

    private Coroutine m_CorInitScroll;

    private Action<ulong, BaseChatMenu.ChatIdData> m_AddChatIdDataKeyList;
    private Action<ulong> m_RemoveChatIdDataKeyList;

    private Action<ulong> m_SwitchChatMenuCallback;
    private Action<ulong, bool> m_ChatGroupLeaveCallback;
    private Action<ulong, string> m_ChatGroupNameChangeCallback;
    private Action<string, bool, Action<NetworkAPI_Base>, Action<NetworkAPI_Base>> m_SendMessageCallback;
    private Action<int> m_SendStampCallback;
    private Action<bool> m_SetConnectCallback;
    private Func<bool> m_IsOtherNewChatCallback;
    private Func<bool> m_IsReservedAddChatDataCallback;
    private Action m_GroupListUpdateAfterCallback;
    private Action<BasePopupView, BasePopupView> m_ChangeChatCallback;
    private Action<ulong, ulong> m_ChatBlockMemberCallback;

    //スクロールポジションを戻す（遅延させる）
    private IEnumerator PosScroll( float _pos)
    {
        while (!m_Component.IsEndInitCreateList)
        {
            yield return null;
        }
        m_Component.pointScroll(_pos);
    }

    #endregion

    #region stampList

    /// <summary>
    /// Opens the stamp panel. Each frame moves both roots, shrinks the message list by the same
    /// amount and shifts its scroll position, until the root reaches MOVE_OBJECT_POS_Y. The tap
    /// guard stays active while the panel is open.
    /// </summary>
    private IEnumerator StampShow()
    {
        m_ObjStampTapGuard.gameObject.SetActive(true);
        m_StampListGroup.alpha = 1f;

        float defScrollPosY     = m_ListView.GetRectTransform().anchoredPosition.y;
        float rootDefPosY       = m_StampListRoot.anchoredPosition.y;
        float root2DefPosY      = m_StampListRoot2.anchoredPosition.y;
        // Offset between the two roots. It is kept constant during the animation so the second
        // root moves in step with the first.
        float rootDefSub        = rootDefPosY - root2DefPosY;

        while (MOVE_OBJECT_POS_Y > m_StampListRoot.anchoredPosition.y)
        {
            yield return null;

            // The step grows as the panel rises. From y = 0 with a frame time of 0.016, the step
            // is 294 * 10 * 0.016 = 47.04. The next frame adds (47.04 + 294) * 0.16, about 54.6.
            float pos = m_StampListRoot.anchoredPosition.y + (m_StampListRoot.anchoredPosition.y + MOVE_OBJECT_POS_Y) * ACCELE_RATE * TimeManager.deltaTime;
            m_StampListRoot.SetAnchoredPositionY(pos);
            m_StampListRoot2.SetAnchoredPositionY(pos - rootDefSub);
            m_ListRootRect.SetHeight(LIST_LAYOUT_HEIGHT - pos);
            m_Component.pointScroll(defScrollPosY + (pos - rootDefPosY), false);
        }

        // Snaps to the exact end values, because the last step usually overshoots 294. The list
        // height ends at 640 - 294 = 346.
        m_StampListRoot.SetAnchoredPositionY(MOVE_OBJECT_POS_Y);
        m_StampListRoot2.SetAnchoredPositionY(MOVE_OBJECT_POS_Y - rootDefSub);
        m_ListRootRect.SetHeight(346f);
        m_Component.pointScroll(defScrollPosY + MOVE_OBJECT_POS_Y, true);

        // Clears m_isStampAnimation so the panel can be toggled again.
        OnStampShowAnimationCallback();
    }

    /// <summary>
    /// Closes the stamp panel. It moves down at a fixed 2940 units per second until y reaches 0,
    /// and fades the panel as it goes.
    /// </summary>
    private IEnumerator StampClose()
    {
        m_ObjStampTapGuard.gameObject.SetActive(false);

        float defScrollPosY = m_ListView.GetRectTransform().anchoredPosition.y;
        float rootDefPosY   = m_StampListRoot.anchoredPosition.y;
        float root2DefPosY  = m_StampListRoot2.anchoredPosition.y;
        float rootDefSub    = rootDefPosY - root2DefPosY;

        while (0f < m_StampListRoot.anchoredPosition.y)
        {
            yield return null;

            // At a frame time of 0.016 this is 47.04 per frame, so a panel at 294 closes in about
            // seven frames.
            float pos = m_StampListRoot.anchoredPosition.y - 2940f * TimeManager.deltaTime;
            m_StampListRoot.SetAnchoredPositionY(pos);
            m_StampListRoot2.SetAnchoredPositionY(pos - rootDefSub);
            m_ListRootRect.SetHeight(LIST_LAYOUT_HEIGHT - pos);
            m_Component.pointScroll(defScrollPosY - (rootDefPosY - pos), false);

            // Simplifies to y / 294. The panel is fully opaque at the top and transparent at 0.
            m_StampListGroup.alpha = 1f - (MOVE_OBJECT_POS_Y - m_StampListRoot.anchoredPosition.y) / MOVE_OBJECT_POS_Y;
        }

        // Snaps to the closed layout, because the last step usually goes below 0.
        m_StampListRoot.SetAnchoredPositionY(0f);
        m_StampListRoot2.SetAnchoredPositionY(-rootDefSub);
        m_ListRootRect.SetHeight(LIST_LAYOUT_HEIGHT);
        m_Component.pointScroll(defScrollPosY - MOVE_OBJECT_POS_Y, true);

        m_StampListGroup.alpha = 0f;

        OnStampCloseAnimationCallback();
    }

    /// <summary>
    /// Fills the stamp list and keeps it hidden with alpha 0 until StampShow runs. Horizontal
    /// dragging is turned off, so paging uses the next and return buttons.
    /// </summary>
    private void ActiveCreateStampList(SingleItem _stamp_list)
    {
        m_StampListComponent.Initialize(_stamp_list);
        m_StampScrollRect.horizontal = false;
        m_StampListGroup.alpha = 0f;
    }
    #endregion

    //表示パラメーターをセット（グループ、フレンド）
    public void SetParam()
    {
        // The general chat title shows only the group name. Other groups present in the dictionary
        // use a format that includes the member count. Id 0, or an unknown id, shows the no-title
        // text.
        if (m_ulCurrentChatGroupId == User.GENERAL_CHAT_ID)
        {
            m_Title.text = m_ChatDataDic[m_ulCurrentChatGroupId].ChatGroup.name;
        }
        else if (m_ulCurrentChatGroupId != 0 && m_ChatDataDic.ContainsKey(m_ulCurrentChatGroupId))
        {
            m_Title.text = string.Format(TextGetter.Get("Chat_Group_List_Item_Name"), m_ChatDataDic[m_ulCurrentChatGroupId].ChatGroup.name,m_ChatDataDic[m_ulCurrentChatGroupId].ChatGroup.memberCount);
        }
        else
        {
            m_Title.text = TextGetter.Get("Chat_Title_None");
        }
    }

    /// <summary>
    /// Adds waiting messages to the visible list. It does nothing until the list has been built, so
    /// Update retries it on later frames.
    /// </summary>
    private void ShowMessagesInReserve()
    {
        Debug.Log("m_Component.IsEndInitCreateList : " + m_Component.IsEndInitCreateList);
        if (!m_Component.IsEndInitCreateList)
        {
            return;
        }
        // Scrolls to the newest message only when the view is already at the bottom or the list is
        // empty. A user reading older messages keeps their position.
        bool isNeedScrollResetCurrent = m_ScrollRect.verticalNormalizedPosition < 0.00001f || m_Component.GetListItemCount() <= 0;

        // メッセージを受け取り終わったら呼ばれる
        m_Component.UpdateList(isNeedScrollResetCurrent);
        // Recording the id stops Update from redrawing again until another message arrives.
        LastChatId = m_Component.GetLastChatId();
    }

    //	グループ切り替え
    private void SwitchChatGroup(ulong _chatGroupId)
    {
        if (m_SwitchChatMenuCallback != null)
        {
            m_SwitchChatMenuCallback(_chatGroupId);
        }
        else
        {
            return;
        }
        FindItems(_chatGroupId);
    }

    //グループ情報を取得する
    private void FindItems(ulong _chatGroupId)
    {
        if (_chatGroupId < User.GENERAL_CHAT_ID ||
            !m_ChatDataDic.Keys.Contains(_chatGroupId))
        {
            return;
        }

        m_ulCurrentChatGroupId = _chatGroupId;
    }

    /// <summary>
    /// Waits one frame before building the list. OnPostShow starts this after re-enabling the
    /// scroll rect.
    /// </summary>
    private IEnumerator CreateList()
    {
        yield return null;

        m_Component.Initialize(m_ChatDataDic[m_ulCurrentChatGroupId].ChatDataList, OnGetBattleLogCallback, OnCooperationTapCallback, OnSettingTapCallback);
    }
    private IEnumerator RecreateList()
    {
        yield return null;

        m_Component.RecreateList(m_ChatDataDic[m_ulCurrentChatGroupId].ChatDataList);
    }

    /// <summary>
    /// Sets the current group and turns polling on or off. The popup is dismissed when the group no
    /// longer exists in the dictionary, but the flag is still set after that.
    /// </summary>
    public void SetUpdate(bool enable,ulong _chatId)
    {
        m_ulCurrentChatGroupId = _chatId;

        if (!m_ChatDataDic.ContainsKey(m_ulCurrentChatGroupId))
        {
            Dismiss();
        }
        m_isUpdate = enable;
    }

    #region Callback関数

    /// <summary>
    /// 対戦記録を戦場から取ってくる＆遷移
    /// </summary>
    /// <param name="_shareUserId">ユーザーID</param>
    /// <param name="_battleId">対戦ID</param>
    private void BattleLogInfoAPI(ulong _shareUserId, ulong _battleId)
    {
        // Blocks input until the battle log popup opens or the request fails. Both callbacks below
        // close the guard.
        MenuManager.OpenTapGuard(0.5f);              //ポップアップを開くまで制御
        NetworkAPI_BattlefrontBattleLogInfo _api = new NetworkAPI_BattlefrontBattleLogInfo();
        _api.Run(_shareUserId, _battleId, OnBattleLogInfoSuccessCallback, OnBattleLogInfoErrorCallback);
    }

    private void TeamEntryAPI(ulong _teamId)
    {
        MenuManager.OpenTapGuard(0f);              //ポップアップを開くまで制御
        NetworkAPI_TeamEntry _api = new NetworkAPI_TeamEntry();
        _api.Run(_teamId, OnSuccessTeamEntryCallback, OnErrorTeamEntryCallback);
    }

    /// <summary>
    /// Opens the battle log popup with the map's battle kind and the current screen. The popup's
    /// transfer action saves the chat scroll position and moves to the battle menu.
    /// </summary>
    private void OnBattleLogInfoSuccessCallback(NetworkAPI_BaseType<BattleLogDataResponse> _baseApi)
    {
        BattleLogData _battlelogdata = _baseApi.Response.BattleLogData;

        BaseMenu _menu = SceneControlManager.currentMenu;
        var _mapData = MasterMap.Get(_battlelogdata.EntryData.MapId.ToString());

        MenuManager.OpenPopup<BattleLogShowPopup>((v) =>
        {
            v.Initialize(_battlelogdata, BattleLogPopup.eMenuType.Other, ()=> {
                float pos = m_ListView.GetRectTransform().anchoredPosition.y;
                // Removes the shift that StampShow added, so the saved position matches the layout
                // with the stamp panel closed.
                if(m_isStampList)
                {
                    pos -= MOVE_OBJECT_POS_Y;
                }
                // Saved under KEY_CHAT_SHOW_POPUP so the chat popup can be reopened at the same
                // scroll position later.
                SceneControlManager.Instance.SetTransferData(KeyConst.KEY_CHAT_SHOW_POPUP, pos);

                // When the scene fades out on its own, the transition starts at once. Otherwise a
                // 0.5 second fade view runs first.
                if (SceneControlManager.isAutoFadeOut)
                {
                    MenuManager.CloseTapGuard();
                    SceneControlManager.Instance.ScreenTransitionFoward((int)eScreenId.BattleMenu, true, true);
                }
                else
                {
                    MenuManager.OpenFadeView(()=> {
                            MenuManager.CloseTapGuard();
                            SceneControlManager.Instance.ScreenTransitionFoward((int)eScreenId.BattleMenu, true, true);
                    }, 0.5f);
                }

            }, (eScreenId)SceneControlManager.currentScreenNo, (eBattleKind)(byte)_mapData.battleKind);
        },
        Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly,
        null, (obj) =>
        {
            MenuManager.CloseTapGuard();
        });
    }

    /// <summary>
    /// Closes the guard and shows the API error alert. Its second action opens the error's
    /// left-button link, but only when the popup data has one.
    /// </summary>
    private void OnBattleLogInfoErrorCallback(NetworkAPI_BaseType<BattleLogDataResponse> _baseApi)
    {
        MenuManager.CloseTapGuard();

        PopupData data = _baseApi.GetPopupData();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<BattleLogDataResponse>(_baseApi, (alert, which) =>
        {
            alert.Dismiss();
        },
            (d) => {
                if (data != null)
                {
                    if(!string.IsNullOrEmpty(data.leftBtnUrl))
                    {
                        SceneControlManager.Instance.ScreenTransitionAppLayer(data.leftBtnUrl);
                    } 
                }
            }
               );
    }

    /// <summary>
    /// 成功：チーム参加申請
    /// </summary>
    private void OnSuccessTeamEntryCallback(NetworkAPI_Base api)
    {
        SceneControlManager.Instance.SetTransferData("KEY_GROUPING_BACKMENU", eScreenId.BattleFrontTopMenu);
        SceneControlManager.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.GuildCompetition));
        SceneControlManager.Instance.SetTransferData("DUNGEON_INFO_POP", true);
        MenuManager.OpenFadeView(() =>
        {
            MenuManager.CloseTapGuard();
            SceneControlManager.Instance.ScreenTransitionFoward((int)eScreenId.GroupingMenu, true, false);
        }, 0.5f, true);
    }

    /// <summary>
    /// 失敗：チーム参加申請
    /// </summary>
    private void OnErrorTeamEntryCallback(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        PopupData data = api.GetPopupData(true);

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, which) =>
        {
            alert.Dismiss();
        },
            (d) => {
                if (data != null)
                {
                    if (!string.IsNullOrEmpty(data.leftBtnUrl))
                    {
                        SceneControlManager.Instance.ScreenTransitionAppLayer(data.leftBtnUrl);
                    }
                }
            }
               );
    }


    /// <summary>
    /// The param is expected to be a chat list item. The user id comes from its chat data and the
    /// battle id from the item itself.
    /// </summary>
    private void OnGetBattleLogCallback(object param)
    {
        var item = param as ChatIconListItem;
        var _data = item.GetChatData;
        BattleLogInfoAPI(_data.UserId, item.BattleId);
    }
    
    /// <summary>
    /// Sends a team entry request for the team named in the item's cooperation request.
    /// </summary>
    private void OnCooperationTapCallback(object param)
    {
        var item = param as ChatIconListItem;
        var _data = item.ChatRequestCooperation;
        TeamEntryAPI(_data.TeamId);
    }
    #endregion

    #region Chat Setting
    [Header("----- Chat Setting -----------------")]
    [SerializeField] private RectTransform m_objSetting;
    [SerializeField] private RectTransform m_objSettingRoot;
    [SerializeField] private RectTransform m_objSettingBtnRoot;
    [SerializeField] private RectTransform m_objSettingBg;

    /// <summary>
    /// Message whose setting panel is open. The block and report handlers read it.
    /// </summary>
    private ChatIconListItem m_SelectChatGroupListItem;
    /// <summary>
    /// Busy flag for the setting panel tweens. Open and close requests are ignored while it is set,
    /// and the iTween completion handlers clear it.
    /// </summary>
    private bool m_isAnimating;

    private const float CONST_UP_SETTING_LIST_POS_Y = 0f;
    /// <summary>
    /// Button root y used when the panel opens below the message. Panels opening above use
    /// CONST_UP_SETTING_LIST_POS_Y.
    /// </summary>
    private const float CONST_DOWN_SETTING_LIST_POS_Y = -211f;

    //自作メインアイコン押下時のイベント
    private void OnSettingTapCallback(object param)
    {
        var item = param as ChatIconListItem; 
        OpenSettingView(item);
    }

    private void OnSettingShowCallback()
    { 
        m_isAnimating = false;
    }

    
    //設定領域を開く
    private void OpenSettingView(ChatIconListItem item)
    {
        Debug.Log("called OpenSettingView : " + item.GetRectTransform().GetWorldPosX() + " " + item.GetChatSettingButtonWorldY());
        if (m_isAnimating)
        {
            return;
        }
        m_isAnimating = true;

        m_objSetting.gameObject.SetActive(true);
        m_objSettingRoot.SetWorldPosX(item.GetChatSettingButtonWorldX());
        m_objSettingRoot.SetWorldPosY(item.GetChatSettingButtonWorldY());
        m_objSettingRoot.SetScale(0.01f);

        // When the scroll rect's world y is above the button, the panel is flipped and shifted 12
        // up. Otherwise it is shifted 10 down. Both cases shift it 5 to the right.
        bool _isUnder = m_ScrollRect.transform.GetWorldPosY() > item.GetChatSettingButtonWorldY();

        Debug.Log("_isUnder : " + _isUnder);
        if (_isUnder)
        {
            m_objSettingRoot.AddPosY(12f);
            m_objSettingRoot.AddPosX(5f);
        }
        else
        {
            m_objSettingRoot.AddPosY(-10f);
            m_objSettingRoot.AddPosX(5f);
        }
        m_objSettingBg.SetRotX(_isUnder ? 180f : 0f);
        m_objSettingBtnRoot.SetPosY(_isUnder ? CONST_UP_SETTING_LIST_POS_Y : CONST_DOWN_SETTING_LIST_POS_Y);

        var _properties = new Hashtable();
        _properties.Add("x", 1);
        _properties.Add("y", 1);
        _properties.Add("time", 0.2f);
        _properties.Add("isLocal", true);
        // iTween calls the completion method by name on the target object, so renaming
        // OnSettingShowCallback would leave m_isAnimating stuck at true.
        _properties.Add("oncomplete", "OnSettingShowCallback");
        _properties.Add("oncompletetarget", this.gameObject);
        _properties.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.ScaleTo(m_objSettingRoot.gameObject, _properties);

        m_SelectChatGroupListItem = item;
    }

    //	設定ポップアップを閉じる
    public void OnCloseSetting()
    {
        CloseSettingView();
    }

    //設定領域を閉じる
    private void CloseSettingView(float _speed = 0.2f)
    {
        if (m_isAnimating)
        {
            return;
        }
        m_isAnimating = true;
        m_objSettingRoot.SetScale(1f);
        var _properties = new Hashtable();
        _properties.Add("x", 0.01f);
        _properties.Add("y", 0.01f);
        _properties.Add("time", _speed);
        _properties.Add("isLocal", true);
        _properties.Add("oncomplete", "OnSettingCloseCallback");
        _properties.Add("oncompletetarget", this.gameObject);
        _properties.Add("easetype", iTween.EaseType.easeInCubic);
        iTween.ScaleTo(m_objSettingRoot.gameObject, _properties);
        m_SelectChatGroupListItem = null;
    }

    /// <summary>
    /// Ends a close tween. The no-buttons and the block handlers also call it directly, which hides
    /// the panel without a tween.
    /// </summary>
    private void OnSettingCloseCallback()
    {
        m_isAnimating = false;
        m_objSetting.gameObject.SetActive(false);
    }


    /// <summary>
    /// ブロック押下時
    /// </summary>
    public void OnClickChatBlockButton()
    {
        // Only works while a message's setting panel is open. Without a selection it just logs.
        if (m_SelectChatGroupListItem == null)
        {
            Debug.Log("m_SelectChatGroupListItem is null pointer");
            return;
        }
		string _message = "{0}をブロックしますか？".F(m_SelectChatGroupListItem.GetChatName());
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, _message,
        "はい", (alert, button) =>
        {
            alert.Dismiss();
            MenuManager.OpenTapGuard(0.5f);              //ポップアップを開くまで制御
            NetworkAPI_ChatSetBlockMember _api = new NetworkAPI_ChatSetBlockMember();
            // The block request uses the selected message's user id. The guard opened before it is
            // closed by either callback.
            _api.Run(m_SelectChatGroupListItem.GetUserId(), OnClickChatBlockSuccessCallBack, OnClickChatBlocErrorCallBack);
        }, "いいえ", (alert, button) =>
        {
            alert.Dismiss();
            OnSettingCloseCallback();
        });
    }

    /// <summary>
    /// 通報押下時
    /// </summary>
    public void OnClickChatReportButton()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, "不適切な発言として通報しますか？"
        , "はい", (alert, button) =>
        {
            alert.Dismiss();
            NetworkAPI_ChatSendReport _api = new NetworkAPI_ChatSendReport();
            // No tap guard is opened for the report request, while OnErrorCallback still calls
            // CloseTapGuard.
            _api.Run(m_SelectChatGroupListItem.GetChatId(), OnClickChatReportSuccessCallBack, OnErrorCallback);
        }, "いいえ", (alert, button) =>
        {
            alert.Dismiss();
            OnSettingCloseCallback();
        });
    }

    //ブロック成功
    private void OnClickChatBlockSuccessCallBack(NetworkAPI_BaseType<ChatBlockMemberDataArray> _baseApi)
    {
        MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, "ブロックリストに登録しました"
        , "はい", (alert, button) =>
        {
            alert.Dismiss();
            OnSettingCloseCallback();
            if (m_ChatBlockMemberCallback != null)
            {
                // The caller updates its block data for this group and user. The list is then
                // rebuilt on the next frame, but only when the callback is set.
                m_ChatBlockMemberCallback(m_SelectChatGroupListItem.GetChatGroupId(),m_SelectChatGroupListItem.GetUserId());
                StartCoroutine(RecreateList());
            }
            
        });
    }

    //ブロック失敗
    private void OnClickChatBlocErrorCallBack(NetworkAPI_BaseType<ChatBlockMemberDataArray> _baseApi)
    {
        MenuManager.CloseTapGuard();

        PopupData data = _baseApi.GetPopupData();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<ChatBlockMemberDataArray>(_baseApi, (alert, which) =>
        {
            alert.Dismiss();
            OnSettingCloseCallback();
        },
            (d) => {
                if (data != null)
                {
                    if (!string.IsNullOrEmpty(data.leftBtnUrl))
                    {
                        SceneControlManager.Instance.ScreenTransitionAppLayer(data.leftBtnUrl);
                    }
                }
            }
                );
    }

    //報告成功
    private void OnClickChatReportSuccessCallBack(NetworkAPI_Base _baseApi)
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, "通報を行いました"
        , "はい", (alert, button) =>
        {
            alert.Dismiss();
        });
    }


    //報告失敗
    private void OnErrorCallback(NetworkAPI_Base _baseApi)
    {
        PopupData data = _baseApi.GetPopupData(true);
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(_baseApi, (alert, which) =>
        {
            alert.Dismiss();
        },
            (d) => {
                if (data != null)
                {
                    if (!string.IsNullOrEmpty(data.leftBtnUrl))
                    {
                        SceneControlManager.Instance.ScreenTransitionAppLayer(data.leftBtnUrl);
                    }
                }
            }
               );
    }

    #endregion

    #region Callback Event
    /// <summary> スタンプタップ </summary>
    private void OnClickStamp(StampButton stamp)
    {
        if(m_SendStampCallback != null)
        {
            m_SendStampCallback(stamp.StampNo);
        }
        
        CloseStampList();
    }

    private void OnStampShowAnimationCallback()
    {
        m_isStampList = true;
        m_isStampAnimation = false;
    }

    private void OnStampCloseAnimationCallback()
    {
        m_isStampList = false;
        m_isStampAnimation = false;
    }
        
    /// <summary> キーボードコールバック </summary> 
    private void KeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK &&
            keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
            return;

        OnInputChar(keyboardInfo.text);

        if (keyboardInfo.isSend)
        {
            OnClickSendMessage();
        }
    }

    /// <summary> sendボタンタップ </summary>
    public void OnClickSendMessage()
    {
        // The disabler blocks input until the send finishes. On success the field is cleared. On
        // failure the text stays so it can be resent.
        if(m_SendMessageCallback != null)
        {
            m_InputDisabler.gameObject.SetActive(true);
            m_SendMessageCallback(m_InputField.text, true, (obj) =>
            {
                m_InputDisabler.gameObject.SetActive(false);
                if (m_InputField != null)
                {
                    m_InputField.text = string.Empty;
                }
            }, (obj) =>
            {
                m_InputDisabler.gameObject.SetActive(false);
            });
        }
    }

    /// <summary> メニューボタンタップ </summary>
    public void OnClickChatGroup()
    {
        // Passes this popup and all of its state and callbacks to the group list view. The block
        // callback is not part of that list.
        var view = MenuManager.OpenPopup<ChatGroupListView>((v) =>
          {
              v.Initialize(this,
                 m_ChatDataDic, SortChatIdList, m_ulCurrentChatGroupId, m_isCurrentAbleToConnect,
                 m_AddChatIdDataKeyList, m_RemoveChatIdDataKeyList,
                 m_IsOtherNewChatCallback, m_IsReservedAddChatDataCallback,
                 m_SwitchChatMenuCallback, m_ChatGroupLeaveCallback, m_ChatGroupNameChangeCallback,
                 m_SendMessageCallback, m_SendStampCallback, m_SetConnectCallback, m_GroupListUpdateAfterCallback,
                 m_ChangeChatCallback);

          }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);

        // Called without a null check, so Initialize must be given a change callback.
        m_ChangeChatCallback(this, view);
    }

    /// <summary>
    /// Toggles the stamp panel. It does nothing until the message list is built or while an
    /// animation is running. m_isStampAnimation stays set until the animation's end callback clears
    /// it.
    /// </summary>
    public void OpenStampList()
    {
        if (!m_Component.IsEndInitCreateList || m_isStampAnimation)
        {
            return;
        }
        m_isStampAnimation = true;

        if (m_isStampList)
        {
            StartCoroutine(StampClose());
        }
        else
        {
            StartCoroutine(StampShow());
        }       
    }

    //stampを閉じる
    public void CloseStampList()
    {
        // Setting the flag forces OpenStampList to take the closing branch.
        m_isStampList = true;
        OpenStampList();
    }

    public void OnClickStampNextItem()
	{
		m_StampScrollRect.NextScroll();
	}

    public void OnClickStampReturnItem()
	{		
		m_StampScrollRect.ReturnScroll();
	}

    //リストビューの閉じる処理に引っ掛ける
	public override void OnClickClose()
	{
        //スタンプが立ち上がっているなら
        if (m_isStampList || m_isStampAnimation)
        {
            CloseStampList();
        }
        else
        {
            base.OnClickClose();
        }
	}

    /// <summary>文字入力時</summary>
    public void OnInputChar( string text )
    {
        // The text is filtered through GetRemoveEnvironmentChar before it is placed in the field.
        m_InputField.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
    }

    public override void OnPreShow()
    {
        // Scrolling stays off while the popup is appearing. OnPostShow turns it back on.
        this.m_ScrollRect.enabled = false;
    }


    //リストビューの表示した後
    public override void OnPostShow()
    {
        this.m_ScrollRect.enabled = true;

        //Listの生成
        StartCoroutine(CreateList());

        // スタンプ生成
        string[] keyArray = MasterChatStamp.ToArrayKey();
        // One stamp entry per key in the stamp master, each wired to OnClickStamp.
        SingleItem list = new SingleItem();
        for (int i = 0; i < keyArray.Length; i++)
        {
            list.Add(new StampButton.StampData(TorokkoUtil.GetStampNoBySpriteName(keyArray[i]), keyArray[i], MasterChatStamp.GetAtlasName(), OnClickStamp));
        }
        ActiveCreateStampList(list);
        // 0 is the bottom of the scroll rect, so the view opens at the newest messages.
        m_ScrollRect.verticalNormalizedPosition = 0f;
    }

    //リストビューを閉じる前
    public override void OnPreClose()
    {
        // Stops a pending PosScroll so it does not scroll the list after the popup has started
        // closing.
        if(m_CorInitScroll != null)
        {
            StopCoroutine(m_CorInitScroll);
        }
    }

    //リストビューを閉じた後
    public override void OnPostClose()
    {

    }

    //ネイティブキーボード
    public void Keyboard()
    {
        // Opens the native keyboard with the current text and a limit of CONST_MAX_CHAT_LENGTH
        // characters. The result comes back through KeyboardCallback.
        InputManager.StartOpenKeyboard(m_InputField.text, InputManager.eKeyboardType.Default, KeyboardCallback, false, CONST_MAX_CHAT_LENGTH, TextGetter.Get("Keyboard_Send_Message_Send"));
    }

    #endregion
}
