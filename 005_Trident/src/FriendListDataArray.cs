/*
 * Response for the friend screens with five lists (friends, pending approvals, requests,
 * lineFriendList and invitable friends) and a page count. After deserialization each list that
 * came back null becomes an empty list, so every list getter returns a list. Serialization is not
 * supported, and OnBeforeSerialize only logs an error.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class FriendListDataArray : BaseResponseData , ISerializationCallbackReceiver
{
	[SerializeField]
	private List<FriendListData>	friendList;
	[SerializeField]
	private List<FriendListData>	waitApprovalList;
	[SerializeField]
	private List<FriendListData>	requestList;
	[SerializeField]
	private List<FriendListData>	lineFriendList;
	[SerializeField]
	private List<FriendListData>	inviteFriendList;
	/// <summary>
	/// maxPage gets no post-processing and keeps whatever value deserialization wrote.
	/// </summary>
	[SerializeField]
	private int	maxPage;

	public FriendListDataArray()
	{
	}
	
	public List<FriendListData> FriendList { get{ return this.friendList; } }
	public List<FriendListData> WaitApprovalList { get{ return this.waitApprovalList; } }
	public List<FriendListData> RequestList { get{ return this.requestList; } }
	public List<FriendListData> LineFriendList { get{ return this.lineFriendList; } }
	public List<FriendListData> InviteFriendList { get{ return this.inviteFriendList; } }
	public int MaxPage { get{ return this.maxPage; } }

	public void OnBeforeSerialize(){
		Debug.LogError( "OnBeforeSerialize is not supported by " + this.GetType() );
	}
	
	public void OnAfterDeserialize(){
		if( this.friendList == null )
		{
			this.friendList = new List<FriendListData>();
		}
		
		if( this.waitApprovalList == null )
		{
			this.waitApprovalList = new List<FriendListData>();
		}

		if( this.requestList == null)
		{
			this.requestList = new List<FriendListData>();
		}

		if( this.lineFriendList == null)
		{
			this.lineFriendList = new List<FriendListData>();
		}

		if(this.inviteFriendList == null)
		{
			this.inviteFriendList = new List<FriendListData>();
		}
	}
}
