/*
 * A team's entry in a battle result, deserialized from the API as a string team id, integer flags
 * and a member list. OnAfterDeserialize converts the id to a number, turns each flag into a bool
 * and sorts members by No. It then marks the team as the player's own if any member's UserId
 * equals PlayerManager.UserId. IsEnemyTeam treats team ids under one million as enemies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class EntryTeamData : BaseAPIDeserializeData
{
	/// <summary>
	/// Team ids below this value count as enemy teams in IsEnemyTeam: 999999 is an enemy team and
	/// 1000000 is not.
	/// </summary>
	const ulong PLAYER_IDS_BORDER = 1000000;
	[SerializeField]
	private string	teamId;
	[SerializeField]
	private int	resultKind;
	[SerializeField]
	private int	ranking;
	[SerializeField]
	private int	mvpFlag;
	[SerializeField]
	private int	mdFlag;
	[SerializeField]
	private int	lsFlag;
	[SerializeField]
	private List<BattleLogMemberData>	memberList;

	public EntryTeamData()
	{
	}
	public ulong TeamId{ get; private set; }
	public bool ResultKind{ get; private set; }
	public bool Ranking{ get; private set; }
	public bool MvpFlag{ get; private set; }
	public bool MDTFlag{ get; private set; }
	public bool LSTFlag{ get; private set; }
	public List<BattleLogMemberData> MemberList{ get{ return this.memberList; } }

	public override void OnAfterDeserialize()
	{
		ulong useTimeBuf;  
		// A missing or unparsable teamId yields 0, which IsEnemyTeam then reports as an enemy
		// team.
		ulong.TryParse( this.teamId, out useTimeBuf );
		this.TeamId = useTimeBuf;
		// Only the exact value 1 becomes true; 0, 2 or any other value becomes false.
		this.ResultKind = (this.resultKind == 1) ? true : false;
		this.Ranking = (this.ranking == 1) ? true : false;
		this.MvpFlag = (this.mvpFlag == 1) ? true : false;
		this.MDTFlag = (this.mdFlag == 1) ? true : false;
		this.LSTFlag = (this.lsFlag == 1) ? true : false;
		// Sorts members in ascending order of No by subtracting the two values.
		this.memberList.Sort((BattleLogMemberData m1,BattleLogMemberData m2)=>{
			return m1.No - m2.No;
		});
		m_IsMyTeam = false;
		for (int i = 0; i < memberList.Count; i++) {
			if( memberList[i].UserId == PlayerManager.UserId ){
				m_IsMyTeam = true;
			}
		}
	}

	bool m_IsMyTeam = false;
	public bool IsMyTeam()
	{
		return m_IsMyTeam;
	}
	public bool IsEnemyTeam()
	{
		return this.TeamId < PLAYER_IDS_BORDER;
	}

	/// <summary>
	/// Lets callers replace the own-team flag that OnAfterDeserialize computed.
	/// </summary>
	public void SetMyTeam(bool _flg)
	{
		m_IsMyTeam = _flg;
	}
}
