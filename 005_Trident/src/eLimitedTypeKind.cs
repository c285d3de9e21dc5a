/// <summary>
/// 限定クエスト種別.
/// </summary>
public enum eLimitedTypeKind : int
{
	/// <summary> 設置できるコマンドカウント数 </summary>
	CommandCount = 1,

	/// <summary> 所持できるコマンドカウント数 </summary>
	LimitHaveCommand = 2,
}
