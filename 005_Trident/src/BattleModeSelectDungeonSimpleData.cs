/*
 * Short summary of a normal dungeon for the mode selection screen: kind, map name and friend-offer
 * kind.
 */
using UnityEngine;
using System;

[Serializable]
public class BattleModeSelectDungeonSimpleData : BaseAPIDeserializeData
{
	/// <summary>
	/// Stored as a uint here, while the detailed form stores dungeonKind as an int.
	/// </summary>
	[SerializeField]
	private uint dungeonKind;//ダンジョン種別
	[SerializeField]
	private string mapName;//マップ名
	[SerializeField]
	private uint friendOfferKind;//フレンド募集の種類

	public BattleModeSelectDungeonSimpleData()
	{
	}

	public uint DungeonKind{get {return this.dungeonKind;}}
	public string MapName { get{ return mapName; } } 
	public uint FriendOfferKind { get { return friendOfferKind; } }

	public override void OnAfterDeserialize()
	{
	}
}
