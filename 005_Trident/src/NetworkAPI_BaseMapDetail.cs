/*
 * Base for map-detail requests that send only the player's id. Subclasses supply the endpoint
 * through GetURL and can turn off the reward list.
 */
using System;
using System.Collections;

public abstract class NetworkAPI_BaseMapDetail : NetworkAPI_Base
{
    protected NetworkAPI_BaseMapDetail() {}

    /// <summary>
    /// The default shows the reward list. NetworkAPI_FreeBattleMapDetail overrides this to return
    /// false.
    /// </summary>
    public virtual bool IsRewardListView() { return true; }

    protected override void OnSuccess(ResponseData resData) {}

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onFailed)
    {
        Hashtable data = new Hashtable();
		data.Add("userId", SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId);
        Run(data, false, onSuccess, onFailed, true);
    }
}
