/*
 * Requests mypage info, forwarding every stored native scheme entry as an extra parameter, and
 * clears those entries once the request succeeds so each is sent only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class NetworkAPI_MypageInfo : NetworkAPI_Base
{
    public NetworkAPI_MypageInfo()
    {
    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("mypage/info");
    }

    protected override void OnSuccess(ResponseData resData)
    {
        // Keys are copied to a list first because removing from the dictionary while enumerating
        // it would throw.
        List<string> keys = SingletonMonoBehaviour<NativeCommunicationManager>.Instance.SchemeData.Keys.ToList<string>();
        for (int i = 0; i < keys.Count; i++)
        {
            SingletonMonoBehaviour<NativeCommunicationManager>.Instance.SchemeData.Remove(keys[i]);
        }
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable parameter = new Hashtable()
        {
            { "userId", PlayerManager.UserId }
        };
        // A scheme key equal to userId would overwrite the user id set above.
        foreach (KeyValuePair<string, string> schemeDatum in SingletonMonoBehaviour<NativeCommunicationManager>.Instance.SchemeData)
        {
            parameter[schemeDatum.Key] = schemeDatum.Value;
        }
        base.Run(parameter, false, onSuccess, onError, true, string.Empty);
    }
}
