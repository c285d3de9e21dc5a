/*
 * Always-visible chat menu built on BaseChatMenu. It adds the open button's interactable switch,
 * the animated root and a background switch, and sets initialized once the base Init has run. When
 * reserved messages are flushed, it moves LastChatId to the newest entry so the next fetch starts
 * from there.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面下に常に出ている全体チャット
/// </summary>
public class ChatMenu : BaseChatMenu
{
	public enum eChatBgColor
	{
		Black = 0,
		Beige,
	}

	/// <summary>
	/// 開閉アニメーションするルート
	/// </summary>
	[SerializeField]
	private GameObject m_AnimationRoot = null;

	/// <summary>
	/// 背景色の切り替え(eChatBgColorの順)
	/// </summary>
	[SerializeField]
	private GameObject[] m_BgList = null;

	/// <summary>
	/// チャットを開くボタン
	/// </summary>
	[SerializeField]
	private Button m_OpenButton = null;

	/// <summary>
	/// Initが終わったか
	/// </summary>
	public bool initialized { get; private set; }

	/// <summary>
	/// 開いているチャットビューの最初のリスト作成が終わったか(開いていなければ待たない)
	/// </summary>
	public bool IsChatViewInitCreateList
	{
		// With no chat view open this is true, so callers never wait on a view that does not
		// exist.
		get { return m_ChatView == null || m_ChatView.IsEndInitCreateList; }
	}

	/// <summary>
	/// チャットを開くボタンを押せるか
	/// </summary>
	public bool IsAbleOpenButton
	{
		get { return m_OpenButton.interactable; }
		set { m_OpenButton.interactable = value; }
	}

	/// <summary>
	/// そのチャットグループが指定の種類か. 知らないグループはfalse
	/// </summary>
	public bool IsChatKind(ulong chatGroupId, eChatKind kind)
	{
		ChatIdData data;
		// An unknown group id fails TryGetValue and gives false instead of throwing.
		return m_ChatIdDataDict.TryGetValue(chatGroupId, out data) && data.ChatGroup.kind == kind;
	}

	protected override void Init()
	{
		base.Init();
		initialized = true;
	}

	/// <summary>
	/// 表示中の群の追加待ちはChatDataListに入った. 最新のIDを次の取得の起点にして、追加待ちを空にする(空になるとChatViewが描き直す)
	/// </summary>
	protected override void ShowMessagesInReserve()
	{
		// Requires ChatDataList to hold at least one entry, since the last entry's ID is read.
		LastChatId = ChatDataList[ChatDataList.Count - 1].ChatId;
		ReservedAddNowChatDataList.Clear();
	}

	public void SetAcriveAnimationRoot(bool isActive)
	{
		m_AnimationRoot.SetActive(isActive);
	}

	public void SetBgColor(eChatBgColor color)
	{
		// Only the slot whose index equals the enum value is shown; Beige (1) enables m_BgList[1]
		// and hides the rest, and a value past the array end hides them all.
		for (int i = 0; i < m_BgList.Length; i++)
		{
			m_BgList[i].SetActive(i == (int)color);
		}
	}
}
