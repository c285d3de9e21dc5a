/*
 * Unity-serialized record for one member of a chat block list, filled into its private fields by
 * deserialization. Only the user id, name and icon id are exposed, and ChatUserData copies these
 * three.
 */
using UnityEngine;
using System;

[Serializable]
public class ChatBlockMemberData : BaseAPIDeserializeData
{
	[SerializeField]
	private ulong	userId;
	[SerializeField]
	private ulong	memberKind;
	[SerializeField]
	private string	name;
	[SerializeField]
	private ulong	level;
	[SerializeField]
	private uint	iconId;
	[SerializeField]
	private ulong	badgeClass;
	[SerializeField]
	private ulong	badgeRanking;

	public ChatBlockMemberData()
	{
	}
	
	public ulong UserId { get{ return this.userId; } }
	public string Name { get{ return this.name; } }
	public uint IconId { get{ return this.iconId; } }
}
