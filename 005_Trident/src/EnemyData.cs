/*
 * Describes one enemy unit: id, unit id, level, hp, attack, defense, element, unit type and six
 * capability kind and id pairs. It is built either from a string-keyed dictionary or by copying a
 * BattleArenaEnemyData. Both constructors end by deriving the sprite name from the unit id and
 * then looking up the atlas in MasterEnemyIcons with that sprite name. All values are read-only
 * after construction.
 */
using System.Collections.Generic;

public class EnemyData : BaseData
{
	public EnemyData(Dictionary<string, object> data)
	{
		this.enemyId = DataGetter.GetDictData<uint>(data, "enemyId");
		this.unitId = DataGetter.GetDictData<uint>(data, "unitId");
		this.level = DataGetter.GetDictData<ushort>(data, "level");
		this.hp = DataGetter.GetDictData<uint>(data, "hp");
		this.str = DataGetter.GetDictData<uint>(data, "str");
		this.def = DataGetter.GetDictData<uint>(data, "def");
		// attrKind and paramType are read as short and cast to their enums without range checks.
		this.attrKind = (TorokkoConst.eElementType)DataGetter.GetDictData<short>(data, "attrKind");
		this.paramType = (TorokkoConst.eUnitType)DataGetter.GetDictData<short>(data, "paramType");
		// Six fixed slots each hold a byte kind and a uint id. Slot n is read from the keys
		// capabilityKindn and capabilityIdn.
		this.capabilityKind1 = DataGetter.GetDictData<byte>(data, "capabilityKind1");
		this.capabilityId1 = DataGetter.GetDictData<uint>(data, "capabilityId1");
		this.capabilityKind2 = DataGetter.GetDictData<byte>(data, "capabilityKind2");
		this.capabilityId2 = DataGetter.GetDictData<uint>(data, "capabilityId2");
		this.capabilityKind3 = DataGetter.GetDictData<byte>(data, "capabilityKind3");
		this.capabilityId3 = DataGetter.GetDictData<uint>(data, "capabilityId3");
		this.capabilityKind4 = DataGetter.GetDictData<byte>(data, "capabilityKind4");
		this.capabilityId4 = DataGetter.GetDictData<uint>(data, "capabilityId4");
		this.capabilityKind5 = DataGetter.GetDictData<byte>(data, "capabilityKind5");
		this.capabilityId5 = DataGetter.GetDictData<uint>(data, "capabilityId5");
		this.capabilityKind6 = DataGetter.GetDictData<byte>(data, "capabilityKind6");
		this.capabilityId6 = DataGetter.GetDictData<uint>(data, "capabilityId6");
		// spriteName must be set before atlasName, because the atlas lookup uses the sprite name
		// as its key.
		this.spriteName = GetSpriteName(this.unitId);
		this.atlasName = MasterEnemyIcons.Get(this.spriteName);
	}
	/// <summary>
	/// Copies each value across without casts, so the arena data's member types must already match
	/// these properties.
	/// </summary>
	public EnemyData(BattleArenaEnemyData data)
	{
		this.enemyId = data.EnemyId;
		this.unitId = data.UnitId;
		this.level = data.Level;
		this.hp = data.Hp;
		this.str = data.Str;
		this.def = data.Def;
		this.attrKind = data.AttrKind;
		this.paramType = data.ParamType;
		this.capabilityKind1 = data.CapabilityKind1;
		this.capabilityId1 = data.CapabilityId1;
		this.capabilityKind2 = data.CapabilityKind2;
		this.capabilityId2 = data.CapabilityId2;
		this.capabilityKind3 = data.CapabilityKind3;
		this.capabilityId3 = data.CapabilityId3;
		this.capabilityKind4 = data.CapabilityKind4;
		this.capabilityId4 = data.CapabilityId4;
		this.capabilityKind5 = data.CapabilityKind5;
		this.capabilityId5 = data.CapabilityId5;
		this.capabilityKind6 = data.CapabilityKind6;
		this.capabilityId6 = data.CapabilityId6;
		// Uses the same derivation as the dictionary constructor, so both paths give matching
		// sprite and atlas names for the same unit id.
		this.spriteName = GetSpriteName(unitId);
		this.atlasName = MasterEnemyIcons.Get(this.spriteName);
	}
	public uint enemyId { get; private set; }
	public uint unitId { get; private set; }
	public ushort level { get; private set; }
	public uint hp { get; private set; }
	public uint str { get; private set; }
	public uint def { get; private set; }
	public byte capabilityKind1 { get; private set; }
	public uint capabilityId1 { get; private set; }
	public byte capabilityKind2 { get; private set; }
	public uint capabilityId2 { get; private set; }
	public byte capabilityKind3 { get; private set; }
	public uint capabilityId3 { get; private set; }
	public byte capabilityKind4 { get; private set; }
	public uint capabilityId4 { get; private set; }
	public byte capabilityKind5 { get; private set; }
	public uint capabilityId5 { get; private set; }
	public byte capabilityKind6 { get; private set; }
	public uint capabilityId6 { get; private set; }
	public TorokkoConst.eElementType attrKind { get; private set; }
	public TorokkoConst.eUnitType paramType { get; private set; }
	public string atlasName { get; private set; }
	public string spriteName { get; private set; }
	/// <summary>
	/// Builds the icon sprite name by zero-padding the id to at least four digits. For example, id
	/// 12 gives enemy_0012_thum and id 12345 gives enemy_12345_thum.
	/// </summary>
	public static string GetSpriteName(uint id)
	{
		return string.Format("enemy_{0}_thum", id.ToString("D4"));
	}
}
