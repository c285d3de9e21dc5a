/*
 * State of one free battle room as returned by the API: room number, map, entry counts, leader,
 * teams and users. After deserialization both lists are replaced with empty ones when absent, and
 * the leader id string is parsed into LeaderUserId. GetUserData then searches the user list by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class FreeBattleRoomData : BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private uint						roomNo;
	
	[SerializeField]
	private uint						mapId;
	
	[SerializeField]
	private int							entryCount;
	
	[SerializeField]
	private int							maxEntryCount;
	
	[SerializeField]
	private string 						leaderUserId;
	
	[SerializeField]
	private List<FreeBattleTeamListData> teamList;
	
	[SerializeField]
	private List<StandardUserData>		userList;
	
	public FreeBattleRoomData()
	{
	}
	
	public uint RoomNo { get{ return this.roomNo; } }

	public uint MapId { get{ return this.mapId; } }

	public int EntryCount { get{ return this.entryCount; } }

	public int MaxEntryCount { get{ return this.maxEntryCount; } }

	public ulong LeaderUserId { get; private set; }

	public List<FreeBattleTeamListData> TeamList { get{ return this.teamList; } }
	
	public List<StandardUserData> UserList { get{ return this.userList; } }
	
	public void OnBeforeSerialize(){
	}
	
	public void OnAfterDeserialize(){
		if(this.teamList == null)
		{
			this.teamList = new List<FreeBattleTeamListData>();
		}
		
		// This check goes through the UserList property, which returns the same userList field.
		if(this.UserList == null)
		{
			this.userList = new List<StandardUserData>();
		}
		
		ulong leaderUserIdBuf;
		// If leaderUserId is missing or not a number, LeaderUserId becomes 0.
		ulong.TryParse(this.leaderUserId, out leaderUserIdBuf);
		this.LeaderUserId = leaderUserIdBuf;
	}

	public StandardUserData GetUserData(ulong _userId)
	{
		// List.Find returns the first user whose UserId matches, or null when none does.
		return UserList.Find( (StandardUserData data)=>{
			return data.UserId == _userId;
		});
	}
}
