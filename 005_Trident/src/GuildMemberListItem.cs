/*
 * Shows one guild member in a list row: InitItem blanks the name and kind texts, and UpdateItem
 * fills them from a member record.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 入会申請やギルドメンバーボタンのリストアイテム
/// </summary>
public class GuildMemberListItem : MonoBehaviour , ListView.IListItem {
	// 名前のテキスト
	[SerializeField]
	private Text m_GuildMemberNameText = null;
	// メンバー種別名のテキスト
	[SerializeField]
	private Text m_GuildMemberKindText = null;

	public void InitItem() {
		m_GuildMemberNameText.text = string.Empty;
		m_GuildMemberKindText.text = string.Empty;
	}

	public void UpdateItem(GuildMemberData guildMemberData){
		m_GuildMemberNameText.text = guildMemberData.userName;
		// Kind value 2, cast to byte, builds the text key Guild_MemberKind2.
		m_GuildMemberKindText.text = TextGetter.Get( string.Format( "Guild_MemberKind{0}", (byte)guildMemberData.GuildMemberKind ) );
	}

	public void OnClickItem() {
		Debug.Log( "OnClickItem" );
	}
}
