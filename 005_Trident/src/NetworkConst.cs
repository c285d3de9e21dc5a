/// <summary>
/// Values are spaced out, so compare against the named members rather than ranges.
/// </summary>
public class NetworkConst {
	/// <summary>
	/// チーム状態
	/// </summary>
	public enum eTeamStatus
	{
		None        = 0,	// 無し
		FriendOffer = 10,	// フレンドにオファー中
		PublicOffer = 11,   // 野良にオファー中
		QuestEntryEnable =30, // クエストに入場可能
		QuestEntry = 40,	// クエストに入場中(ゲーム終了後、退部した場合もクエストに入場済みと認識)
	}
}
