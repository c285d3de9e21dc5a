/// <summary>
/// コマンドで再生するプレイヤーアニメーション(BattlePlayer.eAction の番号)
/// </summary>
public static class PlayerAnimationClipDataKey
{
	// ATKn is the action the sibling commands play by number: 20 + n (ATK1 = 21 Unique1, ATK2 = 22 Unique2)
	public const int ATK1 = (int)BattlePlayer.eAction.Unique1;
	public const int ATK2 = (int)BattlePlayer.eAction.Unique2;
	public const int ATK5 = 25;
	public const int UNIQUE2_START = (int)BattlePlayer.eAction.Unique2Loop;
	public const int UNIQUE2_END = (int)BattlePlayer.eAction.Unique2LoopEnd;
}
