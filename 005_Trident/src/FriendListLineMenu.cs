/// <summary>
/// Tab that lists the player's LINE friends who play; tapping one opens the profile.
/// </summary>
public class FriendListLineMenu : FriendListMenu {
	protected override string NontextKey { get { return "Friend_LineFriend_List_Nontext"; } }
}
