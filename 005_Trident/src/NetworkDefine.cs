/// <summary>
/// 通信の定義
/// </summary>
public static class NetworkDefine
{
	// チーム作成・入室のエラーコード. 通常400/410, 昇級検定401/411, ギルド対抗戦402/412, バトルキャンペーン403/413

	/// <summary>
	/// チーム作成時: すでにチームを作成済み
	/// </summary>
	public const int RESCODE_ENTRY_NO_PARTY_TEAM_NUM_OVER = 403;

	/// <summary>
	/// チーム入室時: すでにチームに入室済み
	/// </summary>
	public const int RESCODE_ALREADY_ENTRY_WHEN_TEAM_ENTRY_TEAM_CREATE = 413;
}
