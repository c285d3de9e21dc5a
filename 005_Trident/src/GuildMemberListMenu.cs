/*
 * Popup listing users. Init stores the callbacks and guild data, sets the title, then starts
 * CreateList. CreateList waits until the popup is active, builds the rows through m_ListParts, and
 * keeps vertical scrolling off until SetIsShow(true) is called. SetIsClose(true) stops that wait
 * before any rows are built. A row tap picks a UserDetailView mode by comparing the tapped user
 * with the player and the guild master. An optional callback can take over the tap instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// ギルドメンバー一覧ポップアップクラス
/// </summary>
public class GuildMemberListMenu : MonoBehaviour {
	[SerializeField]
	private Text m_Title = null;
	[SerializeField]
	private ScrollRect m_ScrollRect = null;

	[SerializeField] private GuildMemberComponent m_ListParts = null;

	//親ギルドデータ
	private GuildData	m_GuildData = null;
	//Closeイベント
	private System.Action<object>		m_UserDetailViewCloseCallback = null;
	//ユーザーアイテムがタップされた時のイベント
	private System.Func<object, bool>		m_UserItemTapCallback = null;
	//キックタップ時イベント
	private System.Action<object>		m_KickTapCallback = null;
	//閉じる判定
	private bool	m_isClosePopup = false;
	//表示された判定
	private bool m_isShowPopup = false;
	//自ギルド判定
	private bool	m_IsMyGuild = false;
	//リストが初回作成判定
	private bool	m_isListStart = true;

	/// <summary>
	/// Resets both wait flags for a reused popup. A flag left true from an earlier showing would
	/// let CreateList skip its waits.
	/// </summary>
	public void InitParam() {
		m_isClosePopup = false;
		m_isShowPopup = false;
	}

	public void Init(
		List<UserData> _guildMemberList,
		string _title,
		string _searchNoneText,
		System.Action<object> _userDetailViewCloseCallback,
		GuildData _guildData = null,
		System.Func<object, bool> _userItemTapCallback = null,
		int _disableListNum = -1, System.Action<object> _kickTapCallback = null,
		bool _isMyGuild = false) {

		m_UserDetailViewCloseCallback = _userDetailViewCloseCallback;
		m_UserItemTapCallback = _userItemTapCallback;
		m_KickTapCallback = _kickTapCallback;
		m_GuildData = _guildData;
		m_IsMyGuild = _isMyGuild;
		SetParam(_title);

		// Runs on the manager singleton because Unity cannot start a coroutine on an inactive
		// GameObject, and this popup may not be active yet.
		SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine( CreateList(_guildMemberList, _searchNoneText, _disableListNum) );
	}

	private System.Collections.IEnumerator CreateList( List<UserData> _guildMemberList, string _searchNoneText, int _disableListNum ) {
		// Polls once per frame until the popup is active in the hierarchy. A close request ends
		// the coroutine without building any rows.
		while( !gameObject.activeInHierarchy ) {
			if( m_isClosePopup == true ) {
				yield break;
			}
			yield return null;
		}

		// m_isListStart is true only for the first build; every later Init passes false.
		m_ListParts.Initialize(
			_guildMemberList, _disableListNum, OnTapListItem, OnLongTapListItem, _searchNoneText, m_isListStart, m_KickTapCallback, m_IsMyGuild);
		m_isListStart = false;
		
		// Scrolling stays locked until the show flag is set, then is turned back on.
		SetScroll(false);
		while( m_isShowPopup == false ) {
			yield return null;
		}
		SetScroll(true);
	}

	private void SetParam(string _title) {
		m_Title.text = _title;
	}

	/// <summary>
	/// [Click]リストがタップされた時
	/// </summary>
	/// <param name="param">Parameter.</param>
	private void OnTapListItem(object param) {
		// Mode stays Information unless the tapped user is the player (MyUserData) or the player
		// is this guild's master. In that case it is MasterGuildMember for member rows and
		// GuildJoin for other rows. With no guild data, the master check is skipped.
		var type = UserDetailView.eUserDetailType.Information;
		var item = param as GuildMemberDetailListItem;
		UserData userData = item.GetUserData();

		if (userData.userId == SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId) {
			type = UserDetailView.eUserDetailType.MyUserData;

		} else if (m_GuildData != null && m_GuildData.MasterUserId == SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId) {
			if (item.IsGuildMemberItem() == true) {
				type = UserDetailView.eUserDetailType.MasterGuildMember;
			} else {
				type = UserDetailView.eUserDetailType.GuildJoin;
			}
		}

		// A callback returning true consumes the tap, and no detail popup opens.
		if( m_UserItemTapCallback != null && m_UserItemTapCallback( userData ) ) {
			return;
		}

		MenuManager.OpenPopup<UserDetailView>(
			(v) => {
				// The lambda captures userData and the chosen type for use when the popup
				// initializes.
				v.Initialize( userData.userId, false, type, m_UserDetailViewCloseCallback, userData ); },
			Vector3.zero,
			0.85f,
			MenuManager.eAnimType.FadeOnly
			);
	}

	/// <summary>
	/// [LongTap]リストがロングタップされた時
	/// </summary>
	/// <param name="param">Parameter.</param>
	private void OnLongTapListItem(object param) {
	}

	public void SetScroll(bool enable) {
		m_ScrollRect.vertical = enable;
	}

	public void SetIsClose( bool enable ) {
		m_isClosePopup = enable;
	}
	public void SetIsShow( bool enable ) {
		m_isShowPopup = enable;
	}
}
