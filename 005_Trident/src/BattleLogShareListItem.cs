/*
 * Draws one chat group row in the battle log share list and reports taps on it. Initialize stores
 * the group data and the tap callback and sets the title. OnClickGroupBtn passes the row itself to
 * the callback, so the handler can read the group back through GetChatGroupData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BattleLogShareListComponentにて表示するグループ1つ分のコンポーネント
/// </summary>
public class BattleLogShareListItem : MonoBehaviour, ListView.IListItem
{
    /// <summary>
    /// グループ名
    /// </summary>
    [SerializeField]
    private Text m_ChatGroupTitle = null;
    
    /// <summary>
    /// チャットグループデータ
    /// </summary>
    private ChatGroupData m_ChatGroupData;
    
    /// <summary>
    /// グループボタンを押した時のコールバック
    /// </summary>
    private Action<object> m_OnClickGroupBtn;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_index">インデックス</param>
    /// <param name="_chatGroupData">チャットグループデータ</param>
    /// <param name="_onClickGroupBtn">グループボタンを押した時のコールバック</param>
    public void Initialize(int _index, ChatGroupData _chatGroupData, Action<object> _onClickGroupBtn) {
        this.m_ChatGroupData = _chatGroupData;
        this.m_OnClickGroupBtn = _onClickGroupBtn;

        // Groups with a nonzero ID show a localized title built from the name and the member
        // count. A group whose ID is 0 shows only its name.
        if( m_ChatGroupData.chatGroupId != 0 ){
            m_ChatGroupTitle.text = string.Format( TextGetter.Get( "Chat_Group_List_Item_Name" ), m_ChatGroupData.name, m_ChatGroupData.memberCount );
        }else{
            m_ChatGroupTitle.text = m_ChatGroupData.name;
        }
    }
    
    /// <summary>
    /// グループ選択ボタンが押された時の動作
    /// </summary>
    public void OnClickGroupBtn() {
        // With no callback set, a tap does nothing.
        if (m_OnClickGroupBtn != null) {
            m_OnClickGroupBtn(this);
        }
    }
    
    /// <summary>
    /// データ取得
    /// </summary>
    /// <returns>チャットグループデータ</returns>
    public ChatGroupData GetChatGroupData(){
        return m_ChatGroupData;
    }
}
