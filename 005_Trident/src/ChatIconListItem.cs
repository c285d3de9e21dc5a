/*
 * Renders one chat row in one of five layouts (own chat, another user's chat, system message,
 * battle log, cooperation request) and sizes the row to its content. SetData stores the tap hooks.
 * The SetParam override then picks the layout from the message kind and sender, points the base
 * class's message, stamp and background fields at that layout's objects, runs the base parsing,
 * and computes the row height. Unless the item exists only for size measuring, SetData then sets
 * the user icon and the settings buttons. It also starts a coroutine that repositions the date
 * label after layout rebuild and marks the item ready. The Get methods read the ChatData kept from
 * the last SetData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// アイコンありのリスト項目.
/// テキスト、アイコン付きのリスト項目元となるコンポーネントです.
/// </summary>
public class ChatIconListItem : ChatListItem
{
    /// <summary> 最低限下に開けるスペース. </summary>
    const float ITEM_UNDER_SPACEING = 0.0f;

    /// <summary> バトルログチャットの画像. </summary>
    [SerializeField] protected AlphaSplitImage m_ImgBattleLogDungeonIcon;
    /// <summary> バトルログチャットのマップ名のテキスト. </summary>
    [SerializeField] protected Text m_TxtBattleLogMapName;
    /// <summary> バトルログチャットの時間のテキスト. </summary>
    [SerializeField] protected Text m_TxtBattleLogTime;

    /// <summary> 連携要請チャットのギルド戦名のテキスト. </summary>
    [SerializeField] protected Text m_TxtGuildCompetitionName;
    /// <summary> チャット設定ボタン. </summary>
    [SerializeField] GameObject m_ObjChatSetting;
    /// <summary> チャット設定ボタン(Stamp). </summary>
    [SerializeField] GameObject m_ObjChatSetting_Stamp;

    /// <summary>サイズ計算用に作成されたオブジェクトかどうか.</summary>
    [Header("サイズ計算用に作成されたオブジェクトかどうか.")]
    [SerializeField] protected bool m_IsForSizeCalculating;
    /// <summary>メッセージを返すサイズ.</summary>
    [SerializeField] float m_ReturnMessage = 596f;
    /// <summary>システムメッセージを返すサイズ.</summary>
    [SerializeField] float m_ReturnSystemMessage = 386f;
    /// <summary>メッセージを返すサイズ.</summary>
    [SerializeField] float m_ReturnMessageHeight = 29f;
    /// <summary>システムメッセージを返すサイズ.</summary>
    [SerializeField] float m_ReturnSystemMessageHeight = 18f;
    /// <summary>最低限必要なサイズ.</summary>
    [SerializeField] float m_MinItemHeight = 81f;
    /// <summary>システムメッセージの最低限必要なサイズ.</summary>
    [SerializeField] float m_MinSystemItemHeight = 91f;
    /// <summary>バトルログメッセージの最低限必要なサイズ.</summary>
    [SerializeField] float m_MinBattleLogItemHeight = 228f;
    /// <summary>連携要請メッセージの最低限必要なサイズ.</summary>
    [SerializeField] float m_MinItemRequestCooperationHeight = 228f;
    /// <summary>チャットオブジェクトの配列.</summary>
    [SerializeField] GameObject[] m_ChatObject = new GameObject[(int)eChatType.Num];
    /// <summary>メッセージのテキストの配列.</summary>
    [SerializeField] Text[] m_KindMessageTxt = new Text[(int)eChatType.Num];
    /// <summary>メッセージ系のルート.</summary>
    [SerializeField] GameObject[] m_KindMessageRoot = new GameObject[(int)eChatType.Num];
    /// <summary>スタンプ画像配列.</summary>
    [SerializeField] protected AlphaSplitImage[] m_KindStampImages = new AlphaSplitImage[(int)eChatType.Num];
    /// <summary>スタンプのルート.</summary>
    [SerializeField] protected GameObject[] m_KindStampRoots = new GameObject[(int)eChatType.Num];
    /// <summary>背景画像配列.</summary>
    [SerializeField] protected Image[] m_KindBackgroundImages = new Image[(int)eChatType.Num];
    /// <summary>アイコン配列.</summary>
    [SerializeField] IconComponent[] m_KindIcons = new IconComponent[(int)eChatType.Num];
    /// <summary>ユーザーの名前ラベルの配列.</summary>
    [SerializeField] Text[] m_KindUserNames = new Text[(int)eChatType.Num];
    /// <summary>日付ラベルの配列.</summary>
    [SerializeField] Text[] m_KindDates = new Text[(int)eChatType.Num];
    /// <summary>メッセージのLayoutElementの配列.</summary>
    [SerializeField] protected LayoutElement[] m_KindMessageLayoutElements = new LayoutElement[(int)eChatType.Num];
    /// <summary>背景HorizonalLayoutgroupの配列.</summary>
    [SerializeField] protected HorizontalLayoutGroup[] m_KindSystemBgHorizontalLayoutGroup = new HorizontalLayoutGroup[(int)eChatType.Num];
    /// <summary> Message用のRectOffset </summary>
    RectOffset[] m_MessageRectOffset = new RectOffset[(int)eChatType.Num];
    /// <summary>今のチャットタイプ.</summary>
    eChatType m_ChatType;

    /// <summary>
    /// 返し幅のプロパティ.
    /// </summary>
    public float ReturnMessage
    {
        // Lets a caller change the wrap width at runtime; SetParam reads it on its next call, so
        // the change only affects rows set afterwards.
        set { m_ReturnMessage = value; }
        get { return m_ReturnMessage; }
    }

    /// <summary>
    /// ダンジョンアイコンのアトラスを取得するためのフック.
    /// </summary>
    Func<string, AlphaSplitAtlas> m_GetDungeonAtlas;
    /// <summary>
    /// バトルログの詳細ボタンが押された時に呼び出されるフック.
    /// </summary>
    Action<object> m_BattleLogLookTapCallback;
    /// <summary>
    /// バトルログの連携ボタンが押された時に呼び出されるフック.
    /// </summary>
    Action<object> m_CooperationTapCallback;

    /// <summary>RectTransform.</summary>
    RectTransform m_ThisTransform;

    /// <summary>RectTransform.</summary>
    RectTransform ThisTransform
    {
        get
        {
            // The cast is cached on first use; the as-cast yields null when the transform is not a
            // RectTransform, and then it is retried on every access.
            if (m_ThisTransform == null)
            {
                m_ThisTransform = transform as RectTransform;
            }
            return m_ThisTransform;
        }
    }

    /// <summary>
    /// Settings-button hook, replaced on every SetData call; the two-argument SetData sets it to
    /// null.
    /// </summary>
    private Action<object> m_OnClickSetting = null;

    /// <summary>
    /// ChatData from the last SetData; the Get methods and settings button lookups below read it,
    /// so they require SetData to have run first.
    /// </summary>
    private ChatData m_NowChatData = null;

    /// <summary>
    /// Awake時の処理.
    /// </summary>
    protected override void OnAwake()
    {
        // On iPad the wrap width for user messages is lowered to 495; the system message width is
        // left unchanged.
        if (SysInfo.isIpad)
        {
            m_ReturnMessage = 495f;
        }
    }

    /// <summary>
    /// データを設定.
    /// </summary>
    /// <param name="chatData"><データ/param>
    public override void SetData(ChatData chatData, Func<string, AlphaSplitAtlas> _getUserIconAtlas)
    {
        // Passes null for the stamp and dungeon atlas hooks and for all callbacks. Stamps then
        // load through the base StampResource, battle log dungeon icons are not assigned, and the
        // settings button only logs.
        SetData(chatData, _getUserIconAtlas, null, null, null, null, null);
    }

    /// <summary>
    /// データを設定.
    /// </summary>
    /// <param name="chatData">チャットデータ</param>
    /// <param name="_getUserIconAtlas"></param>
    /// <param name="_getStampAtlas"></param>
    /// <param name="_getDungeonAtlas"></param>
    /// <param name="_battleLogLookTapCallback"></param>
    /// <param name="_cooperationTapCallback"></param>
    public void SetData(ChatData _chatData, Func<string, AlphaSplitAtlas> _getUserIconAtlas, Func<string, AlphaSplitAtlas> _getStampAtlas, Func<string, AlphaSplitAtlas> _getDungeonAtlas, Action<object> _battleLogLookTapCallback, Action<object> _cooperationTapCallback, Action<object> _SettingCallBack)
    {
        // The hooks are stored before SetParam because the battle log branch of SetParam calls
        // m_GetDungeonAtlas.
        m_GetDungeonAtlas = _getDungeonAtlas;
        m_BattleLogLookTapCallback = _battleLogLookTapCallback;
        m_CooperationTapCallback = _cooperationTapCallback;

        SetParam(_chatData, _getStampAtlas);

        // Kept after SetParam for the Get methods and the settings button position lookups.
        m_NowChatData = _chatData;

        m_OnClickSetting = _SettingCallBack;
        // A size-measuring item stops here: no icon, no settings buttons and no rebuild wait, so
        // m_IsReady stays false as the base SetParam left it.
        if (m_IsForSizeCalculating == true)
        {
            return;
        }
        // With a null hook the icon keeps whatever an earlier use of this item set.
        if (_getUserIconAtlas != null)
        {
            SetIcon(_chatData, _getUserIconAtlas);
        }

        // Messages with a nonzero ChatGroupId hide the settings buttons; other messages show
        // them again, so a reused item does not keep them hidden.
        if (m_ObjChatSetting != null)
        {
            m_ObjChatSetting.SetActive(_chatData.ChatGroupId == 0u);
        }
        if (m_ObjChatSetting_Stamp != null)
        {
            m_ObjChatSetting_Stamp.SetActive(_chatData.ChatGroupId == 0u);
        }
        // Starts the wait that sets m_IsReady once layout has rebuilt.
        SetWaitForRebuild();
    }

    /// <summary>
    /// パラメータの抽出.
    /// </summary>
    protected override void SetParam(ChatData _chatData, Func<string, AlphaSplitAtlas> _getStampAtlas)
    {
        // The layout is chosen before the base SetParam runs, because the base class writes into
        // whichever message text, stamp and background the chosen layout provides.
        switch (_chatData.Kind)
        {
            case ChatData.eMessageKind.Text:
            case ChatData.eMessageKind.Stamp:
                // Text and stamp messages use sender-based layouts, with user id 0 meaning a
                // system message. The text size set here is the wrap size; for text messages the
                // base SetParam later replaces it with the text's preferred size.
                if (_chatData.UserId == 0u)
                {
                    //システムメッセージのタイプ
                    m_ChatType = eChatType.SystemMessage;
                    m_KindMessageTxt[(int)m_ChatType].rectTransform.sizeDelta = new Vector2(m_ReturnSystemMessage, m_ReturnSystemMessageHeight);
                }
                else if (_chatData.UserId == PlayerManager.Instance.myData.userId)
                {
                    m_ChatType = eChatType.MyChat;
                    m_KindMessageTxt[(int)m_ChatType].rectTransform.sizeDelta = new Vector2(m_ReturnMessage, m_ReturnMessageHeight);
                }
                else
                {
                    m_ChatType = eChatType.OtherChat;
                    m_KindMessageTxt[(int)m_ChatType].rectTransform.sizeDelta = new Vector2(m_ReturnMessage, m_ReturnMessageHeight);
                }
                break;

            case ChatData.eMessageKind.BattleLog:
                m_ChatType = eChatType.BattleLog;
                break;

            case ChatData.eMessageKind.Help:
                m_ChatType = eChatType.RequestCooperation;
                break;
            // For an unknown kind only an error is logged, and m_ChatType keeps the value from the
            // previous call.
            default:
                Debug.LogErrorFormat("Unknown case: _chatData.Kind = {0}", _chatData.Kind);
                break;
        }

        // Captures each layout's original padding once, on the first message of that type. The
        // stamp branch below zeroes the padding and the text branch restores it from this copy, so
        // a reused item regains its padding.
        if (m_MessageRectOffset[(int)m_ChatType] == null
            && m_KindSystemBgHorizontalLayoutGroup[(int)m_ChatType] != null)
        {
            RectOffset original = m_KindSystemBgHorizontalLayoutGroup[(int)m_ChatType].padding;
            m_MessageRectOffset[(int)m_ChatType] = new RectOffset(original.left, original.right, original.top, original.bottom);
        }

        // Redirects the base class fields to the chosen layout's objects. The stamp image and
        // stamp root are only replaced when the layout has them; otherwise the earlier ones
        // remain.
        m_MessageText = m_KindMessageTxt[(int)m_ChatType];
        m_MessageRoot = m_KindMessageRoot[(int)m_ChatType];
        if (m_KindStampImages[(int)m_ChatType] != null)
        {
            m_StampImage = m_KindStampImages[(int)m_ChatType];
        }
        if (m_KindStampRoots[(int)m_ChatType] != null)
        {
            m_StampRoot = m_KindStampRoots[(int)m_ChatType];
        }
        m_BackgroundImage = m_KindBackgroundImages[(int)m_ChatType];

        // Passing false for the simple-chat flag means the base never shows a mini icon. Battle
        // log and cooperation rows get converted text in m_MessageText instead.
        SetParam(_chatData, false, _getStampAtlas);

        // User id 0 is tested before the battle log and cooperation checks, so any message with
        // user id 0 takes the system layout.
        if (_chatData.UserId == 0u)
        {
            // A size-measuring item leaves active states alone and only computes sizes.
            if (m_IsForSizeCalculating == false)
            {
                m_ChatObject[(int)eChatType.SystemMessage].SetActive(true);
                m_ChatObject[(int)eChatType.MyChat].SetActive(false);
                m_ChatObject[(int)eChatType.OtherChat].SetActive(false);
                m_ChatObject[(int)eChatType.BattleLog].SetActive(false);
                m_ChatObject[(int)eChatType.RequestCooperation].SetActive(false);
            }
            m_KindDates[(int)eChatType.SystemMessage].text = _chatData.GetChatDate();
            // sizeDelta.x holds the text's preferred width from the base SetParam. Wider text is
            // capped at the system wrap width so it wraps; -1 leaves the LayoutElement width
            // unset, so short text keeps its own width.
            if (m_MessageText.rectTransform.sizeDelta.x > m_ReturnSystemMessage)
            {
                m_KindMessageLayoutElements[(int)eChatType.SystemMessage].preferredWidth = m_ReturnSystemMessage;
            }
            else
            {
                m_KindMessageLayoutElements[(int)eChatType.SystemMessage].preferredWidth = -1;
            }
            // Uses the padding captured at first use, which requires the system layout to have a
            // HorizontalLayoutGroup assigned.
            RectOffset rectOffset = m_MessageRectOffset[(int)eChatType.SystemMessage];
            m_KindSystemBgHorizontalLayoutGroup[(int)eChatType.SystemMessage].padding.top = rectOffset.top;
            m_KindSystemBgHorizontalLayoutGroup[(int)eChatType.SystemMessage].padding.bottom = rectOffset.bottom;
            RectTransform rectTransform = m_ChatObject[(int)eChatType.SystemMessage].GetRectTransform();
            // Block height is the text height plus the top and bottom padding.
            rectTransform.SetHeight(m_MessageText.rectTransform.sizeDelta.y
                                    + m_KindSystemBgHorizontalLayoutGroup[(int)eChatType.SystemMessage].padding.top
                                    + m_KindSystemBgHorizontalLayoutGroup[(int)eChatType.SystemMessage].padding.bottom);
            // Example: text height 54 with padding 10 and 10 gives 74; with a y position of -20, y
            // = 74 - (-20) = 94. That is above a minimum of 91, so the row becomes 94 high, while
            // a y of 80 would be raised to 91.
            float y = rectTransform.GetHeight() - rectTransform.GetPosY();
            if (m_MinSystemItemHeight < y)
            {
                ThisTransform.SetHeight(y);
            }
            else
            {
                ThisTransform.SetHeight(m_MinSystemItemHeight);
            }
        }
        else if (IsBattleLog)
        {
            if (m_IsForSizeCalculating == false)
            {
                m_ChatObject[(int)eChatType.BattleLog].SetActive(true);
                m_ChatObject[(int)eChatType.SystemMessage].SetActive(false);
                m_ChatObject[(int)eChatType.MyChat].SetActive(false);
                m_ChatObject[(int)eChatType.OtherChat].SetActive(false);
                m_ChatObject[(int)eChatType.RequestCooperation].SetActive(false);
            }
            //取得
            MasterMap.MasterMapData mapData = MasterMap.Get(this.ChatBattleLog.MapId.ToString());
            MasterDungeonSymbol.MasterDungeonSymbolData symbolData = MasterDungeonSymbol.Get(mapData.dungeonKind.ToString());

            //TIME
            m_TxtBattleLogTime.text = ChatBattleLog.GetBattleLogDate();

            //ICON
            AlphaSplitAtlas atlas = m_GetDungeonAtlas?.Invoke(symbolData.atlasName);
            if (atlas != null)
            {
                m_ImgBattleLogDungeonIcon.Atlas = atlas;
                m_ImgBattleLogDungeonIcon.SetSprite(string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, mapData.dungeonKind));
                m_ImgBattleLogDungeonIcon.gameObject.SetActive(true);
            }

            //MapName
            eBattleKind kind = (eBattleKind)mapData.battleKind;
            string kindStr = string.Empty;
            if(kind == eBattleKind.FreeBattle)
            {
                kindStr = TextGetter.Get("BattleFront_FreeBattle");
            }
            else if(kind == eBattleKind.BattleCampaign)
            {
                kindStr = TextGetter.Get("BattleFront_BattleCampaign_BC");
            }
            else if(kind == eBattleKind.GuildCompetition)
            {
                kindStr = TextGetter.Get("BattleFront_GuildBattle");
            }
            else
            {
                kindStr = mapData.mapNameDifficulty;
            }
            m_TxtBattleLogMapName.text = string.Format("{0} {1} {2}", symbolData.name, kindStr, mapData.mapName);
            // The label is sized to its preferred size after the text is set.
            m_TxtBattleLogMapName.rectTransform.sizeDelta = new Vector2(m_TxtBattleLogMapName.preferredWidth, m_TxtBattleLogMapName.preferredHeight);

            // 日付
            m_KindDates[(int)eChatType.BattleLog].text = _chatData.GetChatDate();
            // Battle log rows use a fixed height rather than one derived from content.
            ThisTransform.SetHeight(m_MinBattleLogItemHeight);
        }
        else if (IsRequestCooperation)
        {
            if (m_IsForSizeCalculating == false)
            {
                m_ChatObject[(int)eChatType.SystemMessage].SetActive(false);
                m_ChatObject[(int)eChatType.MyChat].SetActive(false);
                m_ChatObject[(int)eChatType.OtherChat].SetActive(false);
                m_ChatObject[(int)eChatType.BattleLog].SetActive(false);
                m_ChatObject[(int)eChatType.RequestCooperation].SetActive(true);
            }

            //取得
            ChatRequestCooperationData cooperationData = TorokkoUtil.GetChatRequestCooperationData(_chatData.Message);

            m_TxtGuildCompetitionName.text = cooperationData.GuildCompetitionName;

            // 日付
            m_KindDates[(int)eChatType.RequestCooperation].text = _chatData.GetChatDate();
            // Cooperation rows also use a fixed height.
            ThisTransform.SetHeight(m_MinItemRequestCooperationHeight);
        }
        else
        {
            // Here the row is a user text or stamp message; only another user's row fills in the
            // sender name.
            if (_chatData.UserId != PlayerManager.Instance.myData.userId)
            {
                if (m_IsForSizeCalculating == false)
                {
                    m_ChatObject[(int)eChatType.SystemMessage].SetActive(false);
                    m_ChatObject[(int)eChatType.MyChat].SetActive(false);
                    m_ChatObject[(int)eChatType.OtherChat].SetActive(true);
                    m_ChatObject[(int)eChatType.BattleLog].SetActive(false);
                    m_ChatObject[(int)eChatType.RequestCooperation].SetActive(false);
                }
                m_KindUserNames[(int)m_ChatType].text = _chatData.Name;
                // Sized to its preferred width so that SetWaitForRebuild can place the date after
                // it.
                m_KindUserNames[(int)m_ChatType].rectTransform.sizeDelta = new Vector2(m_KindUserNames[(int)m_ChatType].preferredWidth, m_KindUserNames[(int)m_ChatType].preferredHeight);
            }
            else
            {
                if (m_IsForSizeCalculating == false)
                {
                    m_ChatObject[(int)eChatType.SystemMessage].SetActive(false);
                    m_ChatObject[(int)eChatType.MyChat].SetActive(true);
                    m_ChatObject[(int)eChatType.OtherChat].SetActive(false);
                    m_ChatObject[(int)eChatType.BattleLog].SetActive(false);
                    m_ChatObject[(int)eChatType.RequestCooperation].SetActive(false);
                }
            }
            m_KindDates[(int)m_ChatType].text = _chatData.GetChatDate();

            // Text gets a white bubble with the captured padding. A stamp gets a transparent
            // background and zero vertical padding, so the block height matches the stamp image.
            if (IsStamp == false)
            {
                m_BackgroundImage.color = UtilColor.White;
                RectOffset rectOffset = m_MessageRectOffset[(int)m_ChatType];
                m_KindSystemBgHorizontalLayoutGroup[(int)m_ChatType].padding.top = rectOffset.top;
                m_KindSystemBgHorizontalLayoutGroup[(int)m_ChatType].padding.bottom = rectOffset.bottom;
            }
            else
            {
                m_BackgroundImage.color = Color.clear;
                m_KindSystemBgHorizontalLayoutGroup[(int)m_ChatType].padding.top = 0;
                m_KindSystemBgHorizontalLayoutGroup[(int)m_ChatType].padding.bottom = 0;
            }
            // Width capping applies only to text; stamps always get -1, so their width is left to
            // the layout.
            if (IsStamp == false && m_MessageText.rectTransform.sizeDelta.x > m_ReturnMessage)
            {
                m_KindMessageLayoutElements[(int)m_ChatType].preferredWidth = m_ReturnMessage;
            }
            else
            {
                m_KindMessageLayoutElements[(int)m_ChatType].preferredWidth = -1;
            }

            RectTransform rectTransform = m_ChatObject[(int)m_ChatType].GetRectTransform();
            // Block height is the stamp image height or the text height, plus the padding chosen
            // above.
            if (IsStamp == true)
            {
                rectTransform.SetHeight(m_StampImage.GetRectTransform().sizeDelta.y
                                        + m_KindSystemBgHorizontalLayoutGroup[(int)m_ChatType].padding.top
                                        + m_KindSystemBgHorizontalLayoutGroup[(int)m_ChatType].padding.bottom);
            }
            else
            {
                rectTransform.SetHeight(m_MessageText.rectTransform.sizeDelta.y
                                        + m_KindSystemBgHorizontalLayoutGroup[(int)m_ChatType].padding.top
                                        + m_KindSystemBgHorizontalLayoutGroup[(int)m_ChatType].padding.bottom);
            }
            float y = rectTransform.GetHeight() - rectTransform.GetPosY();

            // Same clamp as the system branch, using the user-message minimum. With the default of
            // 81, a y of 60 gives 81 and a y of 120 gives 120.
            if (m_MinItemHeight < y)
            {
                ThisTransform.SetHeight(y);
            }
            else
            {
                ThisTransform.SetHeight(m_MinItemHeight);
            }
        }
    }

    /// <summary>
    /// アイコンを設定.
    /// </summary>
    /// <param name="_chatData"></param>
    /// <param name="_getAtlas"></param>
    public void SetIcon(ChatData _chatData, Func<string, AlphaSplitAtlas> _getAtlas)
    {
        // Uses the icon component of the layout chosen by the latest SetParam; layouts without one
        // are skipped.
        IconComponent kindIcon = m_KindIcons[(int)m_ChatType];
        if (kindIcon != null)
        {
            string spriteName = MasterUserIcons.GetIconName(_chatData.IconId);
            string atlasName = MasterUserIcons.GetAtlasName();
            kindIcon.Initialize(spriteName, atlasName, false, _getAtlas);
        }
        return;
    }

    /// <summary>
    /// コルーチンでレビルドの終了を待って、終了したら画面に表示.
    /// </summary>
    protected override void SetWaitForRebuild()
    {
        // The coroutine runs on the TorokkoManager instance rather than on this item, because
        // Unity does not start coroutines on an inactive object. WaitForRebuild itself then waits
        // until this item is active.
        SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(WaitForRebuild(() =>
        {
            // Only another user's row moves the date. The date is first reset to anchored x 0. If
            // the name's end plus the scaled date width passes the block width, the date is moved
            // to that position. Example: a name at x 100 with width 300 and a date 200 wide at
            // scale 0.8 give 560, so a block 500 wide triggers the move to 560.
            if (m_ChatType == eChatType.OtherChat)
            {
                RectTransform rectTransform = m_ChatObject[(int)m_ChatType].GetRectTransform();
                RectTransform userNameRectTransform = m_KindUserNames[(int)m_ChatType].GetRectTransform();
                RectTransform dateRectTransform = m_KindDates[(int)m_ChatType].GetRectTransform();
                dateRectTransform.SetAnchoredPositionX(0);
                float chatItemEndPos = userNameRectTransform.GetPosX() + userNameRectTransform.GetWidth() + (dateRectTransform.GetWidth() * dateRectTransform.GetScaleX());
                if (rectTransform.GetWidth() < chatItemEndPos)
                {
                    dateRectTransform.SetPosX(userNameRectTransform.GetPosX() + userNameRectTransform.GetWidth() + (dateRectTransform.GetWidth() * dateRectTransform.GetScaleX()));
                }
            }
            // Set last, after any date move.
            m_IsReady = true;
        }));
    }

    /// <summary>
    /// Width,Heightのvector2返し.
    /// </summary>
    public Vector2 GetSize()
    {
        // Returns the row's rect size, which reflects the height set in SetParam once layout has
        // applied it.
        return ThisTransform.rect.size;
    }

    /// <summary>
    /// バトルログ詳細ボタンが押された時に呼び出される.
    /// </summary>
    public void OnBattleLogLookCallback()
    {
        // Passes this item so the receiver can read its public data, such as ChatBattleLog.
        if (m_BattleLogLookTapCallback != null)
        {
            m_BattleLogLookTapCallback(this);
        }
    }

    /// <summary>
    /// 救援要請申請ボタンが押された時に呼び出される.
    /// </summary>
    public void OnParticipationRequestCooperationCallback()
    {
        if (m_CooperationTapCallback != null)
        {
            m_CooperationTapCallback(this);
        }
    }
    /// <summary>
    /// 設定ボタンが押された時に呼び出される.
    /// </summary>
    public void OnClickSetting()
    {
        // Without a hook, as after the two-argument SetData, a tap only logs.
        if (m_OnClickSetting != null)
        {
            m_OnClickSetting(this);
        }
        else
        {
            Debug.Log("m_OnClickSetting が初期化されていません。");
        }

    }

    /// <summary>
    /// Returns 0 when no stamp settings button is assigned.
    /// </summary>
    public float GetChatSettingStampButtonWorldX()
    {
        if(m_ObjChatSetting_Stamp == null)
        {
            return 0f;
        }
        return m_ObjChatSetting_Stamp.GetRectTransform().GetWorldPosX();
    }

    /// <summary>
    /// Stamp messages report the stamp settings button and all others the normal one. 0 is returned
    /// when the needed button is missing, and the normal button must be assigned even for stamps.
    /// </summary>
    public float GetChatSettingButtonWorldX()
    {
        if (m_ObjChatSetting == null)
        {
            return 0f;
        }
        if(m_NowChatData.Kind == ChatData.eMessageKind.Stamp)
        {
            if (m_ObjChatSetting_Stamp == null)
            {
                return 0f;
            }
            return m_ObjChatSetting_Stamp.GetRectTransform().GetWorldPosX();
        }
        return m_ObjChatSetting.GetRectTransform().GetWorldPosX();
    }

    /// <summary>
    /// Same button choice as GetChatSettingButtonWorldX, for the y coordinate.
    /// </summary>
    public float GetChatSettingButtonWorldY()
    {
        if (m_ObjChatSetting == null)
        {
            return 0f;
        }

        if (m_NowChatData.Kind == ChatData.eMessageKind.Stamp)
        {
            if (m_ObjChatSetting_Stamp == null)
            {
                return 0f;
            }
            return m_ObjChatSetting_Stamp.GetRectTransform().GetWorldPosY();
        }
        return m_ObjChatSetting.GetRectTransform().GetWorldPosY();
    }


    /// <summary>
    /// These getters read the ChatData from the last SetData.
    /// </summary>
    public string GetChatName()
    {
        return m_NowChatData.Name;
    }

    public ulong GetUserId()
    {
        return m_NowChatData.UserId;
    }

    public ulong GetChatId()
    {
        return m_NowChatData.ChatId;
    }

    public ulong GetChatGroupId()
    {
        return m_NowChatData.ChatGroupId;
    }

    /// <summary>
    /// The enum order indexes every per-layout serialized array, and Num is the count used to size
    /// them. A new layout needs an entry before Num and a filled slot in each array.
    /// </summary>
    enum eChatType
    {
        MyChat,
        OtherChat,
        SystemMessage,
        BattleLog,
        RequestCooperation,
        Num,
    }
}
