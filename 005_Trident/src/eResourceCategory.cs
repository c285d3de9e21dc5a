/// <summary>
/// リソースキーのグループ(読み込むものの種類)
/// </summary>
public enum eResourceCategory : uint
{
	None = 0,
	/// <summary>
	/// Values count up from None = 0, so inserting a member shifts every later value.
	/// </summary>
	ICON,
	MODEL,
	MAPCHIP,
	MAP_BACKGROUND,
	MAP_OBJECT,
	SPRITE,
	WEB_IMAGE,
	EFFECT,
	CAMPAIGN_BOX,
}
