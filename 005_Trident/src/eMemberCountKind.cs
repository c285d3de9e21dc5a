/// <summary>
/// メンバー人数種別.
/// </summary>
public enum eMemberCountKind : byte
{
    /// <summary>
    /// None is 0; the four member-count bands take 1 through 4.
    /// </summary>
    None,
    OneFromFive,
    SixFromTen,
    ElevenFromFifteen,
    SixteenFromTwenty,
}
