/*
 * Does the same balloon work as ChatBalloon, but as a component whose widgets are assigned in the
 * inspector. Initialize must run before SetChatData, because it caches the setting-text size used
 * for trimming and the MonoBehaviour given to the stamp IconResource; SetChatData only logs if
 * that was skipped. OnDestroy frees the stamp resource together with the component. m_IsReady is
 * cleared by SetChatData and set again by the WaitForRebuild coroutine, which SetWaitForRebuild
 * starts and which waits until the object is active in the hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チャット
/// </summary>
public class ChatBalloon2 : MonoBehaviour
{
	private const string MINI_ICON_BATTLELOG = "minichatIcon_battleLog";
	private const string MINI_ICON_GCHELP = "minichatIcon_GCHelp";

	[SerializeField] UnityEngine.UI.Text m_NameText; // ユーザー名
	[SerializeField] UnityEngine.UI.Text m_MessageText; // 空でない限り表示する
	[SerializeField] UnityUI.AlphaSplitImage m_StampImage; // スタンプ画像
	[SerializeField] UnityUI.AlphaSplitImage m_IconImage; // アイコン

	/// <summary>
	/// Same value that GetChatData returns.
	/// </summary>
	public ChatData m_ChatData { get; private set;}

	public string Message { get { return m_ChatData.Message; } }
	/// <summary>
	/// Only positive numbers count; the -1 reset in SetChatData means "not a stamp".
	/// </summary>
	public bool IsStamp { get { return 0 < StampNo; } }
	public bool IsMiniIcon { get { return IsBattleLog || IsRequestCooperation; } }
	public ulong BattleId { get { return ChatBattleLog != null ? ChatBattleLog.BattleId : 0; } }
	public bool IsBattleLog { get { return ChatBattleLog != null; } }
	public ulong Id { get{ return m_ChatData.ChatId; } }
	public bool IsRequestCooperation { get { return ChatRequestCooperation != null; } }
	protected IconResource StampResource { get {
		if(m_StampResource == null){
			// The resource belongs to this component's own gameObject, and m_Mono is still null if
			// Initialize has not run.
			m_StampResource = new IconResource(eAssetType.ChatStamp, m_Mono, SetStamp, null, gameObject);
		}
		return m_StampResource;
	} }

	int StampNo;
	ChatBattleLogData ChatBattleLog;
	ChatRequestCooperationData ChatRequestCooperation;
	IconResource m_StampResource;

	// 省略設定
	[SerializeField] private UnityEngine.UI.Text m_SettingText;
	private Vector2 m_TextSize;

	private bool m_IsReady;
	private bool m_IsInitialize;
	private MonoBehaviour m_Mono;

	void Awake() {
	}

	/// <summary>
	/// Frees the stamp resource along with the component, so callers never release it themselves.
	/// </summary>
	protected void OnDestroy(){
		if(m_StampResource != null){
			m_StampResource.Release();
		}
	}

	/// <summary>
	/// Until this runs, m_TextSize stays zero and m_Mono stays null, and TextOmission and
	/// StampResource both depend on them.
	/// </summary>
	public void Initialize(MonoBehaviour mono)
	{
		RectTransform rts = m_SettingText.GetRectTransform();
		m_TextSize = new Vector2(rts.rect.width, rts.rect.height);
		m_Mono = mono;

		m_IsInitialize = true;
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
				// An empty sprite name clears the atlas, material and sprite, so no earlier stamp
				// stays visible.
				if(string.IsNullOrEmpty(spriteName)){
					m_StampImage.Atlas = null;
					atlasStamp = null;
					m_StampImage.ShowingImage.material = null;
					m_StampImage.ShowingImage.sprite = null;
				}else{
					// 読み込んだAtlasをセット
					m_StampImage.Atlas = atlasStamp;
					m_StampImage.SetSprite(spriteName, false);
				}
				m_StampImage.ShowingImage.color = Color.white;
			} else {
				// カラに見せる
				m_StampImage.ShowingImage.color = Color.clear;
			}
		}

		// A stamp balloon never shows text alongside it.
		m_MessageText.gameObject.SetActive( false );
	}

	public void SetChatData(ChatData data)
	{

		m_ChatData = data;

		// Only the WaitForRebuild callback sets this back to true.
		m_IsReady = false;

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

		// Execution continues after the log, so trimming would measure against a zero-size rect.
		if(!m_IsInitialize)
		{
			Debug.Log("初期化していないよ");
		}

		// Null data leaves every widget hidden.
		if (m_ChatData == null)
		{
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
			// Limits the shown text to three lines.
			TextOmission(3);
			m_MessageText.gameObject.SetActive(true);
			if( m_StampImage != null ){
				m_StampImage.gameObject.SetActive(false);
			}
		}
	}

	#region 再構築関係
	protected virtual void SetWaitForRebuild()
	{
		// Unity runs coroutines only on active objects, so this has to be called while the
		// gameObject is active.
		StartCoroutine(WaitForRebuild(()=> {
				m_IsReady = true;
				}));
	}
	
	protected IEnumerator WaitForRebuild(Action onRebuilt)
	{
		// Always waits at least one frame, then keeps waiting for as long as the object is
		// inactive in the hierarchy.
		yield return null;
		// Unity's overloaded null check turns true once the component is destroyed, which ends the
		// wait and skips the callback.
		while (this != null && !gameObject.activeInHierarchy)
		{
			yield return null;
		}
		if (this == null)
			yield break;
		onRebuilt();
	}

	#endregion

	public ChatData GetChatData()
	{
		return m_ChatData;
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
		// Measures with m_SettingText's settings at the size cached in Initialize.
		generator.Populate(sentence, m_SettingText.GetGenerationSettings(m_TextSize));
		if(generator.lineCount <= _omissionLine)
		{
			return;
		}

		IList<UILineInfo> lines = generator.lines;

		// Start of the first line past the limit; with a limit of 3, it is lines[3].startCharIdx.
		int deleteIndex = sentence.Length;
		for(int i = 0; i < lines.Count; i++)
		{
			if(i == _omissionLine)
			{
				deleteIndex = lines[i].startCharIdx;
				break;
			}
		}

		int deleteLength = 0;
		bool end = false;
		// Removes one more character each pass and appends the omission text until the result
		// fits; with a cut at index 60 it tries 59, then 58 characters, and so on.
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
