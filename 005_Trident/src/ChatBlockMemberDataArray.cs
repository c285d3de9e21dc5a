/*
 * Response wrapper for the block member list. After deserialization an absent list is replaced
 * with an empty one, so callers can iterate BlockMemberList without a null check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ChatBlockMemberDataArray : BaseResponseData , ISerializationCallbackReceiver
{

	[SerializeField]
	private List<ChatBlockMemberData>	blockMemberList;

	public ChatBlockMemberDataArray()
	{
	}
	
	public List<ChatBlockMemberData> BlockMemberList { get { return this.blockMemberList; } }
	/// <summary>
	/// Serializing this type is not supported, and this callback only logs an error.
	/// </summary>
	public void OnBeforeSerialize(){
		Debug.LogError( "OnBeforeSerialize is not supported by " + this.GetType() );
	}

	public void OnAfterDeserialize(){
		if( this.blockMemberList == null )
		{
			this.blockMemberList = new List<ChatBlockMemberData>();
		}
	}
}
