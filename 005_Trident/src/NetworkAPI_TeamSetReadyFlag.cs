/// <summary>
/// Ready-flag request (1 ready, 0 not) aimed at the team endpoint.
/// </summary>
public class NetworkAPI_TeamSetReadyFlag : NetworkAPI_BaseTeamSetReadyFlag
{
	protected override string GetURL() { return SystemManager.GetApiUrl("team/setReadyFlag"); }
}
