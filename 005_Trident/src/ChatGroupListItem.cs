/*
 * One row of a chat group list. Initialize stores the group data and three callbacks, then
 * SetParam fills in the title and the settings button from that data. The badge shows only when
 * this group is not the current group and isBatch is set. Each button handler passes the row
 * itself to its callback, so the owner can read GetChatGroupData. When a callback is null, that
 * tap does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChatGroupListItem : MonoBehaviour, ListView.IListItem {
	const int CONST_OMISSION_COUNT = 12;

	[SerializeField]
	private Text m_ChatGroupTitle;
	[SerializeField]
	private GameObject m_objChatRoomBatch;	//バッチ表示
	[SerializeField]
	private Button m_SettingBtn;			//設定

	private ChatGroupData m_ChatGroupData;		//チャットグループデータ
	private Action<object> m_OnClickGroupBtn;	//選択ボタン
	private Action<object> m_OnLongClickGroupBtn;	//選択ボタン
	private Action<object> m_OnClickSetting;	//設定ボタン				

	//初期化
	public void Initialize(int _index, ulong _ulCurrentChatGroupId, ChatGroupData _chatGroupData, Action<object> _onClickGroupBtn, Action<object> _onLongClickGroupBtn, Action<object> _onClickSetting)
	{
		m_ChatGroupData	= _chatGroupData;
		m_OnClickGroupBtn	= _onClickGroupBtn;
		m_OnLongClickGroupBtn = _onLongClickGroupBtn;
		m_OnClickSetting	= _onClickSetting;

		//パラメータ設定
		SetParam( _ulCurrentChatGroupId );
	}


	//パラメータの取得
	private void	SetParam( ulong _ulCurrentChatGroupId )
	{

		//テキスト設定
		if(m_ChatGroupData.memberCount > 0) {
			// With members, the name and then the member count go into the localized format. With
			// a count of zero or less, only the bare name is shown.
			m_ChatGroupTitle.text = string.Format(TextGetter.Get("Chat_Group_List_Item_Name"), m_ChatGroupData.name, m_ChatGroupData.memberCount);
		}
		else {
			m_ChatGroupTitle.text = m_ChatGroupData.name;
		}
		//ボタンの切り替え
		if(m_ChatGroupData.chatGroupId == 0) {
			// Group id 0 gets no settings button; every other id shows it.
			m_SettingBtn.gameObject.SetActive(false);
		}
		else {
			m_SettingBtn.gameObject.SetActive(true);
		}
		//バッチ表示
		m_objChatRoomBatch.SetActive( _ulCurrentChatGroupId != m_ChatGroupData.chatGroupId && m_ChatGroupData.isBatch );
	}

	//名前の設定
	public void SetChangeName(string _name)
	{
		// Unlike SetParam, this always uses the format with the stored member count, even when the
		// count is zero. The name in the stored group data is left unchanged.
		m_ChatGroupTitle.text = string.Format( TextGetter.Get("Chat_Group_List_Item_Name"), _name, m_ChatGroupData.memberCount);
	}

	//選択ボタン
	public void OnClickGroupBtn()
	{
		if(m_OnClickGroupBtn != null) {
			m_OnClickGroupBtn(this);
		}
	}

	//選択ボタン長押し
	public void OnLongClickGroupBtn()
	{
		if(m_OnLongClickGroupBtn != null) {
			m_OnLongClickGroupBtn(this);
		}
	}


	//設定ボタン
	public void OnClickSetting()
	{
		if(m_OnClickSetting != null) {
			m_OnClickSetting(this);
		}
	}


	/********************************
	* 各種データ取得
	********************************/
	public ChatGroupData GetChatGroupData()
	{
		return m_ChatGroupData;
	}
}
