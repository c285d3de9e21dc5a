/// <summary>
/// リソースキーのサブグループ. 一覧が渡すサブグループID(ResourceManager.eSubGroupId)と同じ値
/// </summary>
public enum eResourceSubId : uint
{
	/// <summary>
	/// The values match eSubGroupId, so casting between the two enums keeps the meaning.
	/// </summary>
	UNIT = ResourceManager.eSubGroupId.Unit,
	MAP = ResourceManager.eSubGroupId.Map,
	ITEM = ResourceManager.eSubGroupId.Item,
	UNIT_MODEL = ResourceManager.eSubGroupId.UnitModel,
	SPRITE = ResourceManager.eSubGroupId.Sprite,
	MAPCHIP = ResourceManager.eSubGroupId.MapChip,
	MAP_BACKGROUND = ResourceManager.eSubGroupId.MapBackground,
	MAP_OBJECT = ResourceManager.eSubGroupId.MapObject,
	USER_ICON = ResourceManager.eSubGroupId.UserIcon,
	GUILD_ICON = ResourceManager.eSubGroupId.Guild,
	WEB_IMAGE = ResourceManager.eSubGroupId.WebImage,
	BATTLE_STAMP = ResourceManager.eSubGroupId.BattleStamp,
	PIECE = ResourceManager.eSubGroupId.UnitPiece,
	DUNGEON_ATLAS = ResourceManager.eSubGroupId.Dungeon,
	ENEMY_ICON = ResourceManager.eSubGroupId.EnemyIcon,
	CHAT_STAMP = ResourceManager.eSubGroupId.ChatStamp,
	/// <summary>
	/// EFFECT takes CHAT_STAMP's value + 1 and CAMPAIGN_BOX + 2. Neither has a matching eSubGroupId
	/// member.
	/// </summary>
	EFFECT,
	CAMPAIGN_BOX,
}
