/// <summary>
/// コマンドで再生するプレイヤーアニメーション(BattlePlayer.eAction の番号)
/// </summary>
public enum ANIMATION_STATE_TYPE
{
	Action1 = BattlePlayer.eAction.Unique1,
	Action2 = BattlePlayer.eAction.Unique2,
}
