/// <summary>
/// Byte difficulty with no 1; values 2 to 4 equal eDifficulty's Medium, High and Special.
/// </summary>
public enum ePromotionExamDifficulty : byte
{
    None = 0,
    medium = 2,
    high = 3,
    Special = 4,
}
