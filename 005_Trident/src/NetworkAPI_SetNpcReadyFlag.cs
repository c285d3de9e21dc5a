/// <summary>
/// Same ready-flag request as other teams, aimed at the NPC endpoint.
/// </summary>
public class NetworkAPI_SetNpcReadyFlag : NetworkAPI_BaseTeamSetReadyFlag
{
    protected override string GetURL() { return SystemManager.GetApiUrl("team/setNpcReadyFlag"); }
}
