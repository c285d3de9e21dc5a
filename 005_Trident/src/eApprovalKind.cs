/// <summary>
/// 承認種別
/// </summary>
public enum eApprovalKind : byte
{
    /// <summary>
    /// Byte values are exchanged as numbers, so keep them fixed.
    /// </summary>
    Auto = 1,           // 自動承認
    Manual = 2,         // 手動承認
}
