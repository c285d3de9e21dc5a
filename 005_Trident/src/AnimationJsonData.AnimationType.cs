partial class AnimationJsonData
{
	/// <summary>
	/// コマンドで再生するプレイヤーアニメーション(BattlePlayer.eAction の番号)
	/// </summary>
	public enum AnimationType
	{
		/// <summary>
		/// Each value is the number of the matching BattlePlayer.eAction member, so casting between
		/// the two enums keeps the action.
		/// </summary>
		ATK1 = BattlePlayer.eAction.Unique1,
		ATK2 = BattlePlayer.eAction.Unique2,
		ATK3 = BattlePlayer.eAction.Unique3,
	}
}
