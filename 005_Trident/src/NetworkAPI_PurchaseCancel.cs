/*
 * Tells the purchase/cancel endpoint to drop a payment number left behind when a purchase was
 * interrupted. It sends the user id, the shop order id and an error code, and ignores the response
 * body.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using ASClientOperations;

/// <summary>
/// 購入するの途中にアプリが落ちた時に残った支払い番号を削除
/// </summary>
public class NetworkAPI_PurchaseCancel : NetworkAPI_Base {

    /// <summary>
    /// URL
    /// </summary>
    protected override string GetURL() {
        return SystemManager.GetApiUrl("purchase/cancel");
    }

    /// <summary>
    /// 実行
    /// </summary>
    /// <param name="_shopOrderId">ショップでもらった注文番号</param>
    /// <param name="_errorCode">エラーコード</param>
    /// <param name="onSuccess">成功処理</param>
    /// <param name="onError">エラー処理</param>
    public void Run(string _shopOrderId, int _errorCode, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError) {
        Hashtable param = new Hashtable();
        param["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
        param["shopOrderId"] = _shopOrderId;
        // The caller's error code is sent under the key lineErrorNo.
        param["lineErrorNo"] = _errorCode;
        
        // Unlike the profile requests, the last flag is false here, as in the purchase check
        // request.
        Run(param, false, onSuccess, onError, false);
    }
    
    #region Override


    /// <summary>
    /// 成功時
    /// </summary>
    protected override void OnSuccess(ResponseData resData) {}
    #endregion
}
