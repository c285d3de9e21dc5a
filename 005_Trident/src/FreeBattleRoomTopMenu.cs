/*
 * Shows the free battle title and two buttons, create and join, each of which forwards to a
 * callback held in a FreeBattleRoomTopTransfer passed to Initialize. If Initialize gets any other
 * object, the transfer is null and both buttons do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フリーバトルルームメニュー
/// </summary>
public class FreeBattleRoomTopMenu : BaseBattleFrontSubMenu
{
	[SerializeField] private Text m_txtTitle;

	private FreeBattleRoomTopTransfer m_Transfer;

	/// <summary>
	/// フリーバトルヘルプID
	/// </summary>
	public override int HelpId{ get { return 10084; } }

	public override void Initialize( BattleFrontTopMenu _navi, object _obj )
	{
		base.Initialize( _navi, _obj );
		// An as-cast gives null for other argument types, which the null checks in both click
		// handlers rely on.
		m_Transfer = _obj as FreeBattleRoomTopTransfer;
		m_txtTitle.text = TextGetter.Get( "BattleFront_FreeBattle" );
		SetOldMenuType(eBattleFrontMenu.FreeBattleTop);
	}

	/// <summary>
	/// ルーム作成遷移
	/// </summary>
	public void OnClickCreateRoom()
	{
		if ( m_Transfer != null )
			m_Transfer.onRoomCreateTransitionCallback();
	}

	/// <summary>
	/// ルーム番号入力遷移
	/// </summary>
	public void OnClickJoinRoom()
	{
		if ( m_Transfer != null )
			m_Transfer.onRoomJoinTransitionCallback();
	}

	/// <summary>
	/// Holds the two navigation callbacks. The private setters fix them at construction, so the
	/// menu cannot replace them.
	/// </summary>
	public class FreeBattleRoomTopTransfer
	{
		public delegate void RoomCreateTransition();

		public delegate void RoomJoinTransition();
		
		public FreeBattleRoomTopTransfer( RoomCreateTransition _createCallback, RoomJoinTransition _joinCallback )
		{
			onRoomCreateTransitionCallback = _createCallback;
			onRoomJoinTransitionCallback = _joinCallback;
		}
		
		public RoomCreateTransition onRoomCreateTransitionCallback { get; private set; }
		
		public RoomJoinTransition onRoomJoinTransitionCallback { get; private set; }
	}
}
