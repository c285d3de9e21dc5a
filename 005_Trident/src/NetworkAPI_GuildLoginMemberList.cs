/*
 * Requests a guild's logged-in members. Callers then pull two lists out of the stored response on
 * demand: the ids of logged-in members, and member data in the order the server sent it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GuildLoginMemberList : NetworkAPI_Base
{
	/// <summary>
	/// Set only inside GetLoginMemberList. It is false before that method is first called, and an
	/// error return leaves it unchanged, so read IsReload after the call.
	/// </summary>
	bool m_IsReload;
	public bool IsReload { get { return m_IsReload; } }

	protected override string GetURL() { return SystemManager.GetApiUrl("guild/loginMemberList"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(ulong _guildId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["guildId"] = _guildId;
		Run(data, false, onSuccess, onError);
	}

	/// <summary>
	/// ログインメンバー一覧を取得
	/// </summary>
	/// <returns>ログインメンバー一覧</returns>
	public List<ulong> GetLoginMemberList()
	{
		// Both getters return null on an error response. Callers must therefore tell null (an
		// error) apart from an empty list (the key was missing).
		if(IsError()) {
			//エラー発生
			return null;
		}

		var data = m_baseResData.GetResult();
		List<ulong> loginMemberList = new List<ulong>();
		// A missing key gives an empty list. Otherwise the userId of each entry is taken in order,
		// so two entries give two ids in the same sequence.
		if( data.ContainsKey("loginMemberList") ) {
			var loginMemberListDict = data["loginMemberList"] as List<object>;
			for( int i = 0; i<loginMemberListDict.Count; i++ ) {
				loginMemberList.Add( DataGetter.GetDictData<ulong>(loginMemberListDict[i] as Dictionary<string, object>, "userId", false) );
			}
		}

		//リロードフラグを保持しておく
		m_IsReload = DataGetter.GetDictData<int>(data, "reloadFlag", false) == 1;
		return loginMemberList;
	}

	/// <summary>
	/// 新しくログインした順の一覧を取得
	/// </summary>
	/// <returns>新しくログインした順の一覧</returns>
	public List<GuildSortMemberData> GetSortMemberList()
	{
		if(IsError()) {
			//エラー発生
			return null;
		}

		var data = m_baseResData.GetResult();
		List<GuildSortMemberData> sortMemberList = new List<GuildSortMemberData>();
		if(data.ContainsKey("sortMemberList")) {
			var sortMemberListDict = data["sortMemberList"] as List<object>;
			for( int i = 0; i<sortMemberListDict.Count; i++ ) {
				GuildSortMemberData guildMemberData = new GuildSortMemberData(sortMemberListDict[i] as Dictionary<string, object>);
				sortMemberList.Add( guildMemberData );
			}
		}

		return sortMemberList;
	}
}
