/// <summary>
/// 関係・フレンド追加用リスト項目.
/// </summary>
public abstract class HeaderAddListItemData
{
}
