/// <summary>
/// ユーザーまわりの定義
/// </summary>
public static class User
{
	/// <summary>
	/// 全体チャットのチャットグループID(これより小さいIDは無い)
	/// </summary>
	public const ulong GENERAL_CHAT_ID = 0;
}
