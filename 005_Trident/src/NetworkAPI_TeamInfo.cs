/// <summary>
/// Team-info request with first-connection flag, using the plain team endpoint.
/// </summary>
public class NetworkAPI_TeamInfo : NetworkAPI_BaseTeamInfo
{
	protected override string GetURL() { return SystemManager.GetApiUrl("team/info"); }
}
