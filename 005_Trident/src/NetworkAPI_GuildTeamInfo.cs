/// <summary>
/// Team-info request, with first-connection flag, for the guild-team endpoint.
/// </summary>
public class NetworkAPI_GuildTeamInfo : NetworkAPI_BaseTeamInfo
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guildTeam/info"); }
}
