/*
 * Popup listing the users a group create or invite did not add; Initialize stores the list and
 * OnPreShow builds the rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatNoneInviteMemberView : BasePopupView
{
	[SerializeField] private ChatMemberListComponent m_ListParts;
	private List<ChatUserData> m_NoneInviteUserList;
	

	public ChatNoneInviteMemberView()
	{

	}

	/// <summary>
	/// Must run before the popup shows, since OnPreShow reads this list.
	/// </summary>
	public void Initialize( List<ChatUserData> _noneInviteUserList )
	{
		m_NoneInviteUserList = _noneInviteUserList;
	}

	/// <summary>
	/// Rows get no member kind, no long-tap handler and no selection map.
	/// </summary>
	private void CreateList( List<ChatUserData> _userList, string _noneText, System.Action<object> _tapCallback )
	{
		m_ListParts.Initialize(_userList , eMemberKind.None, _tapCallback, null, _noneText);
	}
	
	/// <summary>
	/// Opens the tapped user's detail popup with no close callback.
	/// </summary>
	private void OnTapMemberListItemCallback( object param)
	{
		ChatMemberListItem _item = param as ChatMemberListItem;
		ChatUserData _userData = _item.ChatUserData;
		UserDetailView _view = MenuManager.OpenPopup<UserDetailView>(
										(v) =>
										{
											v.Initialize( _userData.userId, false, UserDetailView.eUserDetailType.Information, null );
										},
										Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
	}

	public override void OnPreShow()
	{
		CreateList( m_NoneInviteUserList, string.Empty, OnTapMemberListItemCallback ); 
	}
}
