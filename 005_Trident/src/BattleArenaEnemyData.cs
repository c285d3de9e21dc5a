/*
 * Describes one arena enemy: identity, stats, element and unit type, and up to six capability kind
 * and ID pairs. Raw fields come from the deserializer. OnAfterDeserialize then derives the values
 * that are not stored in the form callers use: the numeric level from its string, and the icon
 * sprite and atlas names from unitId.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleArenaEnemyData : BaseAPIDeserializeData
{
	[SerializeField]
	private uint enemyId;
	[SerializeField]
	private uint unitId;
	/// <summary>
	/// The level arrives as a string and is exposed only through the parsed ushort Level.
	/// </summary>
	[SerializeField]
	private string level;
	[SerializeField]
	private uint hp;
	[SerializeField]
	private uint str;
	[SerializeField]
	private uint def;
	[SerializeField]
	private TorokkoConst.eElementType attrKind;
	[SerializeField]
	private TorokkoConst.eUnitType paramType;
	[SerializeField]
	private byte capabilityKind1;
	[SerializeField]
	private uint capabilityId1;
	[SerializeField]
	private byte capabilityKind2;
	[SerializeField]
	private uint capabilityId2;
	[SerializeField]
	private byte capabilityKind3;
	[SerializeField]
	private uint capabilityId3;
	[SerializeField]
	private byte capabilityKind4;
	[SerializeField]
	private uint capabilityId4;
	[SerializeField]
	private byte capabilityKind5;
	[SerializeField]
	private uint capabilityId5;
	[SerializeField]
	private byte capabilityKind6;
	[SerializeField]
	private uint capabilityId6;

	public BattleArenaEnemyData()
	{
	}

	public uint EnemyId{get {return this.enemyId;}}
	public uint UnitId{get {return this.unitId;}}
	public ushort Level { get; private set; }
	public uint Hp{ get{ return this.hp;} }
	public uint Str{ get{ return this.str;} }
	public uint Def{ get{ return this.def;} }
	public TorokkoConst.eElementType AttrKind { get{ return this.attrKind;} }
	public TorokkoConst.eUnitType ParamType { get{ return this.paramType;} }
	public byte CapabilityKind1 { get{ return this.capabilityKind1;} }
	public uint CapabilityId1 { get{ return this.capabilityId1;} }
	public byte CapabilityKind2 { get{ return this.capabilityKind2;} }
	public uint CapabilityId2 { get{ return this.capabilityId2;} }
	public byte CapabilityKind3 { get{ return this.capabilityKind3;} }
	public uint CapabilityId3 { get{ return this.capabilityId3;} }
	public byte CapabilityKind4 { get{ return this.capabilityKind4;} }
	public uint CapabilityId4 { get{ return this.capabilityId4;} }
	public byte CapabilityKind5 { get{ return this.capabilityKind5;} }
	public uint CapabilityId5 { get{ return this.capabilityId5;} }
	public byte CapabilityKind6 { get{ return this.capabilityKind6;} }
	public uint CapabilityId6 { get{ return this.capabilityId6;} }

    public string atlasName { get; private set; }
    public string spriteName { get; private set; }

	public override void OnAfterDeserialize()
	{
		ushort value;
        // If the string is null, not a number or above 65535, parsing fails and Level keeps its
        // previous value, which is 0 on a fresh object.
        if(UInt16.TryParse(level, out value))
        {
			this.Level = value;
		}

        // spriteName must be set first because the atlas lookup is keyed by it.
        spriteName = GetSpriteName(unitId);
        atlasName = MasterEnemyIcons.Get(spriteName);
    }

    public static string GetSpriteName(uint id)
    {
        // D4 pads to at least four digits. For example, unitId 12 gives enemy_0012_thum, while
        // 12345 keeps all five digits as enemy_12345_thum.
        return string.Format("enemy_{0}_thum", id.ToString("D4"));
    }
}
