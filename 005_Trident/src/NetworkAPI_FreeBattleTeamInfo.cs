/// <summary>
/// Team-info request, with first-connection flag, for the free-battle team endpoint.
/// </summary>
public class NetworkAPI_FreeBattleTeamInfo : NetworkAPI_BaseTeamInfo
{
	protected override string GetURL() { return SystemManager.GetApiUrl("freeBattle/teamInfo"); }
}
