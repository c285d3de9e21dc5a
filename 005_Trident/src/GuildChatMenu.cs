/*
 * Guild-screen chat built on BaseChatMenu. SetStartInitFlg sets IsStartInit to false, and
 * StartInitialize runs Startup when the owner calls it. It also tracks whether the stamp list is
 * open and reports readiness and stamp fade state to the screen.
 */
using UnityEngine;

/// <summary>
/// ギルド画面のチャット. ギルドの情報が揃ってからStartInitializeで通信を始める
/// </summary>
public class GuildChatMenu : BaseChatMenu
{
	private bool m_IsStampList;

	/// <summary>
	/// チャット表示の準備ができたか(画面のフェードを開けてよいか)
	/// </summary>
	public bool IsFadeCreateChat
	{
		get { return m_ChatView == null || m_ChatView.IsEndInitCreateList; }
	}

	public bool IsStampList
	{
		get { return m_IsStampList; }
	}

	/// <summary>
	/// スタンプ一覧が閉じる途中か
	/// </summary>
	public bool IsStampAnimation
	{
		// Alpha of exactly 0 or 1 counts as settled; 0.5 reports true.
		get { return m_StampListGroup != null && m_StampListGroup.alpha > 0f && m_StampListGroup.alpha < 1f; }
	}

	protected override void SetStartInitFlg()
	{
		IsStartInit = false;
	}

	/// <summary>
	/// 表示中の群の追加待ちはChatDataListに入った. 最新のIDを次の取得の起点にして、追加待ちを空にする(空になるとChatViewが描き直す)
	/// </summary>
	protected override void ShowMessagesInReserve()
	{
		LastChatId = ChatDataList[ChatDataList.Count - 1].ChatId;
		ReservedAddNowChatDataList.Clear();
	}

	public void StartInitialize()
	{
		Startup();
	}

	public override void OpenStampList()
	{
		// The flag is set before the base call, so it already reads true while the base opens the
		// list.
		m_IsStampList = true;
		base.OpenStampList();
	}

	public override void CloseStampList()
	{
		m_IsStampList = false;
		base.CloseStampList();
	}

	/// <summary>
	/// isResendならグループ一覧を取り直してから切り替える
	/// </summary>
	public new void SwitchKind(eChatKind kind, bool isResend = false)
	{
		base.SwitchKind(kind, isResend);
	}
}
