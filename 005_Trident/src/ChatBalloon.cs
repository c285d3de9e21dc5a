/*
 * Turns one ChatData into a chat balloon on widgets it is handed. SetChatData clears the parsed
 * state from any previous message and hides the stamp, message and icon widgets. It then parses
 * the message by its Kind and shows the stamp, the mini icon or the text. Stamps go through an
 * IconResource that is created on first use and receives SetStamp as a delegate; the owner frees
 * it with Release. Text longer than three lines is trimmed by TextOmission, and IsExistChatBalloon
 * tells whether the message is within its ten-minute display window.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チャット
/// </summary>
public class ChatBalloon
{
	/// <summary>
	/// Sprite names that SetMiniIcon puts on the icon image, one for each mini-icon kind.
	/// </summary>
	private const string MINI_ICON_BATTLELOG = "minichatIcon_battleLog";
	private const string MINI_ICON_GCHELP = "minichatIcon_GCHelp";

	/// <summary>
	/// MonoBehaviour passed to the IconResource, since this class is not a component itself.
	/// </summary>
	private MonoBehaviour m_Mono;
	public ChatData m_ChatData { get; private set;}
	private UnityEngine.UI.Text m_NameText;
	// 空でない限り表示する
	private UnityEngine.UI.Text m_MessageText;
	private UnityUI.AlphaSplitImage m_StampImage;
	private UnityUI.AlphaSplitImage m_IconImage;
	private IconResource m_StampResource;
	/// <summary>
	/// Reads m_ChatData directly, so it is only valid after SetChatData has been given non-null
	/// data.
	/// </summary>
	public string Message { get { return m_ChatData.Message; } }
	/// <summary>
	/// Only a positive number counts as a stamp, so the -1 reset in SetChatData and any parsed
	/// value of zero or below all mean "not a stamp".
	/// </summary>
	public bool IsStamp { get { return 0 < StampNo; } }
	public bool IsMiniIcon { get { return IsBattleLog || IsRequestCooperation; } }
	/// <summary>
	/// Gives 0 when the message is not a battle log.
	/// </summary>
	public ulong BattleId { get { return ChatBattleLog != null ? ChatBattleLog.BattleId : 0; } }
	public bool IsBattleLog { get { return ChatBattleLog != null; } }
	public ulong Id { get { return m_ChatData.ChatId; } }
	public bool IsRequestCooperation { get { return ChatRequestCooperation != null; } }
	/// <summary>
	/// Built on first access and then reused, so a balloon that never shows a stamp never creates
	/// one; SetStamp is handed over as a delegate and m_RootObject as the object it belongs to.
	/// </summary>
	protected IconResource StampResource { get {
		if(m_StampResource == null){
			m_StampResource = new IconResource(
				eAssetType.ChatStamp,
				m_Mono,
				SetStamp,
				null,
				m_RootObject);
		}
		return m_StampResource;
	} }
	/// <summary>
	/// Does nothing if no stamp was ever shown; the owner must call it, because this class has no
	/// lifetime hooks of its own.
	/// </summary>
	public void Release(){
		if( m_StampResource != null ){
			m_StampResource.Release();
		}
	}

	private GameObject m_RootObject;
	/// <summary>
	/// -1 means no stamp; it is reset on every SetChatData.
	/// </summary>
	int StampNo;
	ChatBattleLogData ChatBattleLog;
	ChatRequestCooperationData ChatRequestCooperation;

	// 省略設定
	private UnityEngine.UI.Text m_SettingText;
	private Vector2 m_TextSize;

	public ChatBalloon( MonoBehaviour mono, GameObject obj, UnityUI.AlphaSplitImage stamp, UnityUI.AlphaSplitImage icon, UnityEngine.UI.Text txtName, UnityEngine.UI.Text txtMes, UnityEngine.UI.Text txtSetting )
	{
		m_StampImage = stamp;
		m_IconImage = icon;
		m_RootObject = obj;
		m_Mono = mono;

		m_MessageText = txtMes;
		m_NameText = txtName;

		// 省略設定
		m_SettingText = txtSetting;
		// The size is read once here, so TextOmission always measures against the rect size at
		// construction and does not see later resizing.
		RectTransform rts = m_SettingText.GetRectTransform();
		m_TextSize = new Vector2(rts.rect.width, rts.rect.height);
	}

	//スタンプ
	protected void SetStamp()
	{
		UnityUI.AlphaSplitAtlas atlasStamp = null;

		string AtlasName = MasterChatStamp.GetAtlasName();
		// The first access creates the IconResource through StampResource.
		atlasStamp = StampResource.LoadAtlas(AtlasName);
		if (m_StampImage != null) {
			if (atlasStamp != null) {
				string spriteName = MasterChatStamp.GetStampSpriteName(StampNo);
				// An empty sprite name clears the atlas, material and sprite, so nothing from an
				// earlier stamp stays visible.
				if(string.IsNullOrEmpty(spriteName)){
					m_StampImage.Atlas = null;
					atlasStamp = null;
					m_StampImage.ShowingImage.material = null;
					m_StampImage.ShowingImage.sprite = null;
				}else{
					m_StampImage.Atlas = atlasStamp;
					m_StampImage.SetSprite(spriteName, false);
				}
				m_StampImage.ShowingImage.color = Color.white;
			} else {
				// With no atlas loaded the image stays in place but is fully transparent.
				m_StampImage.ShowingImage.color = Color.clear;
			}
		}

		// A stamp balloon never shows text alongside it.
		m_MessageText.gameObject.SetActive( false );
	}


	public void SetChatData(ChatData data)
	{
		m_ChatData = data;

		// ここから先は、chatDataが存在しているときのみに行われる処理
		StampNo = -1;
		ChatBattleLog = null;
		ChatRequestCooperation = null;

		//全部非表示にしておいて、必要なものを表示するように
		m_StampImage.gameObject.SetActive( false );
		m_MessageText.gameObject.SetActive( false );
		if( m_IconImage != null ){
			m_IconImage.gameObject.SetActive(false);
		}
		// Null data leaves the balloon blank, with every widget already hidden above.
		if (m_ChatData == null)
		{
			Debug.Log("null objectがセットされたよ");
			return;
		}

		switch (m_ChatData.Kind)
		{
		case ChatData.eMessageKind.Text:
			break;
		case ChatData.eMessageKind.Stamp:
			StampNo = TorokkoUtil.GetStampNo(Message, "chat");
			break;
		case ChatData.eMessageKind.BattleLog:
			ChatBattleLog = TorokkoUtil.GetChatBattleLogData( Message );
			break;
		case ChatData.eMessageKind.Help:
			ChatRequestCooperation = TorokkoUtil.GetChatRequestCooperationData( Message );
			break;
		default:
			Debug.LogErrorFormat("Unknown case: chatData.Kind = {0}", m_ChatData.Kind);
			break;
		}

		// The sender name is inserted into a localized format string.
		m_NameText.text = string.Format(TextGetter.Get("Chat_Name_Format"), m_ChatData.Name);

		// Stamp takes priority over mini icon, and mini icon over text.
		if(IsStamp)
		{
			//スタンプだったら表示するぞ
			SetStamp();
			m_StampImage.gameObject.SetActive(true);
		}
		else if(IsMiniIcon)
		{
			//ミニアイコンだったら表示するぞ
			SetMiniIcon();
		}
		else
		{
			string msg = Message;
			if( IsBattleLog ){
				msg = TorokkoUtil.GetBattleLogString(m_ChatData);
			}else if( IsRequestCooperation ){
				msg = TorokkoUtil.GetRequestCooperationString(m_ChatData);
			}
			m_MessageText.text = msg;
			// Limits the shown text to three lines before making it visible.
			TextOmission(3);
			m_MessageText.gameObject.SetActive(true);
			if( m_StampImage != null ){
				m_StampImage.gameObject.SetActive(false);
			}
		}
	}
	
	//ミニアイコン
	protected void SetMiniIcon(){
		// The battle-log sprite is the default if neither data object is set.
		string spriteName = MINI_ICON_BATTLELOG;
		if( IsBattleLog ){
			spriteName = MINI_ICON_BATTLELOG;
		}else if( IsRequestCooperation ){
			spriteName = MINI_ICON_GCHELP;
		}
		if( m_IconImage != null ){
			m_IconImage.SetSprite(spriteName, false);
			m_IconImage.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 文章省略
	/// </summary>
	void TextOmission(int _omissionLine)
	{
		string sentence = m_MessageText.text;

		TextGenerator generator = new TextGenerator();
		// Measures using m_SettingText's generation settings at the cached size, not
		// m_MessageText's own.
		generator.Populate(sentence, m_SettingText.GetGenerationSettings(m_TextSize));
		if(generator.lineCount <= _omissionLine)
		{
			return;
		}

		IList<UILineInfo> lines = generator.lines;

		// Becomes the first character of the line just past the limit; with a limit of 3 and 5
		// generated lines, it is lines[3].startCharIdx, the start of the fourth line.
		int deleteIndex = sentence.Length;
		for(int i = 0; i < lines.Count; i++)
		{
			if(i == _omissionLine)
			{
				deleteIndex = lines[i].startCharIdx;
				break;
			}
		}

		// Each pass cuts one more character before appending the omission text and measures again
		// until the result fits; if the fourth line starts at index 60, it tries 59 characters
		// plus the suffix, then 58 plus the suffix, and so on.
		int deleteLength = 0;
		bool end = false;
		while(!end)
		{
			deleteLength++;
			string newSentence = sentence.Substring(0, deleteIndex - deleteLength) + TorokkoConst.OMMISSION_TEXT;
			generator.Populate(newSentence, m_SettingText.GetGenerationSettings(m_TextSize));
			if(generator.lineCount <= _omissionLine)
			{
				m_MessageText.text = newSentence;
				end = true;
			}
		}
	}

	/// <summary>
	/// 表示するか
	/// </summary>
	public bool IsExistChatBalloon()
	{
		if(m_ChatData == null)
		{
			return false;
		}

		// 表示する時間は直近10分
		DateTime hidDate = DateTime.Now.AddMinutes(-10);
		if(m_ChatData.RegistDate > hidDate)
		{
			return true;
		}
		return false;
	}
}
