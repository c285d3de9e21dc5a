/// <summary>
/// Points the shared two-unit set request at the free-battle endpoint.
/// </summary>
public class NetworkAPI_FreeBattleSetUnit : NetworkAPI_BaseSetUnit
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("freebattle/setUnit");
	}
}
