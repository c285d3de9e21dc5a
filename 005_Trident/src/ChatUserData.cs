/*
 * A chat user's profile, built either from a server dictionary or from a ChatBlockMemberData. The
 * dictionary path fills every value and records whether isEntry was present. The block-member path
 * copies only name, icon id and user id, so the other values stay at their defaults and
 * isEntryActive stays false.
 */
using System.Collections.Generic;

public class ChatUserData : BaseData
{
	bool isEntryActive = false;

	public ChatUserData(){}
	public ChatUserData( Dictionary<string, object> data )
	{
		this.userName = DataGetter.GetDictData<string>(data, "name");
		this.iconId = DataGetter.GetDictData<uint>(data, "iconId");
		this.level = DataGetter.GetDictData<uint>(data, "level");
		this.badgeClass = DataGetter.GetDictData<uint>(data, "badgeClass");
		this.badgeRanking = DataGetter.GetDictData<uint>(data, "badgeRanking");
		if (data.ContainsKey( "memberKind"))
		{
		    // A missing memberKind falls back to eMemberKind.Other.
		    this.memberKind = (eMemberKind)DataGetter.GetDictData<int>(data, "memberKind");
		} else {
		    this.memberKind = eMemberKind.Other;
		}
		// レスポンスに存在しない場合も存在
		if(data.ContainsKey("userId")){
			// When userId is absent it stays 0.
			this.userId = DataGetter.GetDictData<ulong>(data, "userId");
		}
		if( data.ContainsKey("isEntry")){
			// Any nonzero value counts as true, and isEntry is only meaningful when
			// IsActiveEntryFlag returns true.
			this.isEntry = DataGetter.GetDictDataIntZ(data, "isEntry") == 0 ? false : true;
			this.isEntryActive = true;
		} else {
			this.isEntryActive = false;
		} 
	}
	
	public ChatUserData( ChatBlockMemberData data )
	{
		userName = data.Name;
		iconId = data.IconId;
		userId = data.UserId;
	}

	public ulong userId { get; private set; }
	public string userName { get; private set; }
	public uint level { get; private set; }
	public uint iconId { get; private set; }
	public uint badgeClass { get; private set; }
	public uint badgeRanking { get; private set; }
	public eMemberKind memberKind { get; private set; }
	public bool isEntry { get; private set; }
	/// <summary> isEntryを有効にする場合はtrue,ゲームサーバーから受け取ったが、打ち込みでデータ作ってる場合はfalse </summary>
	public bool IsActiveEntryFlag(){ return isEntryActive; } 
}
