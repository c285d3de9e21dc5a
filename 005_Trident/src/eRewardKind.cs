/// <summary>
/// 報酬種別(TorokkoConst.eRewardTypeと同じ値)
/// </summary>
public enum eRewardKind : byte
{
	/// <summary>
	/// The underlying type is byte, so every eRewardType value used here must fit in 0..255.
	/// </summary>
	ITEM = TorokkoConst.eRewardType.ITEM,
	CHARA_AVATAR = TorokkoConst.eRewardType.CharaAvatar,
	TOROKKO_AVATAR = TorokkoConst.eRewardType.TorokkoAvatar,
}
