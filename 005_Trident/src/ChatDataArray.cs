/*
 * Response wrapper for a chat list plus popup data. OnAfterDeserialize substitutes empty lists for
 * missing ones, so neither getter returns null after deserialization.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ChatDataArray : BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<ChatData> chatList;
	/// <summary>
	/// The serialized key is chatPopupData, while the public getter is named ChatPopupList.
	/// </summary>
	[SerializeField]
	private List<ChatPopupData> chatPopupData;

	public ChatDataArray()
	{
	}
	public List<ChatData> ChatList { get{ return this.chatList; } }
	public List<ChatPopupData> ChatPopupList { get {return this.chatPopupData; } }
	public void OnBeforeSerialize(){
	}

	public void OnAfterDeserialize(){
		if( this.chatList == null )
		{
			this.chatList = new List<ChatData>();
		}
		if( this.chatPopupData == null )
		{
			this.chatPopupData = new List<ChatPopupData>();
		}
	}
}
