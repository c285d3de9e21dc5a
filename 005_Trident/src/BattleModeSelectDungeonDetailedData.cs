/*
 * Full description of a normal dungeon for mode selection: kind, solo and multi map IDs, map name
 * and kind, battle kind, enemies, rewards and friend-offer kind. It repeats the dungeon part of
 * BattleArenaData without the event schedule and texts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class BattleModeSelectDungeonDetailedData : BaseAPIDeserializeData
{
	[SerializeField]
	private int dungeonKind;//ダンジョン種別
	[SerializeField]
	private uint mapIdSolo;//ソロマップID
	[SerializeField]
	private uint mapIdMulti;//マルチマップID
	[SerializeField]
	private string mapName;//マップ名
	[SerializeField]
	private uint mapKind;//マップの種類
	/// <summary>
	/// Stored as an int and cast to eBattleKind by the getter, with no range check.
	/// </summary>
	[SerializeField]
	private int battleKind;//バトルの種類
	[SerializeField]
	private List<BattleArenaEnemyData> enemyList;//敵リスト
	[SerializeField]
	private List<NewRewardData> rewardList;//報酬リスト
	[SerializeField]
	private uint friendOfferKind;//フレンド募集の種類

	public BattleModeSelectDungeonDetailedData()
	{
	}

	public int DungeonKind{get {return this.dungeonKind;}}
	public uint MapIdSolo{get {return this.mapIdSolo;}}
	public uint MapIdMulti{get {return this.mapIdMulti;}}
	public string MapName { get{ return mapName; } } 
	public uint MapKind{ get{ return this.mapKind;} }

	public eBattleKind BattleKind { get{ return (eBattleKind)this.battleKind;} }
	public List<BattleArenaEnemyData> EnemyList{ get { return enemyList; } }
	public List<NewRewardData> RewardList{ get { return rewardList; } }
	public uint FriendOfferKind { get { return friendOfferKind; } }

	/// <summary>
	/// Nothing here replaces a null enemyList or rewardList.
	/// </summary>
	public override void OnAfterDeserialize()
	{
	}
}
