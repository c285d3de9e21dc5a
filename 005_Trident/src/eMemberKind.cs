/// <summary>
/// メンバー種別.
/// </summary>
public enum eMemberKind : int
{
	/// <summary>
	/// Values follow declaration order, so None is 0 and LineFriend is 5.
	/// </summary>
	None,// 未指定
	Friend,// フレンド
	Guild,// ギルド
	Other,// その他
	Mine,// 自分
	LineFriend,	// LINEフレンド
	Random,	// ランダム
	Coop,	// 協力
	MINE = Mine,	// 自分
	GUILD_MINE = Mine,	// 自分のギルド
	GUILD_OTHER = Other,	// 他のギルド
	Member = Guild,	// ギルドメンバー
}
