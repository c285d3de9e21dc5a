/*
 * Common battle entry data: map id, team list, battle kind, rare treasure flag and win count.
 * After deserialization a missing team list becomes empty, the raw ushort kind is cast to
 * eBattleKind, and the int flag becomes true only when it equals 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// バトルエントリー共通データ
/// </summary>
[System.Serializable]
public class EntryData : BaseAPIDeserializeData
{
	[SerializeField]
	private uint							mapId;					// バトルの全般データがあるmapのID
	public uint								MapId			{ get { return mapId; } }


	[SerializeField]
	private List<EntryTeamData>				entryTeamList;				// BattleEntryDataのListで受け取るように変更
	public 	List<EntryTeamData>				EntryTeamList				{ get { return entryTeamList; } }


	[SerializeField]
	private ushort							battleKind;			// 実行されているバトルの種類
	public  eBattleKind						BattleKind			{ get; private set; }

	[SerializeField]
	private int							rareTreasureFlag;			// レア宝箱フラグ
	public bool							RareTreasureFlag	{ get; private set; }

	[SerializeField]
	private uint							winCount;					// 勝利数
	public 	uint							WinCount			{ get { return winCount; } }

	public override void OnAfterDeserialize()
	{
		//listのデータがない場合生成(save対策)
		if(this.EntryTeamList == null)
		{
			// Keeps EntryTeamList non-null even when the payload omits it.
			entryTeamList	= new List<EntryTeamData>();
		}

		//カテゴリー変換
		BattleKind	= (eBattleKind)battleKind;

		//Flag
		RareTreasureFlag	= (rareTreasureFlag == 1);
	}

}
