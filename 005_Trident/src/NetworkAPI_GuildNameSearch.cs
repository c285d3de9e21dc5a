/*
 * Searches for guilds by name. When the caller asks after the request, GetGuildListData turns the
 * stored response's guildList into GuildListData objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GuildNameSearch : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/searchName"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(string _guildName, Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["guildName"] = _guildName;
		Run(data, false, _onSuccess, _onError);
	}

	public List<GuildListData> GetGuildListData()
	{
		// Returns null on an error response and an empty list when guildList is absent. Otherwise
		// it returns one item per entry, in server order, and builds a fresh list on each call.
		if( IsError() ) {
			return null;
		}

		var data = m_baseResData.GetResult();
		var dataList = new List<GuildListData>();
		if( data.ContainsKey( "guildList" ) ) {
			var guildList = data["guildList"] as List<object>;
			for( int i = 0; i < guildList.Count; i++ ) {
				dataList.Add( new GuildListData( guildList[i] as Dictionary<string, object>) );
			}
		}
		return dataList;
	}
}
