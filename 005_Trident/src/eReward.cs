/// <summary>
/// 報酬種別(TorokkoConst.eRewardTypeと同じ値)
/// </summary>
public enum eReward
{
	Gold = TorokkoConst.eRewardType.GOLD,
}
