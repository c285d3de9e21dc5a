/*
 * Sends a new profile text for the current player to the changeProfile endpoint. On success, it
 * refreshes the locally held player data from the "userData" dictionary in the response, so the
 * rest of the game sees the change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using ASClientOperations;

/// <summary>
/// プロフィールを変更する通信
/// </summary>

public class NetworkAPI_ChangeProfile : NetworkAPI_Base
{
    // URL
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("user/changeProfile");
    }

    // 成功時
    protected override void OnSuccess(ResponseData resData)
    {
        var result = resData.GetResult();

        // プレイヤー情報を更新する
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData(DataGetter.GetDictData<Dictionary<string, object>>(result, "userData", false));
    }

    // エラー時
    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }
    
    /// <summary>
    /// 実行
    /// </summary>
    public void Run(string profile, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        Hashtable param = new Hashtable();
        // The user id is read from the player manager when the call is made, so myData must
        // already be loaded.
        param["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
        param["profile"] = profile;

        Run(param, false, onSuccess, onError, true);
    }
}
