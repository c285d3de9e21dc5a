/*
 * Runs the in-app currency purchase through LineConnectManager and the game server. StartPurchase
 * stores the ids and raises eventPurchaseStart, then looks up the product. On success,
 * PurchaseCheck checks for maintenance and asks the server for a shop order id. StartStorePurchase
 * then starts the store purchase, whose callback reports either a result or a cancel to the
 * server. Each of those shows an alert and then raises eventPurchaseResult or eventPurchaseCancel;
 * without a subscriber it closes the tap guard and calls EndPurchase. PurchaseInitialize
 * separately picks up an order id returned when billing starts and reports it as a result. The ids
 * live in instance fields between the asynchronous steps, so a new StartPurchase overwrites them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Trident;
using MiniJSON;

public class PurchaseManager : MonoBehaviour
{
    // 通貨
    string CURRENCY_CODE = "JPY";
    

    /// <summary>
    /// Set by Awake on the first instance, which then survives scene loads. Instances that wake
    /// later are not registered.
    /// </summary>
    static PurchaseManager mInstance;
    /// <summary>
    /// The three product ids are written by StartPurchase and read by the later callbacks. The
    /// torokko id goes to the server check; the billing ids go to the store calls.
    /// </summary>
    string m_BillingProductId;
    string m_BillingCpId;
    string m_TorokkoProductId;
    // サーバAPI
    string m_ShopOrderId;

    /// <summary>
    /// SingletonInstance
    /// </summary>
    public static PurchaseManager Instance
    {
        get
        {
            if (mInstance == null)
            {
				mInstance = new PurchaseManager();
            }
            return mInstance;
        }
    }

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
            DontDestroyOnLoad(this);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary> 購入開始時に発生 </summary>
    public static event Action eventPurchaseStart;
    /// <summary> 購入終了時に発生 </summary>
    public static event Action eventPurchaseEnd;
    /// <summary> 購入正常完了時に発生 </summary>
    public static event Action eventPurchaseResult;
    /// <summary> 購入キャンセル時に発生 </summary>
    public static event Action eventPurchaseCancel;
    /// <summary> 購入異常終了時に発生 </summary>
    public static event Action eventPurchaseError;

    /// <summary>
    /// 通貨ビリング初期化
    /// </summary>
    public static void PurchaseInitialize()
    {

		// The billing init callback is how a pending order is detected and reported.
		LineConnectManager.LineBillingInitialize(Instance.LineBillingInitializeCallback);

    }
    /// <summary>
    /// 購入開始
    /// </summary>
	public void StartPurchase(string _torokkoProductId, string _billingProductId, string _billingCpId)
    {
		// 購入開始
		if(eventPurchaseStart != null)
		{
			// Raised before the ids are stored and before any network call.
			eventPurchaseStart();
		}

		this.m_TorokkoProductId = _torokkoProductId;
		this.m_BillingProductId = _billingProductId;
		this.m_BillingCpId = _billingCpId;

        CheckProductInfo();
    }
    /// <summary>
    /// 所定の形で購入処理を終わらせる
    /// </summary>
    public void EndPurchase()
    {
        if (eventPurchaseEnd != null)
        {
            eventPurchaseEnd();
        }
    }
    /// <summary>
    /// 商品情報取得開始
    /// </summary>
    private void CheckProductInfo()
    {


        // Looks up the billing product id. Success moves on to the server check. Failure shows the
        // error code in an alert, and dismissing it calls EndPurchase.
        LineConnectManager.LineGetProductInfo(m_BillingProductId, () =>
            {
                this.CheckProductInfoSuccess();
            },
            (Trident.Error _error) =>
            {
                this.CheckProductInfoFailed(_error);
            });
    }

    // 商品情報取得 成功
    private void CheckProductInfoSuccess()
    {
        // 購入前チェック
        CheckPrePurchase();
    }
    // 商品情報取得 失敗
    private void CheckProductInfoFailed(Trident.Error _error)
    {

        MenuManager.Instance.OpenSystemAlert(
            string.Empty, 
            string.Format(TextGetter.Get("Line_Purchase_GetInfoFailed"), _error.getCode()),

            TextGetter.Get("Popup_Yes"),
            (AlertDialog alert, AlertDialog.eButton button) =>
            {
                alert.Dismiss();

                this.EndPurchase();

            });
    }

    // 購入前チェック開始
    public void CheckPrePurchase()
    {
        // The server check uses the torokko id, not the billing id.
        this.PurchaseCheck(m_TorokkoProductId);
    }

    /// <summary>
    /// storeでの購入処理
    /// </summary>
    public void StartStorePurchase(string _shopOrderId)
    {
        // Kept so that PostPurchaseCancel can use it when the store callback returns no id.
        this.m_ShopOrderId = _shopOrderId;

        // 課金開始
        LineConnectManager.LineDoPurchase(m_BillingProductId, m_BillingCpId, SystemManager.GetApiUrl("purchase/callback"), this.m_ShopOrderId, LineDoPurchaseCallback);
    }

    /// <summary>
    /// ビリング初期化コールバック
    /// </summary>
    private void LineBillingInitializeCallback(bool _isSuccess, string _result, string _returnParam, Error _error)
    {
		// _result is JSON whose returnParam value is itself a JSON string, so it is parsed twice.
		// For example, {"returnParam":"{\"shopOrderId\":\"123\"}"} yields "123".
		if( _result != null )
		{
			DebugManager.Log( "LineBillingInitializeCallback:_result=" + _result );
		}
		else
		{
			DebugManager.Log( "LineBillingInitializeCallback:_result=null");
		}

        Dictionary<string, object> resultDic = null;
        string shopOrderId = null;
        if (_result != null)
        {
            Dictionary<string, object> returnDic = Json.Deserialize(_result) as Dictionary<string, object>;
            object returnParam = DataGetter.GetDictData<object>(returnDic, "returnParam", false);
            resultDic = Json.Deserialize((string)returnParam) as Dictionary<string, object>;
            shopOrderId = DataGetter.GetDictData<string>(resultDic, "shopOrderId", false);
        }

        // A pending order is reported only when init succeeded and an order id was found;
        // otherwise nothing happens. The tap guard opens before the alert, and the report runs
        // after the alert is dismissed.
        if (_isSuccess && !string.IsNullOrEmpty(shopOrderId))
        {
            MenuManager.OpenTapGuard();
            MenuManager.Instance.OpenSystemAlert(
                TextGetter.Get("Shop_Popup_Head_Purchase"),
                TextGetter.Get("Shop_Popup_Restore_Message"),

            TextGetter.Get("Popup_Ok"),
            (AlertDialog alert, AlertDialog.eButton which) =>
            {
                alert.Dismiss();

                PostPurchaseResult(shopOrderId, true);
            });
        }
        else
        {
        }
    }
    /// <summary>
    /// storeでの購入
    /// </summary>
    private void LineDoPurchaseCallback(bool _isSuccess, string _result, string _returnParam, Error _error)
    {
		// Clears PurchaseFlg on the LineConnectManager singleton before anything else, whatever
		// the outcome.
		SingletonMonoBehaviour<LineConnectManager>.Instance.PurchaseFlg = false;
		if( _result != null )
		{
			DebugManager.Log( "LineDoPurchaseCallback:_result=" + _result );
		}
		else
		{
			DebugManager.Log( "LineDoPurchaseCallback:_result=null");
		}
		
        Dictionary<string, object> returnDic = null;
		string shopOrderId = null;
		// Unlike the init callback, the order id here comes straight from _returnParam, parsed
		// once.
		if( !string.IsNullOrEmpty(_returnParam) )
		{
			returnDic = Json.Deserialize(_returnParam) as Dictionary<string, object>;
			shopOrderId = DataGetter.GetDictData<string>(returnDic, "shopOrderId", false);
		}
        if (_isSuccess)
        {
            PostPurchaseResult(shopOrderId, true);
        }
        else
        {
            // The order id from the callback is preferred; an empty one falls back to the id
            // stored by StartStorePurchase.
            PostPurchaseCancel(string.IsNullOrEmpty(shopOrderId) ? m_ShopOrderId : shopOrderId, _error);
        }
    }
    #region server api
    /// <summary>
    /// 購入通知
    /// </summary>
    private void PostPurchaseResult(string _shopOrderId, bool _isFromInit = false)
    {
        // 成功時の情報を受け渡し
        int beforeGold = PlayerManager.Instance.myData.gold;
        // The gold snapshot taken before the call lets the success alert detect an order that had
        // already been credited.
        NetworkAPI_PurchaseResult api = new NetworkAPI_PurchaseResult();
        api.Run(_shopOrderId,
             (NetworkAPI_Base resApi) =>
             {
                 // OK時の処理
                 SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("課金(st:61):課金成功", Color.white);

                 NetworkAPI_PurchaseResult purchaseResult = (NetworkAPI_PurchaseResult)resApi;

                 string message = string.Format(TextGetter.Get("Shop_Popup_PurchaseSuccess_Message"), purchaseResult.GetGold(), PlayerManager.Instance.myData.gold);
                 // Unchanged gold after the server reply adds the "already purchased" text. For
                 // example, 100 gold before and 100 after appends it.
                 if (beforeGold == PlayerManager.Instance.myData.gold) message += TextGetter.Get("Shop_Popup_PurchaseAlready_AppendMessage");

				 // 起動時の場合はトラッキングする
				 if (_isFromInit)
				 {
					 // Reads productData.money from the server result and posts it with
					 // CURRENCY_CODE. Every call in this class passes true for _isFromInit.
					 Dictionary<string, object> resultDic = resApi.responce.GetResult();
					 Dictionary<string, object> productDic = DataGetter.GetDictData<object>(resultDic, "productData", false) as Dictionary<string,object>;
					 int money = DataGetter.GetDictData<int>(productDic, "money", false);
					 TuneManager.PostTunePurchaseAndPayUser(money , CURRENCY_CODE);
				 }

                 MenuManager.Instance.OpenSystemAlert(
                     TextGetter.Get("Shop_Popup_Head_Purchase"),
                     message,

                 TextGetter.Get("Popup_Ok"),
                 (AlertDialog alert, AlertDialog.eButton which) =>
                 {
                     alert.Dismiss();

                     // A subscriber to eventPurchaseResult takes over the follow-up. Without one,
                     // the tap guard is closed and the purchase ended here.
                     if (eventPurchaseResult != null)
                     {
                         eventPurchaseResult();
                     }
                     else
                     {
                         MenuManager.CloseTapGuard();
                         Instance.EndPurchase();
                     }

                 });
             },
             (NetworkAPI_Base resApi) =>
             {
                 // エラー時の処理
				 MenuManager.Instance.OpenSystemAlert(
				     string.Empty,
				     TextGetter.Get("Popup_ApiError"),
				     TextGetter.Get("Popup_Ok"),
				     (AlertDialog alert, AlertDialog.eButton which) =>
				     {
				         alert.Dismiss();
				         // A server error repeats the same report after OK is pressed, and it
				         // keeps repeating until a call succeeds.
				         PostPurchaseResult(_shopOrderId, true);
				     })
				     ;
             });
    }
    /// <summary>
    /// 購入キャンセル通知
    /// </summary>
    private void PostPurchaseCancel(string _shopOrderId, Error _error)
    {
        // The code and message are read up front. The code is sent to the server and also picks
        // the alert text.
        int errCode = _error.getCode();
        string errMessage = _error.getMessage();

        NetworkAPI_PurchaseCancel api = new NetworkAPI_PurchaseCancel();
        api.Run(_shopOrderId,
                     _error.getCode(),
                     (NetworkAPI_Base resApi) =>
                     {
                         //成功時の情報を受け渡し
                         SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("課金(st:61):課金キャンセル", Color.white);
                         string message = string.Empty;
                         // -62273 gets the cancellation text. Any other code gets a generic error
                         // text that includes the code.
                         if (errCode == -62273)
                         {//ユーザキャンセル
                             message += string.Format("購入をキャンセルしました");
                         }
                         else
                         {
                             message += string.Format("エラーが発生しました({0})", errCode);
                         }

                         MenuManager.Instance.OpenSystemAlert(
                             TextGetter.Get("Popup_Head_Error"),
                             message,

                         TextGetter.Get("Popup_Ok"),
                         (AlertDialog alert, AlertDialog.eButton which) =>
                         {
                             alert.Dismiss();

                             // As with results, a subscriber takes over. Otherwise the tap guard
                             // is closed and EndPurchase runs.
                             if (eventPurchaseCancel != null)
                             {
                                 eventPurchaseCancel();
                             }
                             else
                             {
                                 MenuManager.CloseTapGuard();
                                 Instance.EndPurchase();
                             }

                         });
                     },
                     (NetworkAPI_Base resApi) =>
                     {
                         // エラー時の処理
                         MenuManager.Instance.OpenSystemAlert(
                             string.Empty,
                             TextGetter.Get("Popup_ApiError"),
                             TextGetter.Get("Popup_Ok"),
                             (AlertDialog alert, AlertDialog.eButton which) =>
                             {
                                 alert.Dismiss();
                                 // Retries the cancel report with the same order id and error
                                 // after each failed call.
                                 PostPurchaseCancel(_shopOrderId, _error);
                             }
                             );
                     });
    }

    /// <summary>
    /// エラー時処理
    /// </summary>
    private void PostPurchaseError(Error _error)
    {

        SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("課金(st:61):課金キャンセル", Color.white);
        string message = string.Empty;
        int errCode = _error.getCode();
        // Same message choice as PostPurchaseCancel, but nothing is sent to the server.
        if (errCode == -62273)
        {//ユーザキャンセル
            message += string.Format("購入をキャンセルしました");
        }
        else
        {
            message += string.Format("エラーが発生しました{0}", _error.getCode());
        }

        // eventPurchaseEnd is raised before the alert is shown.
        Instance.EndPurchase();

        MenuManager.Instance.OpenSystemAlert(
            TextGetter.Get("Popup_Head_Error"),
            message,

        TextGetter.Get("Popup_Ok"),
        (AlertDialog alert, AlertDialog.eButton which) =>
        {
            alert.Dismiss();

            if (eventPurchaseError != null)
            {
                eventPurchaseError();
            }
            else
            {
                Instance.EndPurchase();
            }

        });
    }
     #endregion
    #region 購入前チェック
    /// <summary>
    /// 購入前サーバー通信開始
    /// </summary>
    private void PurchaseCheck(string _torokkoProductId)
    {
        // The server check runs only when there is no maintenance. During maintenance the purchase
        // ends, a popup is shown, and closing the dialog returns to the title screen.
        LineConnectManager.CheckMaintenance((bool _isMaintenance) =>
        {
            if (_isMaintenance == false)
            {
                SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("課金(st:21):課金前処理 PurchaseCheckAPI", Color.white);

                NetworkAPI_PurchaseCheck api = new NetworkAPI_PurchaseCheck();
                api.Run(_torokkoProductId, this.OnSuccessPurchaseCheck, this.OnErrorPurchaseCheck);
            }
            else
            {
                Instance.EndPurchase();

                MenuManager.Instance.OpenMaintenancePopup(
                    TextGetter.Get("Popup_HeadSystemMaintenance"),
                    TextGetter.Get("Popup_SystemMaintenance"),
                    
                TextGetter.Get("Popup_Ok"),
                (AlertDialog alert, AlertDialog.eButton button) =>
                {
                    alert.Dismiss();
                },
                (Dialog d) =>
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, true);
                });
            }
        });
    }

    // 購入前チェックサーバー通信 成功時
    private void OnSuccessPurchaseCheck(NetworkAPI_Base api)
    {
        NetworkAPI_PurchaseCheck apiResult = (NetworkAPI_PurchaseCheck)api;

        // The server's ShopOrderId is turned into a string and passed to the store purchase
        // through the singleton.
        PurchaseManager.Instance.StartStorePurchase(apiResult.ShopOrderId.ToString());
    }

    // 購入前チェックサーバー通信 失敗時
    private void OnErrorPurchaseCheck(NetworkAPI_Base api)
    {
        SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("課金(st:23):課金前処理 PurchaseCheckAPI 失敗", Color.white);
        // Shows the server's response message. Dismissing the alert ends the purchase.
        MenuManager.Instance.OpenSystemAlert(
           TextGetter.Get("Popup_Head_Error"),
           api.GetResCodeMsg(),

       TextGetter.Get("Popup_Ok"),
       (AlertDialog alert, AlertDialog.eButton which) =>
       {
           alert.Dismiss();

           Instance.EndPurchase();
       });
    }
    #endregion
}
