/*
 * Starts an in-app purchase by sending a product id to the purchase/check endpoint. It keeps the
 * payment number the server returns in ShopOrderId for the next purchase step. The field first
 * holds the product id and is replaced only when a successful response passes the IsError check.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using ASClientOperations;

/// <summary>
/// アプリ内課金で購入するクールトークンを選択し実行するAPIです。<br/>
/// 戻り値として払込番号(shopOrderId)を返します。<br/>
/// 払込番号が返ったら、直ちにLINE Payの署名済み情報（sku/signature）を送信して商品を決済で購入してください。
/// </summary>
public class NetworkAPI_PurchaseCheck : NetworkAPI_Base
{
    private string m_ShopOrderId;

    /// <summary>
    /// 支払い番号
    /// </summary>
    public string ShopOrderId {
        get { return m_ShopOrderId; }
    }

    /// <summary>
    /// URL
    /// </summary>
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("purchase/check");
    }

    /// <summary>
    /// 実行
    /// </summary>
    public void Run(string productId, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        // Until a successful response arrives, ShopOrderId returns this product id rather than a
        // payment number.
        m_ShopOrderId = productId;
        
        Hashtable param = new Hashtable();
        param["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
        param["torokkoProductId"] = productId;
        
        Run(param, false, onSuccess, onError, false);
    }

    #region Override

    /// <summary>
    /// 成功時
    /// </summary>
    protected override void OnSuccess(ResponseData resData)
    {
        if (!IsError()) {
            // 払い込み番号を取得
            var result = m_baseResData.GetResult();
            m_ShopOrderId = DataGetter.GetDictData<string>(result, "shopOrderId", false);
        }
    }

    #endregion
}
