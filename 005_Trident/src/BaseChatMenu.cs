/*
 * Runs a Unity chat menu that keeps per-group chat state and polls the server for new messages.
 * The group list arrives from the API, or from a stored earlier result, and goes through
 * ChatGroupListUpdate. That method builds one ChatIdData per group id, sorts the ids and picks the
 * current group. Each frame, once connecting is allowed, OnUpdate sends a reserved outgoing
 * message or, failing that, a due fetch; both share the m_IsConnecting flag. Fetched and pushed
 * messages wait in a per-group reserve keyed by chat id, and Update merges them into each group's
 * ChatId-ordered ChatDataList. Subclasses draw the chat through hooks such as SetParam and
 * ShowMessagesInReserve.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ASClientOperations;
using ASBattleMasterData;
using UnityEngine.UI;

public class BaseChatMenu : MonoBehaviour
{
    /// <summary>
    /// The group list is sorted by subtracting kinds, so these numeric values set the display
    /// order: All first, then Guild, Team, GuildBossTeam, and Normal last.
    /// </summary>
    public enum eChatKind
    {
        All = 0,
        Guild = 1,
        Team = 2,
        GuildBossTeam = 3,

        Normal = 10,
    }

    /// <summary>
    /// When true, OnEnable registers a push receiver with the native communication manager and
    /// DestroyMenu clears it again.
    /// </summary>
    [SerializeField]
    private bool m_isPushSetting = true;
    /// <summary>
    /// Caps how many reserved messages each group keeps after a merge in OnUpdate, dropping the
    /// lowest ChatIds first; ChatDataList itself is not trimmed by this value.
    /// </summary>
    [SerializeField]
    protected int m_MaxMessageCount = 100;
    /// <summary>
    /// Seconds between automatic fetch requests. Startup sets the elapsed time to this value so the
    /// first poll is due at once.
    /// </summary>
    [SerializeField]
    private float m_IntervalGetChat = 2.0f;

    /// <summary>
    /// Holds one group's state: the server group data, the fetch cursor, the ids already turned
    /// into list items, the items themselves, and the ChatData list kept in ascending ChatId order.
    /// </summary>
    public class ChatIdData
    {
        /// <summary>
        /// IsNewChat starts from the server's isBatch flag, except that group id 0 never reports
        /// new chat.
        /// </summary>
        public ChatIdData( ChatGroupData _data )
        {
            AddedMessageSet = new HashSet<ulong>();
            ItemList = new List<ChatListItem>();
            ChatDataList = new List<ChatData>();
            Id = _data.chatGroupId;
            ChatGroup = _data;
            LastChatID = _data.lastChatId;
            IsNewChat = _data.isBatch;
            if(_data.chatGroupId == 0)
            {
                IsNewChat = false;
            }
         }

        public ChatGroupData ChatGroup
        {
            get;
            private set;
        }
        //最後に読み込んだChatID
        public ulong LastChatID
        {
            get;
            set;
        }
        //追加済みのChatIDリスト
        public HashSet<ulong> AddedMessageSet
        {
            get;
            private set;
        }
        //GroupID
        public ulong Id
        {
            get;
            private set;
        }

        public List<ChatListItem> ItemList
        {
            get;
            private set;
        }

        public List<ChatData> ChatDataList
        {
            get;
            private set;
        }

        /// <summary>
        /// Casting the ulong Id to int keeps only its low 32 bits in an unchecked context, so Id
        /// 4294967297 yields Key 1.
        /// </summary>
        public int Key
        {
            get { return (int)Id; }
        }

        /// <summary>
        /// 現在ChatItem化が終了したか
        /// </summary>
        public bool IsNewChat
        {
            get;
            set;
        }

        /// <summary>
        /// Renames by mutating the shared ChatGroupData in place; the chat view reaches this
        /// through a lambda passed in OpenChatView.
        /// </summary>
        public void ChatGroupNameChange( string _name )
        {
            ChatGroup.GroupNameChange( _name );
        }

        /// <summary>
        /// Called when a refreshed group list contains an existing group. It replaces the group
        /// data and resets the cursor and IsNewChat by the same zero-id rule as the constructor,
        /// while the items and ChatDataList are kept.
        /// </summary>
        public void UpdateChatGroupData(ChatGroupData _data)
        {
            ChatGroup = _data;
            LastChatID = _data.lastChatId;
            IsNewChat = _data.isBatch;
            if (_data.chatGroupId == 0)
            {
                IsNewChat = false;
            }
        }
    }

    //=================================================================================

    /// <summary>
    /// ConstValue
    /// </summary>
    private const int CONST_MAX_CHAT_LENGTH = 128;

    /// <summary>
    /// Sets which group kind the next group-list update switches to. The kind-based SwitchKind
    /// paths reset it to All after use.
    /// </summary>
    [SerializeField]
    private eChatKind m_eFindChatKind;

    [SerializeField]
    //ChatStampList
    private GameObject m_StampListRoot = null;
    [SerializeField]
    //ChatStampList
    private ChatStampListComponent m_StampListComponent = null;
    [SerializeField]
    //StampList Alpha
    protected CanvasGroup m_StampListGroup = null;
    /// <summary>
    /// CreateStampList disables horizontal dragging on this rect, so paging goes only through
    /// NextScroll and ReturnScroll.
    /// </summary>
    [SerializeField]
    private FixedScrollRect m_StampScrollRect = null;

    //チャットアイテムキャッシュ
    protected Queue<ChatListItem> m_ChatItemCache = new Queue<ChatListItem>();

    [SerializeField]
    private InputField m_InputField = null;
    /// <summary>
    /// Shown while a typed message is reserved and being sent, to block input; both send callbacks
    /// hide it again.
    /// </summary>
    [SerializeField]
    private Image m_InputDisabler = null;
    //送信API
    private NetworkAPI_ChatSend m_ChatSendAPI = new NetworkAPI_ChatSend();    // SendAPI
    //取得API
    private NetworkAPI_NewChatGet m_ChatGetAPI = new NetworkAPI_NewChatGet();

    /// <summary>
    /// OnAwake activates this button when it is assigned.
    /// </summary>
    [SerializeField]
    private GameObject m_objNativeKeyboardBtn = null;

    //送信する文章
    protected string m_ReservedSendingMessage = null;
    //送信で文字を表示するか(たまに絵文字が混ざるから。。
    private bool     m_MessageIsText = false;

    //通信フラグ
    protected bool m_IsConnecting = false;
    //送信通信フラグ
    protected bool m_IsSendConnecting = false;
    //リクエストフラグ
    protected bool m_IsRequestedGetChat = false;
    //前回の取得からの経過時間
    private float  m_ElapsedTimeSinceLastGet;

    /// <summary>
    /// These views are recorded by OpenChatView and OnChangeChatView and closed together by
    /// DissmissPopup.
    /// </summary>
    protected ChatView              m_ChatView = null;
    protected ChatGroupListView     m_ChatGroupView = null;
    protected ChatMemberView        m_ChatMemberView = null;
    protected UserDetailView        m_UserDetailView = null;

    /// <summary>
    /// 実際に今使っているPhotonのCHINIC
    /// </summary>
    private ulong m_ulCurrentChatId = 0;
    //直近のチャットIDを取得
    public ulong LastChatId
    {
        // Returns the group's cursor only when the current group exists and has at least one
        // ChatData. Otherwise it returns 0, so fetching an empty group starts from the beginning.
        get
        {
            if( m_ChatIdDataDict.ContainsKey( CurrentChatId ) && 0 < m_ChatIdDataDict[ CurrentChatId ].ChatDataList.Count )
            {
                return m_ChatIdDataDict[ CurrentChatId ].LastChatID;
            }
            return 0;
        }
        // The setter indexes the dictionary directly, so it throws KeyNotFoundException when the
        // current group has no entry.
        protected set
        {
            m_ChatIdDataDict[ CurrentChatId ].LastChatID = value;
        }
    }

    //Delegate←非同期用
    public Action OnGetChat { get; set; }
    public Action<ulong, List<ChatData>> OnSuccessGetChatAPI { get; set; }
    public Action<NetworkAPI_BaseType<ChatDataArray>> OnFailedGetChatAPI { get; set; }
    public Action<string> OnSendMessage { get; set; }
    public Action<NetworkAPI_Base> OnSendSuccess { get; set; }
    public Action<NetworkAPI_Base> OnSendFailed { get; set; }
    /// <summary>
    /// Raised for pushed data before AddMessage reserves that data.
    /// </summary>
    public Action<ChatData> OnRecieveChatDataByPush { get; set; }

    //接続可能か？
    public bool IsAbleToConnect { get; set; }

    #region ShortCutFunction

    /// <summary>
    /// These shortcuts index the dictionary with CurrentChatId and throw when the current group is
    /// absent, which is why SwitchKind and ChatGroupListUpdate check ContainsKey before using them.
    /// </summary>
    public List<ChatListItem> ChatListItems
    {
        get
        {
            return m_ChatIdDataDict[CurrentChatId].ItemList;
        }
    }

    public List<ChatData> ChatDataList
    {
        get
        {
            return m_ChatIdDataDict[CurrentChatId].ChatDataList;
        }
    }

    ///// <summary>
    ///// DataDictab.AddedMessageSet
    ///// </summary>
    public HashSet<ulong> MessageSet
    {
        get
        {
            return m_ChatIdDataDict[CurrentChatId].AddedMessageSet;
        }
    }

    /// <summary>
    /// Holds the fallback group to return to when the current group is cleared. It is maintained
    /// only by the CurrentChatId setter.
    /// </summary>
    private ulong m_ulPreLastChatGroupId = 0;

    #endregion

    /// <summary>
    /// 実際に今使っているPhotonのCHINIC
    /// </summary>
    protected ulong CurrentChatId
    {
        get
        {
            return m_ulCurrentChatId;
        }
        // Before overwriting, the setter records the outgoing id as the fallback, but only when it
        // is a known group whose kind is neither Team nor GuildBossTeam. Leaving id 0 sets the
        // fallback to 0. Example: moving from guild group 5 to team group 9 sets the fallback to
        // 5, and moving from 9 to 0 keeps it at 5 because 9 is Team.
        private set
        {
            if (m_ulCurrentChatId == 0)
            {
                m_ulPreLastChatGroupId = m_ulCurrentChatId;
            }
            else
            {
                if (m_ChatIdDataDict.ContainsKey(m_ulCurrentChatId) && m_ChatIdDataDict[m_ulCurrentChatId].ChatGroup.kind != eChatKind.Team && m_ChatIdDataDict[m_ulCurrentChatId].ChatGroup.kind != eChatKind.GuildBossTeam )
                {
                    m_ulPreLastChatGroupId = m_ulCurrentChatId;
                }
            }

            m_ulCurrentChatId = value;
        }
    }
    /// <summary>
    /// Gives outside code read-only access to the current group id.
    /// </summary>
    public ulong CurrentChatGroupId
    {
        get
        {
            return CurrentChatId;
        }
    }

    //チャットIDごとのリスト
    protected Dictionary<ulong, ChatIdData> m_ChatIdDataDict = new Dictionary<ulong, ChatIdData>();

    //ChatGroupList
    protected List<ulong> SortChatIdList = new List<ulong>();

    /// <summary>
    /// Mirrors the dictionary's keys in insertion order and is kept in step by AddChatIdDataKeyList
    /// and RemoveChatIdDataKeyList. It is used wherever groups are walked by index.
    /// </summary>
    protected List<ulong> m_ChatIdDataKeyList = new List<ulong>();

    //チャットデータ追加リスト
    protected Dictionary<ulong, Dictionary<ulong, ChatData>> m_ReservedAddChatDataList = new Dictionary<ulong, Dictionary<ulong, ChatData>>();

    //表示してる群のチャットデータ
    protected Dictionary<ulong, ChatData> ReservedAddNowChatDataList
    {
        // Throws when the current group has no reserve entry yet; IsReservedAddChatData checks for
        // that first.
        get
        {
            return m_ReservedAddChatDataList[CurrentChatId];
        }
    }

    //StartのInit Check
    protected bool IsStartInit = true;


    /// <summary>
    /// OnAwake runs before SetStartInitFlg. A subclass can override SetStartInitFlg to clear
    /// IsStartInit, so Start skips Startup and the subclass calls it later.
    /// </summary>
    private void Awake()
    {
        OnAwake();
        SetStartInitFlg();
    }

    protected virtual void OnAwake()
    {
        if (m_objNativeKeyboardBtn != null)
        {
            m_objNativeKeyboardBtn.SetActive(true);
        }
    }

    private void Start()
    {
        if (IsStartInit)
        {
            Startup();
        }
    }

    /// <summary>
    /// Polling waits until the group-list coroutine finishes and StartConnected sets
    /// IsAbleToConnect; the primed timer then makes the first fetch due immediately.
    /// </summary>
    protected void Startup()
    {
        StartCoroutine(ChatGroupListApiWait());	// チャットグループ一覧
        m_ElapsedTimeSinceLastGet = m_IntervalGetChat;
        IsStartInit = true;
        Init();
    }

    private void Update()
    {
        OnUpdate();
    }

    protected virtual void OnUpdate()
    {
        if (IsAbleToConnect)
        {
            // The timer advances only while connecting is allowed, so no fetch builds up while the
            // menu is blocked.
            m_ElapsedTimeSinceLastGet += TimeManager.deltaTime;
            if (!m_IsConnecting && m_ElapsedTimeSinceLastGet >= m_IntervalGetChat)
            {
                // This only raises a flag; the fetch itself is dispatched below when nothing is in
                // flight.
                RequestGetChat();
            }

            //通信中ではない場合
            if (!m_IsConnecting)
            {
                // A pending send takes priority over a fetch. The message stays set until a send
                // callback clears it, and ReserveSendingMessage refuses new text while it is set,
                // so a message is never dispatched twice.
                if(!string.IsNullOrEmpty(m_ReservedSendingMessage))
                {
                    //メッセージを送信
                    m_IsConnecting = true;
                    m_IsSendConnecting = true;
                    if (OnSendMessage != null)
                    {
                        OnSendMessage(m_ReservedSendingMessage);
                    }
                    m_ChatSendAPI.Run(m_ReservedSendingMessage, m_MessageIsText, CurrentChatId, OnSuccessSendMessage, OnErrorSendMessage);
                }
                else if (m_IsRequestedGetChat)
                {
                    //メッセージを取得
                    m_IsRequestedGetChat = false;
                    m_IsConnecting = true;
                    // The timer is reset at dispatch and again on completion, so the next poll
                    // comes one interval after the reply.
                    m_ElapsedTimeSinceLastGet = 0;
                    if (OnGetChat != null)
                    {
                        OnGetChat();
                    }
                    // The fetch asks only for the current group, using its LastChatId cursor.
                    m_ChatGetAPI.Run(CurrentChatId, LastChatId, OnSuccessGetChat, OnErrorGetChat);
                }
            }

            //すべてのチャット群を取得、処理するものと処理しないもので分ければいいかな
            for (int chatGroupListIndex = 0, chatGroupListCount = SortChatIdList.Count; chatGroupListIndex < chatGroupListCount; chatGroupListIndex++)
            {
                var currentID = SortChatIdList[chatGroupListIndex];
                if (m_ReservedAddChatDataList.ContainsKey(currentID) == false)
                {
                    continue;
                }

                if (0 < m_ReservedAddChatDataList[currentID].Count)
                {
                    var tempChatList = new ChatData[m_ReservedAddChatDataList[currentID].Values.Count];
                    m_ReservedAddChatDataList[currentID].Values.CopyTo(tempChatList, 0);
                    // Merged entries are copied into ChatDataList in ChatId order with duplicates
                    // skipped; they stay in the reserve afterwards and are only trimmed by count.
                    for (int index = 0; index < tempChatList.Length; index++)
                    {
                        AddListChatData(m_ChatIdDataDict[currentID].ChatDataList, tempChatList[index]);
                    }

                    //余分にもっていると 古いものから消していく
                    if (m_ReservedAddChatDataList[currentID].Count > m_MaxMessageCount)
                    {
                        var tempRemoveList = m_ReservedAddChatDataList[currentID].Values.OrderByDescending(c => c.ChatId).Skip(m_MaxMessageCount).ToArray();

                        for (int index = 0; index < tempRemoveList.Length; index++)
                        {
                            m_ReservedAddChatDataList[currentID].Remove(tempRemoveList[index].ChatId);
                        }
                    }

                    // Only the shown group triggers the display hook; other groups keep their
                    // reserve until they become current.
                    if (CurrentChatId == currentID)
                    {
                        ShowMessagesInReserve();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up one chat id in the All group (id 0) or in the guild group, ignoring entries whose
    /// UserId is 0, and returns null when there is no match. With kind All and no match, the guild
    /// search does not run because kind is not Guild.
    /// </summary>
    public ChatData getBalloonChatDataSelectID(eChatKind kind, ulong select = 0)
    {
        ulong toggleGroup = 0;

        List<ChatData> chatDataList = null;
        List<ChatData> screenChatList = new List<ChatData>();
        if (kind == eChatKind.All )
        {
            //Allの場合は1:1
            if (m_ChatIdDataDict.ContainsKey(0))
            {
                chatDataList = m_ChatIdDataDict[0].ChatDataList;
                for (int i = 0; i < chatDataList.Count; i++)
                {
                    //BANされているとすぐ消えてノイズになるのでスキップ
                    if (chatDataList[i].UserId == 0)
                    {
                        continue;
                    }

                    screenChatList.Add(chatDataList[i]);
                }
                for (int i = 0; i < screenChatList.Count; i++)
                {
                    if (screenChatList[i].ChatId == select)
                    {
                        return screenChatList[i];
                    }
                }
            }
        }

        // If several groups are Guild kind, the last one enumerated wins.
        foreach (ChatIdData data in m_ChatIdDataDict.Values)
        {
            if (data.ChatGroup.kind == eChatKind.Guild)
            {
                toggleGroup = data.Id;
            }
        }
        if (kind == eChatKind.Guild && toggleGroup > 0 && m_ChatIdDataDict.ContainsKey(toggleGroup))
        {
            //lobbyで一番最新のチャット
            chatDataList = m_ChatIdDataDict[toggleGroup].ChatDataList;
            for (int i = 0; i < chatDataList.Count; i++)
            {
                //BANされているとすぐ消えてノイズになるのでスキップ
                if (chatDataList[i].UserId == 0)
                {
                    continue;
                }

                screenChatList.Add(chatDataList[i]);
            }
            for (int i = 0; i < screenChatList.Count; i++)
            {
                if (screenChatList[i].ChatId == select)
                {
                    return screenChatList[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// ChatDataList is ascending by ChatId, so index 0 returns the newest visible message and index
    /// 1 the one before it; any other index, or too few entries, gives null. Example: ids 3, 7 and
    /// 9 with 7 having UserId 0 leave [3, 9], so index 0 returns 9 and index 1 returns 3.
    /// </summary>
    public ChatData getBallonChatData( eChatKind kind, uint index = 0 )
    {
        ulong toggleGroup = 0;

        List<ChatData> chatDataList = null;
        List<ChatData> screenChatList = new List<ChatData>();
        if (kind == eChatKind.All)
        {
            //Allの場合は1:1
            if (m_ChatIdDataDict.ContainsKey(0))
            {
                chatDataList = m_ChatIdDataDict[0].ChatDataList;
                for (int i = 0; i < chatDataList.Count; i++)
                {
                    //BANされているとすぐ消えてノイズになるのでスキップ
                    if (chatDataList[i].UserId == 0)
                    {
                        continue;
                    }

                    screenChatList.Add(chatDataList[i]);
                }
                if (index == 0 && screenChatList.Count >= 1)
                {
                    return screenChatList[screenChatList.Count - 1];
                }
                else if (index == 1 && screenChatList.Count >= 2)
                {
                    return screenChatList[screenChatList.Count - 2];
                }
            }
        }

        foreach (ChatIdData data in m_ChatIdDataDict.Values)
        {
            if (data.ChatGroup.kind == eChatKind.Guild)
            {
                toggleGroup = data.Id;
            }
        }
        if (kind == eChatKind.Guild && toggleGroup > 0 && m_ChatIdDataDict.ContainsKey(toggleGroup))
        {
            //lobbyで一番最新のチャット
            chatDataList = m_ChatIdDataDict[toggleGroup].ChatDataList;
            for (int i = 0; i < chatDataList.Count; i++)
            {
                //BANされているとすぐ消えてノイズになるのでスキップ
                if (chatDataList[i].UserId == 0)
                {
                    continue;
                }

                screenChatList.Add(chatDataList[i]);
            }
            if (index == 0 && screenChatList.Count >= 1)
            {
                return screenChatList[screenChatList.Count - 1];
            }
            else if (index == 1 && screenChatList.Count >= 2)
            {
                return screenChatList[screenChatList.Count - 2];
            }
        }

        return null;
    }

    /// <summary>
    /// Performs an ordered insert by linear search for the first ChatId not below the new one.
    /// Example with [2, 5, 9]: inserting 7 finds index 2 and gives [2, 5, 7, 9]; inserting 5 hits
    /// an equal id and is skipped; inserting 12 finds nothing and is appended.
    /// </summary>
    private void AddListChatData(List<ChatData> destList, ChatData chatData)
    {
        var index = destList.FindIndex(c => c.ChatId >= chatData.ChatId);
        if (0 <= index && chatData.ChatId == destList[index].ChatId)
        {
            return;
        }

        if (index < 0)
        {
            destList.Add(chatData);
        }
        else
        {
            destList.Insert(index, chatData);
        }
    }


    /// <summary>
    /// Push registration repeats on each enable, while DestroyMenu clears it only when the object
    /// is destroyed.
    /// </summary>
    private void OnEnable()
    {
        EnableProcess();
        SetPushMessage();
    }

    /// <summary>
    /// 受け取ったものをチャットの中に打ち込む
    /// </summary>
    protected virtual void SetPushMessage()
    {
        // Pushed messages go through AddMessage like fetched ones, so a message that arrives both
        // ways collapses to one entry by ChatId.
        if (m_isPushSetting)
        {
            SingletonMonoBehaviour<NativeCommunicationManager>.Instance.SetRecieveChatDataDelegate( ( chatData ) => 
            {
                if( OnRecieveChatDataByPush != null )
                {
                    OnRecieveChatDataByPush( chatData );
                }
                AddMessage( chatData );
            } );
        }
    }

    protected virtual void SetStartInitFlg()
    {
        IsStartInit = true;
    }

    protected virtual void EnableProcess()
    {

    }

    private void OnDestroy()
    {
        DestroyMenu();
    }

    protected virtual void DestroyMenu()
    {
        if (m_isPushSetting)
        {
            SingletonMonoBehaviour<NativeCommunicationManager>.Instance.ClearRecieveChatDataDelegate();
        }
    }

    /// <summary>
    /// 入力キーボードのコールバック
    /// </summary>
    /// <param name="text"></param>
    private void KeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        // Only the two closing states apply the text. The text is copied into the input field
        // first, so a send request then reads the final text.
        if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK &&
            keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
        {
            return;
        }

        OnInputChangeChat(keyboardInfo.text);

        if (keyboardInfo.isSend)
        {
            OnClickSendMessageBtn();
        }
    }

    /// <summary>
    /// InputTextEvent
    /// </summary>
    public void OnInputChangeChat(string text)
    {
        m_InputField.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
    }

    /// <summary>
    /// Waits one frame and then until no server request is pending before asking for groups. Any
    /// error restarts the coroutine, so it retries with no limit; success applies the list with
    /// isInit true.
    /// </summary>
    System.Collections.IEnumerator ChatGroupListApiWait()
    {
        yield return null;
        while( 0 < Server.requestNum )
        {
            yield return null;
        }
        OnAPIChatGroupList(( apiResult ) => 
        {
            OnSuccessGroupList( apiResult, true );
        }, ( api ) => 
        {
            StartCoroutine( ChatGroupListApiWait() );
        } );
    }

    /// <summary>
    /// StampのAnimation
    /// </summary>
    /// <returns></returns>
    IEnumerator StampShow()
    {
        m_StampListRoot.SetActive(true);
        m_StampListGroup.alpha = 1f;

        // Slides the panel up by ten panel heights per second until y rises above -1, then snaps
        // it to -1. With a height of 256 and a frame of 0.016 seconds, each step is about 41
        // units.
        while (-1f >= m_StampListComponent.GetRectTransform().anchoredPosition.y)
        {
            yield return null;
            float pos = m_StampListComponent.GetRectTransform().anchoredPosition.y + m_StampListComponent.GetRectTransform().GetHeight() * 10f * TimeManager.deltaTime;
            m_StampListComponent.GetRectTransform().SetAnchoredPositionY(pos);
        }
        m_StampListComponent.GetRectTransform().SetAnchoredPositionY(-1.0f);

        OnStampShowAnimationCallback();
    }

    /// <summary>
    /// StampのAnimationの終わり
    /// </summary>
    /// <returns></returns>
    IEnumerator StampClose()
    {
        // Slides the panel down until y passes below -256, fading alpha by y / -256 so that y =
        // -128 gives alpha 0.5. It then snaps to -256 with alpha 0, and the callback hides the
        // root.
        while (-256f <= m_StampListComponent.GetRectTransform().anchoredPosition.y)
        {
            yield return null;
            float pos = m_StampListComponent.GetRectTransform().anchoredPosition.y - m_StampListComponent.GetRectTransform().GetHeight() * 10f * TimeManager.deltaTime;
            m_StampListComponent.GetRectTransform().SetAnchoredPositionY(pos);
            m_StampListGroup.alpha = 1f - (m_StampListComponent.GetRectTransform().anchoredPosition.y / -256f);
        }
        m_StampListComponent.GetRectTransform().SetAnchoredPositionY(-256);
        m_StampListGroup.alpha = 0f;
        OnStampCloseAnimationCallback();
    }

    #region Init

    /// <summary>
    ///　親クラスなどから初期化用として使用しているもの
    /// </summary>
    protected virtual void Init()
    {
        // Builds one stamp entry per master key, each wired to OnClickStamp, and skips the stamp
        // UI entirely when no list component is assigned.
        if( null != m_StampListComponent )
        {
            string[] SpriteArr = MasterChatStamp.ToArrayKey();
            List<StampButton.StampData> StampList = new List<StampButton.StampData>();
            for ( int i = 0; i < SpriteArr.Length; i++ )
            {
                StampList.Add( new StampButton.StampData( TorokkoUtil.GetStampNoBySpriteName( SpriteArr[ i ] ), SpriteArr[ i ], MasterChatStamp.GetAtlasName(), OnClickStamp ) );
            }
            CreateStampList( StampList );
        }
    }

    #endregion

    #region Keyboard
    /// <summary>
    /// チャットを開く. ChatViewにこのメニューのチャット群とその操作を渡し、開いているViewを覚える
    /// </summary>
    public void OpenChatView()
    {
        ChatView view = null;
        // Passes the popup this menu's dictionary and sorted list as references, plus callbacks
        // that act on this menu. The new-chat lambda is true when any other group has IsNewChat
        // set. On close, m_ChatView is cleared only if it still points at this popup, since
        // OnChangeChatView may have replaced it.
        view = MenuManager.OpenPopup<ChatView>((v) => v.Initialize(CurrentChatId, m_ChatIdDataDict, SortChatIdList, CurrentChatId, IsAbleToConnect,
            AddChatIdDataKeyList, RemoveChatIdDataKeyList,
            () => m_ChatIdDataDict.Values.Any(d => d.Id != CurrentChatId && d.IsNewChat), IsReservedAddChatData, SwitchKind, Clear,
            (id, name) => m_ChatIdDataDict[id].ChatGroupNameChange(name), ReserveSendingMessage,
            SendStamp, (isConnect) => IsAbleToConnect = isConnect, SetParam, OnChangeChatView, ReestGroupChatData),
            Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, (d) => { if (m_ChatView == view) m_ChatView = null; });
        m_ChatView = view;
    }

    //チャットのViewが入れ替わった時
    private void OnChangeChatView(BasePopupView _prev, BasePopupView _next)
    {
        // Records the incoming view by its type; references to earlier views are left as they are.
        if (_next is ChatView) m_ChatView = (ChatView)_next;
        if (_next is ChatGroupListView) m_ChatGroupView = (ChatGroupListView)_next;
        if (_next is ChatMemberView) m_ChatMemberView = (ChatMemberView)_next;
    }

    /// <summary>
    /// Closes every tracked view that is still set.
    /// </summary>
    public void DissmissPopup()
    {
        if (m_ChatView != null)
        {
            m_ChatView.Dismiss();
        }
        if (m_ChatGroupView != null)
        {
            m_ChatGroupView.Dismiss();
        }
        if (m_ChatMemberView != null)
        {
            m_ChatMemberView.Dismiss();
        }
        if (m_UserDetailView != null)
        {
            m_UserDetailView.Dismiss();
        }
    }

    #endregion

    /// <summary>
    /// Leaves the stamp list hidden with alpha 0, so the first StampShow starts from a hidden
    /// state.
    /// </summary>
    private void CreateStampList( List<StampButton.StampData> _stamp_list )
	{
        m_StampListComponent.Initialize( _stamp_list );
        if( null != m_StampListRoot )
        {
            m_StampListRoot.SetActive( false );
        }
        m_StampScrollRect.horizontal = false;
        m_StampListGroup.alpha = 0;
	}

    /// <summary>
    /// ChatGroupListの取得が完了して切り替わる瞬間にコールされる
    /// </summary>
    protected virtual void SetParam()
    {
    }

    /// <summary>
    /// チャットグループの書き換えや追加や削除の処理ができてから呼ばれる
    /// </summary>
    protected virtual void StartConnected()
    {
        // Runs at the end of every group-list update and enables the polling that OnUpdate gates
        // on IsAbleToConnect.
        IsAbleToConnect = true;
    }

    /// <summary>
    /// 表示中の群の追加待ちメッセージを表示する
    /// </summary>
    protected virtual void ShowMessagesInReserve()
    {
    }

    /// <summary>
    /// Text that is empty after removing spaces, or a call made while a message is already pending,
    /// fails at once with a null API in the error callback. Text longer than CONST_MAX_CHAT_LENGTH
    /// characters opens an alert and fails when the dialog closes. Otherwise the text and one-shot
    /// callbacks are stored for OnUpdate to send.
    /// </summary>
    public void ReserveSendingMessage(string message, bool isText, System.Action<NetworkAPI_Base> _successCallback = null, System.Action<NetworkAPI_Base> _errorCallback = null )
    {
        //テキストなしは駄目
        if (string.IsNullOrEmpty(TorokkoUtil.GetRemoveSpace(message)) || !string.IsNullOrEmpty(m_ReservedSendingMessage))
        {
            //テキスト警告
            if(_errorCallback != null)
            {
                _errorCallback(null);
            }
            return;
        }
        // The limit counts UTF-16 code units, so a 129-unit message is rejected even though the
        // keyboard enforces the same maximum.
        if( CONST_MAX_CHAT_LENGTH < message.Length )
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                TextGetter.Get("Chat_Message_Error_Title"),
                TextGetter.Get("Chat_Message_Error_Message_LongLength"),
                TextGetter.Get("Popup_Ok"),
                ( AlertDialog alert, AlertDialog.eButton which ) =>
                {
                    alert.Dismiss();
                },
                ( Dialog d ) => {
                    if (_errorCallback != null)
                    {
                        _errorCallback( null );
                    }
                }
            );
            return;
        }
        m_SendSuccessCallback = _successCallback;
        m_SendFailedCallback = _errorCallback;
        m_ReservedSendingMessage = message;
        m_MessageIsText = isText;
    }

    /// <summary>
    /// Sends the stamp as non-text and passes no callbacks, which also replaces any stored ones
    /// with null.
    /// </summary>
    public void SendStamp(int stampNo)
    {
        string stamp = TorokkoUtil.GetStampString(stampNo);
        ReserveSendingMessage(stamp, false);
    }

    //メッセージを追加する
    public virtual void AddMessage(ChatData chatData)
    {
        // The reserve for a group is created on first use, so pushes for groups not yet listed are
        // still kept.
        if( !m_ReservedAddChatDataList.ContainsKey( chatData.ChatGroupId ) )
        {
            m_ReservedAddChatDataList[chatData.ChatGroupId] = new Dictionary<ulong, ChatData>();
        }

        // Keyed by ChatId, so receiving the same message again overwrites it instead of
        // duplicating it.
        m_ReservedAddChatDataList[chatData.ChatGroupId][chatData.ChatId] = chatData;
    }

    /// <summary>
    /// メッセージを持ってるか
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool ContainsMessage(ulong id)
    {
        // Checks the current group's set of ids that already have list items, not its
        // ChatDataList.
        return MessageSet.Contains(id);
    }

    //Messageを削除する
    public void RemoveMessage(ulong id, bool isDataListDell = true)
    {
        //itemListの更新
        var removeListIndex = ChatListItems.FindIndex(c => c.Id == id);
        // The id must have an item in the current group; otherwise FindIndex returns -1 and the
        // indexer throws. The item is hidden and pooled for reuse, not destroyed.
        var item = ChatListItems[removeListIndex];
        item.gameObject.SetActive(false);

        m_ChatItemCache.Enqueue(item);
        MessageSet.Remove(id);
        ChatListItems.RemoveAt(removeListIndex);

        //ChatDataの更新
        if( isDataListDell )
        {
            var removeDataListIndex = ChatDataList.FindIndex(c => c.ChatId == id);
            ChatDataList.RemoveAt(removeDataListIndex);
        }
    }

    /// <summary>
    /// 指定した種類のチャット群を破棄する
    /// </summary>
    public void Clear( eChatKind kind )
    {
        // Clears only the first group in key order that has the given kind. When none matches and
        // the current id is 0, it moves to the fallback group or stays at 0 and calls SetParam.
        bool IsFind = false;
        List<ulong> keyList = m_ChatIdDataKeyList;
        for ( int i = 0; i < m_ChatIdDataKeyList.Count; i++ )
        {
            if( m_ChatIdDataDict.ContainsKey( keyList[i] ) && kind == m_ChatIdDataDict[ keyList[i] ].ChatGroup.kind )
            {
                Clear( m_ChatIdDataDict[ keyList[i] ].Id, true );
                IsFind = true;
                break;
            }
        }
        if ( !IsFind )
        {
            if( CurrentChatId == 0 )
            {
                if (m_ChatIdDataDict.ContainsKey(m_ulPreLastChatGroupId ))
                {
                    SwitchKind(m_ulPreLastChatGroupId);
                }
                else
                {
                    CurrentChatId = 0;
                    SetParam();
                }
            }
        }
    }

    /// <summary>
    /// GroupのIDのみ
    /// </summary>
    public virtual void ResetGroupChatData(ulong groupid)
    {;
        //戻すは禁止かもしれない
        ChatIdData data = m_ChatIdDataDict[groupid];

        // Pools and hides the items and resets the cursor and added-id set, but keeps ChatDataList
        // and any reserved data, so the next fetch starts from the beginning.
        List<ChatListItem> listItem = data.ItemList;

        for (int i = 0, max = listItem.Count; i < max; ++i)
        {
            ChatListItem item = listItem[i];
            m_ChatItemCache.Enqueue(item);
            item.gameObject.SetActive(false);
        }

        data.LastChatID = 0;
        data.AddedMessageSet.Clear();
        listItem.Clear();
    }

    /// <summary>
    /// 切断処理
    /// </summary>
    /// <param name="groupid"></param>
    /// <param name="targetid"></param>
    protected virtual void ReestGroupChatData(ulong groupid,ulong targetid)
    {
        // Pools every item and resets the cursor, then drops the messages of the target user. The
        // added-id set is rebuilt from the remaining ChatDataList, even though the item list is
        // now empty.
        ChatIdData chatGroup = m_ChatIdDataDict[groupid];
        List<ChatListItem> chatItemList = chatGroup.ItemList;
        for (int index = 0, max = chatItemList.Count; index < max; ++index)
        {
            ChatListItem chatItem = chatItemList[index];
            m_ChatItemCache.Enqueue(chatItem);
            chatItem.gameObject.SetActive(false);
        }

        chatGroup.LastChatID = 0;//これ消さないとアプリを再起動するまでダメ
        chatGroup.AddedMessageSet.Clear();
        chatItemList.Clear();

        // Iterates over an array copy so removing from ChatDataList does not invalidate the
        // enumeration.
        foreach (var data in chatGroup.ChatDataList.ToArray())
        {
            if (data.UserId == targetid)
            {
                chatGroup.ChatDataList.Remove(data);
            }
        }

        foreach (var item in chatGroup.ChatDataList)
        {
            chatGroup.AddedMessageSet.Add(item.ChatId);
        }

    }

    /// <summary>
    /// この群の中身をすべて破棄する
    /// </summary>
    protected virtual void Clear( ulong _id, bool _isNextChatGroup )
    {
        // Empties the group completely and removes it from the dictionary, the key list and the
        // sorted list.
        ChatIdData chatGroup = m_ChatIdDataDict[ _id ];
        List<ChatListItem> chatItemList = chatGroup.ItemList;
        for ( int index = 0, max = chatItemList.Count; index < max; ++index )
        {
            ChatListItem chatItem = chatItemList[ index ];
            m_ChatItemCache.Enqueue( chatItem );
            chatItem.gameObject.SetActive( false );
        }

        chatGroup.LastChatID = 0;//これ消さないとアプリを再起動するまでダメ
        chatGroup.AddedMessageSet.Clear();
        chatItemList.Clear();

        chatGroup.ChatDataList.Clear();
        // Read before RemoveChatIdDataKeyList, which sets the current id to 0 when it removes the
        // current group.
        bool IsOldChatView = ( CurrentChatId == _id );
        RemoveChatIdDataKeyList( _id );
        SortChatIdList.Remove( _id );
        if ( IsOldChatView )
        {
            // The fallback depends on the removed group's kind. Clearing the current Guild group
            // makes the setter store that group itself as the fallback; it is then missing, so the
            // current id becomes 0. Clearing a current Team group leaves the fallback at, for
            // example, guild group 5, so SwitchKind(5) runs.
            if ( _isNextChatGroup )
            {
                if( m_ChatIdDataDict.ContainsKey( m_ulPreLastChatGroupId )  )
                {
                    SwitchKind( m_ulPreLastChatGroupId );
                }
                else
                {
                    CurrentChatId = 0;
                    SetParam();
                }
            }
            else
            {
                CurrentChatId = 0;
                SetParam();
            }
        }
    }


    //行の間にChatDataを入れていく、少し重いが仕方がない
    private void AddListChatData(ChatData chatData)
    {
        // Uses the same ordered, duplicate-skipping insert as the overload above, but targets the
        // current group's ChatDataList.
        var index = ChatDataList.FindIndex(c => c.ChatId >= chatData.ChatId);
        if (0 <= index && chatData.ChatId == ChatDataList[index].ChatId)
        {
            return;
        }

        if (index < 0)
        {
            ChatDataList.Add(chatData);
        }
        else
        {
            ChatDataList.Insert(index, chatData);
        }
    }

    /// <summary>
    /// 指定のチャットIDに切り替え
    /// </summary>
    /// <param name="_chatGroupId">直接のチャットID</param>
    protected virtual void SwitchKind( ulong _chatGroupId )
    {
        //切り替え前のを非表示
        if( m_ChatIdDataDict.ContainsKey(CurrentChatId) )
        {
            // Hides the outgoing group's items before switching.
            List<ChatListItem> listItem = ChatListItems;
            for ( int i = 0, max = listItem.Count; i < max; ++i )
            {
                listItem[i].gameObject.SetActive(false);
            }
        }

        // Id 0 always becomes current, even without a dictionary entry. Any other id that is not
        // listed only triggers SetParam and leaves the current group unchanged.
        if( _chatGroupId == 0 )
        {
        }
        else if ( _chatGroupId <= 0 || !m_ChatIdDataDict.Keys.Contains( _chatGroupId ) )
        {
            SetParam();
            return;
        }

        // The setter records the fallback group before the new id takes effect.
        CurrentChatId = _chatGroupId;
        if( m_ChatIdDataDict.ContainsKey( CurrentChatId ) )
        {
            // Viewing a group clears its new-chat marker.
            m_ChatIdDataDict[CurrentChatId].IsNewChat = false;
        }
        SetParam();
        // Queues a fetch so the newly shown group is refreshed on the next idle frame.
        RequestGetChat();
    }

    /// <summary>
    /// 新規メッセージを追加する
    /// </summary>
    /// <param name="chatDataList"></param>
    public void AddMessageRange(IEnumerable<ChatData> chatDataList)
    {
        // Each message only enters the reserve here; OnUpdate merges it later.
        foreach (var chatData in chatDataList)
        {
            AddMessage(chatData);
        }
    }

    /// <summary>
    /// Dictionary整理
    /// </summary>
    /// <param name="_result"></param>
    public void SetChatGroupList( Dictionary<string, object> _result, eChatKind kind )
    {
        //first.
        List<ChatGroupData> _group_list = new List<ChatGroupData>();

        // Each list element is parsed into ChatGroupData. A missing key yields an empty list, and
        // applying an empty list removes every existing group.
        if( _result.ContainsKey( "chatGroupList" ) )
        {
            List<object> resultList = _result["chatGroupList"] as List<object>;

            for ( int i = 0, max = resultList.Count ; i < max ; ++i )
            {
                _group_list.Add(new ChatGroupData(resultList[i] as Dictionary<string,object>));
            }
        }

        SetChatGroupList( _group_list, kind );
    }

    /// <summary>
    /// ChatGroupを書き換えて、切り替える
    /// </summary>
    /// <param name="chatGroupList"></param>
    public void SetChatGroupList( List<ChatGroupData> chatGroupList, eChatKind kind )
    {
        // The given kind becomes the switch target for this update, which runs with isInit false.
        m_eFindChatKind = kind;
        ChatGroupListUpdate( chatGroupList, false, false );
    }
    
    /// <summary>
    /// With isApi the group list is fetched again and OnSuccessGroupListSwitchKind switches by the
    /// target kind. Otherwise the first group in key order with that kind is chosen, falling back
    /// to id 0, and the target resets to All. The loop bound uses the dictionary count, which
    /// matches the key list because both change together.
    /// </summary>
    public void SwitchKind( eChatKind kind, bool isApi = false )
    {
        m_eFindChatKind = kind;
        if(isApi)
        {
            OnAPIChatGroupList( OnSuccessGroupListSwitchKind, OnErrorGroupList );
        }
        else
        {
            ulong findChatGroupId = 0;

            List<ulong> keyList = m_ChatIdDataKeyList;
            for ( int i = 0; i < m_ChatIdDataDict.Count; i++ )
            {
                if( m_eFindChatKind == m_ChatIdDataDict[keyList[i]].ChatGroup.kind )
                {
                    findChatGroupId = m_ChatIdDataDict[keyList[i]].ChatGroup.chatGroupId;
                    break;
                }
            }
            SwitchKind( findChatGroupId );
            m_eFindChatKind = eChatKind.All;
        }
    }

    /// <summary>
    /// チャットグループ一覧を取得
    /// </summary>
    protected void OnAPIChatGroupList( System.Action<NetworkAPI_Base> _successCallback, System.Action<NetworkAPI_Base> _errorCallback )
    {
        // A transfer value of 1 means the PlayerManager's stored earlier result is handed straight
        // to the success callback instead of calling the network, so success runs synchronously.
        bool isPre = false;
        object obj = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_PRE_CHAT_MEMBER_LIST, true);
        if (obj != null)
        {
            isPre = (int)obj == 1;
        }
        if (isPre)
        {
            _successCallback.Invoke(SingletonMonoBehaviour<PlayerManager>.Instance.PreChatGroupListApiResult);
        }
        else
        {
            //チャンネルのデータ取得
            NetworkAPI_ChatGroupList api = new NetworkAPI_ChatGroupList();
            api.Run(_successCallback, _errorCallback);
        }
    }

    protected bool IsReservedAddChatData()
    {
        if( !m_ReservedAddChatDataList.ContainsKey( CurrentChatId ) )
        {
            return false;
        }
        return ReservedAddNowChatDataList.Count > 0;
    }

    /// <summary>
    /// 取得
    /// </summary>
    public void RequestGetChat()
    {
        // This only sets a flag; OnUpdate dispatches the fetch once nothing is in flight and no
        // send is pending.
        m_IsRequestedGetChat = true;
    }

    #region ChatGroupData
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so callers check ContainsKey first.
    /// </summary>
    protected void AddChatIdDataKeyList( ulong key, ChatIdData data )
    {
        m_ChatIdDataDict.Add( key, data );
        m_ChatIdDataKeyList.Add( key );
    }

    /// <summary>
    /// The current id is cleared before the dictionary entry is removed, so the CurrentChatId
    /// setter can still read the group's kind when choosing a fallback.
    /// </summary>
    protected void RemoveChatIdDataKeyList( ulong key )
    {
        if( CurrentChatId == key )
        {
            List<ChatListItem> listItem = ChatListItems;
            for ( int i = 0, max = listItem.Count; i < max; ++i )
            {
                listItem[i].gameObject.SetActive(false);
            }
            CurrentChatId = 0;
        }
        m_ChatIdDataDict.Remove( key );
        m_ChatIdDataKeyList.Remove( key );
    }
    #endregion

    #region SendMessage
    /// <summary>
    /// These are one-shot callbacks for the reserved message, set by ReserveSendingMessage and
    /// cleared after they are invoked.
    /// </summary>
    protected Action<NetworkAPI_Base> m_SendSuccessCallback = null;   // 送信に成功したとき
    protected Action<NetworkAPI_Base> m_SendFailedCallback = null;    // 送信に失敗したとき
    //送信APIが成功した時
    private void OnSuccessSendMessage( NetworkAPI_Base api )
    {
        // Queues a fetch so the sent message comes back from the server, and clears the flags and
        // pending text so the next send is allowed.
        if ( null != m_SendSuccessCallback )
        {
            m_SendSuccessCallback( api );
            m_SendSuccessCallback = null;
        }
        if ( OnSendSuccess != null )
        {
            OnSendSuccess( api );
        }
        RequestGetChat();
        m_IsSendConnecting = false;
        m_IsConnecting = false;
        m_ReservedSendingMessage = null;
    }

    //送信APIが失敗した時
    protected virtual void OnErrorSendMessage(NetworkAPI_Base api)
    {
        // The flags below are cleared at once, without waiting for the alert, and the pending
        // message is dropped rather than retried.
        if( null != m_SendFailedCallback )
        {
            m_SendFailedCallback( api );
            m_SendFailedCallback = null;
        }
        if ( OnSendFailed != null )
        {
            OnSendFailed( api );
        }
        var popupData = api.GetPopupData( true );
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error"),
            popupData.message,
            popupData.leftBtnName,
            (AlertDialog alert, AlertDialog.eButton which) =>
            {
                alert.Dismiss();
            },
            (Dialog d) => 
            {
                //ここで退場
                if (api.GetResCode() == (int)ResponseData.eApiResponseCode.GuildKickout)
                {
                    Clear(eChatKind.Guild);
                    DissmissPopup();
                }

                if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                }
            });
        m_IsSendConnecting = false;
        m_IsConnecting = false;
        m_ReservedSendingMessage = null;
    }
    #endregion

    #region GetChat
    /// <summary>
    /// Results go into the per-group reserve for OnUpdate to merge. The success event receives the
    /// group id recorded on the fetch API, then the flag is cleared and the timer restarts.
    /// </summary>
    protected virtual void OnSuccessGetChat( NetworkAPI_BaseType<ChatDataArray> api )
    {
        List<ChatData> dataList = api.Response.ChatList;
        List<ChatPopupData> popupList = api.Response.ChatPopupList;
        AddMessageRange(dataList);
        if( OnSuccessGetChatAPI != null )
        {
            OnSuccessGetChatAPI( ((NetworkAPI_NewChatGet)api).mGroupId, dataList );
        }
        m_IsConnecting = false;
        m_ElapsedTimeSinceLastGet = 0f;
	}

    /// <summary>
    /// There is no immediate retry here; the next fetch happens on the normal timer.
    /// </summary>
    private void OnErrorGetChat( NetworkAPI_BaseType<ChatDataArray> api )
    {
        if( OnFailedGetChatAPI != null )
        {
            OnFailedGetChatAPI( api );
        }
        m_ElapsedTimeSinceLastGet = 0f;
        m_IsConnecting = false;
    }
    #endregion

    #region ChatGroup
    /// <summary>
    /// Stores the result for reuse by OnAPIChatGroupList, applies it using the target kind, then
    /// resets the target to All.
    /// </summary>
    private void OnSuccessGroupListSwitchKind(NetworkAPI_Base _baseApi)
    {
        SingletonMonoBehaviour<PlayerManager>.Instance.SetPreChatGroupListApiResult(_baseApi);
        OnSuccessGroupList(_baseApi);
        m_eFindChatKind = eChatKind.All;
    }

    /// <summary>
    /// The argument is used as NetworkAPI_ChatGroupList.
    /// </summary>
    protected void OnSuccessGroupList( NetworkAPI_Base _baseApi, bool isInit = false, bool doNotSwitchChatGroup = false )
    {
        var api = _baseApi as NetworkAPI_ChatGroupList;
        List<ChatGroupData> _group_list = api.GetChatGroupList();
        ChatGroupListUpdate( _group_list, isInit, doNotSwitchChatGroup );
    }

    /// <summary>
    /// Reconciles local groups with a server list by removing groups that are gone, adding new ones
    /// and refreshing existing ones. It rebuilds the sorted id list, optionally picks a current
    /// group, and always ends with SetParam and StartConnected.
    /// </summary>
    private void ChatGroupListUpdate(List<ChatGroupData> _group_list, bool isInit = false, bool doNotSwitchChatGroup = false)
    {
        // Iterates over a copy because RemoveChatIdDataKeyList changes m_ChatIdDataKeyList.
        List<ulong> chatDataKeys = new List<ulong>(m_ChatIdDataKeyList);
        for (int i = 0; i < chatDataKeys.Count; i++)
        {
            // IsFind stays true when the local group is absent from the new list, and those groups
            // are removed.
            bool IsFind = true;
            for (int j = 0; j < _group_list.Count; j++)
            {
                if (chatDataKeys[i] == _group_list[j].chatGroupId)
                {
                    IsFind = false;
                    break;
                }
            }
            if (IsFind)
            {
                ulong keyId = chatDataKeys[i];
                RemoveChatIdDataKeyList(keyId);
            }
        }
        SortChatIdList.Clear();
        if ( 0 < _group_list.Count )
        {
            //まず順序に乗っ取って整列
            _group_list.Sort((a, b) =>
            {
                // Sorts by kind, then by id. Guild id 8 against Team id 3 gives -1, so Guild comes
                // first; ids 4 and 9 of the same kind give -5.
                int result = a.kind - b.kind;
                if (result == 0)
                {
                    return (int)(a.chatGroupId - b.chatGroupId);
                }

                return result;
            });

            // The shown group's items are hidden, since a switch may follow.
            if (m_ChatIdDataDict.ContainsKey(CurrentChatId))
            {
                //リストをすべて非表示
                List<ChatListItem> listItem = ChatListItems;
                for (int i = 0, max = listItem.Count; i < max; ++i)
                {
                    listItem[i].gameObject.SetActive(false);
                }
            }

 
            // New groups get a fresh ChatIdData. Existing ones keep their items and messages, and
            // only their group data and cursor are refreshed.
            for (int i = 0, max = _group_list.Count; i < max; ++i)
            {
                ChatGroupData _data = _group_list[i];
                SortChatIdList.Add(_data.chatGroupId);

                if (m_ChatIdDataDict.ContainsKey(_data.chatGroupId) == false)
                {
                    AddChatIdDataKeyList(_data.chatGroupId, new ChatIdData(_data));
                }
                else
                {
                    m_ChatIdDataDict[_data.chatGroupId].UpdateChatGroupData(_data);
                }
            }
            if (!doNotSwitchChatGroup)
            {
			eChatKind kind = m_eFindChatKind;
			switch ( (int)kind )
			{
				/// <summary> ALLの場合 特殊処理 </summary>
				case (int)eChatKind.All:
				{
                    // On a non-initial update the menu returns to the fallback group or sets the
                    // current id to 0. On the first load it shows the first sorted group only when
                    // nothing is current.
                    if (!isInit)
                    {
                        //消えたものを使っている場合
                        if (m_ChatIdDataDict.ContainsKey(m_ulPreLastChatGroupId))
                        {
                            SwitchKind(m_ulPreLastChatGroupId);
                        }
                        else
                        {
                            CurrentChatId = 0;
                        }
                    }
                    else
                    {
                        if (CurrentChatId == 0)
                        {
                            SwitchKind(_group_list[0].chatGroupId);
                        }
                    }
                    break;
				}

				/// <summary> ALL以外で目当ての群があった場合、その群に切り替え、なかった場合はALLに切り替え </summary>
				default:
				{
					// Switches to the first sorted group of the target kind; when none matches,
					// the current group stays as it is.
					for ( int i = 0, max = _group_list.Count; i < max; ++i )
					{
						if( _group_list[i].kind == m_eFindChatKind )
						{
							SwitchKind( _group_list[i].chatGroupId );
							break;
						}
					}
					break;
				}
			}
            }
        }
        // These run even for an empty list, so polling is enabled whatever the result.
        SetParam();

        StartConnected();
	}

    private void OnErrorGroupList(NetworkAPI_Base _baseApi)
    {
        // Closes the tap guard before the alert. Unlike the startup coroutine, this path shows an
        // error and does not retry.
        var popupData = _baseApi.GetPopupData( true );
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error"),
            popupData.message,
            popupData.leftBtnName,
            (AlertDialog alert, AlertDialog.eButton which) =>
            {
                alert.Dismiss();
            },
            (Dialog d) =>
            {
                if( !string.IsNullOrEmpty( popupData.leftBtnUrl ) )
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( popupData.leftBtnUrl );
                }
            }
        );
    }
    #endregion

    #region Event

    private void OnStampShowAnimationCallback()
    {

    }

    private void OnStampCloseAnimationCallback()
    {
        // Hides the root only after the fade-out finishes, so the close animation stays visible.
        m_StampListRoot.SetActive(false);
    }

    public void OpenInputText()
    {
        // Opens the native keyboard capped at the same length limit; KeyboardCallback applies the
        // text and may send it.
        InputManager.StartOpenKeyboard(
            m_InputField.text,
            InputManager.eKeyboardType.Default,
            KeyboardCallback,
            false,
            CONST_MAX_CHAT_LENGTH,
            TextGetter.Get("Keyboard_Send_Message_Send")
        );
    }

    public void OnClickSendMessageBtn()
    {
        // Every rejection path in ReserveSendingMessage calls the error callback, so the disabler
        // is always hidden again; for an over-long message this happens only when the alert
        // closes.
        m_InputDisabler.gameObject.SetActive(true);
        ReserveSendingMessage( m_InputField.text, true,
            ( api ) => {
                 m_InputDisabler.gameObject.SetActive(false);
                 if (m_InputField != null)
                 {
                     m_InputField.text = string.Empty;
                 }
            },
            ( api ) => {
                m_InputDisabler.gameObject.SetActive(false);
        } );
    }

    public virtual void OpenStampList()
    {
        // Each call starts a new coroutine; nothing stops an earlier show or close that is still
        // running.
        StartCoroutine(StampShow());
    }

    public virtual void CloseStampList()
    {
        StartCoroutine(StampClose());
    }

    public void OnClickStampNextItem()
    {
        // Pages the stamp list, since CreateStampList turned off horizontal dragging.
        m_StampScrollRect.NextScroll( true );
    }

    public void OnClickStampReturnItem()
    {
        m_StampScrollRect.ReturnScroll( true );
    }

    public void OpenEdit()
    {

    }

    public void OnClickStamp( StampButton stamp )
    {
        // Reserves the stamp for sending and slides the list closed at the same time.
        SendStamp( stamp.StampNo );
        CloseStampList();
    }

    #endregion
}
