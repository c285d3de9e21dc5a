/*
 * Fetches guild news, sending only the player's id. GetGuildNewsList converts the stored
 * response's guildNewsList into GuildNewsData items.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GuildNews : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/news"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		Run(data, false, _onSuccess, _onError);
	}

	public List<GuildNewsData> GetGuildNewsList()
	{
		// null means an error response, and an absent guildNewsList gives an empty list. Entries
		// keep the server's order, and every call builds a new list.
		if( IsError() ) {
			return null;
		}

		var data = m_baseResData.GetResult();
		var dataList = new List<GuildNewsData>();
		if( data.ContainsKey( "guildNewsList" ) ) {
			var guildNewsList = data["guildNewsList"] as List<object>;
			for( int i = 0; i < guildNewsList.Count; i++ ) {
				dataList.Add( new GuildNewsData( guildNewsList[i] as Dictionary<string, object> ) );
			}
		}
		return dataList;
	}
}
