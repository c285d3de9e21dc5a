/// <summary>
/// バトルステータス.
/// </summary>
public enum eBattleStatus : byte
{
	/// <summary>
	/// Values are grouped by tens per phase, so a status's tens digit gives its stage, e.g. 31 and
	/// 30 are both in the quest setup stage.
	/// </summary>
	None = 0,
	FriendOffer = 10, //フレンドモードのオファー中(ルーム作成済み)
	PublicOffer = 11, //一般オファー中(ルーム作成済み)
	NoneOffer = 12,   //オファー中ではないがルーム作成済み
	Joined = 20,      //ルーム参加済み
	TeamReady = 21,   //メンバーの準備OK状態
	QuestReady = 30,  //エリアへの配置状態
	QuestRoomCreate  = 31, //クエストルーム作成済み(ルーム作成したのに参加していない状態)
	Quest = 40,       //クエスト中
	QuestEntry = 41,  //クエスト中止エントリー
	QuestEnd = 50,    //クエスト終了
	QuestEndNotEntry = 51, //待ち合わせ無しでのクエスト終了
}
