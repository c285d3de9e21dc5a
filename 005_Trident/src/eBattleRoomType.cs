/// <summary>
/// バトル部屋種別.
/// </summary>
public enum eBattleRoomType : byte
{
	Solo = 10, // ソロプレイ
	Normal = 11,// 通常クエスト
	/// <summary>
	/// Obsolete members stay so stored or received values of 20 and 30 still map to a name.
	/// </summary>
	[System.Obsolete("Deplecated")]
    Boss = 20,// ボス戦
	[System.Obsolete("Deplecated")]
    GuildBoss = 30,// ギルドボス戦

	Three = 40,//3Line専用

	Tournament = 50,//闘技場
	TournamentThree = 51,//トーナメント3Line

	Tutorial = 99,
}
