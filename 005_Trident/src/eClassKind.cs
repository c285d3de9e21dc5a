/// <summary>
/// Byte class ranks from S 1 to D 5; Rank_S is another name for S.
/// </summary>
public enum eClassKind : byte
{
	None = 0,
	S = 1,
	A = 2,
	B = 3,
	C = 4,
	D = 5,
	Rank_S = S,
}
