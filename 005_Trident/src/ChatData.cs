/*
 * One chat message as deserialized from the API, with its group, sender, kind, text and icon.
 * After deserialization the registDate string is parsed into RegistDate, and GetChatDate formats
 * that value through a localized template.
 */
using UnityEngine;
using System;

[Serializable]
public class ChatData : BaseAPIDeserializeData
{
	public enum eMessageKind : int
	{
		Text = 1,
		Stamp = 2,
		BattleLog = 3,
		Help = 4
	}
	
	[SerializeField]
	private uint	chatGroupId;
	[SerializeField]
	private uint	userId;
	[SerializeField]
	private string	name;
	[SerializeField]
	private int	kind;
	[SerializeField]
	private string message;
	[SerializeField]
	private uint chatId;
	[SerializeField]
	private uint iconId;
	[SerializeField]
	private string registDate;

	public ChatData()
	{
	}
	
	public ulong ChatGroupId { get{ return this.chatGroupId; } }
	public ulong UserId { get{ return this.userId; } }
	public string Name { get{ return this.name; } }
	/// <summary>
	/// The raw int is cast without a check, so a value outside 1 to 4 yields an unnamed
	/// eMessageKind.
	/// </summary>
	public eMessageKind Kind { get{ return (eMessageKind)this.kind; } }
	public ulong ChatId { get{ return this.chatId; } }
	public uint IconId { get{ return this.iconId; } }
	public string Message { get{ return this.message; } }
	public DateTime RegistDate { get; private set; }

	public string GetChatDate()
	{
		// Month, day, hour and minute are passed as format arguments 0 to 3 of the Chat_Date
		// template.
		return string.Format(TextGetter.Get("Chat_Date"), this.RegistDate.Month,this.RegistDate.Day,this.RegistDate.Hour,this.RegistDate.Minute);
	}
	public override void OnAfterDeserialize()
	{
		DateTime time;
		// If registDate is null or unparsable, TryParse leaves time at DateTime.MinValue and
		// RegistDate takes that value instead of throwing.
		DateTime.TryParse( this.registDate, out time );

		this.RegistDate = time;
	}
}
