/// <summary>
/// フレンド関連の定義
/// </summary>
public class Friend
{
	/// <summary>
	/// 募集しているフレンドの種類(サーバーのfriendOfferKind). 1,2,5はフレンド・ギルド・LINEフレンド
	/// </summary>
	public enum FriendKindValue : uint
	{
		GAME_FRIEND = 1,
		MY_PAGE_FRIEND = 2,
		LINE_APP_FRIEND = 5,
	}
}
