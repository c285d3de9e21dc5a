/*
 * Base for team-dissolution requests. Run sends only the player's id, and subclasses such as
 * NetworkAPI_GuildTeamDissolution add nothing but the endpoint through GetURL.
 */
using System;
using System.Collections;

public abstract class NetworkAPI_BaseTeamDissolution : NetworkAPI_Base
{
    protected NetworkAPI_BaseTeamDissolution() { }

    protected override void OnSuccess(ResponseData resData) { }

    protected override void OnError(ResponseData resData)
    {
		base.OnError(resData);
	}

    public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
        Run(data, false, onSuccess, onError, true);
    }
}
