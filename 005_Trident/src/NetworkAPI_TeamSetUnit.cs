/// <summary>
/// Points the shared two-unit set request at the team endpoint.
/// </summary>
public class NetworkAPI_TeamSetUnit : NetworkAPI_BaseSetUnit
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("team/setUnit");
	}
}
