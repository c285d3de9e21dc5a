/*
 * Plain serializable set of battle parameters with public fields. It defaults to a tournament
 * battle in the arena dungeon with one default member unit.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BattleArenaTestData
{
	public eBattleKind battleKind;
	public int resultKind;
	public uint ranking;
	public uint mvpFlag;
	public uint dungeonKind;
	public int friendGuildMemberBonusKeen;
	public float friendGuildMemberBonusRate;
	public uint mdFlag;
	public uint lsFlag;
	/// <summary>
	/// The list is created at its declaration, so the constructor's Add finds it non-null.
	/// </summary>
	public List<MemberUnitData> memberUnitList = new List<MemberUnitData>();

	public BattleArenaTestData()
	{
		battleKind = eBattleKind.TournamentBattle;
		dungeonKind = BattleModeSelectMenu.CONST_BATTLEARENA_ID;
		memberUnitList.Add(new MemberUnitData());
	}
}
