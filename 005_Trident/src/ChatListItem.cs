/*
 * Base chat list row that shows one ChatData as a stamp, a mini icon or text. SetData runs
 * SetParam, which resets state and re-parses the message into StampNo, ChatBattleLog or
 * ChatRequestCooperation, enables one of the assigned stamp, icon or message roots, and fills it.
 * SetWaitForRebuild then waits a frame and until the item is active, copies the background height
 * into the root LayoutElement and sets m_IsReady. ChatIconListItem overrides SetParam and
 * SetWaitForRebuild but reuses the three-argument SetParam, WaitForRebuild and the stamp loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class ChatListItem : MonoBehaviour, ListView.IListItem
{

	const string MINI_ICON_BATTLELOG = "minichatIcon_battleLog";
	const string MINI_ICON_GCHELP = "minichatIcon_GCHelp";

    [SerializeField] protected Text m_NameText = null;
    [SerializeField] protected Text m_MessageText = null;

    [SerializeField] protected GameObject m_MessageRoot = null;

    [SerializeField] protected AlphaSplitImage m_StampImage = null;
    [SerializeField] protected GameObject m_StampRoot = null;
    
    [SerializeField] protected AlphaSplitImage m_IconImage = null;
    [SerializeField] protected GameObject m_IconRoot = null;

    [SerializeField] protected Image m_BackgroundImage = null;

    [SerializeField] protected LayoutElement m_RootLayoutElement = null;
    ChatData m_ChatData = null;
    /// <summary>対象チャットデータ</summary>
    public ChatData GetChatData { get { return m_ChatData; } }

    /// <summary>準備完了？</summary>
    protected bool m_IsReady;
    /// <summary>スタンプ番号</summary>
    public int StampNo { get; private set; }
    /// <summary>バトルログのデータ</summary>
    public ChatBattleLogData ChatBattleLog { get; private set; }
    /// <summary>連携依頼のデータ</summary>
    public ChatRequestCooperationData ChatRequestCooperation { get; private set; }

    /// <summary>メッセージ</summary>
    public string Message { get { return m_ChatData.Message; } }
    /// <summary>スタンプか？</summary>
    public bool IsStamp { get { return 0 < StampNo; } }
    /// <summary>ミニアイコン表示か？</summary>
    public bool IsMiniIcon { get { return IsBattleLog || IsRequestCooperation; } }
    /// <summary>バトルID</summary>
    public ulong BattleId { get { return ChatBattleLog != null ? ChatBattleLog.BattleId : 0; } }
    /// <summary>バトルログか？</summary>
    public bool IsBattleLog { get { return ChatBattleLog != null; } }

    /// <summary>チャットID</summary>
    public ulong Id { get { return m_ChatData.ChatId; } }

    /// <summary>連携要請か？</summary>
    public bool IsRequestCooperation { get { return ChatRequestCooperation != null; } }

    /// <summary>
    /// Created on first access to StampResource and released in OnDestroy; it is only used when no
    /// atlas hook was given.
    /// </summary>
    IconResource m_StampResource = null;
    /// <summary>スタンプ取得用リソースのアクセッサ.</summary>
    protected IconResource StampResource
    {
        get
        {
            if(m_StampResource == null)
            {
                m_StampResource = new IconResource(eAssetType.ChatStamp, this, SetStamp, null, gameObject);
            }
            return m_StampResource;
        }
    }

    /// <summary>
    /// Atlas hook from the last SetParam; SetStamp prefers it over StampResource.
    /// </summary>
    System.Func<string, UnityUI.AlphaSplitAtlas> m_GetAtlasFunc;

    void Awake()
    {
        OnAwake();
    }

    protected virtual void OnAwake() { }

    /// <summary>
    /// Releases the stamp resource only if one was created.
    /// </summary>
    protected void OnDestroy()
    {
        if (m_StampResource != null)
        {
            m_StampResource.Release();
        }
    }

    /// <summary>
    /// アイコンなしが基本セットデータ.
    /// ChatIconListItemはアイコンありだけど、アイコンはないほうがいい場合があったので、とりあえず別の形にしてますがいい方法はあるかな...
    /// </summary>
    /// <param name="chatData"></param>
    public virtual void SetData(ChatData chatData, System.Func<string, UnityUI.AlphaSplitAtlas> _getAtlas = null)
    {
        // Subclass overrides of both calls run here.
        SetParam(chatData, _getAtlas);
        SetWaitForRebuild();
    }

    /// <summary>
    /// データセット.
    /// </summary>
    /// <param name="chatData"></param>
    protected virtual void SetParam(ChatData chatData, System.Func<string, UnityUI.AlphaSplitAtlas> _getAtlas)
        => SetParam(chatData, true, _getAtlas);

    /// <summary>
    /// データセット.
    /// </summary>
    /// <param name="chatData"></param>
    /// <param name="_isSimpleChat">シンプルチャットを表示するか？</param>
    protected void SetParam(ChatData chatData, bool _isSimpleChat, System.Func<string, UnityUI.AlphaSplitAtlas> _getAtlas)
    {
        // All state is reset before parsing, so a reused row does not keep an earlier stamp
        // number, battle log or request.
        m_GetAtlasFunc = _getAtlas;

        m_IsReady = false;

        m_ChatData = chatData;

        // -1 makes IsStamp false; only a stamp message sets a number, and only a number above 0
        // counts as a stamp.
        StampNo = -1;
        ChatBattleLog = null;
        ChatRequestCooperation = null;
        switch (chatData.Kind)
        {
            case ChatData.eMessageKind.Text:
                // nop
                break;
            case ChatData.eMessageKind.Stamp:
                // スタンプ番号を取得
                StampNo = TorokkoUtil.GetStampNo(Message, "chat");
                break;
            case ChatData.eMessageKind.BattleLog:
                // バトルログだったので、オブジェクトを形成
                ChatBattleLog = TorokkoUtil.GetChatBattleLogData(Message);
                break;
            case ChatData.eMessageKind.Help:
                // 連携依頼だったので、オブジェクトを形成
                ChatRequestCooperation = TorokkoUtil.GetChatRequestCooperationData(Message);
                break;
            default:
                Debug.LogErrorFormat("Unknown case: chatData.Kind = {0}", chatData.Kind);
                break;
        }

        if (null != m_NameText)
        {
            m_NameText.text = string.Format(TextGetter.Get("Chat_Name_Format"), chatData.Name);
        }

        // The priority is stamp, then mini icon (only for simple chat), then text, the same order
        // SetShowState uses.
        bool isIcon = IsMiniIcon && _isSimpleChat;
        SetShowState(IsStamp, isIcon);
        if (IsStamp)
        {
            if (m_StampImage != null)
            {
                m_StampImage.gameObject.SetActive(true);
            }
            // SetStamp also hides the message text.
            SetStamp();
        }
        else if (IsMiniIcon && _isSimpleChat)
        {
            SetMiniIcon();
        }
        else
        {
            string message = Message;
            // Battle log and cooperation messages reach this branch only when _isSimpleChat is
            // false, and are shown as converted text instead of the raw message.
            if (IsBattleLog)
            {
                message = TorokkoUtil.GetBattleLogString(m_ChatData);
            }
            if (IsRequestCooperation)
            {
                message = TorokkoUtil.GetRequestCooperationString(m_ChatData);
            }

            m_MessageText.gameObject.SetActive(true);
            m_MessageText.text = message;
            // Sizes the text to its preferred size; ChatIconListItem reads this width and height
            // for wrapping and row height.
            m_MessageText.rectTransform.sizeDelta = new Vector2(m_MessageText.preferredWidth, m_MessageText.preferredHeight);

            if (m_StampImage != null)
            {
                m_StampImage.gameObject.SetActive(false);
            }
        }

        if (null != m_RootLayoutElement)
        {
            // Reset to 0 so the layout can shrink; the rebuild callback later sets it to the
            // background height.
            m_RootLayoutElement.minHeight = 0;
        }
    }

    /// <summary>
    /// リビルドの終了を待って、高さを設定する
    /// </summary>
    protected virtual void SetWaitForRebuild()
    {
        StartCoroutine(WaitForRebuild(() =>
        {
            // The background height is read only after the rebuild wait, once layout has been
            // computed.
            if (null != m_RootLayoutElement)
            {
                m_RootLayoutElement.minHeight = m_BackgroundImage.rectTransform.rect.height;
            }
            m_IsReady = true;
        }));
    }

    /// <summary>戻り値関係なく、リビルドを待つ</summary>
    protected IEnumerator WaitForRebuild(Action onRebuilt)
    {
        // フレームが変わるまで待機する。
        yield return null;

        // アクティブ状態を待つ。
        while (this != null && !gameObject.activeInHierarchy)
        {
            // Waits one frame at a time until the item is active or destroyed.
            yield return null;
        }

        // A destroyed item, detected by Unity's overloaded null check, stops without running the
        // callback, so m_IsReady is not set.
        if (this == null)
        {
            yield break;
        }
        onRebuilt();
    }

    /// <summary>表示状態を設定</summary>
    private void SetShowState(bool isStamp, bool isIcon)
    {
        // Stamp wins over icon and icon over message, so at most one root is active; unassigned
        // roots are skipped.
        bool showStampRoot = isStamp;
        bool showIconRoot = !showStampRoot && isIcon;
        bool showMessageRoot = !showStampRoot && !showIconRoot;
        if (m_StampRoot != null)
            m_StampRoot.SetActive(showStampRoot);
        if (m_IconRoot != null)
            m_IconRoot.SetActive(showIconRoot);

        if (m_MessageRoot != null)
            m_MessageRoot.SetActive(showMessageRoot);
    }

    /// <summary>スタンプをセット</summary>
    protected void SetStamp()
    {
        AlphaSplitAtlas atlas = null;
        string atlasName = MasterChatStamp.GetAtlasName();
        // When a hook is given it is used even if it returns null; StampResource loads the atlas
        // only when there is no hook.
        if (m_GetAtlasFunc != null)
        {
            atlas = m_GetAtlasFunc(atlasName);
        }
        else
        {
            atlas = StampResource.LoadAtlas(atlasName);
        }

        if (null != m_StampImage)
        {
            if (atlas != null)
            {
                string stampSpriteName = MasterChatStamp.GetStampSpriteName(StampNo);

                // A stamp number with no sprite name clears the atlas, material and sprite, and
                // the color is still set to white below.
                if (string.IsNullOrEmpty(stampSpriteName))
                {
                    m_StampImage.Atlas = null;
                    atlas = null;
                    m_StampImage.ShowingImage.material = null;
                    m_StampImage.ShowingImage.sprite = null;
                }
                else
                {
                    m_StampImage.Atlas = atlas;
                    m_StampImage.SetSprite(stampSpriteName);
                }

                m_StampImage.ShowingImage.color = Color.white;
            }
            else
            {
                // Without an atlas the stamp is made fully transparent rather than deactivated.
                m_StampImage.ShowingImage.color = Color.clear;
            }
        }
        // m_MessageText must be assigned, since it is hidden with no null check.
        m_MessageText.gameObject.SetActive(false);
    }

    /// <summary>ミニアイコンをセット</summary>
    protected void SetMiniIcon()
    {
        // Battle log is the default sprite; the cooperation icon is used only for a request.
        string spriteName = MINI_ICON_BATTLELOG;
        if (IsBattleLog)
        {
            spriteName = MINI_ICON_BATTLELOG;
        }
        else if (IsRequestCooperation)
        {
            spriteName = MINI_ICON_GCHELP;
        }

        if (null != m_IconImage)
        {
            // Only the sprite name is set; the image keeps its current atlas.
            m_IconImage.SetSprite(spriteName);
        }
    }
}
