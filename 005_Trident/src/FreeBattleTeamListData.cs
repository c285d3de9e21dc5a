/*
 * One team in a free battle room. Its id is parsed from a string after deserialization, and its
 * member list is replaced by an empty list when absent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class FreeBattleTeamListData : BaseAPIDeserializeData
{

	[SerializeField]
	private string 				teamId;
	
	[SerializeField]
	private List<BaseMemberData> 		memberList;


	public FreeBattleTeamListData()
	{

	}


	public ulong TeamId { get; private set; }
	
	public List<BaseMemberData> MemberList { get { return this.memberList; } }
	
	public override void OnAfterDeserialize ()
	{
		if(this.memberList == null)
		{
			this.memberList = new List<BaseMemberData>();
		}
		
		ulong teamBuf;
		// A missing or unparsable teamId leaves TeamId at 0.
		ulong.TryParse(this.teamId, out teamBuf);
		this.TeamId = teamBuf;
	}
}
