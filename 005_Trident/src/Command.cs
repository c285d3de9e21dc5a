/// <summary>
/// コマンドごとの固定値(C_nnn は Command000nnn クラスの番号)
/// </summary>
public static class Command
{
	public static class C_042
	{
		public const uint ID = 42;
	}
}
