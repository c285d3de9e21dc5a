/// <summary>
/// ギルドランク種別.
/// </summary>
public enum eGuildRankKind : byte
{
	/// <summary>
	/// S is 1 and F is 7, so sorting ascending puts the best rank first; there is no zero member.
	/// </summary>
	S			= 1	,		// S
	A			= 2	,		// A
	B			= 3	,		// B
	C			= 4	,		// C
	D			= 5	,		// D	
	E			= 6	,		// E
	F			= 7	,		// F
}
