/*
 * Creates a guild from a name, an optional description and an icon id, sending the player's id
 * with them.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildCreate : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("guild/create"); }

	protected override void OnSuccess(ResponseData resData) {
	}
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(string guildName, string guildComment, uint iconId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
        data["userId"] = PlayerManager.UserId;
        // A null or empty comment leaves the description key out entirely, rather than sending an
        // empty string.
        if (!string.IsNullOrEmpty(guildComment))
        {
            data["description"] = guildComment;
        }
        data["guildName"] = guildName;
        data["iconId"] = iconId;

        Run(data, false, onSuccess, onError);
	}
}
