/// <summary>
/// ユニットの状態フラグ(rentalFlagと同じ値). Rentalはレンタル中
/// </summary>
public enum eBHV_SkillSetFlag : byte
{
	Rental = 1,
}
