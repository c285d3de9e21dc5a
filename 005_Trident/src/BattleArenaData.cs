/*
 * Describes one arena event as received from the server: whether it is open, its ID, its maps for
 * solo and multi play, display texts, enemies, rewards, schedule strings, and class and ranking
 * reward tables. Every field is private and written by the deserializer. Each getter returns the
 * stored value unchanged except BattleKind, which casts the stored number to eBattleKind. Times
 * stay strings, so parsing them is left to callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BattleArenaData : BaseAPIDeserializeData
{
	[SerializeField]
	private int openFlag;//開催フラグ
	[SerializeField]
	private uint battleArenaId;//アリーナID
	[SerializeField]
	private int dungeonKind;//ダンジョン種別
	[SerializeField]
	private uint mapIdSolo;//ソロマップID
	[SerializeField]
	private uint mapIdMulti;//マルチマップID
	[SerializeField]
	private string mapName;//マップ名
	[SerializeField]
	private string title;//タイトル
	[SerializeField]
	private string name;//アリーナ名
	[SerializeField]
	private string info;//説明文
	/// <summary>
	/// descriptionList is not created in the constructor, so it is null unless the deserialized
	/// data supplies it.
	/// </summary>
	[SerializeField]//説明リスト
	private List<InfoDescriptionData> descriptionList;
	[SerializeField]
	private uint mapKind;//マップの種類
	[SerializeField]
	private uint battleKind;//バトルの種類
	[SerializeField]
	private List<BattleArenaEnemyData> enemyList;//敵リスト
	[SerializeField]
	private List<NewRewardData> rewardList;//報酬リスト
	[SerializeField]
	private string startTime;//アリーナ開始時間
	[SerializeField]
	private string endTime;//アリーナ終了時間
	[SerializeField]
	private string nextStartTime;//次回開始時間
	[SerializeField]
	private uint friendOfferKind;//フレンド募集の種類
	[SerializeField]
	private List<InfoArenaClassRewardData> classRewardList;//報酬リスト
	[SerializeField]
	private List<InfoRankingRewardListData> rankingRewardList;//報酬リスト
	public BattleArenaData()
	{
		mapName = string.Empty;
		enemyList = new List<BattleArenaEnemyData>();
		rewardList = new List<NewRewardData>();
		// The default window opens five minutes before and closes thirty minutes after the local
		// time of construction. Both ends are written in the current culture's default DateTime
		// format, so anything parsing them must use the same culture.
		startTime = System.DateTime.Now.AddMinutes(-5).ToString();
		endTime = System.DateTime.Now.AddMinutes(30).ToString();
		nextStartTime = string.Empty;
		classRewardList = new List<InfoArenaClassRewardData>();
		rankingRewardList = new List<InfoRankingRewardListData>();
		// battleArenaId defaults to 1, while openFlag and the map IDs and kinds stay 0.
		battleArenaId = 1;
	}

    
	public int OpenFlag{ get{ return this.openFlag;} }
	public uint BattleArenaId{ get{ return this.battleArenaId;} }
	public int DungeonKind{ get{ return this.dungeonKind;} }
	public uint MapIdSolo{ get{ return this.mapIdSolo;} }
	public uint MapIdMulti{ get{ return this.mapIdMulti;} }
	public string MapName{ get{ return this.mapName;} }
	public string Title{ get{ return this.title;} }
	public string Name{ get{ return this.name;} }
	public string Info{ get{ return this.info;} }
	public List<InfoDescriptionData> DescriptionList {get{ return this.descriptionList;}}
	public uint MapKind{ get{ return this.mapKind;} }
	/// <summary>
	/// No range check is made, so any number the server sends becomes an eBattleKind value, defined
	/// or not.
	/// </summary>
	public eBattleKind BattleKind{ get{ return (eBattleKind)this.battleKind;} }
	public List<BattleArenaEnemyData> EnemyList{ get{ return this.enemyList;} }
	public List<NewRewardData> RewardList{ get{ return this.rewardList;} }
	public string StartTime { get { return startTime; } }
	public string EndTime { get { return endTime; } }
	public string NextStartTime { get { return nextStartTime; } }
	public uint FriendOfferKind { get { return friendOfferKind; } }
	public List<InfoArenaClassRewardData> ClassRewardList{ get { return this.classRewardList; } }
	public List<InfoRankingRewardListData> RankingRewardList { get { return this.rankingRewardList; } }

	/// <summary>
	/// Nothing is derived or null-filled after deserialization here, unlike the list guards in the
	/// response wrappers.
	/// </summary>
	public override void OnAfterDeserialize()
	{
	}
}
