/*
 * Battle record response holding the badge class, the badge ranking and a nested HistoryData
 * record, which parses its own id strings. All of these are read-only after deserialization.
 */
using UnityEngine;
using System;

/// <summary>
/// バトルレコードのApiを受けるクラス
/// </summary>
[System.Serializable]
public class BattleRecordData : BaseResponseData
{
	[SerializeField]
	private uint									badgeClass;		// バッチクラス
	public uint										BadgeClass		{ get { return badgeClass; } }

	[SerializeField]
	private uint									badgeRanking;	// バッチランキング
	public uint										BadgeRanking	{ get { return badgeRanking; } }


	[SerializeField]
	private HistoryData								historyData;
	public HistoryData								HistoryData		{ get { return historyData; } }
}
