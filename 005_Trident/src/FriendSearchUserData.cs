/*
 * Response for a single searched user. The user id arrives as a string and is parsed into UserId
 * after deserialization, while name and status are exposed as received.
 */
using UnityEngine;
using System;

[Serializable]
public class FriendSearchUserData : BaseResponseData , ISerializationCallbackReceiver
{
	[SerializeField]
	private string	userId;
	[SerializeField]
	private string	name;
	[SerializeField]
	private uint	status;

	public FriendSearchUserData()
	{
	}

	public ulong UserId { get; private set; }
	public string Name { get{ return this.name; } }
	public uint Status { get{ return this.status; } }

	public void OnBeforeSerialize(){
	}
	public void OnAfterDeserialize(){
		ulong userIdTmp;
		// A missing or non-numeric id gives UserId 0.
		ulong.TryParse(this.userId, out userIdTmp);
		this.UserId = userIdTmp;
	}


}
