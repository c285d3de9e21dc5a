/*
 * Builds one notice entry from a server dictionary. It fills defaults for optional fields, formats
 * the start time for display and composes a detail page address for the current player.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdminInfoData : BaseData
{
	public uint infoId{ get; private set; }
	public uint kind{ get; private set; }
	public string title{ get; private set; }
	public string subTitle{ get; private set; }
	public string date{ get; private set; }
	public string detailUrl{ get; private set; }

	public AdminInfoData( string _baseUrl, Dictionary<string,object> _data ) : base()
	{
		infoId = DataGetter.GetDictData<uint>( _data, "infoId" );
		// A missing "kind" falls back to 1 and a missing "subTitle" to an empty string; infoId,
		// title and startTime are read without such checks.
		if( _data.ContainsKey("kind") ){
			kind = DataGetter.GetDictData<uint>( _data, "kind" );
		}
		else{
			kind = 1;
		}
		if( _data.ContainsKey("subTitle") ){
			subTitle = DataGetter.GetDictData<string>( _data, "subTitle" );
		}
		else{
			subTitle = string.Empty;
		}
		title = DataGetter.GetDictData<string>( _data, "title" );
		var startTime_ = DataGetter.GetDictData<string>( _data, "startTime" );
		var startTime = System.DateTime.Parse (startTime_);
		date = startTime.ToString("yyyy/MM/dd HH:mm");

		// Reads the player's id and API token at construction, so PlayerManager must already hold
		// them; infoId 7 gives base?userId=…&infoId=7&t=….
		detailUrl = _baseUrl + "?userId=" + SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId + "&infoId=" + infoId.ToString() + "&t=" + SingletonMonoBehaviour<PlayerManager>.Instance.GetApiToken();
	}
}
