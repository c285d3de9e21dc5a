/// <summary>
/// ヘルプID(ヘルプマスターのID)
/// </summary>
public enum eTorokkoHelpIndex
{
	BattleCampaignIcon = 1,
}
