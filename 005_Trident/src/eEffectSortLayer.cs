/// <summary>
/// エフェクトソートレイヤー.
/// </summary>
public enum eEffectSortLayer : int
{
	/// <summary>
	/// Higher values are drawn further in front; Attach at 1 is the rearmost.
	/// </summary>
	None = 0,
	Attach = 1,// 付属(最奥)
	Permanent = 2,// 常時
	Oneshot = 3,// 1回発動
	Damage = 4,// ダメージ
	Attack = 5,// 攻撃・防御(前)
	CommandBalloonEffect = 6,//コマンド演出
}
