/*
 * Asks the checkNgWord endpoint about a single word. The response body is not read or stored here,
 * so callers act only through their success or error callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using ASClientOperations;

/// <summary>
/// Ngワードチェックする通信
/// </summary>

public class NetworkAPI_CheckNgWord : NetworkAPI_Base
{
    // URL
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("user/checkNgWord");
    }

    // 成功時
    protected override void OnSuccess(ResponseData resData)
    {
    }

    // エラー時
    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }
    
    /// <summary>
    /// 実行
    /// </summary>
    public void Run(string _word, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        Hashtable param = new Hashtable();
        // Only the word is sent; unlike the profile request, no user id goes with it.
        param["word"] = _word;

        Run(param, false, onSuccess, onError, true);
    }
}
