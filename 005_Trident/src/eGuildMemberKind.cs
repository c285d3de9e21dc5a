/// <summary>
/// ギルドメンバー種別.
/// </summary>
public enum eGuildMemberKind : byte
{
	/// <summary>
	/// Smaller number means higher authority; there is no zero member.
	/// </summary>
	Master		= 1	,	// マスター
	SubMaster	= 2	,	// サブマスター
	Member		= 3		// メンバー
}
