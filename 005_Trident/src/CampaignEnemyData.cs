/*
 * Describes one campaign enemy: ids, level, combat stats, attribute, param type and six pairs of
 * capability kind and id. Level arrives as a string and is parsed after deserialization. The same
 * step builds a thumbnail sprite name from the unit id and looks up its atlas in MasterEnemyIcons.
 * Every other value is a plain serialized field exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class CampaignEnemyData : BaseAPIDeserializeData
{
	[SerializeField]
	private uint			enemyId;		// 敵ステータスマスタのIndex
	public uint				EnemyId			{ get{ return enemyId; } }

	[SerializeField]
	private uint			unitId;			// ユニットのID
	public uint				UnitId			{ get{ return unitId; } }

	/// <summary>
	/// Kept as a string in the payload. Level holds the parsed value and stays 0 when parsing fails
	/// or the number exceeds 65535.
	/// </summary>
	[SerializeField]
	private string			level;			// レベル
	public ushort			Level			{ get; private set;}

	[SerializeField]
	private uint			hp;				// Hp
	public uint				Hp				{ get{ return hp; } }

	[SerializeField]
	private uint			str;			// 攻撃
	public uint				Str				{ get{ return str; } }

	[SerializeField]
	private uint			def;			// 防御
	public uint				Def				{ get{ return def; } }

	[SerializeField]
	private uint			attrKind;		// 属性種別

	[SerializeField]
	private uint			paramType;		// ParamType

	// 固有スキル用データ
	/// <summary> データの種類</summary>
	[SerializeField] private byte														capabilityKind1;

	/// <summary> 固有スキルId(なければ0)</summary>
	[SerializeField] private uint														capabilityId1;

	/// <summary> データの種類</summary>
	[SerializeField] private byte														capabilityKind2;

	/// <summary> 固有スキルId(なければ0)</summary>
	[SerializeField] private uint														capabilityId2;

	/// <summary> データの種類</summary>
	[SerializeField] private byte														capabilityKind3;

	/// <summary> 固有スキルId(なければ0)</summary>
	[SerializeField] private uint														capabilityId3;

	/// <summary> データの種類</summary>
	[SerializeField] private byte														capabilityKind4;

	/// <summary> 固有スキルId(なければ0)</summary>
	[SerializeField] private uint														capabilityId4;

	/// <summary> データの種類</summary>
	[SerializeField] private byte														capabilityKind5;

	/// <summary> 固有スキルId(なければ0)</summary>
	[SerializeField] private uint														capabilityId5;

	/// <summary> データの種類</summary>
	[SerializeField] private byte														capabilityKind6;

	/// <summary> 固有スキルId(なければ0)</summary>
	[SerializeField] private uint														capabilityId6;

	/// <summary>
	/// Attribute and param type are returned as the raw serialized numbers, without conversion.
	/// </summary>
	public uint				AttrKind		{ get{ return attrKind; } }
	public uint				ParamType		{ get{ return paramType; } }

	// 固有スキルアクセッサ
	public byte				CapabilityKind1	{ get{ return capabilityKind1; } }
	/// <summary>
	/// Each kind/id pair is read independently of the others; an id of 0 marks an empty slot.
	/// </summary>
	public uint				CapabilityId1	{ get{ return capabilityId1; } }
	public byte				CapabilityKind2	{ get{ return capabilityKind2; } }
	public uint				CapabilityId2	{ get{ return capabilityId2; } }
	public byte				CapabilityKind3	{ get{ return capabilityKind3; } }
	public uint				CapabilityId3	{ get{ return capabilityId3; } }
	public byte				CapabilityKind4	{ get{ return capabilityKind4; } }
	public uint				CapabilityId4	{ get{ return capabilityId4; } }
	public byte				CapabilityKind5	{ get{ return capabilityKind5; } }
	public uint				CapabilityId5	{ get{ return capabilityId5; } }
	public byte				CapabilityKind6	{ get{ return capabilityKind6; } }
	public uint				CapabilityId6	{ get{ return capabilityId6; } }


	/// <summary>
	/// Both are set only in OnAfterDeserialize and stay null before it runs.
	/// </summary>
	public string			atlasName		{ get; private set; }
	public string			spriteName		{ get; private set; }


	public override void OnAfterDeserialize()
	{
		//レベルを数値変更
		ushort ui;
		// On a failed parse the previous Level is kept rather than reset.
		if (ushort.TryParse(this.level, out ui))
		{
			this.Level	= ui;
		}

		//ミニチュアスプライトデータのセット
		spriteName	= GetSpriteName(unitId);
		// The atlas lookup uses spriteName, so spriteName has to be assigned first.
		atlasName	= MasterEnemyIcons.Get(this.spriteName);
	}

	/// <summary>
	/// スプライト名取得
	/// </summary>
	public static string GetSpriteName(uint id)
	{
		// The id is zero-padded to four digits: unit 7 gives enemy_0007_thum, while 12345 keeps
		// all five digits and gives enemy_12345_thum.
		return string.Format("enemy_{0}_thum", id.ToString("D4"));
	}
}
