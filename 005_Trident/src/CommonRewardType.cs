/// <summary>
/// 報酬種別の共通定義
/// </summary>
public class CommonRewardType
{
	/// <summary>
	/// マスターのrewardKind(TorokkoConst.eRewardTypeと同じ値). Stoneは石(ゴールド)
	/// </summary>
	public static class MasterRewardKind
	{
		/// <summary>
		/// Each constant is the byte value of the matching TorokkoConst.eRewardType member, so it
		/// can be compared with raw rewardKind bytes; Stone maps to GOLD and Vehicle to
		/// TorokkoAvatar.
		/// </summary>
		public const byte Chara = (byte)TorokkoConst.eRewardType.Chara;
		public const byte Item = (byte)TorokkoConst.eRewardType.Item;
		public const byte Stone = (byte)TorokkoConst.eRewardType.GOLD;
		public const byte CharaAvatar = (byte)TorokkoConst.eRewardType.CharaAvatar;
		public const byte Vehicle = (byte)TorokkoConst.eRewardType.TorokkoAvatar;
	}
}
