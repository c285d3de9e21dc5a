/// <summary>
/// Team dissolution request aimed at the guild-team endpoint.
/// </summary>
public class NetworkAPI_GuildTeamDissolution : NetworkAPI_BaseTeamDissolution
{
    protected override string GetURL() { return SystemManager.GetApiUrl("guildTeam/dissolution"); }
}
