/// <summary>
/// Ready-flag request (1 ready, 0 not) for the guild-team endpoint.
/// </summary>
public class NetworkAPI_GuildTeamSetReadyFlag : NetworkAPI_BaseTeamSetReadyFlag
{
    protected override string GetURL() { return SystemManager.GetApiUrl("guildTeam/setReadyFlag"); }
}
