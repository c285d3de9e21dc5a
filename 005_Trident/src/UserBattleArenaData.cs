/*
 * Holds a user's battle-arena state: current and maximum stamina, stamina recovery times and cost,
 * rank class and count, points, rank-up conditions, the best-win label, and current and best
 * ranking. The parameterless constructor fills every field with fixed sample values, including one
 * recovery time ten seconds after construction. All properties are plain getters over these
 * fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルアリーナユーザデータ
/// </summary>
[Serializable]
public class UserBattleArenaData : BaseAPIDeserializeData
{
	/// <summary>スタミナ描画デバッグ用に変更</summary>
	[SerializeField] private uint nowStamina;
	/// <summary>スタミナ描画デバッグ用に変更</summary>
	[SerializeField] private uint maxStamina;
	/// <summary>スタミナ描画デバッグ用に変更</summary>
	[SerializeField] private List<string> staminaRecoverTimeList;
	/// <summary>スタミナ描画デバッグ用に変更</summary>
	[SerializeField] private uint staminaRecoverCost;
	/// <summary>ランクバッジ描画デバッグ用に変更</summary>
	[SerializeField] private ArenaRankBadgeComponent.eClass firstClass;
	/// <summary>ランクバッジ描画デバッグ用に変更</summary>
	[SerializeField] private uint secondClass;
	/// <summary>ユーザポイント描画デバッグ用に変更</summary>
	[SerializeField] private int nowPoint;
	/// <summary>ランクアップ条件描画デバッグ用に変更</summary>
	[SerializeField] private BattleArenaClassupData classupData;
	/// <summary>最高Win文言</summary>
	[SerializeField] private string maxWinName;
	/// <summary>現在ランキング</summary>
	[SerializeField] private int ranking;
	/// <summary>最大ランキング</summary>
	[SerializeField] private int maxRanking;

	/// <summary>デバッグ用コンストラクタ</summary>
	public UserBattleArenaData()
	{
		// Stamina starts at 3 of 3, with a recovery cost of 1000, 50 points, ranking 1234 and
		// maxRanking 10000.
		nowStamina = 3;
		maxStamina = 3;
		staminaRecoverTimeList = new List<string>();
		staminaRecoverCost = 1000;
		// default(...) is the enum value 0: whichever member has that value, or an unnamed 0 if
		// none does.
		firstClass = default(ArenaRankBadgeComponent.eClass);
		secondClass = 0;
		nowPoint = 50;
		classupData = new BattleArenaClassupData();
		maxWinName = "テストクラス3連勝まで";
		ranking = 1234;
		maxRanking = 10000;

		// The recovery time is stored as text, DateTime.Now plus ten seconds formatted by ToString
		// in the current culture, so any code that parses it back needs that same format.
		staminaRecoverTimeList.Add(DateTime.Now.AddSeconds(10).ToString());
	}

	/// <summary>
	/// 現在スタミナ
	/// </summary>
	public uint NowStamina
	{
		get { return this.nowStamina; }
	}

	/// <summary>
	/// 最大スタミナ
	/// </summary>
	public uint MaxStamina
	{
		get { return this.maxStamina; }
	}

	/// <summary>
	/// 回復予測時間
	/// </summary>
	public List<string> StaminaRecoverTimeList
	{
		get { return this.staminaRecoverTimeList; }
	}

	/// <summary>
	/// 回復時のコスト
	/// </summary>
	public uint StaminaRecoverCost
	{
		get { return this.staminaRecoverCost; }
	}

	/// <summary>
	/// ユーザのランク階級
	/// </summary>
	public ArenaRankBadgeComponent.eClass FirstClass
	{
		get { return this.firstClass; }
	}

	/// <summary>
	/// ユーザのランク回数
	/// </summary>
	public uint SecondClass
	{
		get { return this.secondClass; }
	}

	/// <summary>
	/// ユーザのポイント
	/// </summary>
	public int NowPoint
	{
		get { return this.nowPoint; }
	}

	/// <summary>
	/// アリーナランクアップ条件データ
	/// </summary>
	public BattleArenaClassupData ClassupData
	{
		get { return this.classupData; }
	}

	/// <summary>
	/// 最高何連勝文言
	/// </summary>
	public string MaxWinName
	{
		get { return this.maxWinName; }
	}

	/// <summary>
	/// 現在のランキング
	/// </summary>
	public int Ranking
	{
		get { return this.ranking; }
	}

	/// <summary>
	/// 最高ランキング
	/// </summary>
	public int MaxRanking
	{
		get { return this.maxRanking; }
	}
}
