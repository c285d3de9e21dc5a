/// <summary>
/// 画面ごとに読むアセットのリソースサブグループ(eResourceSubIdの値)
/// </summary>
public enum eAssetBundle : uint
{
	/// <summary>
	/// ギルドビンゴの盤面に出すユーザーアイコン
	/// </summary>
	GuildBingoBasePanel = eResourceSubId.USER_ICON,
}
