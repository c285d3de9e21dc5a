/// <summary>
/// 一覧の画像を読むリソースのサブグループ. 値はResourceManager.eSubGroupIdと同じ
/// </summary>
public enum eTorokkoAssets_SubGroup : uint
{
	/// <summary>
	/// Decorations reads from the user-icon subgroup. The shared values make a cast to eSubGroupId
	/// valid.
	/// </summary>
	Decorations = ResourceManager.eSubGroupId.UserIcon,
	Symbol = ResourceManager.eSubGroupId.Dungeon,
	Stamp = ResourceManager.eSubGroupId.ChatStamp,
}
