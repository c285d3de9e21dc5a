/*
 * Response wrapper for the friend list's campaign entries, for reading only. Serializing logs an
 * error, and after deserialization a list absent from the payload becomes an empty one, so callers
 * need no null check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// フレンド一覧のバトルキャンペーンデータ
/// </summary>
[System.Serializable]
public class FriendBattleCampaignDataArray : BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<FriendBattleCampaignData>		friendBattleCampaignList;
	public List<FriendBattleCampaignData>		FriendBattleCampaignList			{ get { return friendBattleCampaignList; } }

	//Array data
	public void	OnBeforeSerialize()
	{
		Debug.LogError("OnBeforeSerialize is not supported by " + this.GetType());
	}
	
	public void	OnAfterDeserialize()
	{
		//Arrayで渡ってこなかった場合
		if(friendBattleCampaignList == null)
		{
			friendBattleCampaignList	= new List<FriendBattleCampaignData>();
		}
	}
}
