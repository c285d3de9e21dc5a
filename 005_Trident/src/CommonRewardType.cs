/// <summary>
/// 報酬種別の共通定義
/// </summary>
public class CommonRewardType
{
	/// <summary>
	/// マスターのrewardKind(TorokkoConst.eRewardTypeと同じ値). Stoneは石(ゴールド)
	/// </summary>
	public enum MasterRewardKind : byte
	{
		Chara = TorokkoConst.eRewardType.Chara,
		Item = TorokkoConst.eRewardType.Item,
		Stone = TorokkoConst.eRewardType.GOLD,
		CharaAvatar = TorokkoConst.eRewardType.CharaAvatar,
		Vehicle = TorokkoConst.eRewardType.TorokkoAvatar,
	}
}
