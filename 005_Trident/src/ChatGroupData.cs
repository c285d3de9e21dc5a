/*
 * One chat group built from a dictionary: id, name, kind, member count, a batch flag and, when
 * present, the last chat id and time. The name is the only value that can change after
 * construction, through GroupNameChange.
 */
using System;
using System.Collections.Generic;

public class ChatGroupData : BaseData
{
	/// <summary>チャットの種類の区切り. PARTYから後はユーザーが作ったグループ</summary>
	public static class eKind { public const BaseChatMenu.eChatKind PARTY = BaseChatMenu.eChatKind.Normal; }

	public ChatGroupData(Dictionary<string, object> data)
	{
		this.chatGroupId = DataGetter.GetDictData<ulong>(data, "chatGroupId");
		this.name = DataGetter.GetDictData<string>(data, "name");
		// The kind arrives as an integer and is cast straight to eChatKind, so values outside the
		// named members pass through unchecked.
		this.kind = (BaseChatMenu.eChatKind)DataGetter.GetDictDataIntZ(data, "kind");
		this.memberCount = DataGetter.GetDictData<uint>(data, "memberCount");
		// レスポンスに存在しない場合も存在
		if(data.ContainsKey("lastChatId")){
			// When lastChatId is absent it stays 0, and when lastChatTime is absent it stays
			// DateTime.MinValue.
			this.lastChatId = DataGetter.GetDictData<ulong>(data, "lastChatId");
		}
		// Any nonzero isBatch value counts as true; only 0 maps to false.
		this.isBatch = DataGetter.GetDictDataIntZ(data, "isBatch") == 0 ? false : true;
		// レスポンスに存在しない場合も存在
		if(data.ContainsKey("lastChatTime")){
			// A lastChatTime that is present must parse, or DateTime.Parse throws and construction
			// fails.
			this.lastChatTime = DateTime.Parse(DataGetter.GetDictData<string>(data, "lastChatTime"));
		}
	}

	public ulong chatGroupId { get; private set; }
	public string name { get; private set; }
	public BaseChatMenu.eChatKind kind { get; private set; }
	public uint memberCount { get; private set; }
	public ulong lastChatId { get; private set; }
	public bool isBatch { get; private set; }
	public DateTime lastChatTime{ get; private set; }

	/// <summary>
	/// チャットグループ名を変更する
	/// </summary>
	/// <param name="_name"></param>
	public void GroupNameChange(string _name)
	{
		this.name = _name;
	}
}
