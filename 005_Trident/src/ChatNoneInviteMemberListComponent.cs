/*
 * The same member list as ChatMemberListComponent, but with one user per row, because
 * ListItemCellCount returns 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatNoneInviteMemberListComponent : ChatMemberListComponent {
	//ソートしない場合の数字
	private static int	MAX_CELL			= 1;		//リストの最大数
	protected override	int	ListItemCellCount()
	{
		return MAX_CELL;
	}
}
